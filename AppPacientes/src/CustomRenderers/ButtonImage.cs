using Xamarin.Forms;
using Posicion = Xamarin.Forms.Button.ButtonContentLayout.ImagePosition;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// Botón formado por una imagen coloreable y un texto opcional. Las pulsaciones se recogen con
    /// los GestureRecognizers del propio control.
    /// </summary>
    public class ButtonImage : ContentView
    {
        public static readonly BindableProperty ImageProperty = Crear<string>(nameof(Image), null);
        public static readonly BindableProperty ImageSizeProperty = Crear(nameof(ImageSize), -1d);
        public static readonly BindableProperty ImagePositionProperty = Crear(nameof(ImagePosition), Posicion.Top);
        public static readonly BindableProperty TextProperty = Crear<string>(nameof(Text), null);
        public static readonly BindableProperty TextStyleProperty = Crear<Style>(nameof(TextStyle), null);
        public static readonly BindableProperty ShowTextProperty = Crear(nameof(ShowText), true);
        public static readonly BindableProperty TintProperty = Crear(nameof(Tint), Color.Default);
        public static readonly BindableProperty BgTintProperty = Crear(nameof(BgTint), Color.Default);

        readonly ExtendedImage _imagen = new ExtendedImage { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        readonly Label _texto = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
        readonly StackLayout _contenedor = new StackLayout { Spacing = 5, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

        public ButtonImage()
        {
            _contenedor.Children.Add(_imagen);
            _contenedor.Children.Add(_texto);
            Content = _contenedor;
            Actualizar();
        }

        /// <summary>
        /// Nombre del fichero de la imagen.
        /// </summary>
        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// Ancho y alto de la imagen; -1 la deja a su tamaño.
        /// </summary>
        public double ImageSize
        {
            get { return (double)GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }

        /// <summary>
        /// Lado del texto en el que va la imagen; por defecto encima.
        /// </summary>
        public Posicion ImagePosition
        {
            get { return (Posicion)GetValue(ImagePositionProperty); }
            set { SetValue(ImagePositionProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Estilo (de Label) del texto.
        /// </summary>
        public Style TextStyle
        {
            get { return (Style)GetValue(TextStyleProperty); }
            set { SetValue(TextStyleProperty, value); }
        }

        public bool ShowText
        {
            get { return (bool)GetValue(ShowTextProperty); }
            set { SetValue(ShowTextProperty, value); }
        }

        /// <summary>
        /// Color con el que se pinta la imagen.
        /// </summary>
        public Color Tint
        {
            get { return (Color)GetValue(TintProperty); }
            set { SetValue(TintProperty, value); }
        }

        /// <summary>
        /// Color de fondo del botón.
        /// </summary>
        public Color BgTint
        {
            get { return (Color)GetValue(BgTintProperty); }
            set { SetValue(BgTintProperty, value); }
        }

        static BindableProperty Crear<T>(string nombre, T valorPorDefecto) =>
            BindableProperty.Create(nombre, typeof(T), typeof(ButtonImage), valorPorDefecto, propertyChanged: (b, o, n) => ((ButtonImage)b).Actualizar());

        void Actualizar()
        {
            _imagen.Source = Image;
            _imagen.WidthRequest = ImageSize;
            _imagen.HeightRequest = ImageSize;
            _imagen.Tint = Tint;
            _texto.Style = TextStyle;
            _texto.Text = Text;
            _texto.IsVisible = ShowText;
            BackgroundColor = BgTint;

            var posicion = ImagePosition;
            _contenedor.Orientation = posicion == Posicion.Left || posicion == Posicion.Right ? StackOrientation.Horizontal : StackOrientation.Vertical;
            // Con la imagen a la derecha o debajo, el texto va primero.
            _contenedor.RaiseChild(posicion == Posicion.Right || posicion == Posicion.Bottom ? (View)_imagen : _texto);
        }
    }
}
