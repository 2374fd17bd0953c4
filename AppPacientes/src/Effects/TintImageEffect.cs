/*
 * Declares a routing effect, resolved by the name "AppPacientes.TintImageEffect", that carries a
 * TintColor for the platform effect registered under that name.
 */
using Xamarin.Forms;

namespace AppPacientes.Effects
{
    public class TintImageEffect : RoutingEffect
    {
        public const string GroupName = "AppPacientes";
        public const string Name = "TintImageEffect";

        public Color TintColor { get; set; }

        public TintImageEffect() : base(GroupName + "." + Name)
        {
        }
    }
}
