/*
 * Holds app-wide settings in static properties and persists them as JSON through SettingsManager,
 * with the user list and logged-in user kept in secure storage. Initialize must run first: it
 * resets state, loads the stored preferences, rebuilds the call-center hour list, re-saves the
 * preferences, then loads the users into GestorUsuarios. SavePreference is the single write path
 * and picks what to serialize from the TipoPreferencia value. Other methods change Preferences and
 * then call it. User data is read straight from GestorUsuarios rather than copied, so every save
 * writes the current shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AppPacientes.Debug;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using DataContracts;
using Xamarin.Forms;

namespace AppPacientes.Helpers
{
    public static class PreferencesManager
    {
        #region Properties

        /// <summary>
        /// Starts as an empty instance and is never persisted or reloaded by this class.
        /// </summary>
        public static MedicacionParametros MedicacionParametros { get; set; } = new MedicacionParametros();
        /// <summary>
        /// Stays null until GetPeticionAmbulancia finds a stored value or a caller assigns it.
        /// </summary>
        public static PeticionAmbulancia PeticionAmbulancia { get; set; }
        /// <summary>
        /// Null until Initialize runs, and most methods here dereference it without checking.
        /// </summary>
        public static PreferencesModel Preferences { get; set; }

        /// <summary>
        /// Read-through properties, so SavePreference always serializes the live GestorUsuarios
        /// values at the moment of saving.
        /// </summary>
        private static List<PacienteDto> Usuarios => GestorUsuarios.Usuarios;
        private static PacienteDto UsuarioLogado => GestorUsuarios.UsuarioLogado;

        /// <summary>
        /// Getter-only, so it is always the same list instance. ActualizaHorasCallCenter clears and
        /// refills it in place, which means holders of the reference see the new hours.
        /// </summary>
        public static List<DateTime> ListaHoras { get; } = new List<DateTime>();

        public static CitaParametrosExtra CitaDatos { get; set; }



        #endregion

        /// <summary>
        /// Loads persisted state into memory. A failure in any stage falls back to empty defaults
        /// instead of keeping data from an earlier run.
        /// </summary>
        public static async Task Initialize()
        {
            // The reset comes before any reading, so if loading fails part way, the values left
            // behind are these empty defaults.
            Preferences = new PreferencesModel();
            GestorUsuarios.Usuarios = new List<PacienteDto>();
            GestorUsuarios.UsuarioLogado = null;

            //Leemos las preferencias del fichero de las preferencias de aplicación
            string preferencias = SettingsManager.Get(TipoPreferencia.Preferencias.ToString());
            if (!string.IsNullOrWhiteSpace(preferencias))
            {
                try
                {
                    // The null-coalesce covers stored JSON that deserializes to null.
                    Preferences = JsonParser.Deserialize<PreferencesModel>(preferencias) ?? new PreferencesModel();
                }
                catch (Exception ex)
                {
                    // Unparsable stored preferences are replaced with defaults and logged only at
                    // debug level.
                    Preferences = new PreferencesModel();
                    Logger.LogDebug("\n\nLOG.EXCEPTION en " + Helper.GetCurrentMethod(), ex);  // NO NOTIFICAMOS PORQUE ESTO SOLO ES DEBUG, PARA SABER SI AUN PASA
                }
            }

            // Depends on Preferences having been set just above, because it reads ContactoInfo
            // from it.
            await ActualizaHorasCallCenter().ConfigureAwait(false);
            // Saving straight away stamps Timestamp and writes the defaults back to storage when
            // the stored value was empty or unreadable.
            await SavePreference(TipoPreferencia.Preferencias).ConfigureAwait(true);

            //Cargamos los usuarios y usuario logado de ficheros encriptados
            try
            {
                // Users and logged-in user share one try block. If the user list loads but the
                // logged-in read fails, the list is kept and the logged-in user stays null.
                string usuarios = await SettingsManager.GetSecureAsync(TipoPreferencia.Usuarios.ToString()).ConfigureAwait(false);
                if (!string.IsNullOrWhiteSpace(usuarios))
                {
                    GestorUsuarios.Usuarios = JsonParser.Deserialize<List<PacienteDto>>(usuarios) ?? new List<PacienteDto>();
                }

                string logado = await SettingsManager.GetSecureAsync(TipoPreferencia.UsuarioLogado.ToString()).ConfigureAwait(false);
                if (!string.IsNullOrWhiteSpace(logado))
                {
                    // There is no fallback here, so stored JSON that deserializes to null leaves
                    // no logged-in user.
                    GestorUsuarios.UsuarioLogado = JsonParser.Deserialize<PacienteDto>(logado);
                }

            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción al cargar los usuarios desde las preferencias del dispositivo", ex);
            }
        }

        public static async Task ActualizaHorasCallCenter()
        {
            // The list is rebuilt on a thread-pool thread, not on the caller's thread.
            await Task.Run(() =>
            {

                // Both ends are parsed as hour and minute only; the end is pushed to the next whole
                // hour below, so any minutes on either end have no effect on the list length.
                var inicio = Helper.StringToDateTime(Preferences.ContactoInfo.HoraInicioCallCenter, "HH\\:mm");
                var fin = Helper.StringToDateTime(Preferences.ContactoInfo.HoraFinCallCenter, "HH\\:mm");
                // The 08:00 to 20:00 default is used when either time fails to parse or the start
                // hour is later than the end hour. Equal hours are accepted: 09:00 to 09:30 yields
                // a single entry, 09:00.
                if (inicio == null || fin == null || inicio.Value.Hour > fin.Value.Hour)
                {
                    inicio = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 8, 0, 0);
                    fin = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 20, 0, 0);
                }
                ListaHoras.Clear();
                // The end is pushed to the next whole hour so the closing hour itself is included; with
                // 08:00 to 20:00 the list holds 13 entries, 08:00 through 20:00.
                fin = fin.Value.Date.AddHours(fin.Value.Hour + 1);
                // Full dates are compared, so an end hour of 23 runs up to midnight of the next day.
                for (var i = 0; inicio.Value < fin.Value; i++)
                {
                    // Entries keep the start's minutes. For example, 08:30 to 10:00 makes the end
                    // 11:00 and produces 08:30, 09:30 and 10:30.
                    ListaHoras.Add(inicio.Value);
                    inicio = inicio.Value.AddHours(1);
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns true only when the user list is non-null, non-empty and no user has
        /// TokenRegistered false. An empty list, or any exception (which is logged), gives false.
        /// </summary>
        public static bool IsTokenRegistered()
        {

            var isTokenRegistered = false;
            try
            {
                //Hay que gestionar el caso de que no exista el usuario o la lista de usuarios esté vacía
                if (GestorUsuarios.Usuarios != null && GestorUsuarios.Usuarios.Any())
                {
                    //NOTA: DE MOMENTO la marca TokenRegistered la gestionamos con una única marca. En caso de usar 
                    //una marca por usuario habrá que modificar este método y UpdateTokenAsync
                    isTokenRegistered = GestorUsuarios.Usuarios.Find(u => !u.TokenRegistered) == null;
                }
            }
            catch (Exception ae)
            {
                Logger.LogError(ae.ToString());
            }
            return isTokenRegistered;

        }

        /// <summary>
        /// Stores a new non-blank token if it differs from the saved one. It then registers the
        /// stored token with the web service whenever users exist, even if the token did not
        /// change.
        /// </summary>
        public static async Task UpdateTokenAsync(string tokenNuevo = null)
        {
            try
            {
                Logger.LogInicio();
                if (!string.IsNullOrWhiteSpace(tokenNuevo) && tokenNuevo != Preferences.Token)
                {
                    //Guardamos el token en las preferencias de la aplicación
                    Preferences.Token = tokenNuevo;
                    await SavePreference(TipoPreferencia.Preferencias).ConfigureAwait(true);
                }

                //Gestionaremos los casos en los que no exista el usuario o la lista de usuarios esté vacía
                var usuarios = GestorUsuarios.Usuarios;
                // Registration is skipped when there are no users or no token has ever been
                // stored.
                if (usuarios.Count > 0 && !string.IsNullOrWhiteSpace(Preferences.Token))
                {
                    //Guardamos el token en el WS
                    var respuesta = await WSReport.RegistrarPushToken(Preferences.Token).ConfigureAwait(false);
                    if (respuesta != null && respuesta.Ok)
                    {
                        //Indicamos que el token ha sido registrado.
                        foreach (var u in usuarios)
                        {
                            // The flags are only changed in memory. This method does not write the
                            // users to storage, so they persist only on a later SaveUsuarios or
                            // user-type SavePreference.
                            u.TokenRegistered = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e.ToString());
            }
            finally
            {
                Logger.LogFin();
            }
        }

        public static void RecogerInformacionDispositivo()
        {
            // Queued on the main thread and not awaited, so the method returns before the device
            // data is gathered. Any exception inside is swallowed.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var cambio = false;

                    //Actualizamos el Id de dispositivo
                    if (Preferences.DispositivoInformacion.DispositivoId == null)
                    {
                        // Assigned only once, and it does not count as a change for the update
                        // flag.
                        Preferences.DispositivoInformacion.DispositivoId = DeviceManager.GetDeviceId();
                    }

                    //Actualizamos el código de SO, siempre que este haya cambiado
                    Preferences.DispositivoInformacion.TipoSistemaOperativo = Device.RuntimePlatform == "Android" ? (int)TipoDispositivo.Android : (int)TipoDispositivo.IOS;
                    var osVersion = DeviceManager.GetPlatformInfo();
                    if (Preferences.DispositivoInformacion.VersionSistemaOperativo != osVersion)
                    {
                        Preferences.DispositivoInformacion.VersionSistemaOperativo = osVersion;
                        cambio = true;
                    }

                    //Actualizamos la versión de la aplicación
                    var buildVersion = DeviceManager.GetBuildNumber();
                    if (Preferences.DispositivoInformacion.Build != buildVersion)
                    {
                        Preferences.DispositivoInformacion.Build = buildVersion;
                        // FechaActualizacion moves only when the build number changes.
                        Preferences.FechaActualizacion = DateTime.Now;
                        cambio = true;
                    }

                    //Actualizamos la resolución del dispositivo
                    var resolution = DeviceManager.GetResolution();
                    if (Preferences.DispositivoInformacion.Resolucion != resolution)
                    {
                        Preferences.DispositivoInformacion.Resolucion = resolution;
                        cambio = true;
                    }

                    //Actualizamos el nombre del fabricante
                    //Inicializamos el nombre del fabricante del dispositivo si no existe
                    var manufacturerName = DeviceManager.GetDeviceManufacturer();
                    if (Preferences.DispositivoInformacion.DeviceManufacturer != manufacturerName)
                    {
                        Preferences.DispositivoInformacion.DeviceManufacturer = manufacturerName;
                        cambio = true;
                    }

                    //Actualizamos el nombre del dispositivo
                    var deviceName = DeviceManager.GetDeviceName();
                    if (Preferences.DispositivoInformacion.Nombre != deviceName)
                    {
                        Preferences.DispositivoInformacion.Nombre = deviceName;
                        cambio = true;
                    }

                    //Actualizamos la marca del fabricante
                    var model = DeviceManager.GetDeviceModel();
                    if (Preferences.DispositivoInformacion.DeviceModel != model)
                    {
                        Preferences.DispositivoInformacion.DeviceModel = model;
                        cambio = true;
                    }

                    //Evitamos que insista nada más volver a la aplicación
                    Preferences.FechaUltimaActualizacionDispositivo ??= DateTime.MinValue;
                    var tiempoDesdeUltimaCom = DateTime.Now - Preferences.FechaUltimaActualizacionDispositivo;
                    // True if any tracked field changed or more than an hour has passed. For
                    // example, nothing changed and 30 minutes elapsed gives false. This method
                    // never updates FechaUltimaActualizacionDispositivo itself.
                    Preferences.DispositivoSeHaActualizado = (cambio || tiempoDesdeUltimaCom.Value.TotalHours > 1);

                    await SavePreference(TipoPreferencia.Preferencias).ConfigureAwait(true);
                }
                catch (Exception)
                {
                    // ignored
                }
            });
        }

        public static async Task ConfirmarValidacionTelefono()
        {
            // Promotes the phone number held in the SMS validation state to the confirmed number,
            // then clears that state with a fresh model.
            Preferences.Telefono = Preferences.EstadoValidacionSMS.Telefono;
            Preferences.EstadoValidacionSMS = new ValidacionSmsModel();
            await SavePreference(TipoPreferencia.Preferencias).ConfigureAwait(true);
        }

        #region Getters

        /// <summary>
        /// Returns the raw stored JSON without deserializing it.
        /// </summary>
        public static string GetSalaEspera() => SettingsManager.Get(TipoPreferencia.SalaEspera.ToString());

        /// <summary>
        /// When nothing is stored, returns whatever the property already holds, possibly null.
        /// </summary>
        public static PeticionAmbulancia GetPeticionAmbulancia()
        {
            var peticionAmbulanciaString = SettingsManager.Get(TipoPreferencia.PeticionAmbulancia.ToString());
            if (!string.IsNullOrWhiteSpace(peticionAmbulanciaString))
            {
                PeticionAmbulancia = JsonParser.Deserialize<PeticionAmbulancia>(peticionAmbulanciaString);
            }

            return PeticionAmbulancia;
        }

        /// <summary>
        /// Reading consumes the data: the current key and the legacy key are both removed before
        /// parsing, so a second call finds nothing stored.
        /// </summary>
        public static IDictionary<string, string> GetPendingNotifications()
        {
            const string nombreOld = "NotificacionesPendientes";
            var NotificacionesPendientesString = SettingsManager.Get(TipoPreferencia.NotificacionPendiente.ToString());
            //Borramos la notificación si existe,  ya que este campo solo se guardará con el nombre correcto
            SettingsManager.Remove(nombreOld);
            SettingsManager.Remove(TipoPreferencia.NotificacionPendiente.ToString());

            return Helper.StringToDictionary(NotificacionesPendientesString);
        }

        #endregion


        #region Setters

        /// <summary>
        /// The caller name is forwarded so the log names the original caller rather than this
        /// wrapper.
        /// </summary>
        public static async Task SaveUsuarios([CallerMemberName] string callerName = null)
        {
            await SavePreference(TipoPreferencia.Usuarios, callerName).ConfigureAwait(true);
        }

        /// <summary>
        /// Exceptions are logged as fatal and not rethrown, so callers cannot tell that a save
        /// failed. Blank serializations are skipped rather than written, except in the ambulance
        /// case.
        /// </summary>
        public static async Task SavePreference(TipoPreferencia tipo, [CallerMemberName] string callerName = null)
        {
            string info;
            Logger.LogDebug($"--- Guardando preferencias de tipo {tipo}. LLamada desde {callerName} ---");
            try
            {
                //Obtenemos el objeto a guardar y sus parámetros
                switch (tipo)
                {
                    case TipoPreferencia.Preferencias:
                        {
                            // The timestamp is set before serializing, so the stored JSON carries
                            // the save time.
                            Preferences.Timestamp = DateTime.Now;
                            info = JsonParser.Serialize(Preferences);
                            if (!string.IsNullOrWhiteSpace(info))
                            {
                                SettingsManager.Set(TipoPreferencia.Preferencias.ToString(), info);
                            }
                            break;
                        }
                    // Either user-related type rewrites both secure entries, the user list and the
                    // logged-in user.
                    case TipoPreferencia.Usuarios:
                    case TipoPreferencia.UsuarioLogado:
                        {
                            info = JsonParser.Serialize(Usuarios);
                            if (!string.IsNullOrWhiteSpace(info))
                            {
                                await SettingsManager.SetSecureAsync(TipoPreferencia.Usuarios.ToString(), info)
                                    .ConfigureAwait(true);
                            }

                            info = JsonParser.Serialize(UsuarioLogado);
                            if (!string.IsNullOrWhiteSpace(info))
                            {
                                await SettingsManager.SetSecureAsync(TipoPreferencia.UsuarioLogado.ToString(), info)
                                    .ConfigureAwait(true);
                            }

                            break;
                        }
                    case TipoPreferencia.SalaEspera:
                        {
                            info = JsonParser.Serialize(SalaEsperaManager.SalaEspera);
                            if (!string.IsNullOrWhiteSpace(info))
                            {
                                SettingsManager.Set(TipoPreferencia.SalaEspera.ToString(), info);
                            }

                            break;
                        }
                    case TipoPreferencia.PeticionAmbulancia:
                        {
                            info = JsonParser.Serialize(PeticionAmbulancia);
                            // Unlike the other cases, this one writes without a blank check, so
                            // whatever the serializer returns is stored.
                            SettingsManager.Set(TipoPreferencia.PeticionAmbulancia.ToString(), info);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal($"Excepcion al guardar preferencias de tipo {tipo}", ex);
            }
        }

        #endregion

    }
}
