/*
 * Sends app requests to the backend as JSON POSTs and turns the replies into RespuestaAppDto
 * objects. EnviarAsync wraps caller data in a PeticionAppDto and hands it to
 * UseHttpWebApproachAsync. That method fills in language, device, version and service credentials,
 * then posts to server/service/method through one shared HttpClient. It parses only a 200 reply
 * and reacts to authentication or device errors by navigating. The HttpClient is created lazily on
 * first use, and every failure is folded into a non-null error response.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using DataContracts;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;
using AppPacientes.Resources.ServicioWeb;
using AppPacientes.Services;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AppPacientes.WebServices
{
    public static class ServiceHandler
    {
        /// <summary>
        /// Shared by every request; its Navigator sends the user to the login page after an
        /// authentication error.
        /// </summary>
        private static readonly AppManager _appManager = AppManager.Instance;

        /// <summary>
        /// El objeto HttpClient
        /// </summary>
        private static HttpClient _httpClient;

        private static bool _alertadoConexionInternet;
        
        /// <summary>
        /// Cuando el HttpClient no se ha inicializado correctamente, MS
        /// no recomienda volver a inicializarla, por lo que esta variable hará
        /// los efectos de IsInitialized
        /// </summary>
        private static bool _initialized;
        
        /// <summary>
        /// Builds the client on first access. It tries the platform handler from DependencyService
        /// and falls back to a plain HttpClientHandler if that throws. _initialized is set either
        /// way, so a failed platform lookup is never retried.
        /// </summary>
        private static HttpClient _httpClientInstance
        {
            get
            {
                if (!_initialized)
                {
                    try
                    {
                        SetHttpClientImplementation(DependencyService.Get<INetworking>().GetHttpClientHandlerImplementation());
                        JsonConvert.DefaultSettings = JsonParser.GetJsonDefaultSettings();
                    }
                    catch
                    {
                        SetHttpClientImplementation();
                    }
                    _initialized = true;
                }
                return _httpClient;
            }
        }

        /// <summary>
        /// Replaces the shared client each time it is called. With a null handler it uses a default
        /// HttpClientHandler. The timeout comes from the configured number of seconds.
        /// </summary>
        public static void SetHttpClientImplementation(HttpMessageHandler messageHandler = null)
        {
            if (messageHandler == null)
            {
                messageHandler = new HttpClientHandler();
            }
            _httpClient = new HttpClient(messageHandler)
            {
                Timeout = TimeSpan.FromSeconds(Resources.Constantes.Servidor.TiempoTimeout)
            };
            if (AppManager.ModoPublicacion != ModoPublicacion.Produccion)
            {
                try
                {
                    ((HttpClientHandler)messageHandler).ServerCertificateCustomValidationCallback = (request, cert, chain, sslPolicyErrors) => true;
                    ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => true;
                }
                catch (Exception e)
                {
                    Logger.LogFatal("Error al establecer el bypass ServerCertificateValidationCallback", e, nameof(SetHttpClientImplementation));
                }
            }
        }

        /// <summary>
        /// Never returns null for a null body: that case yields a fresh DTO with the Error code.
        /// When deserialization throws, the message is logged and saved in
        /// Extras.UltimoMensajeError, and an empty default DTO is returned.
        /// </summary>
        private static RespuestaAppDto ParseRespuesta(string response)
        {
            RespuestaAppDto respuesta = new RespuestaAppDto();
            try
            {
                if (response == null)
                {
                    respuesta.CodigoRespuesta = (int)CodigoRespuestaApp.Error;
                }
                else
                {
                    respuesta = JsonParser.Deserialize<RespuestaAppDto>(response, nameof(ParseRespuesta));
                }
            }
            catch (Exception ex)
            {
                var mensaje = Culture.ToCurrent($"Hubo un error al parsear la respuesta:\nResponse: {response}\nERROR: {ex}");
                Logger.LogDebug(mensaje, null, nameof(ParseRespuesta));
                Extras.UltimoMensajeError = mensaje;
            }
            return respuesta;
        }

        /// <summary>
        /// Builds the private service user as "private,{PacienteId},{deviceId}". For example,
        /// patient 42 on device "abc" gives "private,42,abc". Returns null when nobody is logged
        /// in.
        /// </summary>
        private static string GetUsuarioServicioPrivado()
        {
            if (GestorUsuarios.UsuarioLogado == null)
                return null;
            return Culture.ToInvariant($"private,{Culture.ToInvariant(GestorUsuarios.UsuarioLogado.PacienteId)},{DeviceManager.GetDeviceId()}");
        }

        private static string GetClaveServicioPrivado()
        {
            if (GestorUsuarios.UsuarioLogado == null)
                return null;
            return GestorUsuarios.UsuarioLogado.ClavePrivada;
        }
        
        /// <summary>
        /// Mutates and returns the same request object. Private requests take their credentials
        /// from the logged-in user, so with no user both fields stay null.
        /// </summary>
        private static PeticionAppDto CompletarPeticion(PeticionAppDto peticion)
        {
            peticion.Idioma = Helper.GetCodigoIdioma();
            peticion.DispositivoId = DeviceManager.GetDeviceId();
            peticion.VersionApp = PreferencesManager.Preferences.DispositivoInformacion.Build;
            if (peticion.EsPublico)
            {
                peticion.UsuarioServicio = "public,Obdavio";
                peticion.PasswordServicio = Helper.Encrypt("<SERVICE_PASSWORD>");
            }
            else
            {
                peticion.UsuarioServicio = GetUsuarioServicioPrivado();
                peticion.PasswordServicio = GetClaveServicioPrivado();
            }
            peticion.Idioma = Helper.GetCodigoIdioma();
            return peticion;
        }

        /// <summary>
        /// Returns the body only for a 2xx status and null otherwise. The caller already limits
        /// this to 200.
        /// </summary>
        private static async Task<string> ProcessResponseAsync(HttpResponseMessage response)
        {
            string result = null;
            if (response.IsSuccessStatusCode)
            {
                result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            return result;
        }

        /// <summary>
        /// Envía al servicio los datos serializados; devuelve null si la llamada lanza una excepción.
        /// </summary>
        public static async Task<RespuestaAppDto> EnviarAsync(string servicio, string metodo, object datos, bool esPublico)
        {
            try
            {
                return await UseHttpWebApproachAsync(new PeticionAppDto
                {
                    EsPublico = esPublico,
                    Servicio = servicio,
                    Metodo = metodo,
                    Datos = JsonParser.Serialize(datos, null, metodo)
                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.LogFatal($"Excepción en {metodo}", e, metodo);
                return null;
            }
        }

        /// <summary>
        /// Always yields a non-null RespuestaAppDto. Any failure, including a non-200 status or an
        /// unparsable body, ends as Ok false with the Error code. noReport only lowers the logging
        /// level of a caught exception.
        /// </summary>
        public static async Task<RespuestaAppDto> UseHttpWebApproachAsync(PeticionAppDto peticion, bool noReport = false)
        {
            RespuestaAppDto respuesta = null;
            string urlCompleta = null;
            string respuestaString = null;
            Exception excepcionPeticion = null;
            try
            {
                peticion = CompletarPeticion(peticion);
                // In development builds, shows an alert when a private request has no service
                // credentials, for example when nobody is logged in.
                if ((AppManager.IsDesarrollo) && !peticion.EsPublico)
                {
                    if (String.IsNullOrWhiteSpace(peticion.UsuarioServicio) || String.IsNullOrWhiteSpace(peticion.PasswordServicio))
                    {
                        UIManager.DisplayModalAlert(String.Format("Petición sin usuario/password de servicio.<br/>Petición: {0}<br/>EsPublica: {1}", peticion.Metodo, peticion.EsPublico), null, null);
                    }
                }
                _alertadoConexionInternet = false;
                urlCompleta = Path.Combine(ServidorPublicacion.Servidor, peticion.Servicio, peticion.Metodo);
                var requestBody = JsonConvert.SerializeObject(peticion);
                var acceptJson = new MediaTypeWithQualityHeaderValue("application/json");
                // DefaultRequestHeaders belongs to the shared client and persists across calls.
                // The Contains check keeps each request from appending another application/json
                // entry.
                if (!_httpClientInstance.DefaultRequestHeaders.Accept.Contains(acceptJson))
                {
                    _httpClientInstance.DefaultRequestHeaders.Accept.Add(acceptJson);
                }
                var httpContent = new StringContent(requestBody, Encoding.UTF8, "application/json");
                var httpResponseMessage = await _httpClientInstance.PostAsync(urlCompleta, httpContent).ConfigureAwait(false);
                // Si respuesta no es null y el StatusCode es OK, intentaremos parsear la respuesta JSON a un objeto.
                if (httpResponseMessage != null && httpResponseMessage.StatusCode == HttpStatusCode.OK)
                {
                    respuestaString = await ProcessResponseAsync(httpResponseMessage).ConfigureAwait(false);
                    respuesta = ParseRespuesta(respuestaString);
                }
                // Si luego de todo el respuesta sigue siendo null, significa que hubo un error al comunicarse con el servicio.
                if (respuesta == null)
                {
                    throw new ArgumentNullException("El objeto de respuesta es nulo.\nLlamada: " + JsonParser.Serialize(peticion, null, nameof(UseHttpWebApproachAsync)) + "\nCadena de respuesta recibida: " + respuestaString);
                }
                // Authentication and device errors redirect only when the request asks for it.
                // Saving the preferences after clearing UsuarioLogado stops the stored user from
                // being restored.
                if (respuesta.CodigoRespuesta == (int)CodigoRespuestaApp.ErrorAutenticacion && peticion.Redirect)
                {
                    GestorUsuarios.UsuarioLogado = null;
                    //Volvemos a guardar las preferencias para que se sobreescriba el usuario logado
                    await PreferencesManager.SavePreference(TipoPreferencia.Usuarios, nameof(UseHttpWebApproachAsync)).ConfigureAwait(false);
                    await _appManager.Navigator.GoToPage(Pagina.Login, false, false).ConfigureAwait(true);
                }
                else if (respuesta.CodigoRespuesta == (int)CodigoRespuestaApp.ErrorDispositivoInvalido && peticion.Redirect)
                {
                    Extras.DispositivoRegistrado = false;
                    await Navigator.GoHome();
                }
            }
            catch (Exception ex)
            {
                excepcionPeticion = ex;
            }
            finally
            {
                // Guarantees the caller an error object even when an exception happened before any
                // response was parsed.
                if (respuesta == null)
                {
                    respuesta = new RespuestaAppDto()
                    {
                        Ok = false,
                        CodigoRespuesta = (int)CodigoRespuestaApp.Error,
                    };
                }
                if (excepcionPeticion != null)
                {
                    if (noReport)
                    {
                        Logger.LogDebug("Excepcion al hacer la petición al webservice.\nPeticion: " + urlCompleta, excepcionPeticion, nameof(UseHttpWebApproachAsync));
                    }
                    else
                    {
                        Logger.LogFatal("Excepcion al hacer la petición al webservice.\nPeticion: " + urlCompleta, excepcionPeticion, nameof(UseHttpWebApproachAsync));
                    }
                }
            }
            return respuesta;
        }
    }
}
