/*
 * Code-behind for the password-change form, sharing one view model that also serves as the binding
 * context. The constructor builds the requirements text as an HTML fragment and chains the Enter
 * key from the current field to the new field, then to the repeat field, where it runs the change
 * only if the view model allows it. Spaces typed into the new and repeat fields are removed. When
 * the view model flips a field's masking flag, the matching toggle image is swapped and that field
 * is refocused. Each time the page appears, the user data is reloaded.
 */
using AppPacientes.Locale;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModificarPasswordPage : CustomRenderers.ExtendedContentPage
    {
        /// <summary>
        /// Every handler and the binding context use this instance, so replacing it later would
        /// leave them pointing at different objects.
        /// </summary>
        ModificarPasswordViewModel _viewModel;

        public ModificarPasswordPage()
        {
            InitializeComponent();

            _viewModel = new ModificarPasswordViewModel();

            LabelRequisitos.Text = "<div style=\"font-family: Arial,'-apple-system', 'HelveticaNeue', Helvetica, sans-serif;\">" + AppResources.ModificarPassword_Descripcion + "</div>";

            if (Device.RuntimePlatform == "iOS")
            {
                // On iOS the text is replaced with the same fragment plus a larger font size and a
                // colour.
                LabelRequisitos.Text = "<div style=\"font-family: Arial,'-apple-system', 'HelveticaNeue', Helvetica, sans-serif; font-size: 1.5em; color: #CC3333;\">" + AppResources.ModificarPassword_Descripcion + "</div>";
            }

            //--------------------
            //Configuramos en enter
            //--------------------
            PasswordActual.Completed += (s, e) =>
            {
                PasswordNuevo.Focus();
            };

            PasswordNuevo.Completed += (s, e) =>
            {
                PasswordRepite.Focus();
            };

            PasswordRepite.Completed += (s, e) =>
            {
                // The method is called directly, so its guard is checked here by hand.
                if (_viewModel.ModificarPasswordCanExecute())
                {
                    _viewModel.ModificarPasswordExecute();
                }
            };

            //--------------------
            //Reemplazo de los espacios en blanco en los TextChanged
            //--------------------
            PasswordNuevo.TextChanged += Password_TextChanged;
            // The current-password field is not hooked up, so spaces typed there are kept.
            PasswordRepite.TextChanged += Password_TextChanged;           

            //--------------------
            //Configurar eventos para los botones de mostrar contraseña
            //-------------------- 
            _viewModel.PropertyChanged += _viewModel_PropertyChanged;

            //--------------------
            //Establecer contexto
            //-------------------- 
            BindingContext = _viewModel;
        }       

        #region Events
        /// <summary>
        /// Las contraseñas no pueden tener espacios en blanco, reemplazamos los espacios en blanco
        /// que se esten escribiendo.
        /// </summary>
        private void Password_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text raises TextChanged again. The second pass finds no space and stops; for
            // example, "ab c" becomes "abc" after one extra call.
            if (e.NewTextValue.Contains(" "))
            {
                (sender as CustomRenderers.ExtendedEntry).Text = e.NewTextValue.Replace(" ", "");
            }
        }

        private void _viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // In each branch the "hide" image is shown while the flag is true, and refocusing the
            // field keeps the keyboard on it after the toggle.
            if (e.PropertyName == nameof(this._viewModel.PasswordActualIsPassword))
            {
                this.PasswordActualImagen.Image = this._viewModel.PasswordActualIsPassword ? (string)Application.Current.Resources["ImagenPasswordHide"] : (string)Application.Current.Resources["ImagenPasswordShow"];
                this.PasswordActual.Focus();
            }
            else if (e.PropertyName == nameof(this._viewModel.PasswordNuevoIsPassword))
            {
                this.PasswordNuevoImagen.Image = this._viewModel.PasswordNuevoIsPassword ? (string)Application.Current.Resources["ImagenPasswordHide"] : (string)Application.Current.Resources["ImagenPasswordShow"];
                this.PasswordNuevo.Focus();
            }
            else if (e.PropertyName == nameof(this._viewModel.PasswordRepiteIsPassword))
            {
                this.PasswordRepiteImagen.Image = this._viewModel.PasswordRepiteIsPassword ? (string)Application.Current.Resources["ImagenPasswordHide"] : (string)Application.Current.Resources["ImagenPasswordShow"];
                this.PasswordRepite.Focus();
            }
        }

        #endregion

        #region Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();

            //--------------------
            //Ocultamos el teclado
            //--------------------
            PasswordActual.Unfocus();
            // Focus is cleared from all three entries so the keyboard stays closed when the page
            // shows.
            PasswordNuevo.Unfocus();
            PasswordRepite.Unfocus();

            //--------------------
            //Añadimos las propiedades del usuario logueado
            //--------------------
            _viewModel.InicializaUsuario();           
        }
        #endregion
    }
}
