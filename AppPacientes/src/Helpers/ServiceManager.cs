/*
 * Calls the server's patient web services over HTTP GET and turns each JSON reply into a
 * Respuesta, a list of models or a flag. Each request method builds a query string with either the
 * shared public credential pair or the per-patient private pair, joins it to a service path
 * through CreaPeticionWeb, and sends it through GetResultAsync. GetResultAsync reads the status
 * code via ParseRespuestaAsync, retries once after registering the device, and sends the user to
 * the login page when the server rejects the user. Initialize must run after construction and
 * before any request, since it fills the AppManager and URL holder those steps use. Request
 * methods catch and log every exception and return a default value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DataContracts;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using AppPacientes.Debug;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using AppPacientes.Resources.Constantes;
using AppPacientes.Resources.ServicioWeb;
using AppPacientes.Services;
using AppPacientes.WebServices;
using AppPacientes.Helpers;
using System.Runtime.CompilerServices;

namespace AppPacientes.Helpers
{
    /// <summary>
    /// Owns one HttpClient for its whole lifetime and frees it, plus a block of unmanaged memory,
    /// through the standard dispose pattern, so instances should be disposed when no longer needed.
    /// </summary>
    [Obsolete("Seguir usando mientras se pasa todo al SeriviceHandler y clases relacionadas")]
    public class ServiceManager : IDisposable
    {
        #region CONSTANTES
        private const string TELEFONO_FAKE = "000";
        #endregion
        #region VARIABLES GLOBALES
        /// <summary>
        /// Shared by every request. The constructor creates it, SetHttpClientImplementation can
        /// replace it, and Dispose(true) releases it.
        /// </summary>
        private HttpClient httpClient;
        /// <summary>
        /// Null until Initialize runs. GetResultAsync uses its Navigator to open the login page
        /// after a rejected-user reply.
        /// </summary>
        AppManager _appManager;
        /// <summary>
        /// Holds the last URL built by CreaPeticionWeb. One instance serves every request, so
        /// overlapping calls overwrite each other's values.
        /// </summary>
        PeticionWebServiceInfo _peticionWebService;
        #endregion
        #region CONSTANTES
        /// <summary>
        /// Service paths relative to ServidorPublicacion.Servidor. CreaPeticionWeb appends the
        /// query string to them, for example "Comun.svc/ObtenerPaises" becomes Servidor +
        /// "Comun.svc/ObtenerPaises?usuarioServicio=...".
        /// </summary>
        const string URL_ObtenerPaises = "Comun.svc/ObtenerPaises";
        const string URL_ObtenerCentrosAsociados = "Comun.svc/ObtenerCentrosAsociados";
        const string URL_DesvincularDispositivoPaciente = "Comun.svc/DesvincularDispositivoPaciente";
        const string URL_SolicitaValidacionTelefono = "Comun.svc/SolicitaValidacionTelefono";
        const string URL_EstaTelefonoValidado = "Comun.svc/EstaTelefonoValidado";
        const string URL_ValidarTelefono = "Comun.svc/ValidarTelefono";
        const string URL_RecordarUsuario = "Comun.svc/RecordarUsuario";
        const string URL_RecordarPassword = "Comun.svc/RecordarPassword";
        const string URL_ObtenerEstadoAvisoCitasPorEmail = "Citacion.svc/ObtenerRecordatorioCitasPorEmail";
        const string URL_CambiarEstadoAvisoCitasPorEmail = "Citacion.svc/CambiarRecordatorioCitasPorEmail";
        const string URL_ObtenerEstadoRecibirEncuestas = "Comun.svc/ObtenerEstadoRecibirEncuestas";
        const string URL_CambiarEstadoRecibirEncuestas = "Comun.svc/CambiarEstadoRecibirEncuestas";
        const string URL_ObtenerCentrosAmbulancia = "GestorAmbulancias.svc/ObtenerCentros";
        const string URL_SolicitarAmbulancia = "GestorAmbulancias.svc/SolicitarAmbulancia";
        const string URL_ObtenerEstadoPeticionAmbulancia = "GestorAmbulancias.svc/ObtenerEstadoPeticionAmbulancia";
        const string URL_ObtenerMedicacion = "Medicacion.svc/ObtenerMedicacion";
        const string URL_ActualizarRangoFechasMedicacionPaciente = "Medicacion.svc/ActualizarRangoFechasMedicacionPaciente";
        const string URL_GetListaDocumentos = "Documentos.svc/GetListaDocumentos";
        const string URL_GetDocumento = "Documentos.svc/GetDocumento";
        #endregion
        #region IDisposable
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call, or the finalizer after an explicit
        /// Dispose, does nothing.
        /// </summary>
        private bool isDisposed;
        //El IntPtr señala a memoria no administrada que es un recurso nativo
        private IntPtr nativeResource = System.Runtime.InteropServices.Marshal.AllocHGlobal(100);
        /// <summary>
        /// Chooses the HTTP handler. In production mode the platform's INetworking implementation
        /// supplies it through the Xamarin DependencyService; in other modes it stays null and a
        /// plain HttpClientHandler is used.
        /// </summary>
        public ServiceManager()
        {
            // If anything in the block throws, such as a missing INetworking registration, the
            // catch builds a client on the default handler. The global JSON settings are then left
            // unset if the exception came before that line.
            try
            {
                HttpMessageHandler handler = null;
                if (AppManager.ModoPublicacion == ModoPublicacion.Produccion)
                {
                    handler = DependencyService.Get<INetworking>().GetHttpClientHandlerImplementation();
                }
                SetHttpClientImplementation(handler);
                // Replaces Newtonsoft's process-wide DefaultSettings, so every later JsonConvert
                // call in the app uses these settings, not just this class.
                Newtonsoft.Json.JsonConvert.DefaultSettings = JsonParser.GetJsonDefaultSettings();
            }
            catch
            {
                SetHttpClientImplementation();
            }
        }

        /// <summary>
        /// Replaces the client used for later requests with one on the given handler, or on a new
        /// HttpClientHandler when null is passed. Either way the timeout is taken from
        /// Servidor.TiempoTimeout, read as seconds.
        /// </summary>
        public void SetHttpClientImplementation(HttpMessageHandler messageHandler = null)
        {
            if (messageHandler != null)
            {
                httpClient = new HttpClient(messageHandler);
            }
            else
            {
                var handler = new HttpClientHandler();

                httpClient = new HttpClient(handler);
            }

            if (httpClient != null)
            {
                httpClient.Timeout = TimeSpan.FromSeconds(Servidor.TiempoTimeout);
            }
        }
        #endregion

        #region MÉTODOS SERVICIO

        /// <summary>
        /// Fixed service user for calls that need no logged-in patient. It is paired with
        /// GetClaveServicioPublico in every public query string.
        /// </summary>
        static string GetUsuarioServicioPublico()
        {
            return "public,Obdavio";
        }

        /// <summary>
        /// The public service password is sent in its Helper.Encrypt form, computed on each call.
        /// </summary>
        static string GetClaveServicioPublico()
        {
            return Helper.Encrypt("PUBLIC_SERVICE_PASSWORD");
        }

        /// <summary>
        /// Builds the private user as "private,{PacienteId},{deviceId}", so patient 42 on device
        /// "abc" gives "private,42,abc". Returns null with no logged user, which concatenates into
        /// the query as an empty value.
        /// </summary>
        string GetUsuarioServicioPrivado()
        {
            if (GestorUsuarios.UsuarioLogado == null)
            {
                return null;
            }
            return Culture.ToInvariant($"private,{Culture.ToInvariant(GestorUsuarios.UsuarioLogado.PacienteId)},{DeviceManager.GetDeviceId()}");
        }

        /// <summary>
        /// Returns the stored private key of the logged user, or null when nobody is logged in,
        /// which the query strings turn into an empty password.
        /// </summary>
        string GetClaveServicioPrivado()
        {
            if (GestorUsuarios.UsuarioLogado == null)
            {
                return null;
            }
            return GestorUsuarios.UsuarioLogado.ClavePrivada;
        }

        /// <summary>
        /// Must be called before any request method. Without it CreaPeticionWeb throws on the null
        /// URL holder, which the caller's catch logs, and a rejected-user reply cannot navigate.
        /// </summary>
        public void Initialize()
        {
            _appManager = AppManager.Instance;

            _peticionWebService = new PeticionWebServiceInfo();
        }

        /// <summary>
        /// Runs the parse on a thread-pool task and never throws. A parse failure is logged, stored
        /// in Extras.UltimoMensajeError, and the partly filled Respuesta is returned.
        /// </summary>
        Task<Respuesta> ParseRespuestaAsync(string response, MetodoPeticionWS metodoPeticion = MetodoPeticionWS.GET)
        {
            return Task.Run(() =>
            {
                var answer = new Respuesta();
                try
                {
                    // ProcessResponseAsync returns null for any non-success HTTP status, so such
                    // replies end up here as NoResultado.
                    if (response == null)
                    {
                        answer.CodigoRespuesta = (int)ResultadoPeticion.NoResultado;
                    }
                    else
                    {
                        answer.ParsedObject = JsonParser.Parse(response);

                        if (answer.ParsedObject != null)
                        {
                            // GET replies wrap their payload in one named element, while POST
                            // replies carry the code at the top level, so the two branches look
                            // the code up in different places.
                            if (metodoPeticion == MetodoPeticionWS.GET)
                            {
                                // Finds the wrapper name without walking the JSON. It splits the
                                // first 200 characters on double quotes and takes the second
                                // piece. For {"ObtenerPaisesResult":{...}} the pieces are "{",
                                // "ObtenerPaisesResult", ":{", …, so keyWords[1] is
                                // "ObtenerPaisesResult".
                                var keyWords = response.Substring(0, Math.Min(200, response.Length)).Split('"');
                                if (keyWords.Any())
                                {
                                    var responseMainElement = keyWords[1];
                                    // CodigoRespuesta must be present under the wrapper; if it is
                                    // missing, indexing throws and the catch logs it.
                                    // MensajeRespuesta is optional and may stay null.
                                    answer.CodigoRespuesta = answer.ParsedObject[responseMainElement]["CodigoRespuesta"].ToObject<int>();
                                    answer.MensajeRespuesta = answer.ParsedObject[responseMainElement]["MensajeRespuesta"]?.ToString();
                                }
                            }
                            else if (metodoPeticion == MetodoPeticionWS.POST)
                            {
                                answer.CodigoRespuesta = answer.ParsedObject["CodigoRespuesta"].ToObject<int>();
                                answer.MensajeRespuesta = answer.ParsedObject["MensajeRespuesta"]?.ToString();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    var message = Culture.ToCurrent($"Hubo un error al parsear la respuesta:\nResponse: {response}\nERROR: {ex}");
                    AppPacientes.Debug.Logger.LogDebug(message, null, "ParseRespuestaAsync");
                    Extras.UltimoMensajeError = message;
                }
                return answer;
            });
        }

        /// <summary>
        /// Reads the body only for 2xx statuses. Any other status yields null, and the body is not
        /// read.
        /// </summary>
        async Task<string> ProcessResponseAsync(HttpResponseMessage response)
        {
            string result = null;
            if (response.IsSuccessStatusCode)
            {
                result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            return result;
        }

        /// <summary>
        /// Returns a Respuesta on every path: a network or parse exception is logged as fatal in
        /// the finally block and replaced by a NoResultado answer. redirect decides whether a
        /// rejected-user reply logs the user out.
        /// </summary>
        async Task<Respuesta> GetResultAsync(string uriString, bool redirect = true)
        {
            Respuesta respuesta = null;
            Exception excepcionPeticion = null;
            var uri = new Uri(uriString);
            try
            {
                var response = await httpClient.GetAsync(uri).ConfigureAwait(false);
                if (response != null)
                {
                    string result = await ProcessResponseAsync(response).ConfigureAwait(false);
                    respuesta = await ParseRespuestaAsync(result, MetodoPeticionWS.GET).ConfigureAwait(false);
                    // When the server does not know this device, WSReport.RegistrarDispositivo is
                    // called. If it reports Ok, the same URI is requested once more and that
                    // second reply replaces the first. If registration fails, the original reply
                    // is kept.
                    if (respuesta.CodigoRespuesta == (int)ResultadoPeticion.DispositivoNoRegistrado)
                    {
                        RespuestaAppDto respuestaRegistro = await WSReport.RegistrarDispositivo().ConfigureAwait(false);
                        if (respuestaRegistro != null && respuestaRegistro.Ok)
                        {
                            response = await httpClient.GetAsync(uri).ConfigureAwait(false);
                            result = await ProcessResponseAsync(response).ConfigureAwait(false);
                            if (respuesta != null)
                            {
                                respuesta = await ParseRespuestaAsync(result, MetodoPeticionWS.GET).ConfigureAwait(false);
                            }
                            else
                            {
                                throw new ArgumentNullException($"El objeto de respuesta es nulo.\nLlamada: {uri.GetLeftPart(UriPartial.Path)}\nCadena de respuesta recibida: {result}");
                            }
                        }
                    }
                    // A rejected-user reply clears the logged user, saves that to preferences
                    // before navigating, and opens the login page. The Respuesta is still returned
                    // to the caller, so its result code can be checked as usual.
                    if (respuesta.CodigoRespuesta == (int)ResultadoPeticion.UsuarioErroneo
                        && redirect)
                    {
                        GestorUsuarios.UsuarioLogado = null;
                        await PreferencesManager.SavePreference(TipoPreferencia.Usuarios).ConfigureAwait(false);
                        await _appManager.Navigator.GoToPage(Pagina.Login, false).ConfigureAwait(true);
                    }
                }
            }
            catch (Exception ex)
            {
                excepcionPeticion = ex;
            }
            finally
            {
                // Covers both an exception before parsing and a null HTTP response, so callers
                // never receive null from this method.
                if (respuesta == null)
                {
                    respuesta = new Respuesta { CodigoRespuesta = (int)ResultadoPeticion.NoResultado };
                }
                if (excepcionPeticion != null)
                {
                    Logger.LogFatal($"Excepcion al hacer la petición al webservice.\nPeticion: {uri.GetLeftPart(UriPartial.Path)}", excepcionPeticion, "GetResultAsync");
                }
            }
            return respuesta;
        }

        /// <summary>
        /// Besides returning the full URL, it records the path and the full URL in the shared
        /// _peticionWebService, which GetDocumento reads back for its debug trace.
        /// </summary>
        private string CreaPeticionWeb(string urlBase, string parametros)
        {
            _peticionWebService.UrlPeticion = urlBase;
            _peticionWebService.UrlCompleta = ServidorPublicacion.Servidor + urlBase + parametros;
            return _peticionWebService.UrlCompleta;
        }

        /// <summary>
        /// Serializes the string itself as a JSON string value, quotes and escapes included, then
        /// encodes it as UTF-8. For example "ab" becomes the four bytes of "\"ab\"".
        /// </summary>
        private static byte[] ToByteArrayUsingJsonContractSer(string requestBody)
        {
            return System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(requestBody));
        }

        /// <summary>
        /// Escapes one query value with Uri.EscapeDataString, so "a b&amp;c" becomes "a%20b%26c".
        /// Null becomes an empty string, so the key is still sent with no value.
        /// </summary>
        private static string CodificarParametro(string valor)
        {
            return valor == null ? string.Empty : Uri.EscapeDataString(valor);
        }
        #endregion

        #region CRUD sobre el propio usuario
        /// <summary>
        /// Uses the public credentials. Estado holds the reply's EstaValidado flag. The result is
        /// null only if an exception occurs before GetResultAsync returns.
        /// </summary>
        public async Task<Respuesta> RecordarUsuario(string email)
        {
            Respuesta respuesta = null;
            try
            {
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&email=" + CodificarParametro(email)
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();

                string peticionUrl = CreaPeticionWeb(URL_RecordarUsuario, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    respuesta.Estado = respuesta.ParsedObject["RecordarUsuarioResult"]["EstaValidado"].ToObject<bool>();
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en RecordarUsuario.", ex, "RecordarUsuario");
            }
            return respuesta;
        }

        /// <summary>
        /// Same flow as RecordarUsuario, with the account name escaped and the numeric tipoUsuario
        /// sent as is. Estado is read from RecordarPasswordResult.EstaValidado.
        /// </summary>
        public async Task<Respuesta> RecordarPassword(string usuario, int tipoUsuario)
        {
            Respuesta respuesta = null;
            try
            {
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&usuario=" + CodificarParametro(usuario)
                    + "&tipoUsuario=" + tipoUsuario
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();

                string peticionUrl = CreaPeticionWeb(URL_RecordarPassword, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    respuesta.Estado = respuesta.ParsedObject["RecordarPasswordResult"]["EstaValidado"].ToObject<bool>();
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en RecordarPassword.", ex, "RecordarPassword");
            }
            return respuesta;
        }
        #endregion

        #region CRUD sobre la tabla CENTRO
        /// <summary>
        /// Returns an empty list, not null, when the request fails, the reply is not Ok, or the
        /// JSON lacks ListaPaises. Each array element becomes a PaisModel.
        /// </summary>
        public async Task<List<PaisModel>> GetListaPaises()
        {
            List<PaisModel> paises = new List<PaisModel>();
            try
            {
                // centroId is sent as the fixed value 4 rather than the user's centre.
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&centroId=" + 4
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();

                string peticionUrl = CreaPeticionWeb(URL_ObtenerPaises, parametros);
                Respuesta respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    foreach (JToken item in respuesta.ParsedObject["ObtenerPaisesResult"]["ListaPaises"].Children().ToList())
                    {
                        paises.Add(item.ToObject<PaisModel>());
                    }
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en GetListaPaises.", ex, "GetListaPaises");
            }
            return paises;
        }

        /// <summary>
        /// Centros del usuario logado; sin usuario (la página de contacto no pide sesión) va con el par
        /// público y sin centro, y el servidor devuelve todos. This method never returns null.
        /// </summary>
        public async Task<List<Models.legacy.CentroModel>> GetCentrosAsociados()
        {
            var centros = new List<Models.legacy.CentroModel>();
            try
            {
                // The login state picks the user and the password together, so a private user is
                // never sent with the public key. The null-conditional CentroId concatenates as an
                // empty string, giving "&centroId=&idioma=".
                bool logado = GestorUsuarios.HayUsuarioLogado;
                string parametros = "?usuarioServicio=" + (logado ? GetUsuarioServicioPrivado() : GetUsuarioServicioPublico())
                    + "&passwordServicio=" + (logado ? GetClaveServicioPrivado() : GetClaveServicioPublico())
                    + "&centroId=" + GestorUsuarios.UsuarioLogado?.CentroId
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();

                string peticionUrl = CreaPeticionWeb(URL_ObtenerCentrosAsociados, parametros);
                Respuesta respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
					// Each element of ListaCentros is converted to the legacy CentroModel. A
					// missing array throws and is caught, so the list stays empty.
					foreach (JToken item in respuesta.ParsedObject["ObtenerCentrosAsociadosResult"]["ListaCentros"].Children().ToList())
					{
                        centros.Add(item.ToObject<Models.legacy.CentroModel>());
                    }
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en ObtenerCentrosAsociados.", ex, "GetCentrosAsociados");
            }
            return centros;
        }

        /// <summary>
        /// Starts from a fresh Respuesta rather than null. centroId is added only when
        /// centroPaciente has a value, so the server receives no centroId key at all otherwise.
        /// </summary>
        public async Task<Respuesta> DesvincularDispositivoPaciente(int pacienteId, int? centroPaciente = null)
        {
            Respuesta respuesta = new Respuesta();
            try
            {
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&pacienteId=" + pacienteId
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();
                if (centroPaciente != null)
                {
                    parametros += "&centroId=" + centroPaciente;
                }
                string peticionUrl = CreaPeticionWeb(URL_DesvincularDispositivoPaciente, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    respuesta.Estado = respuesta.ParsedObject["DesvincularDispositivoPacienteResult"]["EstaValidado"].ToObject<bool>();
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en DesvincularDispositivoPaciente.", ex, "DesvincularDispositivoPaciente");
            }
            return respuesta;
        }

        /// <summary>
        /// Sends the operating system, its version and the screen resolution from the stored device
        /// preferences along with the phone number. An exception while reading those preferences is
        /// caught, and an empty Respuesta is returned.
        /// </summary>
        public async Task<Respuesta> SolicitaValidacionTelefono(string telefono)
        {
            Respuesta respuesta = new Respuesta();
            try
            {
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&telefono=" + CodificarParametro(telefono)
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&sistemaOperativoId=" + PreferencesManager.Preferences.DispositivoInformacion.TipoSistemaOperativo
                    + "&versionSistemaOperativo=" + PreferencesManager.Preferences.DispositivoInformacion.VersionSistemaOperativo
                    + "&resolucion=" + PreferencesManager.Preferences.DispositivoInformacion.Resolucion
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();
                string peticionUrl = CreaPeticionWeb(URL_SolicitaValidacionTelefono, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                // On success Estado is forced to true. The numeric Codigo and the string
                // DispositivoIdCorto are copied out of the reply. ValidarTelefono takes a
                // parameter with that same name.
                if (respuesta != null && respuesta.Ok)
                {
                    respuesta.Estado = true;
                    respuesta.SolicitaValidacionTelefonoCodigoSMS = respuesta.ParsedObject["SolicitaValidacionTelefonoResult"]["Codigo"].ToObject<int>();
                    respuesta.SolicitaValidacionTelefonoCodigoDispositivo = respuesta.ParsedObject["SolicitaValidacionTelefonoResult"]["DispositivoIdCorto"].ToString();
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en SolicitarValidarTelefono.", ex, "SolicitaValidacionTelefono");
            }
            return respuesta;
        }

        /// <summary>
        /// Unlike the other calls it sends dispositivoIdCorto instead of the full device id. The
        /// phone, the key and that id are all escaped.
        /// </summary>
        public async Task<Respuesta> ValidarTelefono(string telefono, string clave, string dispositivoIdCorto)
        {
            Respuesta respuesta = new Respuesta();
            try
            {
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&telefono=" + CodificarParametro(telefono)
                    + "&clave=" + CodificarParametro(clave)
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoIdCorto=" + CodificarParametro(dispositivoIdCorto);

                string peticionUrl = CreaPeticionWeb(URL_ValidarTelefono, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    respuesta.Estado = respuesta.ParsedObject["ValidarTelefonoResult"]["EstaValidado"].ToObject<bool>();
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en ValidarTelefono.", ex, "ValidarTelefono");
            }
            return respuesta;
        }

        /// <summary>
        /// Estado is read from EstaValidado. If the reply is not Ok, Estado is left as
        /// GetResultAsync's parse produced it.
        /// </summary>
        public async Task<Respuesta> EstaTelefonoValidado(string telefono)
        {
            Respuesta respuesta = new Respuesta();
            try
            {
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&telefono=" + CodificarParametro(telefono)
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();
                string peticionUrl = CreaPeticionWeb(URL_EstaTelefonoValidado, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    respuesta.Estado = respuesta.ParsedObject["EstaTelefonoValidadoResult"]["EstaValidado"].ToObject<bool>();
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en EstaTelefonoValidado.", ex, "EstaTelefonoValidado");
            }
            return respuesta;
        }

        /// <summary>
        /// Each centre in the reply is turned into its DTO form through LegacyToDto and added to
        /// ListaCentros of the Respuesta that GetResultAsync returned, not to the one created on
        /// entry.
        /// </summary>
        public async Task<Respuesta> GetCentrosAmbulancia()
        {
            Respuesta respuesta = new Respuesta();
            try
            {
                respuesta.ListaCentros.Value.Clear();
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();
                string peticionUrl = CreaPeticionWeb(URL_ObtenerCentrosAmbulancia, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    foreach (JToken item in respuesta.ParsedObject["ObtenerCentrosResult"]["ListaCentros"].Children().ToList())
                    {
                        respuesta.ListaCentros.Value.Add(item.ToObject<Models.legacy.CentroModel>().LegacyToDto());
                    }
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en ObtenerCentrosAmbulancia.", ex, "GetCentrosAmbulancia");
            }
            return respuesta;
        }

        /// <summary>
        /// The result has three states: true or false from the Avisar field, and null when the
        /// request failed or nobody is logged in. With no logged user, usuario.PacienteId throws,
        /// the catch logs it, and null is returned.
        /// </summary>
        public async Task<bool?> GetEstadoAvisoEmail()
        {
            bool? estado = null;
            try
            {
                var usuario = GestorUsuarios.UsuarioLogado;
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&pacienteId=" + usuario.PacienteId
                    + "&centroId=" + usuario.CentroId
                    + "&Idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();

                string peticionUrl = CreaPeticionWeb(URL_ObtenerEstadoAvisoCitasPorEmail, parametros);
                Respuesta respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    estado = respuesta.ParsedObject["ObtenerRecordatorioCitasPorEmailResult"]["Avisar"].ToObject<bool>();
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en GetEstadoAvisoEmail.", ex, "GetEstadoAvisoEmail");
            }
            return estado;
        }

        /// <summary>
        /// Uses the private credentials. The bool is concatenated through its ToString, so the
        /// server receives "True" or "False". The Respuesta is returned without reading any
        /// payload.
        /// </summary>
        public async Task<Respuesta> SetEstadoAvisoEmail(bool estado)
        {
            Respuesta respuesta = new Respuesta();
            try
            {
                var usuario = GestorUsuarios.UsuarioLogado;
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPrivado()
                    + "&passwordServicio=" + GetClaveServicioPrivado()
                    + "&pacienteId=" + usuario.PacienteId
                    + "&centroId=" + usuario.CentroId
                    + "&avisar=" + estado
                    + "&Idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();

                string peticionUrl = CreaPeticionWeb(URL_CambiarEstadoAvisoCitasPorEmail, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en SetEstadoAvisoEmail.", ex, "SetEstadoAvisoEmail");
            }
            return respuesta;
        }

        /// <summary>
        /// Returns false without any request when nobody is logged in. null is reserved for a
        /// failed or non-Ok request.
        /// </summary>
        public async Task<bool?> GetEstadoRecibirEncuestas()
        {
            bool? estado = null;
            try
            {
                var usuario = GestorUsuarios.UsuarioLogado;
                if (usuario == null)
                {
                    return false;
                }
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&pacienteId=" + usuario.PacienteId
                    + "&centroId=" + usuario.CentroId
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();

                string peticionUrl = CreaPeticionWeb(URL_ObtenerEstadoRecibirEncuestas, parametros);
                Respuesta respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    estado = respuesta.ParsedObject["ObtenerEstadoRecibirEncuestasResult"]["RecibirEncuestas"].ToObject<bool>();
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en GetEstadoRecibirEncuestas.", ex, "GetEstadoRecibirEncuestas");
            }
            return estado;
        }

        /// <summary>
        /// Same flow as SetEstadoAvisoEmail with recibirEncuestas as the flag. A missing logged
        /// user throws inside the try, so a fresh empty Respuesta is returned.
        /// </summary>
        public async Task<Respuesta> SetEstadoRecibirEncuestas(bool estado)
        {
            Respuesta respuesta = new Respuesta();
            try
            {
                var usuario = GestorUsuarios.UsuarioLogado;
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPrivado()
                    + "&passwordServicio=" + GetClaveServicioPrivado()
                    + "&pacienteId=" + usuario.PacienteId
                    + "&centroId=" + usuario.CentroId
                    + "&recibirEncuestas=" + estado
                    + "&idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();
                string peticionUrl = CreaPeticionWeb(URL_CambiarEstadoRecibirEncuestas, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en SetEstadoRecibirEncuestas.", ex, "SetEstadoRecibirEncuestas");
            }
            return respuesta;
        }

        /// <summary>
        /// Works without a login. The phone comes from stored preferences, and pacienteId and
        /// centroId are added only when a user is logged in.
        /// </summary>
        public async Task<Respuesta> SolicitarAmbulancia(int tipoServicio, string direccion, string latitud, string longitud, string precision)
        {
            Respuesta respuesta = null;
            try
            {
                var usuario = GestorUsuarios.UsuarioLogado;
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&tipo=" + tipoServicio
                    + "&telefono=" + CodificarParametro(PreferencesManager.Preferences.Telefono)
                    + "&direccion=" + CodificarParametro(direccion)
                    + "&latitud=" + CodificarParametro(latitud)
                    + "&longitud=" + CodificarParametro(longitud)
                    + "&precision=" + CodificarParametro(precision)
                    + "&Idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();
                if (usuario != null)
                {
                    parametros += "&pacienteId=" + usuario.PacienteId
                        + "&centroId=" + usuario.CentroId;
                }
                string peticionUrl = CreaPeticionWeb(URL_SolicitarAmbulancia, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    // The whole result element becomes a PeticionAmbulancia. Its label is then set
                    // locally: tipoServicio 0 gives the vital emergency text, and any other value
                    // gives the service request text.
                    respuesta.PeticionAmbulancia = respuesta.ParsedObject["SolicitarAmbulanciaResult"].ToObject<PeticionAmbulancia>();
                    respuesta.PeticionAmbulancia.NomTipoPeticion = (tipoServicio == 0)
                        ? Locale.AppResources.PedirAmbulancia_EmergenciaVital
                        : Locale.AppResources.PedirAmbulancia_SolicitudServicio;
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en SolicitarAmbulancia.", ex, "SolicitarAmbulancia");
            }
            return respuesta;
        }

        /// <summary>
        /// On success the three state fields of the reply are copied into
        /// PreferencesManager.PeticionAmbulancia and saved. A failed call leaves the stored request
        /// unchanged.
        /// </summary>
        public async Task<Respuesta> GetAndUpdateEstadoPeticionAmbulancia(int idPeticion, int centroId)
        {
            Respuesta respuesta = new Respuesta();
            try
            {
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPublico()
                    + "&passwordServicio=" + GetClaveServicioPublico()
                    + "&peticionId=" + idPeticion
                    + "&centroId=" + centroId
                    + "&Idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();
                string peticionUrl = CreaPeticionWeb(URL_ObtenerEstadoPeticionAmbulancia, parametros);
                respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    respuesta.PeticionAmbulancia = respuesta.ParsedObject["ObtenerEstadoPeticionAmbulanciaResult"].ToObject<PeticionAmbulancia>();
                    PreferencesManager.PeticionAmbulancia.EstadoPeticionAmbulanciaId = respuesta.PeticionAmbulancia.EstadoPeticionAmbulanciaId;
                    PreferencesManager.PeticionAmbulancia.NomEstadoPeticion = respuesta.PeticionAmbulancia.NomEstadoPeticion;
                    PreferencesManager.PeticionAmbulancia.DescripcionEstadoPeticion = respuesta.PeticionAmbulancia.DescripcionEstadoPeticion;
                    await PreferencesManager.SavePreference(TipoPreferencia.PeticionAmbulancia).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en GetEstadoPeticionAmbulancia.", ex, "GetAndUpdateEstadoPeticionAmbulancia");
            }
            return respuesta;
        }

        /// <summary>
        /// Uses the private credentials and requires a logged user. Without one, usuario.PacienteId
        /// throws and the caught exception leaves an empty list. Each ListaMedicamentos element
        /// becomes a MedicacionModel.
        /// </summary>
        public async Task<List<MedicacionModel>> GetMedicacion()
        {
            var medicacion = new List<MedicacionModel>();
            try
            {
                var usuario = GestorUsuarios.UsuarioLogado;
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPrivado()
                    + "&passwordServicio=" + GetClaveServicioPrivado()
                    + "&pacienteId=" + usuario.PacienteId
                    + "&centroId=" + usuario.CentroId
                    + "&Idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();

                string peticionUrl = CreaPeticionWeb(URL_ObtenerMedicacion, parametros);
                Respuesta respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    foreach (JToken item in respuesta.ParsedObject["ObtenerMedicacionResult"]["ListaMedicamentos"].Children().ToList())
                    {
                        medicacion.Add(item.ToObject<MedicacionModel>());
                    }
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal($"Excepción en {Helper.GetCurrentMethod()}.", ex, "GetMedicacion");
            }
            return medicacion;
        }

        /// <summary>
        /// The prescription comes from PreferencesManager.MedicacionParametros, not from a
        /// parameter. Each DateTime is split into a "dd/MM/yyyy" date and an "HH:mm" time, both
        /// formatted by Helper.DateToString. Returns true only when a reply comes back Ok, and
        /// false on any exception.
        /// </summary>
        public async Task<bool> ActualizarFechasMedicacion(DateTime fechaInicio, DateTime fechaFin)
        {
            bool result = false;
            try
            {
                var usuario = GestorUsuarios.UsuarioLogado;
                var med = PreferencesManager.MedicacionParametros;
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPrivado()
                    + "&passwordServicio=" + GetClaveServicioPrivado()
                    + "&centroId=" + usuario.CentroId
                    + "&recetaId=" + med.Medicacion.RecetaId
                    + "&fechaInicio=" + Helper.DateToString(fechaInicio, "dd/MM/yyyy")
                    + "&horaInicio=" + Helper.DateToString(fechaInicio, @"HH\:mm")
                    + "&fechaFin=" + Helper.DateToString(fechaFin, "dd/MM/yyyy")
                    + "&horaFin=" + Helper.DateToString(fechaFin, @"HH\:mm")
                    + "&Idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();

                string peticionUrl = CreaPeticionWeb(URL_ActualizarRangoFechasMedicacionPaciente, parametros);
                Respuesta respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null)
                {
                    result = respuesta.Ok;
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal("Excepción en ActualizarFechasMedicacion.", ex, "ActualizarFechasMedicacion");
            }
            return result;
        }

        /// <summary>
        /// Only the date part of fechaDesde is sent, as "dd/MM/yyyy". The patient's centre goes
        /// under the key pacienteCentroId rather than centroId. Failures yield an empty list.
        /// </summary>
        public async Task<List<DocumentoDto>> GetListaDocumentos(int seccion, DateTime fechaDesde)
        {
            var documentos = new List<DocumentoDto>();
            try
            {
                var usuario = GestorUsuarios.UsuarioLogado;
                string parametros = "?usuarioServicio=" + GetUsuarioServicioPrivado()
                    + "&passwordServicio=" + GetClaveServicioPrivado()
                    + "&seccion=" + seccion
                    + "&pacienteId=" + usuario.PacienteId
                    + "&pacienteCentroId=" + usuario.CentroId
                    + "&fechaDesde=" + Helper.DateToString(fechaDesde, "dd/MM/yyyy")
                    + "&Idioma=" + Helper.GetCodigoIdioma()
                    + "&dispositivoId=" + DeviceManager.GetDeviceId();

                string peticionUrl = CreaPeticionWeb(URL_GetListaDocumentos, parametros);
                Respuesta respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                if (respuesta != null && respuesta.Ok)
                {
                    foreach (JToken item in respuesta.ParsedObject["GetListaDocumentosResult"]["ListaDocumentos"].Children().ToList())
                    {
                        documentos.Add(item.ToObject<DocumentoDto>());
                    }
                }
            }
            catch (Exception ex)
            {
                AppPacientes.Debug.Logger.LogFatal($"Excepción en GetListaDocumentos.", ex, "GetListaDocumentos");
            }
            return documentos;
        }

        /// <summary>
        /// Returns an empty Respuesta without any request when nobody is logged in, or when the
        /// document serializes to blank text.
        /// </summary>
        public async Task<Respuesta> GetDocumento(DocumentoDto documento)
        {
            Respuesta respuesta = new Respuesta();
            try
            {
                if (!GestorUsuarios.HayUsuarioLogado)
                {
                    return respuesta;
                }

                // The whole DTO is sent as JSON inside one query value, escaped by
                // CodificarParametro, so the server gets back the same document description it
                // listed.
                string serializedDocument = JsonParser.Serialize(documento, callerName: "GetDocumento");
                DebugInfo.AddStep($"Serializamos el objeto documento que vamos a obtener: {serializedDocument}", "GetDocumento");
                if (!string.IsNullOrWhiteSpace(serializedDocument))
                {
                    string parametros = "?usuarioServicio=" + GetUsuarioServicioPrivado()
                        + "&passwordServicio=" + GetClaveServicioPrivado()
                        + "&pacienteId=" + GestorUsuarios.UsuarioLogado.PacienteId
                        + "&pacienteCentroId=" + GestorUsuarios.UsuarioLogado.CentroId
                        + "&documento=" + CodificarParametro(serializedDocument)
                        + "&Idioma=" + Helper.GetCodigoIdioma()
                        + "&dispositivoId=" + DeviceManager.GetDeviceId();

                    string peticionUrl = CreaPeticionWeb(URL_GetDocumento, parametros);
                    DebugInfo.AddStep($"Creamos la uri de la petición: {_peticionWebService.UrlPeticion}", "GetDocumento");
                    respuesta = await GetResultAsync(peticionUrl).ConfigureAwait(false);
                    if (respuesta != null && respuesta.Ok)
                    {
                        DebugInfo.AddStep($"Respuesta obtenida: {respuesta?.MensajeRespuesta}.", "GetDocumento");
                        // Url and Datos are each optional. Datos is a base64 JSON string that
                        // Json.NET turns into a byte array, so either UrlString or Bytes may stay
                        // null.
                        respuesta.UrlString = respuesta.ParsedObject["GetDocumentoResult"]["Url"]?.ToString();
                        DebugInfo.AddStep($"Obtenida url: {respuesta?.UrlString}.", "GetDocumento");
                        respuesta.Bytes = respuesta.ParsedObject["GetDocumentoResult"]["Datos"]?.ToObject<byte[]>();
                        DebugInfo.AddStep($"Obtenidos bytes. Length: {respuesta?.Bytes?.Length}.", "GetDocumento");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción en GetDocumento.", ex, "GetDocumento");
            }
            return respuesta;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Frees managed and unmanaged resources now and suppresses the finalizer, since nothing
        /// remains for it to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed objects such as the HttpClient are released only when disposing is true, because
        /// during finalization they may already be collected. The unmanaged block is freed on both
        /// paths and zeroed so it is never freed twice.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }
            if (disposing)
            {
                httpClient.Dispose();
            }
            if (nativeResource != IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(nativeResource);
                nativeResource = IntPtr.Zero;
            }
            isDisposed = true;
        }

        /// <summary>
        /// Runs only if Dispose was never called, and frees the unmanaged memory through
        /// Dispose(false).
        /// </summary>
        ~ServiceManager()
        {
            Dispose(false);
        }
        #endregion
    }
}
