using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AppPacientes.Locale;
using Xamarin.Forms;

namespace AppPacientes.CustomRenderers.CalendarControl
{
    /// <summary>
    /// Calendario de un mes: cabecera con las flechas y el mes, los nombres de los días y una rejilla
    /// de 6 semanas de botones. Los días de SpecialDates se pintan con sus colores. Al tocar un día
    /// del mes se fija SelectedDate y se ejecuta DateCommand con la fecha (DateTime) como parámetro.
    /// </summary>
    public class Calendar : ContentView
    {
        const int Semanas = 6;

        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(Calendar), null, BindingMode.TwoWay,
                propertyChanged: (bindable, anterior, nuevo) => ((Calendar)bindable).PintarDias());

        readonly Button _flechaIzquierda;
        readonly Button _flechaDerecha;
        readonly Label _titulo;
        readonly Label[] _nombresDias = new Label[7];
        readonly Button[] _dias = new Button[7 * Semanas];
        readonly DateTime[] _fechas = new DateTime[7 * Semanas];

        public Calendar()
        {
            StartDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

            _flechaIzquierda = new Button { Text = "<", WidthRequest = 50 };
            _flechaDerecha = new Button { Text = ">", WidthRequest = 50 };
            _flechaIzquierda.Clicked += (s, e) => CambiarMes(-1, LeftArrowClicked);
            _flechaDerecha.Clicked += (s, e) => CambiarMes(1, RightArrowClicked);
            _titulo = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };

            var rejilla = new Grid { ColumnSpacing = 2, RowSpacing = 2 };
            for (int c = 0; c < 7; c++)
            {
                rejilla.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                _nombresDias[c] = new Label { HorizontalTextAlignment = TextAlignment.Center };
                rejilla.Children.Add(_nombresDias[c], c, 0);
            }
            for (int i = 0; i < _dias.Length; i++)
            {
                int indice = i;
                _dias[i] = new Button { Padding = 0, HeightRequest = 40, CornerRadius = 0 };
                _dias[i].Clicked += (s, e) => PulsarDia(indice);
                rejilla.Children.Add(_dias[i], i % 7, i / 7 + 1);
            }

            Content = new StackLayout
            {
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _flechaIzquierda, _titulo, _flechaDerecha } },
                    rejilla
                }
            };
        }

        /// <summary>
        /// Día marcado como seleccionado; null si no hay ninguno.
        /// </summary>
        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        /// <summary>
        /// Primer día del mes que se muestra.
        /// </summary>
        public DateTime StartDate { get; private set; }

        public ICommand DateCommand { get; set; }

        public List<SpecialDate> SpecialDates { get; set; }

        public Color DatesBackgroundColor { get; set; } = Color.White;
        public Color DatesBackgroundColorOutsideMonth { get; set; } = Color.White;
        public Color DatesTextColor { get; set; } = Color.Black;
        public Color DatesTextColorOutsideMonth { get; set; } = Color.LightGray;

        /// <summary>
        /// Borde del día seleccionado (0: sin borde).
        /// </summary>
        public double SelectedBorderWidth { get; set; } = 1;

        /// <summary>
        /// Día con el que empieza cada semana.
        /// </summary>
        public DayOfWeek StartDay { get; set; } = DayOfWeek.Monday;

        /// <summary>
        /// Esta rejilla no ofrece la vista de meses y años: el título del mes es siempre solo texto.
        /// </summary>
        public bool EnableTitleMonthYearView { get; set; }

        public bool MonthNavigationShow
        {
            get => _flechaIzquierda.IsVisible;
            set => _flechaIzquierda.IsVisible = _flechaDerecha.IsVisible = value;
        }

        public event EventHandler<DateTimeEventArgs> LeftArrowClicked;
        public event EventHandler<DateTimeEventArgs> RightArrowClicked;

        /// <summary>
        /// Vuelve a pintar los días tras cambiar SpecialDates.
        /// </summary>
        public void RaiseSpecialDatesChanged() => PintarDias();

        protected override void OnParentSet()
        {
            base.OnParentSet();
            PintarDias();
        }

        void CambiarMes(int meses, EventHandler<DateTimeEventArgs> evento)
        {
            StartDate = StartDate.AddMonths(meses);
            PintarDias();
            evento?.Invoke(this, new DateTimeEventArgs { DateTime = StartDate });
        }

        void PulsarDia(int indice)
        {
            var fecha = _fechas[indice];
            SelectedDate = fecha;
            if (DateCommand != null && DateCommand.CanExecute(fecha))
            {
                DateCommand.Execute(fecha);
            }
        }

        void PintarDias()
        {
            var cultura = AppResources.Culture ?? System.Globalization.CultureInfo.CurrentCulture;
            var titulo = StartDate.ToString("MMMM yyyy", cultura);
            _titulo.Text = char.ToUpper(titulo[0], cultura) + titulo.Substring(1);
            _titulo.TextColor = DatesTextColor;

            for (int c = 0; c < 7; c++)
            {
                _nombresDias[c].Text = cultura.DateTimeFormat.AbbreviatedDayNames[((int)StartDay + c) % 7];
                _nombresDias[c].TextColor = DatesTextColor;
            }

            // La rejilla empieza en el StartDay de la semana que contiene el día 1.
            var primero = StartDate.AddDays(-(((int)StartDate.DayOfWeek - (int)StartDay + 7) % 7));
            for (int i = 0; i < _dias.Length; i++)
            {
                var fecha = primero.AddDays(i);
                var delMes = fecha.Month == StartDate.Month;
                var especial = delMes ? SpecialDates?.FirstOrDefault(d => d.Date.Date == fecha) : null;
                var boton = _dias[i];

                _fechas[i] = fecha;
                boton.Text = fecha.Day.ToString(cultura);
                boton.IsEnabled = delMes && (especial?.Selectable ?? true);
                boton.BackgroundColor = !delMes ? DatesBackgroundColorOutsideMonth
                    : especial != null && especial.BackgroundColor != Color.Default ? especial.BackgroundColor : DatesBackgroundColor;
                boton.TextColor = !delMes ? DatesTextColorOutsideMonth
                    : especial != null && especial.TextColor != Color.Default ? especial.TextColor : DatesTextColor;
                boton.BorderColor = DatesTextColor;
                boton.BorderWidth = delMes && SelectedDate?.Date == fecha ? SelectedBorderWidth : 0;
            }
        }
    }
}
