using AppPacientes.CustomRenderers;
using AppPacientes.Languages;
using AppPacientes.Models;
using AppPacientes.ViewModels.LoginAlta;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginAltaUsuarioPage : ExtendedContentPage
    {
        /// <summary>
        /// Sign-up page: localises every caption from Dictionary and binds the pickers and entries
        /// to LoginAltaUsuarioViewModel properties. The page's BindingContext is not set here, so
        /// these bindings stay inert until a context is assigned.
        /// </summary>
        public LoginAltaUsuarioPage()
        {
            // InitializeComponent must run first, since it creates the named controls that
            // ConfigurarBindings and the caption assignments below touch; reversing the order
            // would throw on null fields.
            InitializeComponent();
            ConfigurarBindings();

            this.Title = Dictionary.BTN_Alta;

            // Keeps content out of the notch and home-indicator areas on iOS; other platforms
            // ignore this setting.
            On<iOS>().SetUseSafeArea(true);

            this.TituloLabel.TextColor = Xamarin.Forms.Color.White;

            // Title is assigned the same text again; the later assignment is the one that stands.
            this.Title = Dictionary.BTN_Alta;
            TituloLabel.Text = Dictionary.Alta_lblTitulo;
            // ConvertToDisclaimer is applied only to some captions; keep it on the same ones when
            // changing text so their formatting stays as it is.
            lblTipoDNI.Text = Dictionary.AltaPaciente_tvFechaNacimiento.ConvertToDisclaimer();
            lblLogoblancoDescripcion.Text = Dictionary.Login_Needhelp.ConvertToDisclaimer();
            lblSoporte.Text = Dictionary.Soporte_titulo.ConvertToDisclaimer();
            lblSoporteDescripcion.Text = Dictionary.Login_Needhelp.ConvertToDisclaimer();
            llamar_Soporte.Text = Dictionary.Soporte_btn_Llamar_telefono.ConvertToDisclaimer();
            verTodasOpcionesSoporte.Text = Dictionary.Soporte_btnVerTodas.ConvertToDisclaimer();
            lblTitulo1.Text = Dictionary.AltaPaciente_lblTitulo1;
            datepickerpersonalizado.Title = Dictionary.AltaPaciente_tvFechaNacimiento.ConvertToDisclaimer();
            tvSexo.Placeholder = Dictionary.AltaPaciente_tvSexo;
            tvNumDocumento.Placeholder = Dictionary.AltaPaciente_tvNumDocumento;
            tvNombre.Placeholder = Dictionary.AltaPaciente_tvNombre;
            tvApellido1.Placeholder = Dictionary.AltaPaciente_tvApellido1;
            tvApellido2.Placeholder = Dictionary.AltaPaciente_tvApellido2;
            titulo_idioma.Text = Dictionary.Dto_Idioma.ConvertToDisclaimer();
            lblTitulo2.Text = Dictionary.AltaPaciente_lblTitulo2;
            pickerNacionalidades.Title = Dictionary.AltaPaciente_tvNacionalidades;
            lblTitulo3.Text = Dictionary.AltaPaciente_lblTitulo3;
            email.Placeholder = Dictionary.AltaPaciente_tvEmail;
            lblTitulo4.Text = Dictionary.AltaPaciente_lblTitulo4.ConvertToDisclaimer();
            lblTituloAvisoMayor13.Text = Dictionary.AltaPaciente_lblTituloAvisoMayor13.ConvertToDisclaimer();
            lblTitulo5.Text = Dictionary.AltaPaciente_lblTitulo5;
            pickerPrefijoTelefonico.Title = Dictionary.AltaPaciente_tvPrefijo;
            phonenumber.Placeholder = Dictionary.AltaPaciente_tvTelefono;
            lblTitulo6.Text = Dictionary.AltaPaciente_lblTitulo6;
            pickerPagador.Title = Dictionary.AltaPaciente_tvPagador;
            pickerColectivo.Title = Dictionary.AltaPaciente_tvColectivo;
            lblTitulo7.Text = Dictionary.AltaPaciente_lblTitulo7;
            lblDisclaimer.Text = Dictionary.AltaPaciente_lblDisclaimer;
            PrivacyPolicySwitchLabel.Text = Dictionary.ConstCondicionesYPoliticaPrivacidad;
            BEnviarRegistrarTextLabel.Text = Dictionary.AltaPaciente_buttonAltaCliente;

            verDatosAseguradora.Text = Dictionary.Seguro_verDatosAsegurdora;
        }

        /// <summary>
        /// Binds by property name through nameof, so renaming a view-model property updates these
        /// paths instead of failing silently at run time.
        /// </summary>
        private void ConfigurarBindings()
        {
            // Each picker binds ItemsSource before SelectedItem, so a selected value arriving from
            // the view model can be matched against a list that is already set.
            pickerSexo.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaSexo));
            // TwoWay lets a choice on screen write back to the view model and lets the view model
            // preselect a value.
            pickerSexo.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedSexo), BindingMode.TwoWay);

            pickerIdioma.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaIdiomas));
            pickerIdioma.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedIdioma), BindingMode.TwoWay);

            email.SetBinding(Entry.TextProperty, nameof(LoginAltaUsuarioViewModel.Email), BindingMode.TwoWay);

            pickerPrefijoTelefonico.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaPaises));
            pickerPrefijoTelefonico.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedPaisPrefijo), BindingMode.TwoWay);

            phonenumber.SetBinding(Entry.TextProperty, nameof(LoginAltaUsuarioViewModel.Telefono), BindingMode.TwoWay);

            pickerPagador.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaPagadores));
            pickerPagador.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedPagador), BindingMode.TwoWay);

            pickerColectivo.SetBinding(Picker.ItemsSourceProperty, nameof(LoginAltaUsuarioViewModel.ListaColectivos));
            pickerColectivo.SetBinding(Picker.SelectedItemProperty, nameof(LoginAltaUsuarioViewModel.SelectedColectivo), BindingMode.TwoWay);
        }
    }
}
