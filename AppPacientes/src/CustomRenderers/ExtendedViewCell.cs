using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// Celda de lista que, con Animate, rebota al pulsarla.
    /// </summary>
    public class ExtendedViewCell : ViewCell
    {
        public bool Animate { get; set; }

        protected override async void OnTapped()
        {
            base.OnTapped();

            if (Animate)
            {
                await Helpers.AppManager.Instance.Animator.Bounce(View).ConfigureAwait(true);
            }
        }
    }
}
