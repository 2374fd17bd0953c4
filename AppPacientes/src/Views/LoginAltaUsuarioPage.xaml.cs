/*
 * Runs a user sign-up form page. It binds its controls in code to properties of a view model that
 * it creates itself, and it routes button, focus and completion events to that view model. The
 * birth date has three text fields for day, month and year plus a date picker. Handlers keep these
 * in step by copying the texts into the view model and then calling SetFechaNacimientoCompleta.
 * Two message subscriptions are added each time the page appears and removed when it disappears.
 */
using System.Linq;
using AppPacientes.CustomRenderers;
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginAltaUsuarioPage : ExtendedContentPage
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every handler works on the same
        /// instance.
        /// </summary>
        private readonly LoginAltaUsuarioViewModel _viewModel;

        public LoginAltaUsuarioPage()
        {
            InitializeComponent();
            // Binding paths are resolved against the BindingContext, so they can be set before the
            // view model exists and take effect once it is assigned below.
            EstablecerEnlaces();
            ConfigurarBindings();
            _viewModel = new LoginAltaUsuarioViewModel();
            this.BindingContext = _viewModel;
        }

        /// <summary>
        /// These bindings pass no mode, so each one uses the property's default binding mode.
        /// </summary>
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

        private void ConfigurarBindings()
        {
            pickerSexo.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaSexo));
            // The selections are TwoWay, so a choice made in the picker is written back to the
            // view model.
            pickerSexo.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedSexo), BindingMode.TwoWay);

            pickerIdioma.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaIdiomas));
            pickerIdioma.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedIdioma), BindingMode.TwoWay);

            EmailEntry.SetBinding(Entry.TextProperty, nameof(LoginAltaUsuarioViewModel.Email), BindingMode.TwoWay);

            pickerPrefijoTelefonico.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaPaises));
            pickerPrefijoTelefonico.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedPaisPrefijo), BindingMode.TwoWay);

            phonenumber.SetBinding(Entry.TextProperty, nameof(LoginAltaUsuarioViewModel.Telefono), BindingMode.TwoWay);

            pickerPagador.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaPagadores));
            pickerPagador.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedPagador), BindingMode.TwoWay);

            pickerColectivo.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaColectivos));
            pickerColectivo.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedColectivo), BindingMode.TwoWay);
        }

        public void OnAutorellenarClicked(object sender, System.EventArgs e)
        {
            // Guard kept before the command is used; the field is assigned in the constructor.
            if (_viewModel is null)
                return;

            // Checking CanExecute first lets the command itself decide when autofill is allowed.
            if (_viewModel.OnAutorellenarCommand.CanExecute(null))
            {
                _viewModel.OnAutorellenarCommand.Execute(null);
            }
        }

        /// <summary>
        /// Returning true stops the platform's default back handling. The page then closes itself
        /// from whichever stack holds it, modal or navigation, and does not wait for the pop to
        /// finish.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            //Debe hacer lo mismo que el botón (atrás) de Android o iOS
            if (Navigation.ModalStack.Contains(this))
            {
                Navigation.PopModalAsync();
            }
            else
            {
                Navigation.PopAsync();
            }
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Initialize runs every time the page appears, not only the first time.
            _viewModel.Initialize();
            // The subscriptions are paired with the Unsubscribe calls in OnDisappearing, so they
            // are only active while the page is shown.
            _appManager.MessagingService.Subscribe(Mensaje.ScrollInicio, (MessagingService sender) =>
            {
                ScrollViewFormulario.ScrollToAsync(0, 0, false);
            });
            _appManager.MessagingService.Subscribe(Mensaje.LoginAltaUpdateViewModel, (MessagingService sender) =>
            {
                SetViewModelFecha();
            });
        }

        protected override void OnDisappearing()
        {
            _appManager.MessagingService.Unsubscribe(Mensaje.ScrollInicio);
            _appManager.MessagingService.Unsubscribe(Mensaje.LoginAltaUpdateViewModel);
            base.OnDisappearing();
        }

        private void PickerIdentificacion_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DocumentoEntry.Focus();
        }

        private void DocumentoEntry_Completed(object sender, System.EventArgs e)
        {
            // Sends focus to the next field that makes sense for the flow: the name fields for a
            // patient sign-up, otherwise straight to email.
            if (_viewModel.EsAltaPaciente)
                NombreEntry.Focus();
            else
                EmailEntry.Focus();
        }

        private void FechaNacimientoDiaCompleted(object sender, System.EventArgs e)
        {
            // Left padding normalises the day, so "5" becomes "05". Empty or blank text is left
            // alone and is still passed on to the view model.
            if (!string.IsNullOrWhiteSpace(DiaEntry.Text))
                DiaEntry.Text = DiaEntry.Text.PadLeft(2, '0');
            _viewModel.FechaNacimientoDia = DiaEntry.Text;
            _viewModel.SetFechaNacimientoCompleta();

            // Moves to the month field only if it is still empty, so already-filled fields are not
            // reopened.
            if (string.IsNullOrWhiteSpace(MesEntry.Text))
                MesEntry.Focus();
        }

        private void FechaNacimientoMesCompleted(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(MesEntry.Text))
                MesEntry.Text = MesEntry.Text.PadLeft(2, '0');
            _viewModel.FechaNacimientoMes = MesEntry.Text;
            _viewModel.SetFechaNacimientoCompleta();

            if (string.IsNullOrWhiteSpace(AnoEntry.Text))
                AnoEntry.Focus();
        }

        private void FechaNacimientoAnoCompleted(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(AnoEntry.Text))
                AnoEntry.Text = AnoEntry.Text.PadLeft(4, '0');
            _viewModel.FechaNacimientoAno = AnoEntry.Text;
            _viewModel.SetFechaNacimientoCompleta();
        }

        /// <summary>
        /// Focusing any date field erases its text, and the cleared value is pushed to the view
        /// model straight away.
        /// </summary>
        private void FechaCampoFocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            if (entry != null)
            {
                entry.Text = null;
                SetViewModelFecha();
            }
        }

        private void FechaNacimientoIcono_Tapped(object sender, System.EventArgs e)
        {
            // Detaching the handler first stops this code-driven Date assignment from raising
            // DateSelected and overwriting the three text fields.
            FechaNacimientoPicker.DateSelected -= FechaNacimientoPicker_DateSelected;
            // Opens at the current full date, or at today's date if the view model has none.
            FechaNacimientoPicker.Date = _viewModel.FechaNacimientoCompleta ?? System.DateTime.Today;
            FechaNacimientoPicker.DateSelected += FechaNacimientoPicker_DateSelected;
            FechaNacimientoPicker.Focus();
        }

        private void FechaNacimientoPicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            var fecha = e.NewDate;
            // Formats each part with leading zeros, so day 7 becomes "07" and month 3 becomes
            // "03", the same form the manual handlers produce.
            DiaEntry.Text = fecha.Day.ToString("00");
            MesEntry.Text = fecha.Month.ToString("00");
            AnoEntry.Text = fecha.Year.ToString("0000");
            SetViewModelFecha();
        }

        /// <summary>
        /// Copies all three fields together so the view model always rebuilds the date from a
        /// consistent set of day, month and year. It is called after a picker selection, after a
        /// field is cleared on focus, and when the update message arrives.
        /// </summary>
        private void SetViewModelFecha()
        {
            _viewModel.FechaNacimientoDia = DiaEntry.Text;
            _viewModel.FechaNacimientoMes = MesEntry.Text;
            _viewModel.FechaNacimientoAno = AnoEntry.Text;
            _viewModel.SetFechaNacimientoCompleta();
        }
    }
}
