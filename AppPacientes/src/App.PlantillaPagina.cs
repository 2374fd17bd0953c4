/*
 * Builds in code the view tree for a page template. A full-size grid holds a toolbar row with the
 * user name and a close-session button, and a content row where a spinner and the page content
 * take turns. A centered loading spinner and a warning bubble sit over that grid. Each changing
 * value is bound to the templated parent, so the page that uses the template must expose
 * ShowNombreUsuario, NombreUsuario, HasAppeared, ContentPadding, IsLoading, BurbujaGlobalTexto and
 * BurbujaGlobalVisible. Every resource key is read once while the tree is built, so those
 * resources must be defined before this runs.
 */
using Xamarin.Forms;

namespace AppPacientes
{
    public partial class App : Application
    {
        private object LoadDataTemplate()
        {
            // The absolute layout lets the spinner and bubble overlay the grid, and children added
            // later are drawn on top, so the grid has to be added first.
            var layout = new AbsoluteLayout();

            // Row 0 is Auto, so it sizes to the 32-high toolbar and takes no height when the
            // toolbar is hidden, while row 1 (*) fills the rest.
            var contentGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                    new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
                }
            };
            // With All flags, bounds (0, 0, 1, 1) are proportions: the grid covers the whole
            // layout.
            AbsoluteLayout.SetLayoutBounds(contentGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(contentGrid, AbsoluteLayoutFlags.All);

            var toolbar = new Grid
            {
                BackgroundColor = (Color)Resources["ToolbarColor"],
                Padding = new Thickness(2),
                Margin = new Thickness(0),
                HeightRequest = 32,
                VerticalOptions = LayoutOptions.Start,
                ColumnDefinitions = { new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") } }
            };
            Grid.SetRow(toolbar, 0);
            // The toolbar, and so the Auto row, is shown only while the parent's ShowNombreUsuario
            // is true.
            toolbar.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowNombreUsuario", source: RelativeBindingSource.TemplatedParent));

            var gestionUsuariosTap = new TapGestureRecognizer();
            // A tap on any part of the toolbar goes to OnGestionUsuariosPressed.
            gestionUsuariosTap.Tapped += OnGestionUsuariosPressed;
            toolbar.GestureRecognizers.Add(gestionUsuariosTap);

            var nombreUsuarioLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = (Color)Resources["ToolbarElementColor"]
            };
            nombreUsuarioLabel.SetBinding(Label.TextProperty, new Binding("NombreUsuario", source: RelativeBindingSource.TemplatedParent));
            toolbar.Children.Add(nombreUsuarioLabel);

            var cerrarSesionButton = new CustomRenderers.ButtonImage
            {
                HeightRequest = 18,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Image = (string)Resources["ImagenCancelar"],
                ShowText = false,
                Margin = new Thickness(5, 0),
                Tint = (Color)Resources["ToolbarElementColor"]
            };
            // The close button follows the same ShowNombreUsuario flag as the toolbar that holds
            // it.
            cerrarSesionButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowNombreUsuario", source: RelativeBindingSource.TemplatedParent));

            var cerrarSesionTap = new TapGestureRecognizer();
            // The close button has its own recognizer, so its taps go to OnCerrarSesion.
            cerrarSesionTap.Tapped += OnCerrarSesion;
            cerrarSesionButton.GestureRecognizers.Add(cerrarSesionTap);
            toolbar.Children.Add(cerrarSesionButton);

            contentGrid.Children.Add(toolbar);

            var appearingIndicator = new ActivityIndicator();
            Grid.SetRow(appearingIndicator, 1);
            // The inverted binding shows this spinner only while HasAppeared is false, and the
            // presenter below is shown only when it is true, so exactly one fills row 1.
            appearingIndicator.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("HasAppeared", converter: (IValueConverter)Resources["InvertBoolConverter"], source: RelativeBindingSource.TemplatedParent));
            contentGrid.Children.Add(appearingIndicator);

            var presenter = new ContentPresenter
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)Resources["DefaultBackgroundColor"]
            };
            Grid.SetRow(presenter, 1);
            // ContentPadding lets each page set the padding around its own content.
            presenter.SetBinding(Layout.PaddingProperty, new Binding("ContentPadding", source: RelativeBindingSource.TemplatedParent));
            presenter.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasAppeared", source: RelativeBindingSource.TemplatedParent));
            contentGrid.Children.Add(presenter);

            layout.Children.Add(contentGrid);

            var loadingIndicator = new ActivityIndicator();
            // With PositionProportional, (0.5, 0.5) centers the spinner and -1 for width and
            // height sizes it to itself.
            AbsoluteLayout.SetLayoutBounds(loadingIndicator, new Rectangle(0.5, 0.5, -1, -1));
            AbsoluteLayout.SetLayoutFlags(loadingIndicator, AbsoluteLayoutFlags.PositionProportional);
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading", source: RelativeBindingSource.TemplatedParent));
            // IsRunning follows the same flag as IsVisible, so the spinner also stops running when
            // it is hidden.
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading", source: RelativeBindingSource.TemplatedParent));
            layout.Children.Add(loadingIndicator);

            var burbuja = new CustomRenderers.BubbleLabel
            {
                Style = (Style)Resources["BubbleWarning"],
                WidthRequest = 350
            };
            // Centered horizontally and placed at 95% of the height, so the bubble sits near the
            // bottom and is 350 wide.
            AbsoluteLayout.SetLayoutBounds(burbuja, new Rectangle(0.5, 0.95, -1, -1));
            AbsoluteLayout.SetLayoutFlags(burbuja, AbsoluteLayoutFlags.PositionProportional);
            burbuja.SetBinding(CustomRenderers.BubbleLabel.TextProperty, new Binding("BurbujaGlobalTexto", source: RelativeBindingSource.TemplatedParent));
            burbuja.SetBinding(VisualElement.IsVisibleProperty, new Binding("BurbujaGlobalVisible", source: RelativeBindingSource.TemplatedParent));
            layout.Children.Add(burbuja);

            return layout;
        }
    }
}
