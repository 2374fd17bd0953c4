using DataContracts;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System;

using AppPacientes.Debug;

using AppPacientes.WebServices;

using AppPacientes.Services;

using AppPacientes.Locale;
using AppPacientes.Models.Enums;

namespace AppPacientes.Helpers
{
    /// <summary>
    /// Keeps the accounts stored on the device and the logged-in one; changes are persisted through
    /// PreferencesManager.SaveUsuarios.
    /// </summary>
    public static class GestorUsuarios
    {
        /// <summary>
        /// Lista de usuarios en el dispositivo
        /// </summary>
        public static List<PacienteDto> Usuarios { get; set; }

        /// <summary>
        /// Paciente actual logado
        /// </summary>
        public static PacienteDto UsuarioLogado { get; set; }

        /// <summary>
        /// Indica si hay un usuario actualmente logado
        /// </summary>
        public static bool HayUsuarioLogado => UsuarioLogado != null;

        /// <summary>
        /// Cierra la sesión del usuario actual
        /// </summary>
        /// <returns></returns>
        public static async Task CerrarSesionActual()
        {
            // Clear the session before notifying, so listeners reacting to the login message see
            // no logged-in user.
            UsuarioLogado = null;

            AppManager.Instance.MessagingService.Send(Models.Enums.Mensaje.Login);

            await PreferencesManager.SaveUsuarios(nameof(CerrarSesionActual));
        }

        /// <summary>
        /// Busca un usuario en la lista de usuarios del dispositivo
        /// </summary>
        /// <param name="pacienteId">Id del paciente</param>
        /// <returns>El usuario de la lista</returns>
        public static PacienteDto FindUsuario(int pacienteId)
        {
            // Throws if Usuarios is null, since only AddOrUpdateUsuario initialises the list.
            foreach (var usuario in Usuarios)
            {
                if (usuario.PacienteId == pacienteId)
                {
                    return usuario;
                }
            }

            return null;
        }

        /// <summary>
        /// Método para actualizar o añadir un nuevo usuario al login
        /// </summary>
        /// <param name="usuario">Datos del paciente</param>
        public static async void AddOrUpdateUsuario(PacienteDto usuario)
        {
            try
            {
                if (Usuarios == null)
                {
                    Usuarios = new List<PacienteDto>();
                }

                //Busco por patientId, ya que este va a ser único,
                //independientemente de que se quieran conectar más de un alias a un mismo paciente en el dispositivo
                var indexUsuarioEncontrado = Enumerable.FirstOrDefault(Enumerable.Select(Enumerable.Where(Enumerable.Select(Usuarios, (value, ind) => new { value, ind = ind + 1 }), (u) => u.value.PacienteId == usuario.PacienteId), u => u.ind)) - 1;

                if (indexUsuarioEncontrado >= 0)
                {
                    /**
                     * Datos que había previamente en el dispositivo y que no hay que perder, ya que el WS siempre devuelve false:
                     * - HoraDesayuno
                     * - HoraComida
                     * - HoraCena
                     */
                    var paciente = Usuarios[indexUsuarioEncontrado];
                    // Meal times kept on the device are copied onto the incoming record, which
                    // would otherwise replace them.
                    usuario.HoraDesayuno = paciente.HoraDesayuno;
                    usuario.HoraComida = paciente.HoraComida;
                    usuario.HoraCena = paciente.HoraCena;

                    Usuarios[indexUsuarioEncontrado] = usuario;
                }
                else
                {
                    Usuarios.Add(usuario);
                }

                // Adding or updating always makes this patient the logged-in user.
                UsuarioLogado = usuario;

                //Guardo el último centro logado
                PreferencesManager.Preferences.DispositivoInformacion.CentroId = usuario.CentroId.Value;

                await PreferencesManager.SaveUsuarios(nameof(AddOrUpdateUsuario)).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                Logger.LogError("Error en AddOrUpdateUsuario: " + ex, callerName: nameof(AddOrUpdateUsuario));
            }
        }

