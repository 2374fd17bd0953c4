/*
 * Runs one of two recovery flows, for a forgotten password or a forgotten username, chosen once at
 * construction from Extras.Login_RecordarClave. OnAppearing sets the title, placeholder,
 * description and keyboard for that flow, then makes the page its own binding context. Each change
 * to LoginText re-checks whether the continue command may run. Continuing sends the text to the
 * service manager, shows a message built from the response, and goes back when the response
 * reports success. Leaving the page clears Extras.Login_Usuario.
 */
using System;
using System.Threading.Tasks;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginRecordarPage : CustomRenderers.ExtendedContentPage
    {
        /// <summary>
        /// Both commands are created in the constructor, and the private setters keep them from
        /// being replaced afterwards.
        /// </summary>
        public ICommand OnContinuarCommand { get; private set; }
        public ICommand OnVolverCommand { get; private set; }

        private string _placeholderLogin;

        public string PlaceholderLogin
        {
            get
            {
                return _placeholderLogin;
            }
            set
            {
                _placeholderLogin = value;
                OnPropertyChanged(nameof(PlaceholderLogin));
            }
        }

        private string _descripcion;

        public string Descripcion
        {
            get
            {
                return _descripcion;
            }
            set
            {
                _descripcion = value;
                OnPropertyChanged(nameof(Descripcion));
            }
        }

        private Keyboard _keyboardType;

        public Keyboard KeyboardType
        {
            get
            {
                return _keyboardType;
            }
            set
            {
                _keyboardType = value;
                OnPropertyChanged(nameof(KeyboardType));
            }
        }

        private string _loginText;

        public string LoginText
        {
            get
            {
                return _loginText;
            }
            // Setting LoginText also re-queries the continue command's CanExecute, so the button
            // turns on as soon as the text is non-blank; this depends on the command already
            // existing, which the constructor ensures before OnAppearing sets any text.
            set
            {
                _loginText = value;
                OnPropertyChanged(nameof(LoginText));
                ((Command)OnContinuarCommand).ChangeCanExecute();
            }
        }

        /// <summary>
        /// Copied from Extras once, so a later change to Extras does not switch the flow of a page
        /// that is already built.
        /// </summary>
        bool _isRecordarClave { get; set; } = false;

        public LoginRecordarPage()
        {
            InitializeComponent();
            // The page stays busy until OnAppearing has filled in the flow-specific texts.
            IsBusy = true;
            OnContinuarCommand = new Command(ContinuarExecute, ContinuarCanExecute);
            OnVolverCommand = new Command(Volver);
            _isRecordarClave = Extras.Login_RecordarClave;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_isRecordarClave)
            {
                Title = AppResources.Login_RecordarClave;
                // A user type of 0 asks for a numeric patient number with a numeric keyboard, and
                // any other value asks for an alias; the same type is later passed to
                // RecordarPassword.
                if (Extras.Login_TipoUsuario == 0)
                {
                    PlaceholderLogin = AppResources.Login_PlaceholderUsuarioNumero;
                    Descripcion = AppResources.Login_RecordarClaveDescripcionNumeroPaciente;
                    KeyboardType = Keyboard.Numeric;
                }
                else
                {
                    PlaceholderLogin = AppResources.Login_PlaceholderUsuarioAlias;
                    Descripcion = AppResources.Login_RecordarClaveDescripcionAlias;
                    KeyboardType = Keyboard.Default;
                }
                // Prefills the entry with the user carried in Extras, which OnDisappearing clears
                // to null.
                LoginText = Extras.Login_Usuario;
            }
            else
            {
                Title = AppResources.Login_RecordarUsuario;
                PlaceholderLogin = AppResources.PlaceholderEmail;
                Descripcion = AppResources.Login_RecordarUsuarioDescripcion;
                KeyboardType = Keyboard.Email;
            }
            LoginEntry.Focus();
            // The binding context is set only after every property is assigned, so the bindings
            // read the final values right away.
            BindingContext = this;
            IsBusy = false;
        }

        /// <summary>
        /// Empty or whitespace-only text disables continuing.
        /// </summary>
        bool ContinuarCanExecute()
        {
            return !string.IsNullOrWhiteSpace(LoginText);
        }

        async void ContinuarExecute()
        {
            try
            {
                IsBusy = true;
                Respuesta respuesta;
                if (_isRecordarClave)
                {
                    respuesta = await _appManager.ServiceManager.RecordarPassword(LoginText, Extras.Login_TipoUsuario);
                }
                else
                {
                    respuesta = await _appManager.ServiceManager.RecordarUsuario(LoginText);
                }
                // The generic request error stays as the message whenever CodigoRespuesta is not
                // 0.
                string msg = AppResources.ErrorPeticion;
                // For example, code 0 with Estado false in the password flow gives the not-found
                // message formatted with the entered text, while Estado true gives the success
                // message.
                if (respuesta.CodigoRespuesta == 0)
                {
                    if (!respuesta.Estado)
                    {
                        if (_isRecordarClave)
                        {
                            msg = string.Format(AppResources.Login_RecordarUsuarioNoEncontrado, LoginText);
                        }
                        else
                        {
                            msg = string.Format(AppResources.Login_RecordarEmailNoRegistrado, LoginText);
                        }
                    }
                    else
                    {
                        msg = AppResources.Login_RecordarExito;
                    }
                }

                // The alert is awaited, so the user dismisses the message before any navigation
                // happens.
                await UIManager.DisplayAlert(msg, "", "Ok", "").ConfigureAwait(true);
                IsBusy = false;
                // Only a true Estado navigates back; otherwise the form stays open so the user can
                // correct the text and try again.
                if (respuesta.Estado)
                {
                    Volver();
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Exceptions are logged, the form comes back and the user gets the request error.
                Logger.LogError(ex.ToString(), null, nameof(ContinuarExecute));
                IsBusy = false;
                await UIManager.DisplayAlert(AppResources.ErrorPeticion, "", "Ok", "").ConfigureAwait(true);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clearing the carried user stops a later visit from prefilling the previous value.
            Extras.Login_Usuario = null;
        }

        /// <summary>
        /// Shared by the back command and by the success path of ContinuarExecute.
        /// </summary>
        void Volver()
        {
            Navigator.GoBack();
        }

    }
}
