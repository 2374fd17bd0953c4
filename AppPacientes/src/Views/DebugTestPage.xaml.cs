/*
 * Debug page that turns a string key into a test link and opens it in the device browser. The
 * constructor creates a command and binds the page to itself, so the XAML can pass each key as the
 * command parameter. Unknown keys show an alert and open nothing.
 */
using System.Windows.Input;
using AppPacientes.CustomRenderers;
using AppPacientes.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugTestPage : ExtendedContentPage
    {
        public ICommand CommandAppLink { get; private set; }

        public DebugTestPage()
        {
            InitializeComponent();
            TipoPagina = Models.Enums.Pagina.DebugTest;
            // Command<string> passes the command parameter from the XAML straight to AbrirAppLink
            // as the link key.
            CommandAppLink = new Command<string>(AbrirAppLink);
            // This is set after the command is assigned, because CommandAppLink raises no change
            // notification and bindings read it when the context arrives.
            BindingContext = this;
        }

        /// <summary>
        /// Because this is async void, the command cannot await it or observe its failures.
        /// </summary>
        private async void AbrirAppLink(string tipo)
        {
            // Aquí estamos usando enlaces al servidor de desarrollo que pueden estar "caducados" en cuanto
            // uno de los sistemas cambie.
            string enlace = null;
            string servidor = "https://devserver.example:44444";

            // On iOS the host is replaced by a fixed address and port; links built from servidor follow
            // it.
            if (DeviceInfo.Platform == DevicePlatform.iOS) servidor = "https://10.10.91.14:44444";

            // Keys must match exactly, including case; for example "cita" goes to default.
            switch (tipo)
            {
                case "CallMe":
                    enlace = $"{servidor}/public/CallMe.aspx?ReferenciaId=B116DF0F-124B-46E2-B8A6-FB3D1B4A88DD&w=4&citapeticion=1";
                    break;
                case "Informe":
                    enlace = $"{servidor}/Direct.aspx?Id=D21AA190-B32C-441D-8EB3-F84FABFE0044&CentroId=4";
                    break;
                case "Cita":
                    enlace = $"{servidor}/public/pasarela.aspx?ReferenciaId=02CB638F-0CD0-4C5B-B704-4B86A916BA5B&w=4";
                    break;
                case "CitaRX":
                    enlace = $"{servidor}/public/pasarela.aspx?ReferenciaId=F0FAA99D-0C42-4A26-B3C8-91BBFCF60A1A&w=4";
                    break;
                case "CitaMamografia":
                    enlace = $"{servidor}/public/pasarela.aspx?ReferenciaId=EB3CAA7B-BE3D-4C64-9072-5FD0A6A3D165&w=4";
                    break;
                case "ReestablecerClave":
                    enlace = $"{servidor}/altas/setPassword.aspx?id=63C23D43-DF61-4D08-BFF5-128A7B672A11";
                    break;
                // These last two links are absolute, so the iOS host swap above does not change
                // them.
                case "ConfigurarApp":
                    enlace = "https://online.portalpacientes.example/altas/ConfigurarApp.aspx?ReferenciaId=9F471A63-7932-4385-BC63-246E64404EA3&CentroId=4";
                    break;
                case "PruebaEnlaceNoReconocido":
                    enlace = "https://enlaces.example/t/?g=9E5C9D51-8DC5-4715-95CD-1A92EDF9F980";
                    break;
                // A null or unknown key leaves enlace null, so the browser step below is skipped.
                default:
                    await UIManager.DisplayAlert("No implementado", "", "Ok");
                    break;
            }

            // The browser opens only when a case assigned a link.
            if (enlace != null) await DeviceManager.OpenInDeviceBrowser(enlace, false);
        }
    }
}
