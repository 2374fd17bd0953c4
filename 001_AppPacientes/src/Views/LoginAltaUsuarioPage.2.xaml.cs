using AppPacientes.BLL;
using AppPacientes.Resources.Miscelanea;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppPacientes.Resources.Language;
using AppPacientes.CustomRenderers;
using AppPacientes.CustomRenderers.Controles;
using System.Threading.Tasks;
using System.Collections.Generic;
using DataContracts;
using Commons.DLL.Business.CatalogoBusiness;
using Commons.Model.Business;
using Commons.DLL.Business.UsuarioBusiness;
using Commons.Model.Login;
using AppPacientes.Models;
using Commons.DLL.Business.HubBusiness;
using AppPacientes.Utils;
using AppPacientes.ViewModels.LoginAlta;
using Commons.Model.Login.Alta;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginAltaUsuarioPage : ExtendedContentPage
    {
        #region ---CONSTRUCTORES---

        public LoginAltaUsuarioPage()
        {
            InitializeComponent();
            EstablecerEnlaces();
            // The form starts transparent and is faded in at the end of OnAppearing, after the
            // initial validations have run.
            Formulario.Opacity = 0;
            ContinuarButton.IsEnabled = false;
            // Error state starts as null rather than false so no control shows as valid or invalid
            // until it has been validated.
            this.NombreEntry.IsError = null;
            this.Apellido1Entry.IsError = null;
            this.Apellido2Entry.IsError = null;
            this.EmailEntry.IsError = null;
            this.DocumentoEntry.IsError = null;
            this.TelefonoEntry.IsError = null;
            this.PickerDocumento.IsError = null;

            FormularioAlta.CustomFontFamily = frmFontFamily;
            var mensaje = LoginAltaUsuarioViewModel.MensajePagina(TypeAltaUsuario);

            // Fields supplied by the incoming message are prefilled; document and e-mail are
            // locked only when they arrive with non-blank text, while the phone stays editable.
            if (mensaje != null)
            {
                DocumentoEntry.Text = mensaje.DocumentoIdentificacion;
                if (!string.IsNullOrWhiteSpace(DocumentoEntry.Text))
                {
                    DocumentoEntry.IsEnabled = false;
                }
                EmailEntry.Text = mensaje.Email;
                if (!string.IsNullOrWhiteSpace(EmailEntry.Text))
                {
                    EmailEntry.IsEnabled = false;
                }
                TelefonoEntry.Text = mensaje.Telefono;
            }

            // CargarDatos is async void, so the constructor returns before the document types are
            // loaded.
            CargarDatos();
        }

        #endregion

        #region ---ENLACES---

        private void EstablecerEnlaces()
        {
            this.SetBinding(TitleProperty, nameof(LoginAltaUsuarioViewModel.TituloPagina));
            this.SetBinding(IsBusyProperty, nameof(LoginAltaUsuarioViewModel.IsBusy));

            this.PickerDocumento.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaDocumentosIdentificacion));
            this.PickerDocumento.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedTipoIdentificacion));

            this.DocumentoEntry.SetBinding(Entry.KeyboardProperty, nameof(LoginAltaUsuarioViewModel.KeyboardType));
            this.DocumentoEntry.SetBinding(Entry.PlaceholderProperty, nameof(LoginAltaUsuarioViewModel.DocumentoPlaceholder));
            this.DocumentoEntry.SetBinding(Entry.TextProperty, nameof(LoginAltaUsuarioViewModel.DocumentoIdentificacion));

            this.NombreEntry.SetBinding(Entry.TextProperty, nameof(LoginAltaUsuarioViewModel.Nombre));
            this.Apellido1Entry.SetBinding(Entry.TextProperty, nameof(LoginAltaUsuarioViewModel.Apellido1));
            this.Apellido2Entry.SetBinding(Entry.PlaceholderProperty, nameof(LoginAltaUsuarioViewModel.Apellido2Placeholder));
            this.Apellido2Entry.SetBinding(Entry.TextProperty, nameof(LoginAltaUsuarioViewModel.Apellido2));
        }

        #endregion

        public void OnAutorellenarClicked(object sender, EventArgs e)
        {
            if (viewModel is null)
                return;

            if (viewModel.OnAutorellenarCommand.CanExecute(null))
            {
                viewModel.OnAutorellenarCommand.Execute(null);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            Global.GoogleAnalytics.TrackPage(GetType().Name);

            // Each name field is validated on appearing to set its initial error state, then its
            // changed flag is cleared so this programmatic check is not treated as a user edit.
            var requerido = new ValidableObject<string>() { Value = this.NombreEntry.Text, ValidationMessage = "NOMBRE_NO_VALIDO" };
            await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.NombreEntry, "NombreEntry", requerido);
            this.NombreEntry.hasChanged = false;

            requerido = new ValidableObject<string>() { Value = this.Apellido1Entry.Text, ValidationMessage = "APELLIDO_NO_VALIDO" };
            await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.Apellido1Entry, "Apellido1Entry", requerido);
            this.Apellido1Entry.hasChanged = false;

            requerido = new ValidableObject<string>() { Value = this.Apellido2Entry.Text, ValidationMessage = "APELLIDO_NO_VALIDO" };
            await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.Apellido2Entry, "Apellido2Entry", requerido);
            this.Apellido2Entry.hasChanged = false;

            await Formulario.FadeTo(1, 250);

        }
        /// <summary>
        /// Returning true stops the default back handling; the page pops itself, choosing the modal
        /// or normal stack to match how it was shown.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            //Debe hacer lo mismo que el botón (atrás) de Android o iOS
            if (IsModal)
            {
                Navigation.PopModalAsync();
            }
            else
            {
                Navigation.PopAsync();
            }
            return true;
        }
        #region ---EVENTOS---

        private async void DocumentoEntry_HasChanged(object sender, EventArgs e)
        {
            var entry = sender as ExtendedEntry;
            ValidableObject<string> requerido;

            // Only runs validation when the control reports a real edit; the flag is reset after
            // validating so repeated events for the same text do nothing.
            if (!entry.hasChanged)
                return;

            // A null text skips validation and leaves the changed flag set, so the next edit will
            // still be validated.
            if(entry.Text != null)
            {
                if(PickerDocumento.IsEnabled && PickerDocumento.SelectedIndex != -1)
                {
                    requerido = new ValidableObject<string>() { Value = entry.Text.Trim(), ValidationMessage = "DOCUMENTO_NO_VALIDO" };
                    await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.DocumentoEntry, "DocumentoEntry", requerido);
                }
                else
                {

                    requerido = new ValidableObject<string>() { Value = entry.Text.Trim(), ValidationMessage = "DOCUMENTO_NO_VALIDO" };
                    await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.DocumentoEntry, "DocumentoEntry", requerido);
                    // For online sign-up with no usable document type selected, every
                    // DOCUMENTO_NO_VALIDO1 to 7 rule is applied in sequence on the same trimmed
                    // text; each call sets the control's error state for that rule.
                    if (TypeAltaUsuario.Equals(LoginAlta.Online))
                    {
                        requerido = new ValidableObject<string>() { Value = entry.Text.Trim(), ValidationMessage = "DOCUMENTO_NO_VALIDO1" };
                        await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.DocumentoEntry, "DocumentoEntry", requerido);
                        requerido = new ValidableObject<string>() { Value = entry.Text.Trim(), ValidationMessage = "DOCUMENTO_NO_VALIDO2" };
                        await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.DocumentoEntry, "DocumentoEntry", requerido);
                        requerido = new ValidableObject<string>() { Value = entry.Text.Trim(), ValidationMessage = "DOCUMENTO_NO_VALIDO3" };
                        await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.DocumentoEntry, "DocumentoEntry", requerido);
                        requerido = new ValidableObject<string>() { Value = entry.Text.Trim(), ValidationMessage = "DOCUMENTO_NO_VALIDO4" };
                        await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.DocumentoEntry, "DocumentoEntry", requerido);
                        requerido = new ValidableObject<string>() { Value = entry.Text.Trim(), ValidationMessage = "DOCUMENTO_NO_VALIDO5" };
                        await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.DocumentoEntry, "DocumentoEntry", requerido);
                        requerido = new ValidableObject<string>() { Value = entry.Text.Trim(), ValidationMessage = "DOCUMENTO_NO_VALIDO6" };
                        await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.DocumentoEntry, "DocumentoEntry", requerido);
                        requerido = new ValidableObject<string>() { Value = entry.Text.Trim(), ValidationMessage = "DOCUMENTO_NO_VALIDO7" };
                        await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(this.DocumentoEntry, "DocumentoEntry", requerido);
                    }
                }

                entry.hasChanged = false;
            }
            

        }
        private async void Nombre_HasChanged(object sender, EventArgs e)
        {
            var entry = sender as ExtendedEntry;

            if (!entry.hasChanged)
                return;

            var requerido = new ValidableObject<string>() { Value = entry.Text, ValidationMessage = "NOMBRE_NO_VALIDO" };
            await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(entry, "NombreEntry", requerido);

            entry.hasChanged = false;
        }

        private async void Apellido1_HasChanged(object sender, EventArgs e)
        {
            var entry = sender as ExtendedEntry;

            if (!entry.hasChanged)
                return;

            var requerido = new ValidableObject<string>() { Value = entry.Text, ValidationMessage = "APELLIDO_NO_VALIDO" };
            await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(entry, "Apellido1Entry", requerido);

            entry.hasChanged = false;
        }

        private async void Apellido2_HasChanged(object sender, EventArgs e)
        {
            var entry = sender as ExtendedEntry;

            if (!entry.hasChanged)
                return;

            var requerido = new ValidableObject<string>() { Value = entry.Text, ValidationMessage = "APELLIDO_NO_VALIDO" };
            await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(entry, "Apellido2Entry", requerido);

            entry.hasChanged = false;
        }

        private async void Continuar_Clicked(object sender, EventArgs e)
        {
            viewModel.IsBusy = true;
            // Registration loading runs off the UI thread after a one millisecond delay so the
            // busy indicator can show first; IsBusy is cleared on the main thread because bindings
            // update the UI.
            await Task.Run(async () =>
            {
                await Task.Delay(1);
                await CargarDatosRegistro();

                // If CargarDatosRegistro throws, this line is skipped and IsBusy stays true.
                Device.BeginInvokeOnMainThread(() => viewModel.IsBusy = false);
            });
        }

        #endregion ---EVENTOS---

        #region ---METODOS---

        public async void CargarDatos()
        {
            // Handlers are detached while the picker is refilled so that clearing the list and
            // assigning the saved type do not fire the selection handler with a half-loaded list.
            // The handler is attached again only after the initial selection is set.
            this.PickerDocumento.SelectedIndexChanged -= this.PickerDocumento_SelectedIndexChanged;
            this.PickerDocumento.DataSource -= this.OnTipoIdentificacionCollectionChanged;
            // The empty list is assigned before the data source callback so the picker starts
            // blank while the async load of document types runs.
            this.PickerDocumento.ItemsSource = new List<TipoDocumentoIdentificacionDto>();
            this.PickerDocumento.DataSource = this.OnTipoIdentificacionCollectionChanged;
            this.PickerDocumento.ItemsSource = await viewModel.GetListaTipoDocumentacionAsync();
            // The selection comes from the previously stored registration data, so returning to
            // this page keeps the type picked before.
            this.PickerDocumento.SelectedItem = viewModel.InfoUsuarioRegistro.TipoDocumento;
            this.PickerDocumento.SelectedIndexChanged += this.PickerDocumento_SelectedIndexChanged;

            // The document field is configured once for the initial type, because the selection
            // handler is not attached when the initial item is set.
            this.CargarDocumentoIdentificacion(viewModel.GetTipoIdentificacion);
        }

        private async void PickerDocumento_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            // The cast yields null if the selected item is not a document type; the next lines
            // then dereference it, so the picker must only hold TipoDocumentoIdentificacionDto
            // items.
            viewModel.SelectedTipoIdentificacion = PickerDocumento.SelectedItem as TipoDocumentoIdentificacionDto;
            PickerDocumento.IndicadorError(false);
            var requerido = new ValidableObject<object>() { Value = viewModel.SelectedTipoIdentificacion.Clave,
                                                            ValidationMessage = "TIPO_DOCUMENTO_IDENTIFICACION_REQUERIDO" };
            await AppPacientes.CustomControls.ValidationErrorExtension.EstablecerValidacionControl(PickerDocumento, "PickerDocumento", requerido);

            this.CargarDocumentoIdentificacion(viewModel.SelectedTipoIdentificacion);
        }

        private void CargarDocumentoIdentificacion(TipoDocumentoIdentificacionDto tipoIdentificacion)
        {
            // A null type leaves the keyboard and text untouched.
            if (tipoIdentificacion != null)
            {
                this.DocumentoEntry.Keyboard = AppPacientes.Utils.Global.ConvertirKeyboard(tipoIdentificacion.Teclado);
                // The current text is kept before clearing so it can be restored for document
                // types other than DNI and NIF; switching to DNI or NIF always leaves the field
                // empty.
                string documento = this.DocumentoEntry.Text != null ? this.DocumentoEntry.Text : string.Empty;
                this.DocumentoEntry.Text = string.Empty;
                if(!tipoIdentificacion.Clave.Equals(TipoDocumentoIdentificacionDto.Dni) &&
                    !tipoIdentificacion.Clave.Equals(TipoDocumentoIdentificacionDto.Nif))
                    this.DocumentoEntry.Text = documento;
            }
        }

        private void OnTipoIdentificacionCollectionChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region ---ACCIONES---

        private async Task CargarDatosRegistro()
        {
            
            // Always false here, so the patient check below depends only on the validation result.
            bool esListaPacientes = false;
            var validarCampos = await this.ValidarCampos();

            // Only patient sign-up stops on failed validation or an expected-token result; other
            // types continue to the next steps.
            if (viewModel.TypeAltaUsuario.Equals(LoginAlta.Paciente) &&
                !esListaPacientes && 
                (!validarCampos.isValid ||
                validarCampos.result == DataContracts.UsuarioDto.Validar.ErrorTokenEsperado))
                return;


            PrepararInfoUsuarioRegistro();
            await DatosPaisNacimiento(viewModel.TypeAltaUsuario.Equals(LoginAlta.Paciente));

            // Online sign-up also needs centre data; if it is not valid, navigation does not
            // happen.
            if (viewModel.TypeAltaUsuario.Equals(LoginAlta.Online))
            {
                var datosCentro = await CargarDatosCentro();
                if (datosCentro.isValid)
                {
                    viewModel.SelectedCentro = datosCentro.datosCentro;
                }
                else
                    return;
            }


            // The next page receives the view model state gathered above, including the country
            // list and selected centre.
            var mensaje = new MensajesPage(
                viewModel.TypeAltaUsuario, 
                viewModel.InfoUsuarioRegistro, 
                viewModel.ModoLocal, 
                viewModel.ListaPaises, 
                viewModel.SelectedCentro,
                viewModel.EsAltaIncompleta,
                viewModel.MensajeAVisualizar);

            await Navigation.PushAsync(mensaje);
        }

        private void PrepararInfoUsuarioRegistro()
        {
            // Nombre, Apellido1, Email and document text are trimmed without a null check, so they
            // must be non-null here; Apellido2 and Telefono may be empty.
            viewModel.InfoUsuarioRegistro.Nombre = NombreEntry.Text.Trim();
            viewModel.InfoUsuarioRegistro.Apellido1 = Apellido1Entry.Text.Trim();
            viewModel.InfoUsuarioRegistro.Apellido2 = Apellido2Entry.Text?.Trim();
            // Day, month and year are stored separately as UInt16; a birth date of 5 March 1990
            // becomes 5, 3 and 1990.
            viewModel.InfoUsuarioRegistro.DiaDN = Convert.ToUInt16(FechaNacimientoPicker.Date.Day);
            viewModel.InfoUsuarioRegistro.MesDN = Convert.ToUInt16(FechaNacimientoPicker.Date.Month);
            viewModel.InfoUsuarioRegistro.AnoDN = Convert.ToUInt16(FechaNacimientoPicker.Date.Year);
            viewModel.InfoUsuarioRegistro.Email = EmailEntry.Text.Trim();
            viewModel.InfoUsuarioRegistro.Telefono = TelefonoEntry.Text?.Trim();

            viewModel.InfoUsuarioRegistro.TipoDocumento = PickerDocumento.SelectedItem as TipoDocumentoIdentificacionDto;
            // The document number is trimmed and upper-cased, so " 12345678z" is stored as
            // "12345678Z".
            viewModel.InfoUsuarioRegistro.DocumentoIdentificacion = DocumentoEntry.Text.Trim().ToUpper();
        }


        #endregion
    }
}
