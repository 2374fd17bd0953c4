using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// Etiqueta con forma de burbuja para avisos; su aspecto lo dan los estilos Bubble*.
    /// </summary>
    public class BubbleLabel : Label
    {
    }
}
