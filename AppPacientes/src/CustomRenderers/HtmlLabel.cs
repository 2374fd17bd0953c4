using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// A Label that shows its text as HTML markup.
    /// </summary>
    public class HtmlLabel: Label
    {
        public HtmlLabel()
        {
            TextType = TextType.Html;
        }
    }
}