        /// <summary>
        /// Actualiza la la contraseña del usuario en el dispositivo
        /// </summary>
        /// <param name="pacienteId">Id del paciente</param>
        /// <param name="password">Nueva contraseña</param>
        public static async void UpdatePasswordUsuarios(int pacienteId, string password)
        {
            try
            {
                if (UsuarioLogado != null && UsuarioLogado.PacienteId == pacienteId)
                {
                    UsuarioLogado.Clave = password;
                }

                // Every stored account for the same patient gets the new password, since several
                // aliases may share a patient.
                foreach (var usuario in Usuarios)
                {
                    if (usuario.PacienteId == pacienteId)
                    {
                        usuario.Clave = password;
                    }
                }

                await PreferencesManager.SaveUsuarios(nameof(UpdatePasswordUsuarios)).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), callerName: nameof(UpdatePasswordUsuarios));
            }
        }

        /// <summary>
        /// Método que Elimina el Usuario de la aplicación y lo redirige al login
        /// </summary>
        /// <param name="pacienteId">Id del paciente</param>
        /// <returns></returns>
        public static async Task<bool> DeleteUsuario(int pacienteId)
        {
            // Returns false and does nothing when no account matches; throws if Usuarios is null.
            if (Usuarios.RemoveAll(u => u.PacienteId == pacienteId) > 0)
            {
                //Limpio la aplicación de citas que he indexado sólo si es más 1 cita o más borradas
                await SalaEsperaManager.LimpiarCitasPaciente(pacienteId).ConfigureAwait(false);

                if (UsuarioLogado?.PacienteId == pacienteId)
                {
                    UsuarioLogado = null;

                    // Only deleting the logged-in account navigates away from the current page.
                    await AppManager.Instance.Navigator.GoToPage(Pagina.MenuPrincipal).ConfigureAwait(true);
                }

                await PreferencesManager.SaveUsuarios(nameof(DeleteUsuario)).ConfigureAwait(true);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Método para el login de usuarios
        /// </summary>
        /// <param name="pacienteId">Id del paciente</param>
        /// <param name="alias">Alias del paciente</param>
        /// <param name="password">Contraseña del paciente</param>
        /// <param name="encripta">Indica si hay que encriptar la contraseña en este punto</param>
        /// <returns>Respuesta del login</returns>
        public static async Task<RespuestaAppDto> IniciarSesion(int? pacienteId, string alias, string password, bool encripta)
        {
            var respuestaLogin = new RespuestaAppDto();

            try
            {
                // Requires a password plus either an id or a non-blank alias; otherwise returns
                // without calling the service.
                if ((!pacienteId.HasValue && string.IsNullOrWhiteSpace(alias)) || string.IsNullOrWhiteSpace(password))
                {
                    respuestaLogin.MensajeUsuario = AppResources.LoginErrorUsuarioContrasena;

                    return respuestaLogin;
                }

                // Pass encripta false when the password is already encrypted, such as a stored
                // Clave.
                var encryptedPassword = encripta ? Helper.Encrypt(password) : password;

                PacienteDto paciente = new PacienteDto()
                {
                    PacienteId = pacienteId,
                    Alias = alias,
                    Clave = encryptedPassword
                };

                //Realizo el login
                var respuestaWS = await WSUsuario.LoginUsuario(paciente);

                // Response code 15 triggers a device registration and, if that succeeds, one retry
                // of the login.
                if (respuestaWS != null && respuestaWS.CodigoRespuesta == (int)CodigoRespuestaApp.ErrorDispositivoInvalido)
                {
                    var respuestaRegistro = await WSReport.RegistrarDispositivo();

                    if (respuestaRegistro != null && respuestaRegistro.Ok)
                    {
                        respuestaWS = await WSUsuario.LoginUsuario(paciente);
                    }
                }

                if (respuestaWS == null)
                {
                    respuestaLogin.MensajeUsuario = AppResources.ErrorCargandoDatos;

                    return respuestaLogin;
                }

                if (!respuestaWS.Ok)
                {
                    respuestaLogin.MensajeUsuario = string.IsNullOrWhiteSpace(respuestaWS.MensajeUsuario) ? AppResources.LoginError : respuestaWS.MensajeUsuario;

                    return respuestaLogin;
                }

                var pacienteObtenido = JsonParser.Deserialize<PacienteDto>(respuestaWS.DatosRespuesta, nameof(IniciarSesion));

                // A result with no private key or with id -1 is treated as a load error rather
                // than a successful login.
                if (pacienteObtenido != null && pacienteObtenido.PacienteId != -1 && !string.IsNullOrWhiteSpace(pacienteObtenido.ClavePrivada))
                {
                    // Not awaited, so the accounts may still be saving when the login message is
                    // sent.
                    AddOrUpdateUsuario(pacienteObtenido);

                    //Manda un mensaje al Menú Principal para que recargue los datos
                    AppManager.Instance.MessagingService.Send(Mensaje.Login);

                    // ConfigureAwait(false): code after this may run off the UI thread.
                    await WSReport.GuardarInformacionDispositivo().ConfigureAwait(false);

                    respuestaLogin.Ok = true;
                }
                else
                {
                    respuestaLogin.MensajeUsuario = AppResources.ErrorCargandoDatos;
                }


            }
            catch (Exception ex)
            {
                Logger.LogFatal(string.Format("Excepción al autenticar al pacienteId ({0})/alias ({1}). Encripta = {2}.", pacienteId, alias, encripta), ex, nameof(IniciarSesion));

                respuestaLogin.MensajeUsuario = AppResources.ErrorCargandoDatos;
            }

            return respuestaLogin;
        }

        /// <summary>
        /// Returns null on failure; the refreshed patient becomes the logged-in user only when data
        /// is received.
        /// </summary>
        public static async Task<PacienteDto> Autologin(PacienteDto paciente)
        {
            PacienteDto pacienteObtenido = null;

            try
            {
                var respuesta = await WSUsuario.ObtenerInformacionUsuario(paciente);

                if (respuesta != null && respuesta.Ok)
                {
                    pacienteObtenido = JsonParser.Deserialize<PacienteDto>(respuesta.DatosRespuesta, nameof(Autologin));
                }

                if (pacienteObtenido != null)
                {
                    AddOrUpdateUsuario(pacienteObtenido);
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal($"Error fatal al intentar hace autologin con el pacienteId {paciente?.PacienteId}, centroId {paciente?.CentroId}", ex, nameof(Autologin));
            }

            return pacienteObtenido;
        }
    }
}
