/*
 * Backs the contact page, where a patient can request a callback within an hour window, open a
 * contact form or email, or browse center phone numbers. The constructor wires the commands and
 * takes the pending app link, which then shapes the callback phone number and payload. Initialize
 * fetches contact info and the phone-validation status off the UI thread, then applies the phone,
 * email, URL, schedule text and hour list on the main thread. IsBusy is raised in the constructor
 * and cleared when Initialize finishes, and SolicitarLlamada toggles it around its request.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using DataContracts;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    public class ContactoViewModel : BaseViewModel
    {
        #region Variables
        private ObservableCollection<DateTime> _listaHoras;
        private DateTime? _selectedDesde;
        private DateTime? _selectedHasta;
        private string _telefonoCallMe;
		private string _informacionHorario;
		private bool _telefonoValidado;
		/// <summary>
		/// Initialize gives these contact targets defaults and replaces them with server values
		/// when present; EnviarEmail prefers the URL over the email.
		/// </summary>
		private string _emailAtencion { get; set; }
		private string _urlContacto { get; set; }

		/// <summary>
		/// Taken once from Extras.AppLink in the constructor; it stays null when the page is opened
		/// without a link.
		/// </summary>
		private AppLinkDataDto _appLinkData { get; set; }
        #endregion

        #region Propiedades

        public ObservableCollection<DateTime> ListaHoras
        {
            set
            {
                _listaHoras = value;
                OnPropertyChanged(nameof(ListaHoras));
            }
            get
            {
                return this._listaHoras;
            }
        }
        public DateTime? SelectedDesde
        {
            set
            {
                // Once the hour list has items, a null assignment is dropped, so the selection
                // keeps its last value instead of being cleared.
                if (ListaHoras?.Count > 0 && value == null)
                    return;

                _selectedDesde = value;
                OnPropertyChanged(nameof(SelectedDesde));
            }
            get
            {
                return this._selectedDesde;
            }
        }
        public DateTime? SelectedHasta
        {
            set
            {
                if (ListaHoras?.Count > 0 && value == null)
                    return;

                _selectedHasta = value;
                OnPropertyChanged(nameof(SelectedHasta));
            }
            get
            {
                return this._selectedHasta;
            }
        }
        public string TelefonoCallMe
        {
            set
            {
                _telefonoCallMe = value;
                OnPropertyChanged(nameof(TelefonoCallMe));
            }
            get
            {
                return this._telefonoCallMe;
            }
        }
		public string InformacionHorario
		{
			set
			{
				_informacionHorario = value;
				OnPropertyChanged(nameof(InformacionHorario));
			}
			get
			{
				return _informacionHorario;
			}
		}
		public bool TelefonoValidado
		{
			set
			{
				_telefonoValidado = value;
				OnPropertyChanged(nameof(TelefonoValidado));
			}
			get
			{
				return _telefonoValidado;
			}
		}
		#endregion

		#region Commands

		public ICommand AbrirValidacionCommand { get; private set; }
		public ICommand OnSolicitarLlamadaCommand { get; private set; }
		public ICommand OnLlamarCentrosCommand { get; private set; }
		public ICommand OnEmailCommand { get; private set; }
        #endregion

        /// <summary>
        /// Returns true straight away for an oncology treatment link. Otherwise, if an SMS
        /// validation was started, it asks the server and confirms locally on success, then treats
        /// any non-blank stored phone as validated. Any exception is logged and yields false.
        /// </summary>
        private async Task<bool> EstaTelefonoValidado()
        {
			bool validado = false;
			try
			{
				// Oncology links skip SMS validation entirely.
				if (_appLinkData != null && _appLinkData.TipoAppLink == (int)TipoAppLink.TratamientoOncologico)
				{
					return true;
				}
				// Comprobar que el teléfono está validado
				if (PreferencesManager.Preferences?.EstadoValidacionSMS != null && PreferencesManager.Preferences.EstadoValidacionSMS.IsValidacionIniciada)
				{
					// Comprobando si ha validado el teléfono
					var resp = await _appManager.ServiceManager.EstaTelefonoValidado(PreferencesManager.Preferences.EstadoValidacionSMS.Telefono).ConfigureAwait(false);
					// The local confirmation runs only when the server reports the number as
					// validated; otherwise the stored phone decides the result below.
					if (resp != null && resp.Estado)
					{
						// Teléfono validado
						await PreferencesManager.ConfirmarValidacionTelefono().ConfigureAwait(false);
					}
				}

				// Teléfono validado
				validado = !string.IsNullOrWhiteSpace(PreferencesManager.Preferences.Telefono);
			}
			catch (Exception ex)
			{
				Logger.LogFatal("Excepción al comprobar la validación del teléfono", ex, nameof(EstaTelefonoValidado));
			}
			return validado;
		}

		/// <summary>
		/// Normalises the stored phone with LimpiaTelefono. An oncology link's own callback phone
		/// wins when it is non-null, and the stored phone is the fallback.
		/// </summary>
		private void SetTelefono()
		{
			string telefono = Helper.LimpiaTelefono(PreferencesManager.Preferences?.Telefono);
			if (_appLinkData != null && _appLinkData.TipoAppLink == (int)TipoAppLink.TratamientoOncologico)
			{
				TelefonoCallMe = _appLinkData.TelefonoCallMe ?? telefono;
			}
			else
			{ 
				TelefonoCallMe = telefono;
			}
		}

		#region Constructor

		public ContactoViewModel()
        {
            IsBusy = true;
			AbrirValidacionCommand = new Command(AbrirValidacion);
			OnSolicitarLlamadaCommand = new Command(SolicitarLlamada);
			OnEmailCommand = new Command(EnviarEmail);
			OnLlamarCentrosCommand = new Command(VerCentros);
			
			// Clearing the shared slot after reading it means the link is used by this instance
			// only, so a later instance starts without it.
			_appLinkData = Extras.AppLink;
			Extras.AppLink = null;
		}
        #endregion

        #region MétodosPublicos
        /// <summary>
        /// async void, so callers cannot await it; failures are logged here. The network calls run
        /// off the UI thread, and every property change is marshalled to the main thread.
        /// </summary>
        public async void Initialize()
        {
			try
			{
				// Obtener la lista de centros y teléfonos de contacto
				var respuestaContacto = await WSConfiguracion.ObtenerInformacionContacto().ConfigureAwait(false);

				// Comprobar que el teléfono está validado
				var telefonoValidado = await EstaTelefonoValidado().ConfigureAwait(false);

				// Poner los datos en los controles en el hilo principal de la interfaz de usuario
				Device.BeginInvokeOnMainThread(() =>
				{
					try
					{
						TelefonoValidado = telefonoValidado;
						SetTelefono();
						// These defaults apply even when the contact request fails; server values
						// below replace them only on an Ok response.
						_emailAtencion = "info@hospital.example";
						_urlContacto = "https://contacto.hospital.example/";

						// Cargar datos del centro al contenido
						if (respuestaContacto != null && respuestaContacto.CodigoRespuesta == (int)CodigoRespuestaApp.Ok)
						{
							// The values are read from stored preferences, and the response code
							// only decides whether they are used.
							InformacionContactoDto contactoInfo = PreferencesManager.Preferences.ContactoInfo;
							if (!string.IsNullOrWhiteSpace(contactoInfo?.Email))
							{
								_emailAtencion = contactoInfo.Email;
							}

							if (!string.IsNullOrWhiteSpace(contactoInfo?.UrlContacto))
							{
								_urlContacto = contactoInfo.UrlContacto;
							}

							string diaInicioCallCenter = Helper.GetDiaSemanaFromInt(contactoInfo.DiaInicioCallCenter);
							string diaFinCallCenter = Helper.GetDiaSemanaFromInt(contactoInfo.DiaFinCallCenter);
							// The resource string receives four arguments in order: start day, end
							// day, start hour and end hour.
							InformacionHorario = string.Format(CultureInfo.CurrentCulture, AppResources.Llamame_HorarioAtencion, diaInicioCallCenter, diaFinCallCenter, contactoInfo.HoraInicioCallCenter, contactoInfo.HoraFinCallCenter);
							ListaHoras = new ObservableCollection<DateTime>(PreferencesManager.ListaHoras);
							// The default window is the whole list, first to last hour.
							SelectedDesde = ListaHoras[0];
							SelectedHasta = ListaHoras[ListaHoras.Count - 1];
							
						}
					}
					catch (Exception ex)
					{
						Logger.LogFatal("Excepción al inicializar los datos de Contacto", ex, nameof(Initialize));
					}
				});
			}
			catch (Exception ex)
			{
				Logger.LogFatal("Excepción al inicializar la página de Contacto", ex, nameof(Initialize));
			}
			finally
			{
				// Fin del indicador de trabajo en el hilo principal de la interfaz de usuario
				Device.BeginInvokeOnMainThread(() =>
				{
					// Queued on the main thread so the busy indicator is cleared on the UI thread,
					// on success or failure alike.
					IsBusy = false;
				});
			}
		}
		#endregion

		private async void VerCentros()
		{
			try
			{
				// Set before navigating so the centers list opens in its non-emergency mode.
				Extras.Contacto_Emergencias = false;
				await _appManager.Navigator.GoToPage(Pagina.ListaCentrosTelefonos).ConfigureAwait(true);
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString(), callerName: nameof(VerCentros));
			}
		}

		private async void EnviarEmail()
		{
			// The web contact form takes priority, and the email composer is used only when the
			// URL is blank.
			if (!string.IsNullOrWhiteSpace(_urlContacto))
			{
				try
				{
					// Abrir formulario web de contacto
					await Helpers.Navigator.AbrirNavegadorWeb(_urlContacto);
				}
				catch (Exception ex)
				{
					Logger.LogDebug(ex.ToString(), callerName: nameof(EnviarEmail));
				}
			}
			else if (!string.IsNullOrWhiteSpace(_emailAtencion))
			{
				try
				{
					var message = new EmailMessage
					{
						Subject = "Contacto app Salud Pacientes",
						To = new List<string>() { _emailAtencion }
					};
					await Email.ComposeAsync(message);
				}
				catch (Exception ex)
				{
					Logger.LogDebug(ex.ToString(), callerName: nameof(EnviarEmail));
				}
			}
		}

		private async void AbrirValidacion()
		{
			try
			{
				await _appManager.Navigator.GoToPage(Pagina.ValidacionSMS).ConfigureAwait(true);
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString(), callerName: nameof(AbrirValidacion));
			}
		}

		/// <summary>
		/// Builds a CallMeDto from the phone, the selected hour window and any app link data, then
		/// registers it. On success it shows a confirmation and returns; on a failed result or an
		/// exception it shows an error and opens the centers list so the patient can call directly.
		/// </summary>
		private async void SolicitarLlamada()
        {
            bool error = false;
            try
            {
				IsBusy = true;

				// App link patient data takes precedence, and the logged-in user is the fallback
				// for both IDs.
				int? pacienteId = _appLinkData?.Paciente?.PacienteId ?? GestorUsuarios.UsuarioLogado?.PacienteId;
				int? pacienteCentroId = _appLinkData?.Paciente?.CentroId ?? GestorUsuarios.UsuarioLogado?.CentroId;
				var centroCitaPeticionId = _appLinkData?.CentroCitaPeticionEmailId;

				// Only the time of day of each selection is sent; for example, a selected 09:30 on
				// any date becomes a TimeSpan of 09:30:00.
				var callMe = new CallMeDto()
                {
                    Telefono = TelefonoCallMe,
                    DesdeHoraLlamada = new TimeSpan(SelectedDesde.Value.Hour, SelectedDesde.Value.Minute, SelectedDesde.Value.Second),
                    HastaHoraLlamada = new TimeSpan(SelectedHasta.Value.Hour, SelectedHasta.Value.Minute, SelectedHasta.Value.Second),
					CitaId = _appLinkData?.CitaId,
					PeticionId =_appLinkData?.PeticionEmailId,
					PeticionCitaCentroId = centroCitaPeticionId,
					NoPresentado = _appLinkData?.NoPresentado ?? false,
					CitaPeticion = _appLinkData?.CitaPeticion ?? false,
					PacienteId = pacienteId,
					PacienteCentroId = pacienteCentroId,
					Nombre = _appLinkData?.Paciente?.NombreApellidos
				};

                var result = await WSComunes.RegistrarCallMe(callMe);

                if (result != null && result.Ok)
                {
                    // Cleared before the alert so the busy indicator is gone while the
                    // confirmation shows; the finally block clears it again harmlessly.
                    IsBusy = false;
                    await UIManager.DisplayAlert(AppResources.Llamame_Confirmado, "", "Ok", "").ConfigureAwait(true);
                    return;
                }
                else
                    error = true;
            }
            catch(Exception ex)
            {
                error = true;
                Logger.LogError(ex.ToString(), callerName: nameof(SolicitarLlamada));
            }
            finally
            {
				IsBusy = false;
				if (error)
                {
                    await UIManager.DisplayAlert(AppResources.Llamame_Error, "", "Ok", "").ConfigureAwait(true);

                    // After a failure, this sends the patient to the centers list as an
                    // alternative way to get in touch.
                    VerCentros();
                }
            }
        }

		/// <summary>
		/// Wraps a center for list binding; NombreTelefono needs Centro to be set before it is
		/// read.
		/// </summary>
		public class CentroBinding
		{
			public CentroDto Centro { get; set; }
			public string NombreTelefono
			{
				get
				{
					// For example, center "Centro Norte" with phone "900" gives "CENTRO NORTE
					// (900)"; invariant upper-casing keeps the result independent of the device
					// culture.
					return $"{Centro.NomCentro} ({Centro.Telefono})".ToUpperInvariant();
				}
			}
		}
	}
}
