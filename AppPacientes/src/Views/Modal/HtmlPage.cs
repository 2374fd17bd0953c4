using AppPacientes.CustomRenderers;
using Xamarin.Forms;

namespace AppPacientes.Views.Modal
{
    /// <summary>
    /// Aviso modal con un título y un mensaje en HTML; el botón lo cierra.
    /// </summary>
    public class HtmlPage : ModalPage
    {
        public HtmlPage(string mensaje, string titulo, string boton = null)
        {
            var cerrar = new Button { Text = boton ?? "Ok" };
            cerrar.Clicked += (sender, e) => Dismiss(null);
            Content = new StackLayout
            {
                Padding = 10,
                Children =
                {
                    new Label { Text = titulo, FontAttributes = FontAttributes.Bold },
                    new HtmlLabel { Text = mensaje },
                    cerrar
                }
            };
        }
    }
}
