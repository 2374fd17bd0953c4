/*
 * Turns a pending app link into in-app navigation or a browser visit. CheckAppLinks waits two
 * seconds and then runs ManageAppLink, which takes the link from Extras.AppLinkPendiente and
 * clears it there, then sends it to WSPasarela.ProcesarAppLink. Depending on the response code, it
 * hands the decoded AppLinkDataDto to ProcesarResultadoAppLink, stores it in Extras.AppLink and
 * opens the login page, or calls ShowError. ProcesarResultadoAppLink may first save the link's
 * patient locally, then switches on the link type to navigate, passing data through Extras. Types
 * it does not handle open the link's URL in the browser with utm_source=app added by ParseaUrlApp.
 */
using DataContracts;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Collections.Specialized;
using System.Web;
using AppPacientes.Debug;

namespace AppPacientes.Helpers
{
    public static class AppLinkService
    {
        #region miembros privados

        /// <summary>
        /// True from the moment CheckAppLinks starts its timer until the timer fires. Calls made
        /// meanwhile return at once, so a burst of calls gives a single ManageAppLink run about two
        /// seconds after the first.
        /// </summary>
        private static bool IsChecking;

        /// <summary>
        /// Awaited by ManageAppLink, whose catch gets its exceptions.
        /// </summary>
        private static async Task ProcesarResultadoAppLink(AppLinkDataDto apl)
        {
            //Si la App link pide datos de paciente los guardamos en el fichero local
            if (apl.TipoAppLink != (int)TipoAppLink.LinkContacto
                && apl.TipoAppLink != (int)TipoAppLink.LinkModificarPassword
                && apl.TipoAppLink != (int)TipoAppLink.LinkCitaEdicion
                && apl.Paciente != null
                && apl.Paciente.PacienteId != null
                && apl.Paciente.CentroId != null
                && apl.Paciente.PacienteId != GestorUsuarios.UsuarioLogado?.PacienteId)
            {
                PacienteDto pac = null;

                // The authorization link already carries the patient and uses it as is. Other
                // types fetch the patient from the web service by id and centre.
                if (apl.TipoAppLink == (int)TipoAppLink.LinkAutorizacionInfoPac)
                {
                    pac = apl.Paciente;
                }
                else
                {
                    var rsp = await WSUsuario.ObtenerInformacionUsuario(new PacienteDto { PacienteId = apl.Paciente.PacienteId, CentroId = apl.Paciente.CentroId });
                    // A null or failed response leaves pac null, so nothing is stored, and
                    // processing still goes on to the switch below.
                    pac = rsp != null && rsp.Ok ? JsonParser.Deserialize<PacienteDto>(rsp.DatosRespuesta, "ProcesarResultadoAppLink") : null;
                }

                if (pac != null)
                {
                    GestorUsuarios.AddOrUpdateUsuario(pac);
                }
                pac = null;
            }


            // Set by every case that does its own handling. Unknown types, ModificarPassword
            // without both ids and AdjuntarArchivo without a file stay false and fall through to
            // opening apl.Url in the browser.
            bool estaGestionada = false;
            switch (apl.TipoAppLink)
            {
                case (int)TipoAppLink.LinkRecordatorioCitaFutura:
                    estaGestionada = true;
                    // A future-appointment reminder only decodes and logs its parameters. It is
                    // marked handled, so it neither navigates nor opens the browser.
                    var respCitasParametros = JsonParser.Deserialize<CitaParametrosDto>(apl.ParametrosCita, "ProcesarResultadoAppLink");
                    System.Console.WriteLine("Notificación de cita futura. Respuesta parámetros de cita --> " + JsonParser.Serialize(respCitasParametros, null, "ProcesarResultadoAppLink"));
                    break;
                case (int)TipoAppLink.LinkCitaParametros:
                    estaGestionada = true;
                    // The link is left in Extras.AppLink before navigating so it is in place by
                    // the time the page is shown.
                    Extras.AppLink = apl;
                    await AppManager.Instance.Navigator.GoToPage(Pagina.CitasParametros);
                    break;
                case (int)TipoAppLink.LinkCitaEdicion:
                    estaGestionada = true;
                    Extras.CitaEdicion = JsonParser.Deserialize<CitaDto>(apl.ParametrosCita, "ProcesarResultadoAppLink");
                    await AppManager.Instance.Navigator.GoToPage(Pagina.EdicionCita).ConfigureAwait(false);
                    break;
                case (int)TipoAppLink.LinkCorreoPacienteCita:
                case (int)TipoAppLink.LinkCitaRecitaSMS:
                    estaGestionada = true;
                    Extras.AppLink = apl;
                    await AppManager.Instance.Navigator.GoToPage(Pagina.CitasPruebaAutorizacion).ConfigureAwait(false);
                    break;
                case (int)TipoAppLink.LinkContacto:
                    estaGestionada = true;
                    Extras.AppLink = apl;
                    await AppManager.Instance.Navigator.GoToPage(Pagina.Contacto);
                    break;
                case (int)TipoAppLink.LinkModificarPassword:
                    if (apl.Paciente?.PacienteId != null && apl.Paciente?.CentroId != null)
                    {
                        estaGestionada = true;
                        Extras.AppLink = apl;
                        await AppManager.Instance.Navigator.GoToPage(Pagina.ModificarPassword);
                    }
                    break;
                case (int)TipoAppLink.LinkAdjuntarArchivo:
                    if (apl.Fichero != null)
                    {
                        estaGestionada = true;
                        // The file opening and navigation are posted to the main thread and not
                        // awaited here. This method returns before they run, and ManageAppLink's
                        // catch does not see their exceptions.
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await GestorFicheros.AbrirFicheroFromBytes(apl.Fichero, apl.NombreFichero);
                            await AppManager.Instance.Navigator.GoToPage(Pagina.MiHistorial);
                        });
                    }
                    break;
                case (int)TipoAppLink.LinkNavWeb:
                    // Marked handled only so that the browser fallback below is skipped; nothing
                    // else happens.
                    estaGestionada = true;
                    //No cerramos sesión y continuamos
                    break;
                case (int)TipoAppLink.LinkAutorizacionInfoPac: //Para diferenciarlo de las de Recita
                    estaGestionada = true;
                    var usuario = GestorUsuarios.UsuarioLogado;
                    // Runs when the logged user is the link's patient. A non-blank phone is
                    // recorded as the SMS validation state and confirmed, then the app goes home
                    // and shows the welcome alert. Any other user goes to user management.
                    if (usuario != null && usuario.PacienteId == apl?.Paciente?.PacienteId)
                    {
                        if (!string.IsNullOrWhiteSpace(usuario.Telefono))
                        {
                            PreferencesManager.Preferences.EstadoValidacionSMS = new Models.ValidacionSmsModel { Telefono = usuario.Telefono };
                            await PreferencesManager.ConfirmarValidacionTelefono();
                        }
                        await Navigator.GoHome().ConfigureAwait(false);
                        await UIManager.DisplayAlert(Locale.AppResources.AppLinks_AutoconfigurarBienvenida).ConfigureAwait(true);
                    }
                    else
                    {
                        await AppManager.Instance.Navigator.GoToPage(Pagina.GestionUsuarios);
                    }
                    break;
                default:
                    break;
            }

