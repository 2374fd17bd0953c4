/*
 * Builds a read-only summary of an appointment being booked from the shared
 * PreferencesManager.CitaDatos.CitaParametros, and books it through WSCitas.DarCita when the
 * confirm command runs. The constructor copies patient, payer, centre, specialty, resource, date
 * and resource condition text into bindable properties, whose setters raise OnPropertyChanged for
 * the view. PedirCita reads the same shared parameters again at confirm time, so they must still
 * be set then. A failed booking returns to the calendar page, and a successful one shows a
 * confirmation and goes home.
 */
using System;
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
    /// Holds no booking state of its own beyond the display copies; the request sent is whatever
    /// the shared preferences contain when the command fires.
    /// </summary>
    public class CitasDetalleCitaViewModel : BaseViewModel
    {
        #region Variables

        bool _isPedirCita;
        string _pagador;
        string _centro;
        string _especialidad;
        string _facultativo;
        string _nomPaciente;
        DateTime _fechaHora;
        string _comentarioRecurso;

        #endregion

        #region Propiedades
        public bool IsPedirCita
        {
            get { return _isPedirCita; }
            set
            {
                _isPedirCita = value;
                OnPropertyChanged(nameof(IsPedirCita));
            }
        }

        public string Pagador
        {
            get { return _pagador; }
            set
            {
                _pagador = value;
                OnPropertyChanged(nameof(Pagador));
            }
        }

        public string Centro
        {
            get { return _centro; }
            set
            {
                _centro = value;
                OnPropertyChanged(nameof(Centro));
            }
        }

        public string Especialidad
        {
            get { return _especialidad; }
            set
            {
                _especialidad = value;
                OnPropertyChanged(nameof(Especialidad));
            }
        }

        public string Facultativo
        {
            get { return _facultativo; }
            set
            {
                _facultativo = value;
                OnPropertyChanged(nameof(Facultativo));
            }
        }

        public string NomPaciente
        {
            get { return _nomPaciente; }
            set
            {
                _nomPaciente = value;
                OnPropertyChanged(nameof(NomPaciente));
            }
        }

        public DateTime FechaHora
        {
            get { return _fechaHora; }
            set
            {
                _fechaHora = value;
                OnPropertyChanged(nameof(FechaHora));
            }
        }

        public string ComentarioRecurso
        {
            get { return _comentarioRecurso; }
            set
            {
                _comentarioRecurso = value;
                OnPropertyChanged(nameof(ComentarioRecurso));
            }
        }

        public ICommand OnConfirmarCita { get; private set; }
        #endregion

        #region Constructor

        public CitasDetalleCitaViewModel()
        {
            // The command is created before the try block, so confirming stays available even if
            // loading the display fields fails.
            OnConfirmarCita = new Command(PedirCita);
            try
            {
                // True only when a slot has been chosen; a null CitaDatos or CitaParametros gives
                // false.
                IsPedirCita = PreferencesManager.CitaDatos?.CitaParametros?.HuecoCita != null;
                var citaMedica = PreferencesManager.CitaDatos?.CitaParametros;
                if (citaMedica != null)
                {
                    NomPaciente = citaMedica.Paciente?.NombreApellidos;
                    // Pagador, Centro, Especialidad and HuecoCita are read without null checks, so
                    // a null one throws into the catch and leaves the remaining properties at
                    // their defaults.
                    Pagador = citaMedica.Pagador.NomPagador;
                    Centro = citaMedica.Centro.NomCentro;
                    Especialidad = citaMedica.Especialidad.NomEspecialidad;
                    Facultativo = citaMedica.HuecoCita.Recurso?.NomRecurso;

                    var peticiones = PreferencesManager.CitaDatos?.CitaParametros?.PeticionesCita;
                    // When requests exist, their test titles replace the specialty name, one per
                    // line; titles "A" and "B" give "A\nB\n", with a trailing newline.
                    if (peticiones != null && peticiones.Any())
                    {
                        Especialidad = string.Empty;
                        foreach (var item in peticiones)
                        {
                            Especialidad += item.TituloPrueba + "\n";
                        }
                    }

                    FechaHora = citaMedica.HuecoCita.Fecha;
                    ComentarioRecurso = citaMedica.HuecoCita.Recurso?.TextoCondicion;
                }
            }
            catch (Exception ex)
            {
                // Logged and not rethrown, so construction completes with whatever properties were
                // set before the exception.
                Logger.LogFatal("Excepcion al inicializar CitasDetalleCitaViewModel", ex);
            }
        }
        #endregion
        #region Funciones y metodos
        /// <summary>
        /// Runs from the Command, so nothing awaits it; every exception has to be handled inside.
        /// </summary>
        private async void PedirCita()
        {
            try
            {
                IsBusy = true;
                var respuesta = await WSCitas.DarCita(PreferencesManager.CitaDatos.CitaParametros);
                // A null response or any code other than Ok counts as failure; the server message
                // is shown only when it is not blank, and the user is sent back to the calendar
                // either way.
                if (respuesta == null || respuesta.CodigoRespuesta != (int)DataContracts.CodigoRespuestaApp.Ok)
                {
                    if (!string.IsNullOrWhiteSpace(respuesta?.MensajeUsuario))
                    {
                        await UIManager.DisplayAlert(respuesta.MensajeUsuario, "", "Ok", "");
                    }
                    await Navigator.GoBackToPage(Pagina.CitasPedirCitaCalendario);
                }
                else
                {
                    // Continues on the captured context so the navigation that follows runs from
                    // the same context as the alert.
                    await UIManager.DisplayAlert(AppResources.CitasPedirCitaCalendario_CitaCreada, "", "Ok", "").ConfigureAwait(true);
                    await Navigator.GoHome();
                }
                // Runs only after navigation has completed; the catch resets it too.
                IsBusy = false;

            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepcion al pedir cita CitasDetalleCitaViewModel", ex);
                IsBusy = false;
            }

        }
        #endregion
    }
}
