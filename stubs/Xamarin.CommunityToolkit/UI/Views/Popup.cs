// Stand-in for Xamarin.CommunityToolkit.UI.Views.Popup: a view shown over the page (ShowPopup shows it as a
// modal page) until Dismiss closes it.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty(nameof(Content))]
    public class Popup : VisualElement
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(Popup),
            propertyChanged: (popup, anterior, nuevo) => ((Popup)popup).OnPropertyChanged(nameof(Content)));

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public Size Size { get; set; }

        public bool IsLightDismissEnabled { get; set; }

        /// <summary>La página modal que muestra el popup mientras está abierto.</summary>
        internal Page Pagina { get; set; }

        public void Dismiss(object result)
        {
            var pagina = Pagina;
            Pagina = null;
            if (pagina != null)
                pagina.Navigation.PopModalAsync(false);
        }
    }
}