            if (!estaGestionada)
            {
                await Navigator.AbrirNavegadorWeb(AppLinkService.ParseaUrlApp(apl.Url)).ConfigureAwait(false);
            }
        }


        /// <summary>
        /// Returns the URL unchanged if it already contains utm_source in any letter case.
        /// Otherwise it sets utm_source=app in the query and keeps the other parameters, so a query
        /// "a=1" becomes "a=1&amp;utm_source=app". On null input or a parse failure, the exception
        /// is logged and the input comes back as it was.
        /// </summary>
        private static string ParseaUrlApp(string urlOriginal)
        {

            try
            {
                if(urlOriginal.ToLowerInvariant().Contains("utm_source"))
                {
                    return urlOriginal;
                }
                UriBuilder builder = new UriBuilder(urlOriginal);
                NameValueCollection values = HttpUtility.ParseQueryString(builder.Query);
                values["utm_source"] = "app";
                builder.Query = values.ToString();

                return builder.ToString();
            }
            catch (Exception ex)
            {
                Logger.LogDebug($"Hubo un problema al parsear la url para agregar el parámetro de origen desde app: {ex}");
            }
            return urlOriginal;
        }



        #endregion


        #region public


        /// <summary>
        /// Only schedules the work and returns at once. The timer callback returns false, so it
        /// fires a single time.
        /// </summary>
        public static async void CheckAppLinks()
        {
            if (IsChecking)
            {
                return;
            }

            IsChecking = true;
            Device.StartTimer(TimeSpan.FromSeconds(2), () =>
            {
                // Cleared before ManageAppLink runs, so a later call can schedule a new check.
                IsChecking = false;
                ManageAppLink();
                return false;
            });
        }


        private static async void ManageAppLink()
        {
            var enlace = Extras.AppLinkPendiente;
            if (enlace == null)
            {
                return;
            }

            // Cleared before any await, so a second run started meanwhile finds nothing and cannot
            // process the same link twice.
            Extras.AppLinkPendiente = null;

            try
            {
                Logger.LogDebug($"{nameof(ManageAppLink)}: {enlace}");
                if (string.IsNullOrWhiteSpace(enlace?.ToString()))
                {
                    return;
                }

                var rsp = await WSPasarela.ProcesarAppLink(enlace.ToString()).ConfigureAwait(false);
                Logger.LogDebug($"Resultado de {nameof(WSPasarela.ProcesarAppLink)}: {rsp?.CodigoRespuesta}, {rsp?.DatosRespuesta}");
                // A null response calls ShowError without a message, which opens the link in the
                // browser or, for a blank link, the main menu.
                if (rsp == null)
                {
                    await ShowError(enlace);
                }
                else
                {
                    AppLinkDataDto apl = null;
                    if (rsp.CodigoRespuesta == (int)TipoRepuestaWS.Aceptada)
                    {
                        // An accepted answer whose data does not decode is reported with the
                        // server's user message instead.
                        apl = JsonParser.Deserialize<AppLinkDataDto>(rsp?.DatosRespuesta, nameof(ManageAppLink));
                        if (apl == null)
                        {
                            await ShowError(enlace, rsp?.MensajeUsuario);
                        }
                        else
                        {
                            await ProcesarResultadoAppLink(apl);
                        }
                    }
                    else if (rsp.CodigoRespuesta == (int)TipoRepuestaWS.ConfiguracionIncorrecta)
                    {
                        // The link data of the answer is kept for LoginPage to open it after the sign-in.
                        apl = JsonParser.Deserialize<AppLinkDataDto>(rsp?.DatosRespuesta, nameof(ManageAppLink));
                        Extras.AppLink = apl;
                        // isRoot true so the user cannot navigate back from the login page.
                        await AppManager.Instance.Navigator.GoToPage(Pagina.Login, true); //En principio no queremos que pueda ir para atrás
                    }
                    else
                    {
                        await ShowError(enlace, rsp?.MensajeUsuario);
                    }
                }

            }
            catch (Exception ex)
            {
                // Outside debug mode the exception is dropped without logging, and the pending
                // link, already cleared, is not retried.
                if (AppManager.ModoDebug)
                {
                    Logger.LogFatal($"Excepción al procesar app link {enlace}", ex);
                }
            }
        }


        /// <summary>
        /// Shows a non-blank server message and then the main menu. Without a message, a blank link
        /// goes to the main menu and any other link opens in the browser with the utm_source tag.
        /// </summary>
        private static async Task ShowError(Uri urlOriginal, string mensajeUsuario = null)
        {

            var enlace = ParseaUrlApp(urlOriginal?.ToString());
            if (!string.IsNullOrWhiteSpace(mensajeUsuario))
            {
                await UIManager.DisplayAlert(mensajeUsuario);
                await AppManager.Instance.Navigator.GoToPage(Pagina.MenuPrincipal);
            }
            else if (string.IsNullOrWhiteSpace(enlace))
            {
                //No rellenamos nada. Vamos a la pantalla de principal
                await AppManager.Instance.Navigator.GoToPage(Pagina.MenuPrincipal);
            }
            else
            {
                await Navigator.AbrirNavegadorWeb(enlace);
            }
        }


        #endregion
    }
}
