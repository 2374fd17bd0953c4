/*
 * Declares an internal class whose only member, its constructor, does nothing.
 */
using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    class ExtendedTabbedPage
    {
        public ExtendedTabbedPage()
        {

        }
    }

   
}
