using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// Botón de la app; su aspecto lo dan los estilos de App.xaml.
    /// </summary>
    public class ExtendedButton : Button
    {
    }
}
