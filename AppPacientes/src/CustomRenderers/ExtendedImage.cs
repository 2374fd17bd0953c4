using System.Linq;
using AppPacientes.Effects;
using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// Imagen que se puede colorear con Tint, mediante el efecto TintImageEffect.
    /// </summary>
    public class ExtendedImage : Image
    {
        public static readonly BindableProperty TintProperty =
            BindableProperty.Create(nameof(Tint), typeof(Color), typeof(ExtendedImage), Color.Default, propertyChanged: OnTintChanged);

        /// <summary>
        /// Color con el que se pinta la imagen; Color.Default la deja con sus colores.
        /// </summary>
        public Color Tint
        {
            get { return (Color)GetValue(TintProperty); }
            set { SetValue(TintProperty, value); }
        }

        static void OnTintChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var imagen = (ExtendedImage)bindable;
            var efecto = imagen.Effects.OfType<TintImageEffect>().FirstOrDefault();
            if (efecto != null)
            {
                imagen.Effects.Remove(efecto);
            }

            var color = (Color)newValue;
            if (color != Color.Default)
            {
                imagen.Effects.Add(new TintImageEffect { TintColor = color });
            }
        }
    }
}
