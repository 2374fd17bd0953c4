/*
 * Nested Style resource holder whose static constructor calls ResourceIdManager.UpdateIdValues
 * once, before Style is first used.
 */
using Android.Runtime;

namespace AppPacientes.Droid {
    public partial class Resource {
        public partial class Style {
            static Style () => Android.Runtime.ResourceIdManager.UpdateIdValues ();
            /// <summary>
            /// Private constructor stops instances from being created.
            /// </summary>
            private Style () { }
        }
    }
}
#pragma warning restore 1591
