/*
 * Builds the waiting-room page in code; row 1 of its grid shows either the selected appointment or
 * the list, switched by the bound IsListaCitasVisible.
 */
using AppPacientes.Locale;
using AppPacientes.Services;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    public partial class SalaDeEspera : CustomRenderers.ExtendedContentPage
    {
        Grid ContentGrid;
        CollectionView ListaCitasView;

        /// <summary>
        /// Builds the page in code; bindings assume a view model exposing IsBusy, HayLlegada and
        /// CitaSeleccionada.
        /// </summary>
        private void InitializeComponent()
        {
            Style Estilo(string clave) => (Style)Application.Current.Resources[clave];
            var invertBool = (IValueConverter)Application.Current.Resources["InvertBoolConverter"];
            var stringHasValue = (IValueConverter)Application.Current.Resources["StringHasValueConverter"];
            var grisOscuro = (Color)Application.Current.Resources["DarkGray"];

            Title = (string)new TranslateExtension { Text = "SalaDeEspera_Title" }.ProvideValue(null);
            ControlTemplate = (ControlTemplate)Application.Current.Resources["BasePageTemplate"];

            var raiz = new StackLayout();
            raiz.Style = Estilo("LayoutMain");

            var contenido = new StackLayout();
            contenido.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: invertBool));

            var grid = new Grid();
            grid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HayLlegada"));
            grid.VerticalOptions = LayoutOptions.FillAndExpand;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var boton = new CustomRenderers.ExtendedButton();
            Grid.SetRow(boton, 0);
            boton.SetBinding(Button.CommandProperty, new Binding("OnListaCitasVisibleCommand"));
            boton.SetBinding(Button.TextProperty, new Binding("TextoBoton"));
            boton.VerticalOptions = LayoutOptions.StartAndExpand;
            boton.WidthRequest = 300;
            grid.Children.Add(boton);

            var scroll = new ScrollView();
            Grid.SetRow(scroll, 1);
            scroll.VerticalOptions = LayoutOptions.Center;
            scroll.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListaCitasVisible", converter: invertBool));

            var detalle = new StackLayout();
            detalle.Spacing = 30;

            var cabecera = new AbsoluteLayout();
            cabecera.VerticalOptions = LayoutOptions.Center;
            cabecera.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListaCitasVisible", converter: invertBool));

            var fondo = new Xamarin.Forms.Shapes.Rectangle();
            fondo.Fill = new SolidColorBrush(Color.White);
            fondo.Aspect = Stretch.Fill;
            fondo.Stroke = new SolidColorBrush(Color.Black);
            fondo.StrokeThickness = 1;
            fondo.RadiusX = 15;
            fondo.RadiusY = 15;
            AbsoluteLayout.SetLayoutBounds(fondo, new Rectangle(0.5, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(fondo, AbsoluteLayoutFlags.PositionProportional);
            fondo.HorizontalOptions = LayoutOptions.CenterAndExpand;
            fondo.WidthRequest = 320;
            fondo.HeightRequest = 180;
            cabecera.Children.Add(fondo);

            var logo = new Image();
            logo.Source = (ImageSource)Application.Current.Resources["ImagenLogoBridania"];
            logo.WidthRequest = 256;
            AbsoluteLayout.SetLayoutBounds(logo, new Rectangle(0.5, 0.2, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(logo, AbsoluteLayoutFlags.PositionProportional);
            cabecera.Children.Add(logo);

            var referencia = new StackLayout();
            referencia.Orientation = StackOrientation.Horizontal;
            AbsoluteLayout.SetLayoutBounds(referencia, new Rectangle(0.5, 0.9, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(referencia, AbsoluteLayoutFlags.PositionProportional);

            var etiquetaRef = new Label();
            etiquetaRef.Text = "Ref. Cita:";
            etiquetaRef.Style = Estilo("Label_Medium");
            etiquetaRef.FontSize = 24;
            etiquetaRef.VerticalTextAlignment = TextAlignment.Center;
            referencia.Children.Add(etiquetaRef);

            var valorRef = new Label();
            valorRef.FontSize = new OnIdiom<double> { Phone = 48, Tablet = 52 };
            valorRef.Style = Estilo("LabelInfo");
            valorRef.VerticalTextAlignment = TextAlignment.Center;
            valorRef.FontAttributes = FontAttributes.None;
            valorRef.SetBinding(Label.TextProperty, new Binding("CitaSeleccionada.RefCita"));
            referencia.Children.Add(valorRef);

            cabecera.Children.Add(referencia);
            detalle.Children.Add(cabecera);

            var tarjeta = new Frame();
            tarjeta.Padding = new Thickness(10, 20);
            tarjeta.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListaCitasVisible", converter: invertBool));
            tarjeta.Style = Estilo("FrameCard_Squared");
            tarjeta.VerticalOptions = LayoutOptions.Center;

            var datosCita = new StackLayout();

            var mensajeTurno = new Label();
            mensajeTurno.HorizontalOptions = LayoutOptions.CenterAndExpand;
            mensajeTurno.HorizontalTextAlignment = TextAlignment.Center;
            mensajeTurno.Style = Estilo("LabelHighlight_Large");
            mensajeTurno.SetBinding(VisualElement.IsVisibleProperty, new Binding("CitaSeleccionada.MensajeTurno", converter: stringHasValue));
            mensajeTurno.SetBinding(Label.TextProperty, new Binding("CitaSeleccionada.MensajeTurno"));
            datosCita.Children.Add(mensajeTurno);

            var separador = new BoxView();
            separador.SetBinding(VisualElement.IsVisibleProperty, new Binding("CitaSeleccionada.MensajeTurno", converter: stringHasValue));
            separador.Style = Estilo("SeparatorLight");
            datosCita.Children.Add(separador);

            var especialidad = new Label();
            especialidad.HorizontalOptions = LayoutOptions.CenterAndExpand;
            especialidad.HorizontalTextAlignment = TextAlignment.Center;
            especialidad.SetBinding(VisualElement.IsVisibleProperty, new Binding("CitaSeleccionada.Especialidad", converter: stringHasValue));
            especialidad.Style = Estilo("LabelHighlight_Large");
            especialidad.SetBinding(Label.TextProperty, new Binding("CitaSeleccionada.Especialidad"));
            datosCita.Children.Add(especialidad);

            var fecha = new Label();
            fecha.HorizontalOptions = LayoutOptions.CenterAndExpand;
            fecha.HorizontalTextAlignment = TextAlignment.Center;
            fecha.SetBinding(VisualElement.IsVisibleProperty, new Binding("CitaSeleccionada.FechaCita", converter: stringHasValue));
            fecha.Style = Estilo("Label_Large");
            fecha.SetBinding(Label.TextProperty, new Binding("CitaSeleccionada.FechaCita"));
            fecha.TextColor = grisOscuro;
            datosCita.Children.Add(fecha);

            var consulta = new Label();
            consulta.HorizontalOptions = LayoutOptions.CenterAndExpand;
            consulta.HorizontalTextAlignment = TextAlignment.Center;
            consulta.SetBinding(VisualElement.IsVisibleProperty, new Binding("CitaSeleccionada.Consulta", converter: stringHasValue));
            consulta.Style = Estilo("Label_Large");
            consulta.SetBinding(Label.TextProperty, new Binding("CitaSeleccionada.Consulta"));
            consulta.TextColor = grisOscuro;
            datosCita.Children.Add(consulta);

            var especialista = new Label();
            especialista.HorizontalOptions = LayoutOptions.CenterAndExpand;
            especialista.HorizontalTextAlignment = TextAlignment.Center;
            especialista.SetBinding(VisualElement.IsVisibleProperty, new Binding("CitaSeleccionada.Especialista", converter: stringHasValue));
            especialista.Style = Estilo("Label_Large");
            especialista.SetBinding(Label.TextProperty, new Binding("CitaSeleccionada.Especialista"));
            especialista.TextColor = grisOscuro;
            datosCita.Children.Add(especialista);

            tarjeta.Content = datosCita;
            detalle.Children.Add(tarjeta);

            var paciente = new StackLayout();
            paciente.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListaCitasVisible", converter: invertBool));
            paciente.HorizontalOptions = LayoutOptions.CenterAndExpand;

            var pacienteId = new Label();
            pacienteId.HorizontalTextAlignment = TextAlignment.Center;
            pacienteId.Style = Estilo("Label_Medium");
            pacienteId.SetBinding(Label.TextProperty, new Binding("CitaSeleccionada.PacienteId"));
            paciente.Children.Add(pacienteId);

            var pacienteNombre = new Label();
            pacienteNombre.HorizontalTextAlignment = TextAlignment.Center;
            pacienteNombre.Style = Estilo("Label_Medium");
            pacienteNombre.SetBinding(Label.TextProperty, new Binding("CitaSeleccionada.PacienteNombre"));
            paciente.Children.Add(pacienteNombre);

            detalle.Children.Add(paciente);
            scroll.Content = detalle;
            grid.Children.Add(scroll);

            var listaCitas = new CollectionView();
            Grid.SetRow(listaCitas, 1);
            listaCitas.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListaCitasVisible"));
            listaCitas.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ListaCitasEspera"));
            listaCitas.SelectionMode = SelectionMode.None;
            listaCitas.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, new Binding("OnSelectedCitaEsperaCommand"));
            listaCitas.ItemTemplate = new DataTemplate(() => LoadDataTemplate(listaCitas, grid, contenido, raiz, this));
            grid.Children.Add(listaCitas);

            contenido.Children.Add(grid);

            var aviso = new StackLayout();
            aviso.HorizontalOptions = LayoutOptions.CenterAndExpand;
            aviso.VerticalOptions = LayoutOptions.CenterAndExpand;
            aviso.SetBinding(VisualElement.IsVisibleProperty, new Binding("HayLlegada", converter: invertBool));

            var textoInformativo = new Label();
            textoInformativo.HorizontalTextAlignment = TextAlignment.Center;
            textoInformativo.Style = Estilo("LabelAlert");
            textoInformativo.SetBinding(Label.TextProperty, new Binding("TextoInformativo"));
            aviso.Children.Add(textoInformativo);

            contenido.Children.Add(aviso);
            raiz.Children.Add(contenido);

            var indicador = new ActivityIndicator();
            indicador.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            indicador.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            raiz.Children.Add(indicador);

            ContentGrid = grid;
            ListaCitasView = listaCitas;

            Content = raiz;
        }
    }
}
