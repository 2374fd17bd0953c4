/*
 * Shows a page for users who are not logged in, with a notice and buttons that route to sign-up,
 * appointment parameters or user management. The constructor binds the page to itself, wires the
 * button command and starts loading the notice text in the background. A failed load is only
 * logged, so the notice stays empty.
 */
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using DataContracts;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CitasNoLoginPage : CustomRenderers.ExtendedContentPage
    {
        /// <summary>
        /// Bound from XAML; its string parameter picks the destination in SeleccionTipoAlta.
        /// </summary>
        public ICommand OnTipoAltaCommand { get; private set; }

        string _avisoNhcCentro;
        public string AvisoNhcCentro
        {
            get { return _avisoNhcCentro; }
            set
            {
                _avisoNhcCentro = value;
                // Raising the change lets the binding refresh when the text arrives after the page
                // is already shown.
                OnPropertyChanged(nameof(AvisoNhcCentro));
            }
        }

        public CitasNoLoginPage()
        {
            InitializeComponent();

            OnTipoAltaCommand = new Command<string>(SeleccionTipoAlta);

            BindingContext = this;

            // Not awaited, so the constructor returns before the messages arrive.
            Inicializa();
        }

        private async void Inicializa()
        {
            try
            {
                RespuestaAppDto respuesta = await WSGenerico.ObtenerMensajesOnline();
                if (respuesta != null && respuesta.Ok)
                {
                    var datos = JsonParser.Deserialize<System.Collections.Generic.IEnumerable<MensajeIdiomaDTO>>(respuesta.DatosRespuesta);
                    // If no message has this id, or the data is null, the notice is set to null.
                    var mensajeAviso = datos?.FirstOrDefault(m => m.MensajeIdiomaId == "AVISO_NHC_CENTRO")?.Texto;

                    // Actualizamos en el hilo principal de forma segura
                    Device.BeginInvokeOnMainThread(() => {
                        AvisoNhcCentro = mensajeAviso;
                    });
                }
            }
            catch (Exception ex)
            {
                Debug.Logger.LogDebug("Excepción al obtener la lista de mensajes relacionados con el online.", ex);
            }
        }

        private async void SeleccionTipoAlta(string tipo)
        {
            switch (tipo)
            {
                case "RegistroOnline":
                    // Only this branch sets the sign-up type before navigating.
                    Helpers.Extras.Login_TipoAlta = DataContracts.TipoAltaPaciente.AltaUsuarioPortal;
                    await _appManager.Navigator.GoToPage(Pagina.LoginAltaUsuario);
                    break;

                case "NoSoyPaciente":
                    await _appManager.Navigator.GoToPage(Pagina.CitasParametros);
                    break;

                // "TieneAcceso", a null value and any unknown value all go to user management.
                case "TieneAcceso":
                default:
                    await _appManager.Navigator.GoToPage(Pagina.GestionUsuarios);
                    break;
            }
        }
    }
}
