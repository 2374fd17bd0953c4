using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// Etiqueta de la app; su aspecto lo dan los estilos de App.xaml.
    /// </summary>
    public class ExtendedLabel : Label
    {
    }
}
