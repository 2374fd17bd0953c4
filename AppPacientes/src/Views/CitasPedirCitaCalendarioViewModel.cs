using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    /// <summary>
    /// Calendario de pedir cita. Pide al servidor los días del mes mostrado que tienen huecos
    /// (ObtenerFechasConHueco) y los manda a la página con el mensaje CitasPedirCitaUpdateCalendar.
    /// Un día tocado en el calendario, o el del selector con la lupa, lleva a sus horas entre HoraDesde y HoraHasta.
    /// </summary>
    public class CitasPedirCitaCalendarioViewModel : BaseViewModel
    {
        #region Variables

        bool _initialized;
        bool _errorControlCalendario;
        DateTime _diaSeleccionadoSelector = DateTime.Today;
        DateTime? _selectedDate;
        TimeSpan _horaDesde = Helper.HoraMinima;
        TimeSpan _horaHasta = Helper.HoraMaxima;
        string _textoInformativo;
        Style _labelStyle;

        #endregion

        #region Propiedades

        /// <summary>
        /// Día del selector, para ir a sus horas con la lupa.
        /// </summary>
        public DateTime DiaSeleccionadoSelector
        {
            get { return _diaSeleccionadoSelector; }
            set { _diaSeleccionadoSelector = value; OnPropertyChanged(nameof(DiaSeleccionadoSelector)); }
        }

        /// <summary>
        /// Franja horaria: los días marcados la siguen; cambiada con la página cargada, se vuelven a pedir.
        /// </summary>
        public TimeSpan HoraDesde
        {
            get { return _horaDesde; }
            set { if (_horaDesde == value) return; _horaDesde = value; OnPropertyChanged(nameof(HoraDesde)); if (_initialized) _ = CargarHuecos(); }
        }

        public TimeSpan HoraHasta
        {
            get { return _horaHasta; }
            set { if (_horaHasta == value) return; _horaHasta = value; OnPropertyChanged(nameof(HoraHasta)); if (_initialized) _ = CargarHuecos(); }
        }

        /// <summary>
        /// Día marcado en el calendario (enlazado a Calendar.SelectedDate).
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return _selectedDate; }
            set { _selectedDate = value; OnPropertyChanged(nameof(SelectedDate)); }
        }

        public string TextoInformativo
        {
            get { return _textoInformativo; }
            set { _textoInformativo = value; OnPropertyChanged(nameof(TextoInformativo)); }
        }

        public Style LabelStyle
        {
            get { return _labelStyle; }
            set { _labelStyle = value; OnPropertyChanged(nameof(LabelStyle)); }
        }

        /// <summary>
        /// El calendario no se pudo crear: el texto informativo muestra el error y no se cambia.
        /// </summary>
        public bool ErrorControlCalendario
        {
            get { return _errorControlCalendario; }
            set
            {
                _errorControlCalendario = value;
                if (value) LabelStyle = ResourceHelper.GetResource("LabelAlert") as Style;
            }
        }

        /// <summary>
        /// Fecha desde la que se buscan huecos: hoy, o el primer día del mes al que se ha cambiado.
        /// </summary>
        public DateTime FechaInicioCalendario { get; set; } = DateTime.Today;

        /// <summary>
        /// Días con hueco del mes mostrado.
        /// </summary>
        public List<DateTime> ListaHuecos { get; set; } = new List<DateTime>();

        public ICommand OnDateCommand { get; private set; }
        public ICommand OnSelectDiaCommand { get; private set; }

        #endregion

        public CitasPedirCitaCalendarioViewModel()
        {
            OnDateCommand = new Command<DateTime>(SeleccionarDiaCalendario);
            OnSelectDiaCommand = new Command(async () => await IrAHoras(DiaSeleccionadoSelector));
            LabelStyle = ResourceHelper.GetResource("LabelHighlight_Medium") as Style;
        }

        /// <summary>
        /// Se llama en cada aparición de la página: la primera vez toma las horas de los parámetros
        /// de la cita; siempre vuelve a pedir los días del mes mostrado.
        /// </summary>
        public void Initialize()
        {
            var parametros = PreferencesManager.CitaDatos?.CitaParametros;
            if (parametros == null)
            {
                Navigator.GoBack();
                return;
            }

            if (!_initialized)
            {
                if (parametros.HoraHasta > parametros.HoraDesde)
                {
                    HoraDesde = parametros.HoraDesde;
                    HoraHasta = parametros.HoraHasta;
                }
                _initialized = true;
            }

            _ = CargarHuecos();
        }

        /// <summary>
        /// Pide los días con hueco desde FechaInicioCalendario hasta el final de su mes. Si mientras
        /// tanto se ha cambiado de mes o de franja horaria, la respuesta se descarta.
        /// </summary>
        public async Task CargarHuecos()
        {
            var parametros = PreferencesManager.CitaDatos?.CitaParametros;
            if (parametros == null) return;

            var desde = FechaInicioCalendario.Date;
            var franja = (HoraDesde, HoraHasta);
            var fechas = new List<DateTime>();
            string mensajeUsuario = null;
            IsBusy = true;
            try
            {
                parametros.FechaHuecosDesde = desde;
                parametros.FechaHuecosHasta = new DateTime(desde.Year, desde.Month, 1).AddMonths(1).AddMinutes(-1);
                parametros.HoraDesde = HoraDesde;
                parametros.HoraHasta = HoraHasta;

                var respuesta = await WSCitas.ObtenerFechasConHueco(parametros);
                mensajeUsuario = respuesta?.MensajeUsuario;
                if (respuesta != null && respuesta.Ok)
                {
                    fechas = JsonParser.Deserialize<List<DateTime>>(respuesta.DatosRespuesta) ?? fechas;
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción al obtener las fechas con hueco", ex);
            }

            if (FechaInicioCalendario.Date != desde || franja != (HoraDesde, HoraHasta)) return;

            ListaHuecos = fechas.Select(f => f.Date).Distinct().ToList();
            if (!ErrorControlCalendario)
            {
                bool hayHuecos = ListaHuecos.Any();
                TextoInformativo = hayHuecos ? AppResources.CitasPedirCitaCalendario_Informacion
                    : string.IsNullOrWhiteSpace(mensajeUsuario) ? AppResources.Citas_NoHuecos : mensajeUsuario;
                LabelStyle = ResourceHelper.GetResource(hayHuecos ? "LabelHighlight_Medium" : "LabelAlert") as Style;
            }
            IsBusy = false;

            _appManager.MessagingService.Send(Mensaje.CitasPedirCitaUpdateCalendar, ListaHuecos);
        }

        /// <summary>
        /// Un día sin huecos solo muestra el aviso.
        /// </summary>
        private async void SeleccionarDiaCalendario(DateTime dia)
        {
            if (IsBusy) return;

            if (!ListaHuecos.Contains(dia.Date))
            {
                await UIManager.DisplayAlert(AppResources.Citas_NoHuecos);
                return;
            }
            await IrAHoras(dia);
        }

        /// <summary>
        /// Guarda el día y la franja horaria en los datos de la cita y abre sus horas.
        /// </summary>
        private async Task IrAHoras(DateTime dia)
        {
            var datos = PreferencesManager.CitaDatos;
            if (IsBusy || datos?.CitaParametros == null) return;

            datos.FechaSeleccionada = dia.Date;
            datos.CitaParametros.HoraDesde = HoraDesde;
            datos.CitaParametros.HoraHasta = HoraHasta;
            await _appManager.Navigator.GoToPage(Pagina.CitasPedirCitaHoras);
        }
    }
}
