using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// Selector de la app; su aspecto lo dan los estilos de App.xaml.
    /// </summary>
    public class ExtendedPicker : Picker
    {
    }
}
