/*
 * Builds in code the card layout for each appointment row in the waiting-room list, and finds the
 * styles it uses. LoadDataTemplate creates a framed card whose labels bind to fields of the row's
 * item. A tap on the card runs a command read from the list's own binding context and passes it
 * the tapped item. Each style goes through GetStyle, which checks the given parent elements'
 * resources in order before the application resources, so callers must pass those parents for
 * their local styles to apply.
 */
using Xamarin.Forms;

namespace AppPacientes.Views {
    public partial class SalaDeEspera : AppPacientes.CustomRenderers.ExtendedContentPage {
        /// <summary>
        ///     Retorna el layout con los datos para las citas en la sala de espera.
        /// </summary>
        /// <param name="parentValues">Elementos padres a agregar en el diseño del DataTemplate.</param>
        /// <returns>Plantilla de datos.</returns>
        private object LoadDataTemplate( params Element[] parentValues ) {
            ContentView root = new ContentView();
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            // The source is ListaCitasView rather than the row, because the row's binding context
            // is the appointment item; this path reaches the command on the list's context
            // instead.
            tapGesture.SetBinding( TapGestureRecognizer.CommandProperty, new Binding( "BindingContext.OnSelectedCitaEsperaCommand", source: this.ListaCitasView ) );
            // The "." path passes the whole row item as the parameter, so the command receives the
            // appointment that was tapped.
            tapGesture.SetBinding( TapGestureRecognizer.CommandParameterProperty, new Binding( "." ) );
            Label fechaLabel = new Label {
                Style = GetStyle( "Label_Medium", parentValues ),
                VerticalTextAlignment = TextAlignment.Center,
            };
            // The newline inside the custom format splits the value into a date line and a 24-hour
            // time line within one label.
            fechaLabel.SetBinding( Label.TextProperty, new Binding( "FechaCita", stringFormat: "{0:dd/MM/yyyy\nHH:mm}" ) );
            Label refLabel = new Label {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = GetStyle( "LabelHighlight_Large", parentValues ),
            };
            Grid.SetColumn( refLabel, 1 );
            // A font size set directly here overrides the size from the style; idioms other than
            // phone and tablet keep the style's size.
            if ( Device.Idiom == TargetIdiom.Phone )
                refLabel.FontSize = 36;
            else if ( Device.Idiom == TargetIdiom.Tablet )
                refLabel.FontSize = 38;
            refLabel.SetBinding( Label.TextProperty, new Binding( "RefCita" ) );
            refLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            refLabel.VerticalTextAlignment = TextAlignment.Center;
            Label especialidadLabel = new Label {
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = GetStyle( "Label_Medium", parentValues ),
            };
            especialidadLabel.SetBinding( Label.TextProperty, new Binding( "Especialidad" ) );
            especialidadLabel.VerticalTextAlignment = TextAlignment.Start;
            Label pacienteLabel = new Label {
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = GetStyle( "Label_Medium", parentValues ),
            };
            pacienteLabel.SetBinding( Label.TextProperty, new Binding( "PacienteNombre" ) );
            pacienteLabel.VerticalTextAlignment = TextAlignment.Start;
            Frame frame = new Frame {
                Margin = new Thickness( 5 ),
                Style = GetStyle( "FrameCard_Squared", parentValues ),
                GestureRecognizers = {
                    tapGesture,
                },
                Content = new StackLayout {
                    Padding = new Thickness( 5 ),
                    Children = {
                        new Grid {
                            // The Auto column takes the width of the date label; the star column
                            // gives the rest of the width to the reference label, which is placed
                            // in column 1 above and centered there.
                            ColumnDefinitions = {
                                new ColumnDefinition { Width = GridLength.Auto },
                                new ColumnDefinition { Width = GridLength.Star },
                            },
                            Children = {
                                fechaLabel,
                                refLabel,
                            },
                        },
                        new BoxView {
                            Style = GetStyle( "SeparatorLight", parentValues ),
                        },
                        especialidadLabel,
                        pacienteLabel,
                    },
                },
            };
            root.Content = frame;
            return root;
        }

        /// <summary>
        ///     Busca un estilo en los recursos de los elementos padres o de la aplicación.
        /// </summary>
        /// <param name="key">Clave del estilo.</param>
        /// <param name="parentValues">Elementos padres del DataTemplate.</param>
        /// <returns>Estilo encontrado.</returns>
        private static Style GetStyle( string key, Element[] parentValues ) {
            if ( parentValues != null ) {
                foreach ( Element element in parentValues ) {
                    // The first parent that holds the key wins, and elements that are not
                    // VisualElement are skipped. A value under that key that is not a Style makes
                    // the cast throw instead of moving on to the next parent.
                    if ( element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue( key, out object value ) )
                        return (Style)value;
                }
            }
            // The application resources are reached only when no parent holds the key, or when no
            // parents were passed.
            return (Style)Application.Current.Resources[ key ];
        }
    }
}
