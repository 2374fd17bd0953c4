/*
 * Code-behind for a multi-step login page that binds to itself: the user picks a login type
 * (patient number or alias), enters the user, then the password, and the page then signs in.
 * MoverPaso shifts PasoActual one enum value up or down and hands the target to CargarPaso, which
 * updates texts, buttons and focus on the main thread. IniciarSesion sends the credentials to the
 * user manager and then either goes to ErrorLogin, which returns to the password step, or
 * navigates onward. Values shared with other pages (redirect page, app link, reminder data,
 * auto-login) pass through static Helpers.Extras settings read in OnAppearing and CheckUsuario.
 */
using System;
using System.Threading.Tasks;
using AppPacientes.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ExtendedContentPage
    {
        /// <summary>
        /// Current login step; set it only through PasoActual so the step-derived flags are
        /// re-raised.
        /// </summary>
        private PasoLogin _pasoActual;
        /// <summary>
        /// Number of failed sign-ins reported to ErrorLogin since the page was built.
        /// </summary>
        private int _intentosLogin = 0;
        private string _usuario;
        private string _password;
        private string _imagenPassword;
        private bool _isPassword;
        private string _textoInformativo;
        private string _recordarClaveDescripcion;
        private int _tipoUsuario;
        private string _textoError;
        private string _textoBotonRecordar;
        private Keyboard _keyboardType;
        private bool _isRecordarClave;
        private string _enviarText;
        private string _placeholderUsuario;
        private string _placeholderClave;
        private bool _isVolverVisible;
        private bool _isContinuarVisible;
        private bool _isCargandoPaso;
        private bool _isVariosIntentosLogin;
        /// <summary>
        /// Set by ErrorLogin from the third failure on, and consumed by the next load of the
        /// Password step, which shows the help alert once and clears it.
        /// </summary>
        private bool _variosIntentos;
        /// <summary>
        /// App link taken from Helpers.Extras in OnAppearing and replayed only after a successful
        /// login.
        /// </summary>
        private DataContracts.AppLinkDataDto _appLink;

        /// <summary>
        /// True until CheckUsuario first runs IniciarPasos; later appearances reload the current
        /// step instead of starting over.
        /// </summary>
        public bool PrimeraVez { get; set; }

        #region Propiedades

        /// <summary>
        /// Raises change events for each computed step property too, because those have no setters
        /// of their own to notify the view.
        /// </summary>
        public PasoLogin PasoActual
        {
            get
            {
                return _pasoActual;
            }
            set
            {
                _pasoActual = value;
                OnPropertyChanged(nameof(PasoActual));
                OnPropertyChanged(nameof(IsPasoTipoUsuario));
                OnPropertyChanged(nameof(IsPasoUsuario));
                OnPropertyChanged(nameof(IsPasoPassword));
                OnPropertyChanged(nameof(MostrarBotonVolver));
                OnPropertyChanged(nameof(MostrarBotonContinuar));
            }
        }
        public bool IsPasoTipoUsuario => PasoActual == PasoLogin.TipoUsuario;
        /// <summary>
        /// The user entry shows only for the 0 and 1 login types, which are the only values
        /// SeleccionTipoLogin and CheckUsuario assign.
        /// </summary>
        public bool IsPasoUsuario => PasoActual == PasoLogin.Usuario && (TipoUsuario == 0 || TipoUsuario == 1);
        public bool IsPasoPassword => PasoActual == PasoLogin.Password;
        /// <summary>
        /// The back and continue flags share one rule: both show only on the user and password
        /// steps.
        /// </summary>
        public bool MostrarBotonVolver => PasoActual == PasoLogin.Usuario || PasoActual == PasoLogin.Password;
        public bool MostrarBotonContinuar => PasoActual == PasoLogin.Usuario || PasoActual == PasoLogin.Password;
        /// <summary>
        /// Set after a successful login so the password TextChanged handler no longer shows the
        /// continue button.
        /// </summary>
        private bool Finalizado { get; set;  }
        /// <summary>
        /// Any non-blank value also turns IsContinuarVisible on, and a blank or null one turns it
        /// off.
        /// </summary>
        public string Usuario
        {
            get => _usuario;
            set
            {
                _usuario = value;
                IsContinuarVisible = !string.IsNullOrWhiteSpace(value);
                OnPropertyChanged(nameof(Usuario));
            }
        }
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        public string ImagenPassword
        {
            get => _imagenPassword;
            set
            {
                _imagenPassword = value;
                OnPropertyChanged(nameof(ImagenPassword));
            }
        }
        /// <summary>
        /// Switching the mask also swaps the eye icon and, on the password step, refocuses the
        /// entry, so the toggle command does not take focus away from typing.
        /// </summary>
        public bool IsPassword
        {
            get => _isPassword;
            set
            {
                _isPassword = value;
                // true means the text is masked, so the icon offered is the one that shows it.
                ImagenPassword = value ? (string)Helpers.ResourceHelper.GetResource("ImagenPasswordHide") : (string)Helpers.ResourceHelper.GetResource("ImagenPasswordShow");
                OnPropertyChanged(nameof(IsPassword));
                if (PasoActual == PasoLogin.Password) PasswordEntry.Focus();
            }
        }
        public string TextoInformativo
        {
            get => _textoInformativo;
            set
            {
                _textoInformativo = value;
                OnPropertyChanged(nameof(TextoInformativo));
            }
        }
        public string RecordarClaveDescripcion
        {
            get => _recordarClaveDescripcion;
            set
            {
                _recordarClaveDescripcion = value;
                OnPropertyChanged(nameof(RecordarClaveDescripcion));
            }
        }
        /// <summary>
        /// 0 gives the patient-number placeholder, reminder text and numeric keyboard; any other
        /// value gives the alias variants with the default keyboard.
        /// </summary>
        public int TipoUsuario
        {
            get => _tipoUsuario;
            set
            {
                _tipoUsuario = value;
                if(TipoUsuario == 0)
                {
                    PlaceholderUsuario = Locale.AppResources.Login_PlaceholderUsuarioNumero;
                    RecordarClaveDescripcion = Locale.AppResources.Login_RecordarClaveDescripcionNumeroPaciente;
                    KeyboardType = Keyboard.Numeric;
                }
                else
                {
                    PlaceholderUsuario = Locale.AppResources.Login_PlaceholderUsuarioAlias;
                    RecordarClaveDescripcion = Locale.AppResources.Login_RecordarClaveDescripcionAlias;
                    KeyboardType = Keyboard.Default;
                }
                OnPropertyChanged(nameof(TipoUsuario));
            }
        }
        public string TextoError
        {
            get => _textoError;
            set
            {
                _textoError = value;
                OnPropertyChanged(nameof(TextoError));
            }
        }
        public string TextoBotonRecordar
        {
            get => _textoBotonRecordar;
            set
            {
                _textoBotonRecordar = value;
                OnPropertyChanged(nameof(TextoBotonRecordar));
            }
        }
        public Keyboard KeyboardType
        {
            get => _keyboardType;
            set
            {
                _keyboardType = value;
                OnPropertyChanged(nameof(KeyboardType));
            }
        }
        public bool IsRecordarClave
        {
            get => _isRecordarClave;
            set
            {
                _isRecordarClave = value;
                OnPropertyChanged(nameof(IsRecordarClave));
            }
        }
        public string EnviarText
        {
            get => _enviarText;
            set
            {
                _enviarText = value;
                OnPropertyChanged(nameof(EnviarText));
            }
        }
        public string PlaceholderUsuario
        {
            get => _placeholderUsuario;
            set
            {
                _placeholderUsuario = value;
                OnPropertyChanged(nameof(PlaceholderUsuario));
            }
        }
        public string PlaceholderClave
        {
            get => _placeholderClave;
            set
            {
                _placeholderClave = value;
                OnPropertyChanged(nameof(PlaceholderClave));
            }
        }
        public bool IsVolverVisible
        {
            get => _isVolverVisible;
            set
            {
                _isVolverVisible = value;
                OnPropertyChanged(nameof(IsVolverVisible));
            }
        }
        public bool IsContinuarVisible
        {
            get => _isContinuarVisible;
            set
            {
                _isContinuarVisible = value;
                OnPropertyChanged(nameof(IsContinuarVisible));
            }
        }
        public bool IsCargandoPaso
        {
            get => _isCargandoPaso;
            set
            {
                _isCargandoPaso = value;
                OnPropertyChanged(nameof(IsCargandoPaso));
            }
        }
        public bool IsVariosIntentosLogin
        {
            get => _isVariosIntentosLogin;
            set
            {
                _isVariosIntentosLogin = value;
                OnPropertyChanged(nameof(IsVariosIntentosLogin));
            }
        }
        #endregion

        #region Comandos

        /// <summary>
        /// Commands are created once in the constructor; the setters are private so the bindings
        /// keep the same instances.
        /// </summary>
        public System.Windows.Input.ICommand OnIniciarSesion { get; private set; }
        public System.Windows.Input.ICommand OnRecordar { get; private set; }
        public System.Windows.Input.ICommand OnTipoUsuarioCommand { get; private set; }
        public System.Windows.Input.ICommand OnTipoAltaCommand { get; private set; }
        public System.Windows.Input.ICommand OnMoverPasoCommand { get; private set; }
        public System.Windows.Input.ICommand ToggleIsPasswordCommand { get; private set; }
        public System.Windows.Input.ICommand FocusUsuarioCommand { get; private set; }
        public System.Windows.Input.ICommand FocusPasswordCommand { get; private set; }

        #endregion

        /// <summary>
        /// Wires the entries so Return moves forward and the continue button follows the text; call
        /// it once, after InitializeComponent, or the handlers are attached more than once.
        /// </summary>
        public void ConfiguraControles()
        {
            UserEntry.Completed += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (!string.IsNullOrWhiteSpace(Usuario))
                    {
                        // Runs the continue button's own command with "+", as if it were pressed,
                        // only when a user has been typed.
                        ContinuarButton.Command.Execute("+");
                    }
                });
            };

            PasswordEntry.Completed += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (!string.IsNullOrWhiteSpace(Password))
                    {
                        ContinuarButton.Command.Execute("+");
                    }
                });
            };

            // The continue button shows while the user text is non-blank and hides when it is
            // cleared.
            UserEntry.TextChanged += async (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (!string.IsNullOrWhiteSpace(UserEntry.Text))
                    {
                        await ShowElement(ContinuarButton);
                    }
                    else
                    {
                        await HideElement(ContinuarButton);
                    }
                });
            };

            PasswordEntry.TextChanged += async (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Shows the button only when it is hidden and login has not finished, and
                    // hides it only when it is visible and the text is blank, so repeated
                    // keystrokes change nothing.
                    if (!string.IsNullOrWhiteSpace(PasswordEntry.Text) && !ContinuarButton.IsVisible && !Finalizado)
                    {
                        await ShowElement(ContinuarButton);
                    }
                    else if (string.IsNullOrWhiteSpace(PasswordEntry.Text) && ContinuarButton.IsVisible)
                    {
                        await HideElement(ContinuarButton);
                    }
                });
            };
        }


        /// <summary>
        /// InitializeComponent must come first: later setters such as IsPassword can touch
        /// PasswordEntry, and ConfiguraControles needs the named controls.
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();

            PrimeraVez = true;
            IsPassword = true;
            IsRecordarClave = false;
            EnviarText = Locale.AppResources.LoginTitle;
            Usuario = string.Empty;
            Password = string.Empty;
            PlaceholderUsuario = Locale.AppResources.Login_PlaceholderUsuarioNumero;
            PlaceholderClave = Locale.AppResources.Login_PlaceholderUsuarioClave;
            RecordarClaveDescripcion = Locale.AppResources.Login_RecordarClaveDescripcionNumeroPaciente;
            TextoBotonRecordar = Locale.AppResources.Login_RecordarUsuario;
            // Setting TipoUsuario last overwrites the placeholder, reminder text and keyboard with
            // the patient-number variants.
            TipoUsuario = 0; // 0: Número Paciente | 1: Alias

            OnIniciarSesion = new Command(() => IniciarSesion());
            OnRecordar = new Command<string>(MuestraRecordar);
            OnTipoUsuarioCommand = new Command<string>(SeleccionTipoLogin);
            OnTipoAltaCommand = new Command<string>(SeleccionTipoAlta);
            OnMoverPasoCommand = new Command<string>(MoverPaso);
            // Flips the mask; the IsPassword setter updates the icon and focus.
            ToggleIsPasswordCommand = new Command(() => IsPassword = !IsPassword);
            FocusUsuarioCommand = new Command(() => UserEntry.Focus());
            FocusPasswordCommand = new Command(() => PasswordEntry.Focus());

            ConfiguraControles();
            _intentosLogin = 0;

            // The page is its own binding source, so every property above is bound directly by the
            // XAML.
            BindingContext = this;
        }

        #region Métodos

        /// <summary>
        /// Shows the one-time "login required" alert, takes any pending app link, then lets
        /// CheckUsuario choose between auto-login, a first start or reloading the current step.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                if (Helpers.Extras.Login_MostrarMensajeLogin)
                {
                    await Helpers.UIManager.DisplayAlert(Locale.AppResources.Login_MensajeNecesarioAcceder, "", "Ok").ConfigureAwait(true);
                    // The flag is cleared only after the alert is dismissed, so it appears once
                    // per request.
                    Helpers.Extras.Login_MostrarMensajeLogin = false;
                }

                if (Helpers.Extras.AppLink != null)
                {
                    _appLink = Helpers.Extras.AppLink;
                    // Clearing the shared value means the link is taken by this page only once; it
                    // is kept in _appLink until login succeeds.
                    Helpers.Extras.AppLink = null;
                }

                CheckUsuario();
            }
            catch (Exception ex)
            {
                Debug.Logger.LogError("Error OnAppearing: " + ex.ToString(), null, nameof(OnAppearing));
            }
        }
        /// <summary>
        /// Resets the one-time message and the redirect target so a later visit starts without
        /// them.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                Helpers.Extras.Login_MostrarMensajeLogin = false;
                Helpers.Extras.Login_PaginaRedireccion = Models.Enums.Pagina.None;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Marks the page busy on the main thread while another page takes over.
                    IsBusy = true;
                });

                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                Debug.Logger.LogError("Error OnDissapearing: " + ex.ToString(), null, nameof(OnDisappearing));
            }
        }
        /// <summary>
        /// Both helpers only toggle IsVisible; they return a Task so callers can await them.
        /// </summary>
        private async Task ShowElement(VisualElement element)
        {
            element.IsVisible = true;
        }
        private async Task HideElement(VisualElement element)
        {
            element.IsVisible = false;
        }
        /// <summary>
        /// Any argument other than "+" moves one step back; IsCargandoPaso is raised while the step
        /// is loaded.
        /// </summary>
        private async void MoverPaso(string direccion)
        {
            try
            {
                IsCargandoPaso = true;

                // For example, "+" on the user step targets the enum value just above it, and "-"
                // the value just below; the move relies on the enum's numeric order of steps.
                int valorMovimientoPaso = (direccion == "+") ? 1 : -1;
                await CargarPaso((PasoLogin)((int)PasoActual + valorMovimientoPaso)).ConfigureAwait(true);

                IsCargandoPaso = false;
            }
            catch (Exception ex)
            {
                Debug.Logger.LogError(ex.ToString(), null, nameof(MoverPaso));
            }
        }
        /// <summary>
        /// The step is applied inside a main-thread dispatch, so the returned task completes once
        /// that work is queued, not when the step has finished loading.
        /// </summary>
        private async Task CargarPaso(PasoLogin pasoSiguiente)
        {
            // Read before dispatching, so each case can tell whether it was reached moving forward
            // or back.
            PasoLogin pasoAnterior = PasoActual;

            Device.BeginInvokeOnMainThread(async () =>
            {
                // The error text is cleared only on a real step change; reloading the same step,
                // as ErrorLogin does, keeps it.
                if (PasoActual != pasoSiguiente) TextoError = null;
                PasoActual = pasoSiguiente;

                switch (PasoActual)
                {
                    case PasoLogin.TipoUsuario:
                        // Returning to type selection drops the user stored for other pages, and
                        // both navigation buttons are hidden because a type button advances on its
                        // own.
                        Helpers.Extras.Login_Usuario = null;
                        await HideElement(VolverButton).ConfigureAwait(true);
                        await HideElement(ContinuarButton).ConfigureAwait(true);
                        TextoInformativo = Locale.AppResources.LoginTipoUsuario;
                        break;
                    case PasoLogin.Usuario:
                        TextoInformativo = (TipoUsuario == 0) ? Locale.AppResources.Login_InfoNumeroUsuario : Locale.AppResources.Login_InfoAlias;

                        // The user is cleared only when coming forward from type selection;
                        // returning from the password step keeps what was typed.
                        if (pasoAnterior == PasoLogin.TipoUsuario)
                        {
                            Usuario = null;
                        }

                        await ShowElement(VolverButton).ConfigureAwait(true);
                        if (string.IsNullOrWhiteSpace(Usuario))
                        {
                            await HideElement(ContinuarButton).ConfigureAwait(true);
                        }
                        else
                        {
                            await ShowElement(ContinuarButton).ConfigureAwait(true);
                        }

                        // The remind button text is reset to the user variant, since the Password step overwrites it.
                        TextoBotonRecordar = Locale.AppResources.Login_RecordarUsuario;

                        UserEntry.Focus();
                        break;
                    case PasoLogin.Password:
                        IsVariosIntentosLogin = false;
                        // The password is cleared only when coming forward from the user step, and
                        // masking is always restored.
                        if (pasoAnterior == PasoLogin.Usuario)
                        {
                            Password = null;
                        }
                        IsPassword = true;
                        TextoBotonRecordar = Locale.AppResources.Login_RecordarClave;
                        TextoInformativo = (TipoUsuario == 0) ? Locale.AppResources.Login_TipoUsuario_Numero : Locale.AppResources.Login_TipoUsuario_Alias;
                        // The informative text ends with ": " so the user value can follow it on
                        // screen.
                        TextoInformativo += ": ";

                        await ShowElement(VolverButton).ConfigureAwait(true);
                        if (string.IsNullOrWhiteSpace(Password))
                        {
                            await HideElement(ContinuarButton).ConfigureAwait(true);
                        }
                        else
                        {
                            await ShowElement(ContinuarButton).ConfigureAwait(true);
                        }

                        // After repeated failures the keyboard is hidden and focus removed so the
                        // modal help alert is not covered; the flag is reset so it shows once.
                        if (_variosIntentos)
                        {
                            Helpers.DeviceManager.HideKeyboard();
                            PasswordEntry.Unfocus();
                            _variosIntentos = false;
                            Helpers.UIManager.DisplayModalAlert(Locale.AppResources.Login_ProblemasInstrucciones, Locale.AppResources.Login_ProblemasLogin);
                        }
                        else
                        {
                            PasswordEntry.Focus();
                        }
                        break;
                    case PasoLogin.Validar:
                        // The step above Password is not kept: the view stays on the password step
                        // while IniciarSesion runs.
                        PasoActual = PasoLogin.Password;

                        IniciarSesion();
                        break;
                }
            });
        }
        /// <summary>
        /// Stores the sign-up type for the next page and opens it after a short delay, with the
        /// page marked busy.
        /// </summary>
        private void SeleccionTipoAlta(string tipo)
        {
            IsBusy = true;

            Helpers.Extras.Login_TipoAlta = (tipo == "0") ? DataContracts.TipoAltaPaciente.AltaUsuarioPortal : DataContracts.TipoAltaPaciente.AltaPaciente;
            // 0 selects a patient without online access; any other value a new patient.
            _appManager.Navigator.GoToPageWithDelay(Models.Enums.Pagina.LoginAltaUsuario, false, false, 20);
        }
        /// <summary>
        /// "0" selects the patient-number login and any other value the alias login; the page then
        /// advances to the user step.
        /// </summary>
        private void SeleccionTipoLogin(string tipo)
        {
            TipoUsuario = (tipo == "0") ? 0 : 1;

            MoverPaso("+");
        }
        /// <summary>
        /// Passes the current type and user to the reminder page; "clave" asks for a password
        /// reminder, anything else for a user reminder.
        /// </summary>
        private async void MuestraRecordar(string tipo)
        {
            IsBusy = true;

            try
            {
                Helpers.Extras.Login_TipoUsuario = TipoUsuario;
                Helpers.Extras.Login_Usuario = Usuario;
                Helpers.Extras.Login_RecordarClave = (tipo == "clave");
                await _appManager.Navigator.GoToPage(Models.Enums.Pagina.LoginRecordarClave, false, false).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                Debug.Logger.LogError(ex.ToString(), null, nameof(MuestraRecordar));
            }
        }
        /// <summary>
        /// Three cases: auto-login with the stored user, the first start of the step flow, or
        /// reloading the step already shown; exceptions are ignored and IsBusy is always cleared.
        /// </summary>
        private void CheckUsuario()
        {
            try
            {
                if (Helpers.Extras.Login_InicioAutomatico && Helpers.GestorUsuarios.UsuarioLogado != null)
                {
                    // The flag is cleared first so the auto-login is tried only once.
                    Helpers.Extras.Login_InicioAutomatico = false;
                    TipoUsuario = 0;
                    Usuario = Helpers.GestorUsuarios.UsuarioLogado.PacienteId.ToString();
                    Password = Helpers.GestorUsuarios.UsuarioLogado.Clave;
                    // false is passed for encripta with the stored password.
                    IniciarSesion(false);
                }
                else if (PrimeraVez)
                {
                    PrimeraVez = false;
                    IniciarPasos();
                }
                else
                {
                    // Reloads the current step so its texts, buttons and focus are applied again,
                    // for example after coming back from the reminder page.
                    CargarPaso(PasoActual);
                }
            }
            catch
            {
                // No se hace nada
            }
            finally
            {
                IsBusy = false;
            }            
        }
        /// <summary>
        /// Starts at None and moves one step up, so the first step loaded is the value just above
        /// None.
        /// </summary>
        private void IniciarPasos()
        {
            PasoActual = PasoLogin.None;
            MoverPaso("+");

            IsBusy = false;
        }
        /// <summary>
        /// Counts the failure, clears the password and the logged user, sends the Login message,
        /// then reloads the password step and shows the message in a bubble.
        /// </summary>
        public async void ErrorLogin(string mensaje)
        {
            try
            {
                _intentosLogin++;
                // With the count above 2, the third failure and each later one set the flag for
                // the help alert.
                if(_intentosLogin > 2) _variosIntentos = true;

                IsBusy = false;
                Password = null;
                Helpers.GestorUsuarios.UsuarioLogado = null;
                _appManager.MessagingService.Send(Models.Enums.Mensaje.Login);

                // Reloading the Password step from Password keeps TextoError and does not clear
                // the password again, because the previous step is not Usuario.
                await CargarPaso(PasoLogin.Password);
                Helpers.DeviceManager.HideKeyboard();
                Helpers.UIManager.DisplayBubble(mensaje);
            }
            catch (Exception ex)
            {
                Debug.Logger.LogError(ex.ToString(), null, nameof(ErrorLogin));
            }
        }
        /// <summary>
        /// Sends the patient number or the alias, never both, with the password; encripta is passed
        /// on to the user manager unchanged.
        /// </summary>
        public async void IniciarSesion(bool encripta = true)
        {
            IsLoading = true;

            int? numAfiliadoPaciente = null;
            string alias = null;

            try
            {
                if (TipoUsuario == 0)
                {
                    // A user that does not parse, for example "12a", leaves the number null, while
                    // "12345" sends 12345.
                    if (int.TryParse(Usuario, out int numeroAfiliadoParse))
                    {
                        numAfiliadoPaciente = numeroAfiliadoParse;
                    }
                }
                else
                {
                    alias = Usuario;
                }

                DataContracts.RespuestaAppDto respuesta = await Helpers.GestorUsuarios.IniciarSesion(numAfiliadoPaciente, alias, Password, encripta);

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                });

                // A failed reply goes to ErrorLogin only when it has a message for the user;
                // without one no error is shown.
                if (respuesta.Ok == false && !string.IsNullOrWhiteSpace(respuesta.MensajeUsuario))
                {
                    ErrorLogin(respuesta.MensajeUsuario);
                }                

                if (respuesta.Ok)
                {
                    // A page stored by whoever sent the user to log in takes priority over the
                    // home page.
                    if (Helpers.Extras.Login_PaginaRedireccion != Models.Enums.Pagina.None)
                    {
                        await _appManager.Navigator.GoToPage(Helpers.Extras.Login_PaginaRedireccion, false, true).ConfigureAwait(true);
                    }
                    else
                    {
                        await Helpers.Navigator.GoHome();
                    }

                    if (_appLink != null)
                    {
                        // The held link is handed back as a pending URI and the link service is
                        // asked to handle it after the navigation.
                        Helpers.Extras.AppLinkPendiente = new System.Uri(_appLink.Url);
                        _appLink = null;
                        Helpers.AppLinkService.CheckAppLinks(); 
                    }

                    // Set last, after navigation, so the continue button stays hidden if the
                    // password text changes afterwards.
                    Finalizado = true;
                }                    
            }
            catch (Exception ex)
            {
                Debug.Logger.LogError("Error al gestionar respuesta de login", ex, nameof(IniciarSesion));
            }
            finally
            {
                // IsLoading is reset here as well so it is cleared when the login call throws.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                });
            }
        }

        #endregion
    }
}
