using AppPacientes.Debug;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using AppPacientes.Services;
using AppPacientes.WebServices;
using DataContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppPacientes.Helpers
{
    /// <summary>
    ///     Describe un gestor de mensajes push, que reside en un servidor en la nube. 
    ///     La implementación de IPushNotification es propia de cada plataforma. 
    ///     La inicialización se realiza en cada plataforma en su IPushNotification.cs.
    /// </summary>
    public class PushNotificationService
    {
        private AppManager _appManager;
        private bool EncuestasChecking;
        private bool initialized;

        private IPushNotification pushNotificationClient;

        private void InitializePushNotificationService()
        {
            try
            {
                // Initialize resolves the platform client. Without it, the calls below would
                // dereference a null client and fall into the fatal log.
                if (pushNotificationClient == null) Initialize();

                pushNotificationClient.InitializePushNotifications();
                // Every device subscribes to "general"; the "development" topic is added only when
                // AppManager.IsDesarrollo is set.
                pushNotificationClient.SubscribeToTopic("general"); // Topic para todos los usarios
                if (AppManager.IsDesarrollo) pushNotificationClient.SubscribeToTopic("development"); // Topic para solo los desarrolladores
            }
            catch (Exception e)
            {
                Logger.LogFatal("Excepción al inicializar notificaciones push", e);
            }
        }

        private void CheckToken(string token)
        {
            Logger.LogDebug("CheckToken:\n" + token);

#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
            // The token is saved in the background, so the event handler never waits on storage.
            // Failures inside the task are not observed here.
            Task.Run(async () =>
#pragma warning restore CS4014 // Consider applying the 'await' operator to the result of the call.
            {
                await PreferencesManager.UpdateTokenAsync(token).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// This handles a notification stored before the app could process it. When none is stored
        /// (null), it does nothing. Any exception is logged and never propagates.
        /// </summary>
        public async Task CheckPendingNotification()
        {
            try
            {
                Logger.LogInicio();
                var data = PreferencesManager.GetPendingNotifications();
                if (data != null) await ProcesaNotificacion(data).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.LogFatal("Error comprobando o procesando notificaciones push", e);
            }
            finally
            {
                Logger.LogFin();
            }
        }

        public PushNotificationService()
        {
        }

        /// <summary>
        ///     Prepara la instancia del objeto para que pueda funcionar entre plataformas
        /// </summary>
        public void Initialize()
        {
            _appManager = AppManager.Instance;

            // Recupera el objeto de acceso a implementación de notificaciones push específico de la plataforma
            pushNotificationClient = DependencyService.Get<IPushNotification>();
        }

        /// <summary>
        /// This re-entry guard lets only one check run at a time. A second call made while one is
        /// in progress returns at once without doing anything.
        /// </summary>
        public async Task CheckEncuestas()
        {
            if (EncuestasChecking) return;
            EncuestasChecking = true;
            try
            {
                var preferences = PreferencesManager.Preferences;

                // Encuestas caducadas se eliminan
                preferences.Encuestas.RemoveAll(e => e.FechaCaducidad < DateTime.Now);

                // Only the first pending survey is shown per call. Later ones stay in the list for
                // a later call.
                if (preferences.Encuestas.Any())
                {
                    // Preparar la web browser con la url de la encuesta recibida
                    Extras.WebBrowser_TituloPagina = AppResources.Encuesta;
                    Extras.WebBrowser_Url = preferences.Encuestas[0].Url;

                    // Eliminar la encuesta de la lista para no sacarla otra vez
                    preferences.Encuestas.RemoveAt(0);

                    // Se lanza la web browser con un poco de retraso para que de tiempo a recibir otras encuestas pendientes
                    _appManager.Navigator.GoToPageWithDelay(Pagina.NavegadorWeb, false, false, 20);
                }

                // Guarda los cambios
                await PreferencesManager.SavePreference(TipoPreferencia.Preferencias, "CheckEncuestas")
                    .ConfigureAwait(false);
            } 
            catch (Exception ex)
            {
                Logger.LogError("Excepcion en CheckEncuestas:\n" + ex);
            }

            // The guard is cleared after the catch as well, so a failed check does not block later
            // checks.
            EncuestasChecking = false;
        }

        /// <summary>
        /// A null expiry counts as not expired. Only a date strictly earlier than now expires.
        /// </summary>
        private static bool HaExpirado(DateTime? expiracion)
        {
            return expiracion is DateTime fecha && fecha < DateTime.Now;
        }

        private async Task<NotificacionPushDto> ProcesaSalaDeEspera(NotificacionPushDto notificacion, IDictionary<string, string> data)
        {
            return await SalaEsperaManager.ParseTurno(notificacion, data).ConfigureAwait(false);
        }

        private async Task<NotificacionPushDto> ProcesaEncuesta(NotificacionPushDto notificacion, IDictionary<string, string> data)
        {
            // This starts hidden so that any failure before the survey is saved leaves the
            // notification unshown.
            notificacion.MostrarNotificacion = false;

            try
            {
                // A missing "timestamp", "fecha_caducidad" or "url" key throws
                // KeyNotFoundException. The catch below handles it, and the notification is
                // reported with that message.
                var encuesta = new EncuestaModel
                {
                    Timestamp = Helper.StringToDateTime(data["timestamp"], "yyyy-MM-dd HH:mm:ss.fff"),
                    FechaCaducidad = Helper.StringToDateTime(data["fecha_caducidad"], "yyyy-MM-dd HH:mm:ss.fff"),
                    Url = data["url"]
                };

                // Comprobar la validez de la encuesta
                if (encuesta is null || HaExpirado(encuesta.FechaCaducidad)) throw new Exception($"{nameof(ProcesaEncuesta)}: La encuesta es nula o ha caducado: {data}");

                // Guardar la encuesta y los datos
                PreferencesManager.Preferences.Encuestas.Add(encuesta);
                await PreferencesManager.SavePreference(TipoPreferencia.Preferencias, nameof(ProcesaEncuesta))
                    .ConfigureAwait(false);
                // The notification is marked visible only after the survey has been stored.
                notificacion.MostrarNotificacion = true;

                // Comprobar si hay que mostrar la encuesta pendiente ya
                if (AppManager.Instance.IsActive)
                    await CheckEncuestas()
                        .ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                // This resets the flag, since an exception may occur after it was set to true (for
                // example, inside CheckEncuestas).
                notificacion.MostrarNotificacion = false;
                notificacion.MensajeProcesadaDispositivo = ex.Message;
                Logger.LogFatal("ProcesaEncuesta: Excepcion al parsear datos de mensaje push de encuesta.", ex);
            }

            return notificacion;
        }

        /// <summary>
        ///     Hace las tareas comunes de preparación para la gestión de eventos de forma correcta.
        /// </summary>
        public void PushNotificationsInitialize()
        {
            try
            {
                // This guard stops the handlers from being attached twice. Repeated calls would
                // otherwise process each message more than once. The flag is set after
                // subscribing, so a failed subscription is retried on the next call.
                if (initialized) return;
                // This assumes Initialize has already run. Otherwise pushNotificationClient is
                // null, and the exception is caught and logged.
                pushNotificationClient.OnTokenRefresh += PushNotificationManager_OnTokenRefresh;
                pushNotificationClient.OnNotificationReceived += PushNotificationManager_OnNotificationReceived;
                initialized = true;

                // No se puede mostrar el Modal maldito hasta que no hay un frame renderizado (la ventana inicial de la app)
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    InitializePushNotificationService();
                });
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Error al inicializar el servicio de notificaciones push", ex);
            }
        }

        /// <summary>
        ///     Procesa una notificación push, el mensaje está formado por par clave-valor. Pueden variar las claves y el número de pares salvo algunas obligatorias.
        /// </summary>
        /// <param name="data">Información del mensaje push recibido.</param>
        /// <returns>False si la notificación no debe mostrarse. True si es correcto.</returns>
        private async Task<bool> ProcesaNotificacion(IDictionary<string, string> data)
        {
            // This pulls out the ids that are reported later, whatever the type.
            var notificacion = await ExtraerNotificacionPush(data);

            var valueTipo = ResourceHelper.GetValueFromKey(data, "tipo_notificacion");
            var valueCaducidad = ResourceHelper.GetValueFromKey(data, "fecha_caducidad");

            DateTime? caducidad = null;
            // The key is optional. When it is present it must follow this exact format.
            if (valueCaducidad != null) caducidad = Helper.StringToDateTime(valueCaducidad, "yyyy-MM-dd HH:mm:ss.fff");

            // Si no tiene caducidad, se le darán 60 minutos para que sea procesada por la app
            if (!caducidad.HasValue) caducidad = DateTime.Now.AddHours(1);

            // Procesa la notificación pasándole el mensaje
            if (!string.IsNullOrWhiteSpace(valueTipo))
            {
                // The type is compared with the enum name as a string, so it is case-sensitive. An
                // unknown type, or an expired Encuesta/Retraso, keeps the default DTO, which is
                // not shown.
                if (valueTipo == TipoNotificacion.General.ToString())
                    notificacion = await ProcesaGeneral(notificacion, data).ConfigureAwait(false);
                else if (valueTipo == TipoNotificacion.SalaDeEspera.ToString())
                    notificacion = await ProcesaSalaDeEspera(notificacion, data).ConfigureAwait(false);
                else if (valueTipo == TipoNotificacion.Encuesta.ToString() && !HaExpirado(caducidad))
                    notificacion = await ProcesaEncuesta(notificacion, data).ConfigureAwait(false);
                else if (valueTipo == TipoNotificacion.Retraso.ToString() && !HaExpirado(caducidad))
                {
                    // The appointment list is told to refresh before checking whether the delay
                    // applies to a local patient.
                    _appManager.MessagingService.Send(Mensaje.CitasMisCitasActualiza);
                    notificacion = await ProcesaRetraso(notificacion, data).ConfigureAwait(false);
                }
            }
            else
            {
                Logger.LogDebug("ERROR: Recibida notificación con 'tipo_notificacion' vacío");
            }

            // Reportar el procesado de la notificación
            try
            {
                // Every notification is reported, whether it was handled, ignored or failed.
                // Reporting errors are only logged and do not affect the return value.
                notificacion.FechaProcesadaDispositivo = DateTime.Now;
                await WSReport.ReportNotificacionPush(notificacion);
            }
            catch (Exception e)
            {
                Logger.LogDebug("Excepción al reportar el procesado de la notificación push", e);
            }

            return notificacion?.MostrarNotificacion ?? false;
        }

        /// <summary>
        ///     Procesa mensajes push recibidos. Según el parámetro tipo_notificacion los parsea y maneja de forma diferente.
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento.</param>
        /// <param name="e">Objeto con los datos recividos en la notificación.</param>
        private async void PushNotificationManager_OnNotificationReceived(object sender, EventArgs e)
        {
            var args = e as PushNotificationEventArgs;
            var data = args?.NotificationData;

            Logger.LogDebug("App -> OnNotificationReceived():\n");

            // If the event args are not PushNotificationEventArgs, data is null and this loop
            // throws.
            foreach (var dato in data) Logger.LogDebug("Key = " + dato.Key + ", Value = " + dato.Value);

            // Procesa la notificación pasándole el mensaje
            if (await ProcesaNotificacion(data).ConfigureAwait(false))
                DisplayNotification(data);
        }

        private async Task<NotificacionPushDto> ExtraerNotificacionPush(IDictionary<string, string> data)
        {
            var resultado = new NotificacionPushDto
            {
                FechaProcesadaDispositivo = DateTime.Now
            };

            try
            {
                // Datos básicos del mensaje enviado
                var valueId = ResourceHelper.GetValueFromKey(data, "notificacionpush_id");
                if (valueId != null)
                {
                    // A value that cannot be parsed leaves the id at 0 rather than failing.
                    long.TryParse(valueId, out var notificacionPushId);
                    resultado.NotificacionPushId = notificacionPushId;
                }
                   
                var valueCentroId = ResourceHelper.GetValueFromKey(data, "centro_id");
                if (valueCentroId != null)
                {
                    int.TryParse(valueCentroId, out var centroId);
                    resultado.CentroId = centroId;
                }
            }
            catch (Exception e)
            {
                Logger.LogFatal("Excepcion al extraer los datos básicos del mensaje push.", e);
                // On failure a fresh DTO is returned, losing the receipt date and any ids already
                // parsed.
                return new NotificacionPushDto();
            }

            return resultado;
        }

        private async Task<NotificacionPushDto> ProcesaGeneral(NotificacionPushDto notificacionPush, IDictionary<string, string> data)
        {
            try
            {
                // Todos los datos que se manejan de momento en este caso tienen que devolver el mensaje para mostrar un alert
                notificacionPush.MostrarNotificacion = true;

                var mensaje = ResourceHelper.GetValueFromKey(data, "alerta");
                if (mensaje != null)
                {
                    Logger.LogDebug(mensaje);
                    UIManager.DisplayModalAlert(mensaje);
                }
                      
            }
            catch (Exception e)
            {
                Logger.LogFatal("Excepcion al parsear datos de mensaje push.", e);
                notificacionPush.MensajeProcesadaDispositivo = e?.Message;
                notificacionPush.MostrarNotificacion = false;
            }

            return notificacionPush;
        }

        private async Task<NotificacionPushDto> ProcesaRetraso(NotificacionPushDto notificacionPush, IDictionary<string, string> data)
        {
            try
            {
                notificacionPush.MostrarNotificacion = true;

                // Si no es para este paciente ignoramos la notifiación
                var pacienteId = Helper.StringToInt32(ResourceHelper.GetValueFromKey(data, "paciente_id"));
                // A missing or non-numeric patient_id gives null, and the alert is suppressed just
                // as it is for a patient not on this device.
                if (pacienteId != null && GestorUsuarios.Usuarios.Any(u => u.PacienteId == pacienteId))
                {
                    // Todos los datos que se manejan de momento en este caso tienen que devolver el mensaje para mostrar un alert
                    var mensaje = ResourceHelper.GetValueFromKey(data, "alerta");
                    if (mensaje != null)
                    {
                        Logger.LogDebug(mensaje);
                        // The alert is not awaited, so processing and reporting continue while it
                        // is displayed.
                        _ = UIManager.DisplayAlert(mensaje, "", "Ok", "").ConfigureAwait(true);
                    }
                }
                else
                {
                    notificacionPush.MensajeProcesadaDispositivo = $"No se encontró el paciente id {pacienteId} en el dispositivo. No se muestra el alerta de rechazo de retraso.";
                    notificacionPush.MostrarNotificacion = false;
                }
            }
            catch (Exception e)
            {
                Logger.LogFatal("Excepcion al parsear datos de mensaje push", e);
                notificacionPush.MensajeProcesadaDispositivo = e?.Message;
                notificacionPush.MostrarNotificacion = false;
            }
            return notificacionPush;
        }

        /// <summary>
        ///     Muestra la notificación en el sistema operativo con los datos que contiene.
        /// </summary>
        /// <param name="data">Datos de la notificación.</param>
        public void DisplayNotification(IDictionary<string, string> data)
        {
            try
            {
                var esSilent = Helper.StringToBool(ResourceHelper.GetValueFromKey(data, "silent"));
                // Only an explicit false, or a missing or unparseable "silent" value, displays the
                // notification. A true value suppresses it.
                if (esSilent is null || esSilent is bool esSilentBool && !esSilentBool)
                {
                    var title = ResourceHelper.GetValueFromKey(data, "title");
                    var body = ResourceHelper.GetValueFromKey(data, "body");
                    pushNotificationClient.DisplayNotification(title, body, data);
                }
            }
            catch (Exception e)
            {
                Logger.LogFatal("Excepción a la hora de mostrar la notificación push", e);
            }
        }

        /// <summary>
        ///     Maneja el evento de actualización del token. Guarda el nuevo token y lanza un proceso por si es necesario
        ///     actualizar el servidor.
        /// </summary>
        /// <param name="sender">>Objeto que lanza el evento.</param>
        /// <param name="e">Datos del evento.</param>
        private void PushNotificationManager_OnTokenRefresh(object sender, EventArgs e)
        {
            var args = e as PushNotificationEventArgs;
            // Args of an unexpected type pass a null token, which is still saved.
            CheckToken(args?.Token);
        }
    }
}
