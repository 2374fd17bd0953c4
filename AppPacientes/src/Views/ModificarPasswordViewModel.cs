/*
 * Backs a password change form for a patient, used both by a logged-in user and for a restore
 * started from an app link. The constructor takes the pending link from Extras.AppLink and clears
 * it. InicializaUsuario then picks the patient from that link, or from the logged-in user.
 * ModificarPasswordExecute checks the three fields, sends both passwords through Helper.Encrypt to
 * WSUsuario and navigates on success. EsRestauracionPassword comes from the captured link and
 * decides whether the current password is required and where navigation goes afterwards.
 */
using DataContracts;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    public class ModificarPasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by InicializaUsuario. The update request is sent only while both its PacienteId and
        /// CentroId are non-null.
        /// </summary>
        PacienteDto _paciente;
        public PacienteDto Paciente
        {
            get => _paciente;
            set
            {
                _paciente = value;
                OnPropertyChanged(nameof(Paciente));
            }
        }
        string _passwordActual;
        public string PasswordActual
        {
            get => _passwordActual;
            set
            {
                _passwordActual = value;
                OnPropertyChanged(nameof(PasswordActual));
            }
        }
        /// <summary>
        /// The three *IsPassword flags are set true in the constructor, so each entry begins
        /// masked. ToggleIsPassword flips one of them at a time.
        /// </summary>
        bool _passwordActualIsPassword;
        public bool PasswordActualIsPassword
        {
            get => _passwordActualIsPassword;
            set
            {
                _passwordActualIsPassword = value;
                OnPropertyChanged(nameof(PasswordActualIsPassword));
            }
        }

        string _passwordNuevo;
        public string PasswordNuevo
        {
            get => _passwordNuevo;
            set
            {
                _passwordNuevo = value;
                OnPropertyChanged(nameof(PasswordNuevo));
            }
        }
        bool _passwordNuevoIsPassword;
        public bool PasswordNuevoIsPassword
        {
            get => _passwordNuevoIsPassword;
            set
            {
                _passwordNuevoIsPassword = value;
                OnPropertyChanged(nameof(PasswordNuevoIsPassword));
            }
        }

        string _passwordRepite;
        public string PasswordRepite
        {
            get => _passwordRepite;
            set
            {
                _passwordRepite = value;
                OnPropertyChanged(nameof(PasswordRepite));
            }
        }
        bool _passwordRepiteIsPassword;
        public bool PasswordRepiteIsPassword
        {
            get => _passwordRepiteIsPassword;
            set
            {
                _passwordRepiteIsPassword = value;
                OnPropertyChanged(nameof(PasswordRepiteIsPassword));
            }
        }

        /// <summary>
        /// Filled once in the constructor and read through the field. The setter raises a change
        /// only for AppLinkData, not for EsRestauracionPassword or InformacionUsuario.
        /// </summary>
        AppLinkDataDto _appLinkData;
        public AppLinkDataDto AppLinkData
        {
            get => _appLinkData;
            set
            {
                _appLinkData = value;
                OnPropertyChanged(nameof(AppLinkData));
            }
        }

        /// <summary>
        /// Falls back to the patient id as text when NombreApellidos is null. With no Paciente both
        /// arguments are null and string.Format renders the placeholder empty. It is computed on
        /// each read, so InicializaUsuario raises its change once Paciente is set.
        /// </summary>
        public string InformacionUsuario => string.Format(System.Globalization.CultureInfo.CurrentCulture, AppResources.ModificarPassword_Usuario, Paciente?.NombreApellidos ?? Paciente?.PacienteId?.ToString());
        /// <summary>
        /// True only when a link was captured and its TipoAppLink equals the LinkModificarPassword
        /// enum value cast to int.
        /// </summary>
        public bool EsRestauracionPassword => _appLinkData != null && _appLinkData.TipoAppLink == (int)TipoAppLink.LinkModificarPassword;

        #region Public Properties
        public ICommand OnModificarPassword { get; private set; }
        public ICommand ToggleIsPasswordCommand { get; private set; }
        #endregion

        #region Constructors
        public ModificarPasswordViewModel() : base()
        {
            // IsBusy is held for the synchronous setup and cleared at the end of the constructor.
            IsBusy = true;
            #region Commands
            OnModificarPassword = new Command(ModificarPasswordExecute);
            ToggleIsPasswordCommand = new Command<string>(ToggleIsPassword);
            #endregion

            PasswordActualIsPassword = true;
            PasswordNuevoIsPassword = true;
            PasswordRepiteIsPassword = true;

            // Taking the link and then nulling Extras.AppLink means a later instance starts
            // without it, unless Extras.AppLink is set again.
            _appLinkData = Extras.AppLink;
            Extras.AppLink = null;
            IsBusy = false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Carga las datos del usuario dependiendo si es cambio de contraseña o restauración de la misma
        /// </summary>
        public async Task InicializaUsuario()
        {
            // A captured link wins and its patient is used as is. Otherwise a new PacienteDto is
            // built from the logged-in user, with null fields when nobody is logged in.
            if (_appLinkData != null)
                Paciente = _appLinkData.Paciente;
            else
                Paciente = new PacienteDto { PacienteId = GestorUsuarios.UsuarioLogado?.PacienteId, CentroId = GestorUsuarios.UsuarioLogado?.CentroId, NombreApellidos = GestorUsuarios.UsuarioLogado?.NombreApellidos };

            // If either id is missing, the user is sent to the login page and the
            // InformacionUsuario change below is skipped.
            if (Paciente?.PacienteId == null || Paciente?.CentroId == null)
            {
                await _appManager.Navigator.GoToPage(AppPacientes.Models.Enums.Pagina.Login);
                return;
            }
            OnPropertyChanged(nameof(InformacionUsuario));
        }

        /// <summary>
        /// Muestra u oculta el texto de los entries de la contraseña
        /// </summary>
        /// <param name="param">0: PasswordActual, 1: PasswordNuevo, 2: PasswordRepite</param>
        private void ToggleIsPassword(string param)
        {
            // Any other parameter, including null, changes nothing.
            if (param == "0")
                PasswordActualIsPassword = !PasswordActualIsPassword;
            else if (param == "1")
                PasswordNuevoIsPassword = !PasswordNuevoIsPassword;
            else if (param == "2")
                PasswordRepiteIsPassword = !PasswordRepiteIsPassword;
        }

        /// <summary>
        /// Comprueba las condiciones para desbloquear el boton de Modificar contraseña
        /// </summary>
        public bool ModificarPasswordCanExecute()
        {
            // Uses the same checks as ModificarPasswordExecute. Both new fields must be non-blank
            // and equal by ordinal comparison, and the current password must be non-blank unless
            // this is a restore. For example, "abc" and "abc " differ, so it returns false.
            return
            (
                !string.IsNullOrWhiteSpace(this.PasswordNuevo) &&
                !string.IsNullOrWhiteSpace(this.PasswordRepite) &&
                this.PasswordNuevo == this.PasswordRepite &&
                (EsRestauracionPassword || (!EsRestauracionPassword && !string.IsNullOrWhiteSpace(this.PasswordActual)))
            );
        }

        /// <summary>
        /// Modifica la contraseña del usuario
        /// </summary>
        public async void ModificarPasswordExecute()
        {
            // Wraps the whole flow because this is an async void command handler. Any exception
            // from the service call, alerts or navigation is logged, clears IsBusy and shows the
            // generic error alert.
            try
            {
                // Checked before IsBusy is set, so this exit to the main menu leaves IsBusy
                // unchanged.
                if (Paciente?.PacienteId == null || Paciente?.CentroId == null)
                {
                    await _appManager.Navigator.GoToPage(AppPacientes.Models.Enums.Pagina.MenuPrincipal);
                    return;
                }

                this.IsBusy = true;

                // Blank fields are reported before a mismatch. Each failure resets IsBusy before
                // returning, so the form stays usable.
                if (string.IsNullOrWhiteSpace(this.PasswordNuevo) || string.IsNullOrWhiteSpace(this.PasswordRepite) || (!EsRestauracionPassword && string.IsNullOrWhiteSpace(this.PasswordActual)))
                {
                    await UIManager.DisplayAlert(AppResources.Formulario_RelleneCampos);
                    this.IsBusy = false;
                    return;
                }
                else if (!this.PasswordNuevo.Equals(this.PasswordRepite))
                {
                    await UIManager.DisplayAlert(AppResources.ModificarPassword_Coincidir);
                    this.IsBusy = false;
                    return;
                }

                ActualizarPasswordDto peticion = new ActualizarPasswordDto();
                peticion.Paciente = this.Paciente;
                peticion.EsRestauracionPassword = this.EsRestauracionPassword;
                // Both passwords go into the request. In a restore PasswordActual can be blank,
                // because the check above skips it there.
                peticion.PasswordActualCifrado = Helper.Encrypt(this.PasswordActual);
                peticion.PasswordNuevoCifrado = Helper.Encrypt(this.PasswordNuevo);

                // The same encrypted new password sent here is what UpdatePasswordUsuarios stores
                // locally on success.
                RespuestaAppDto respuesta = await WSUsuario.ActualizarPasswordUsuario(peticion);

                if (respuesta != null)
                {
                    // A server message is shown whether Ok is true or false. The generic error
                    // alert appears only for a failure with no message, so one response yields at
                    // most one alert here.
                    if (!string.IsNullOrWhiteSpace(respuesta.MensajeUsuario))
                        await UIManager.DisplayAlert(respuesta.MensajeUsuario);

                    if (respuesta.Ok)
                    {
                        // PacienteId was checked non-null at the start of the method before Value
                        // is read.
                        GestorUsuarios.UpdatePasswordUsuarios(this.Paciente.PacienteId.Value, peticion.PasswordNuevoCifrado);
                        // A restore ends on the login page with the current page finished, while a
                        // normal change just goes back.
                        if (EsRestauracionPassword)
                            await _appManager.Navigator.GoToPage(AppPacientes.Models.Enums.Pagina.Login, finishCurrent: true);
                        else
                            Navigator.GoBack();
                    }
                    else if (string.IsNullOrWhiteSpace(respuesta.MensajeUsuario))
                    {
                        await UIManager.DisplayAlert(AppResources.ErrorPeticion);
                    }
                }

                // A null response leaves the form open with no alert.
                this.IsBusy = false;
            }
            catch (Exception ex) { Debug.Logger.LogError(ex.ToString(), callerName: nameof(ModificarPasswordExecute)); this.IsBusy = false; await UIManager.DisplayAlert(AppResources.ErrorPeticion); }
        }
        #endregion
    }
}
