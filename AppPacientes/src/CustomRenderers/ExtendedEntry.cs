using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// Campo de texto de la app; su aspecto lo dan los estilos de App.xaml.
    /// </summary>
    public class ExtendedEntry : Entry
    {
    }
}
