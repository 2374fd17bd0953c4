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
        private readonly LoginAltaUsuarioViewModel _viewModel;

        public LoginAltaUsuarioPage()
        {
            InitializeComponent();
            _viewModel = new LoginAltaUsuarioViewModel();
            this.BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.Initialize();
            // Subscriptions are made on every appearance and removed in OnDisappearing, so each
            // visible period holds exactly one handler per message.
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
            if (_viewModel.EsAltaPaciente)
                NombreEntry.Focus();
            else
                EmailEntry.Focus();
        }

        private void FechaNacimientoDiaCompleted(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(DiaEntry.Text))
                DiaEntry.Text = DiaEntry.Text.PadLeft(2, '0');
            _viewModel.FechaNacimientoDia = DiaEntry.Text;
            _viewModel.SetFechaNacimientoCompleta();

            // Focus only moves on when the month is still empty, so correcting a day does not jump
            // past a filled month.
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

        private void FechaCampoFocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            if (entry != null)
            {
                // Clearing the focused field lets the user retype it, and pushing the fields to
                // the view model straight away keeps the full date in step with the now empty
                // part.
                entry.Text = null;
                SetViewModelFecha();
            }
        }

        private void FechaNacimientoIcono_Tapped(object sender, System.EventArgs e)
        {
            // The handler is detached while the picker date is set so that seeding it from the
            // form does not fire DateSelected and overwrite the day, month and year fields.
            FechaNacimientoPicker.DateSelected -= FechaNacimientoPicker_DateSelected;
            // With no complete birth date yet, the picker opens on today.
            FechaNacimientoPicker.Date = _viewModel.FechaNacimientoCompleta ?? System.DateTime.Today;
            FechaNacimientoPicker.DateSelected += FechaNacimientoPicker_DateSelected;
            FechaNacimientoPicker.Focus();
        }

        private void FechaNacimientoPicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            var fecha = e.NewDate;
            // Fixed width formats match the padding used when the fields are typed by hand.
            DiaEntry.Text = fecha.Day.ToString("00");
            MesEntry.Text = fecha.Month.ToString("00");
            AnoEntry.Text = fecha.Year.ToString("0000");
            SetViewModelFecha();
        }

        private void SetViewModelFecha()
        {
            _viewModel.FechaNacimientoDia = DiaEntry.Text;
            _viewModel.FechaNacimientoMes = MesEntry.Text;
            _viewModel.FechaNacimientoAno = AnoEntry.Text;
            _viewModel.SetFechaNacimientoCompleta();
        }
    }
}
