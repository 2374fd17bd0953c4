using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppPacientes.Helpers
{
    /// <summary>
    /// Animaciones de los controles en código, con los mismos movimientos que las acciones de
    /// Triggers.
    /// </summary>
    public class Animator
    {
        /// <summary>
        /// Rebote de Triggers/BounceAction: escala el elemento desde su centro hasta la escala
        /// indicada y lo devuelve a 1; cada tramo dura lo indicado en milisegundos.
        /// </summary>
        public async Task Bounce(VisualElement elemento, double escala = 0.8, uint duracion = 100)
        {
            if (elemento == null)
            {
                return;
            }

            elemento.AnchorX = 0.5;
            elemento.AnchorY = 0.5;
            await elemento.ScaleTo(escala, duracion, Easing.Linear).ConfigureAwait(true);
            await elemento.ScaleTo(1, duracion, Easing.Linear).ConfigureAwait(true);
        }
    }
}
