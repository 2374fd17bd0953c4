/*
 * Shows a calendar of days that have free appointment slots and keeps it in step with a view
 * model. The constructor builds the calendar, binds its selected date and date command to
 * CitasPedirCitaCalendarioViewModel, and puts it at the top of calendarLayout. While the page is
 * visible, it listens for a message carrying a list of dates, and each list is drawn as blue,
 * selectable days. A month arrow sets the view model's starting date to today or the reported
 * date, then reloads the slots. The month cache _mesesCache is shared by UpdateCalendar,
 * FindMesCache and the arrow handler.
 */
using AppPacientes.CustomRenderers.CalendarControl;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models.Enums;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CitasPedirCitaCalendarioPage : CustomRenderers.ExtendedContentPage
    {
        /// <summary>
        /// Holds one list of highlighted days per cached month; FindMesCache identifies a month by
        /// the first entry of its list.
        /// </summary>
        private List<List<SpecialDate>> _mesesCache;
        private CitasPedirCitaCalendarioViewModel _viewModel;

        private Calendar citasCalendar;
        private readonly Color blue = (Color)Application.Current.Resources["BlueBridania"];
        private readonly Color defaultTextColor = (Color)Application.Current.Resources["DefaultTextColor"];

        /// <summary>
        /// Constructor
        /// </summary>
        public CitasPedirCitaCalendarioPage()
        {
            // This must run before CrearCalendario, because the calendar is inserted into
            // calendarLayout, which is created from the XAML here.
            InitializeComponent();

            _viewModel = new CitasPedirCitaCalendarioViewModel();
            BindingContext = _viewModel;
            CrearCalendario();


        }

        /// <summary>
        /// Crear el calendario
        /// </summary>
        private void CrearCalendario()
        {
            try
            {

                citasCalendar = new Calendar
                {
                    BackgroundColor = Color.Transparent,
                    DatesBackgroundColor = Color.White,
                    DatesBackgroundColorOutsideMonth = Color.White,
                    DatesTextColorOutsideMonth = Color.White,
                    DatesTextColor = defaultTextColor,
                    EnableTitleMonthYearView = false,
                    MonthNavigationShow = true,
                    SelectedBorderWidth = 0,
                    StartDay = DayOfWeek.Monday
                };
                // Both arrows use the same handler, which works from the date carried by the event
                // and not from which arrow was pressed.
                citasCalendar.LeftArrowClicked += citasCalendar_ArrowClicked;
                citasCalendar.RightArrowClicked += citasCalendar_ArrowClicked;
                
                citasCalendar.BindingContext = _viewModel;
                citasCalendar.SetBinding(Calendar.SelectedDateProperty, nameof(CitasPedirCitaCalendarioViewModel.SelectedDate));
                citasCalendar.DateCommand = _viewModel.OnDateCommand;
                // The calendar starts with no highlighted days and an empty cache, until a date
                // list arrives.
                citasCalendar.SpecialDates = null;
                _mesesCache = new List<List<SpecialDate>>();

                // Index 0 puts the calendar ahead of the layout's other children.
                calendarLayout.Children.Insert(0, citasCalendar);
            }
            catch (Exception e)
            {
                Logger.LogError("Error al cargar el calendario de huecos", e, nameof(CrearCalendario));
                // If the calendar cannot be built, the view model gets an error flag and a message
                // text in its place.
                _viewModel.ErrorControlCalendario = true;
                _viewModel.TextoInformativo = AppResources.CitasPedirCitaCalendario_ErrorCalendario;
            }
        }

        /// <summary>
        /// Lo primero que se dispara una página en la que entramos
        /// </summary>
        protected override void OnAppearing()
        {
            try
            {
                // The subscription is made before Initialize, so an update sent while the view
                // model initializes is already handled.
                _appManager.MessagingService.Subscribe<List<DateTime>>(Mensaje.CitasPedirCitaUpdateCalendar,
                 (sender, list) =>
                 {
                     // The message callback may run off the UI thread, so the calendar is updated
                     // on the main thread.
                     Device.BeginInvokeOnMainThread(new Action(() =>
                     {
                         UpdateCalendar(list);

                     }));

                 });
                

              
                _viewModel.Initialize();
            }
            catch (Exception e)
            {
                Logger.LogError(e.ToString(), null, nameof(OnAppearing));
            }

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Dropping the highlighted days means a later visit shows none until a new list
            // arrives.
            citasCalendar.SpecialDates = null;

            // This undoes the subscription made in OnAppearing.
            _appManager.MessagingService.Unsubscribe<List<DateTime>>(Mensaje.CitasPedirCitaUpdateCalendar);
            
            base.OnDisappearing();
        }

        /// <summary>
        /// Buscar pos mes en la caché
        /// </summary>
        /// <param name="fecha">Fecha a buscar en el mes</param>
        /// <returns>Posición donde está el mes en la caché; o -1 si no está en la caché</returns>
        private int FindMesCache(DateTime fecha)
        {
            int posicion = -1;
            if (_mesesCache == null || _mesesCache.Count == 0)
                return posicion;

            // The loop stops at the first match. Only the month number of each list's first entry
            // is compared, so a list starting on the 3rd of March matches any March date, whatever
            // the year.
            for (int i = 0; posicion == -1 && i < _mesesCache.Count; i++)
            {
                if (_mesesCache[i].Count > 0 && _mesesCache[i][0].Date.Month == fecha.Month)
                    posicion = i;
            }

            return posicion;
        }
        #region EVENTOS


        /// <summary>
        /// Called on the main thread when CitasPedirCitaUpdateCalendar is received. With a null or
        /// empty list no day is highlighted; the selection is cleared and the calendar redrawn.
        /// </summary>
        private void UpdateCalendar(List<DateTime> fechas = null)
        {
            _viewModel.IsBusy = true;
            try
            {
                if (fechas != null && fechas.Count > 0)
                {
                    // Actualizar caché
                    _mesesCache.Clear();
                    // posMes is still -1 when it reaches the check below, so one new list is added
                    // and posMes becomes 0.
                    var posMes = -1;

                   
                    if (posMes == -1)
                    {
                        _mesesCache.Add(new List<SpecialDate>());
                        posMes = _mesesCache.Count - 1;
                    }
                    // Every date is added to that single list, whatever its month.
                    foreach (var fecha in fechas)
                    {
                        SpecialDate sd = new SpecialDate(fecha)
                        {
                            BackgroundColor = blue,
                            TextColor = Color.White,
                            Selectable = true
                        };

                        _mesesCache[posMes].Add(sd);
                        
                    }
                    citasCalendar.SpecialDates = _mesesCache[posMes];
                    // The calendar keeps its reference to the list that was just built. Clearing
                    // the cache leaves it empty, so FindMesCache returns -1 until the cache is
                    // filled again.
                    _mesesCache.Clear();

                }
                else citasCalendar.SpecialDates = null;
                // The selection is cleared so that a day chosen earlier does not stay selected
                // after the highlights change. The call below redraws the calendar.
                citasCalendar.SelectedDate = null;
                citasCalendar.RaiseSpecialDatesChanged();
            }
            catch (Exception ex)
            {
                IsBusy = false;
                Logger.LogFatal("Excepcion en CitasPedirCitaCalendarioPage.UpdateCalendar(): ", ex, nameof(UpdateCalendar));
            }
            _viewModel.IsBusy = false;
        }

        /// <summary>
        /// The handler is async void, so the try block is the only place where a failure from the
        /// awaited CargarHuecos is caught.
        /// </summary>
        private async void citasCalendar_ArrowClicked(object sender, DateTimeEventArgs e)
        {
            try
            {
                // A month that is not found in the cache is drawn with an empty list, so none of
                // its days are highlighted.
                List<SpecialDate> specialDates = new List<SpecialDate>();

                int pos = FindMesCache(e.DateTime);
                if (pos >= 0)
                {
                    specialDates = _mesesCache[pos];
                }

                citasCalendar.SpecialDates = specialDates;
                citasCalendar.RaiseSpecialDatesChanged();


                // In the current month, loading starts from today and not from the event's date,
                // so earlier days of the month are not used as the start.
                if (e.DateTime.Date.Month == DateTime.Today.Month && e.DateTime.Year == DateTime.Today.Year)
                {

                    PreferencesManager.CitaDatos.FechaSeleccionada = DateTime.Today;
                    _viewModel.FechaInicioCalendario = PreferencesManager.CitaDatos.FechaSeleccionada;
                  

                }
                else
                {
                    PreferencesManager.CitaDatos.FechaSeleccionada = e.DateTime.Date;
                    _viewModel.FechaInicioCalendario = PreferencesManager.CitaDatos.FechaSeleccionada;
                }
                // ListaHuecos is emptied before the slots are reloaded, so it holds nothing from
                // the previous month while the load runs.
                _viewModel.ListaHuecos = new List<DateTime>();
                await _viewModel.CargarHuecos(); 

            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), null, nameof(citasCalendar_ArrowClicked));
            }
        }




    }
    #endregion
}
