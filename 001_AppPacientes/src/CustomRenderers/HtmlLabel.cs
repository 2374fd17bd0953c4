using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// A Label subclass that adds no members, so it behaves as a plain Label.
    /// </summary>
    public class HtmlLabel: Label
    {
        public HtmlLabel()
        {
        }
    }
}
