// Stand-in for the hospital backend's Usuario.svc, Pasarela.svc (app links) and Comun.svc.
using System.Globalization;
using System.Text.RegularExpressions;
using DataContracts;
using Newtonsoft.Json.Linq;

namespace Servidor
{
    /// <summary>
    /// Acceso de los pacientes: inicio de sesión, contraseñas, altas, enlaces, recordatorios, validación del
    /// teléfono y preferencias.
    /// </summary>
    static class ServiciosUsuario
    {
        const string CredencialesErroneas = "El usuario o la contraseña no son correctos.";
        const string SinAccesoOnline = "Todavía no tiene acceso online. Solicítelo con «Soy paciente sin acceso online».";

        internal static void Registrar(ServidorApp s)
        {
            s.Post("Usuario.svc/LoginUsuario", LoginUsuario);
            s.Post("Usuario.svc/ObtenerInformacionUsuario", ObtenerInformacionUsuario);
            s.Post("Usuario.svc/ActualizarPasswordUsuario", ActualizarPasswordUsuario);
            s.Post("Usuario.svc/AltaPaciente", AltaPaciente);
            s.Post("Pasarela.svc/ProcesarAppLink", ProcesarAppLink);

            s.Get("Comun.svc/RecordarUsuario", RecordarUsuario);
            s.Get("Comun.svc/RecordarPassword", RecordarPassword);
            s.Get("Comun.svc/ObtenerPaises", p => p.OkB(new { ListaPaises = p.Estado.Datos.Paises }));
            s.Get("Comun.svc/ObtenerCentrosAsociados", p => p.OkB(new
            {
                // Sin centro (nadie ha iniciado sesión), todos los centros con teléfono.
                ListaCentros = p.Estado.Datos.Centros.Where(c => p.QInt("centroId") is int id ? c.CentroBd == id : !string.IsNullOrEmpty(c.Telefono)).Select(c => p.Estado.CentroLegado(c, c.Telefono)),
            }));
            s.Get("Comun.svc/DesvincularDispositivoPaciente", p =>
            {
                var pacienteId = p.QInt("pacienteId") ?? 0;
                p.Estado.Claves.Remove((pacienteId, p.DispositivoId));
                p.Estado.AutorizadosPorEnlace.Remove((pacienteId, p.DispositivoId));
                return p.OkB(new { EstaValidado = true });
            });
            s.Get("Comun.svc/SolicitaValidacionTelefono", SolicitaValidacionTelefono);
            s.Get("Comun.svc/ValidarTelefono", ValidarTelefono);
            s.Get("Comun.svc/EstaTelefonoValidado", p => p.OkB(new { EstaValidado = p.Estado.TelefonosValidados.Contains((p.Q("telefono"), p.DispositivoId)) }));
            s.Get("Comun.svc/ObtenerEstadoRecibirEncuestas", p => ConPaciente(p, pac => p.OkB(new { RecibirEncuestas = pac.RecibirEncuestas })));
            s.Get("Comun.svc/CambiarEstadoRecibirEncuestas", p => ConPaciente(p, pac =>
            {
                pac.RecibirEncuestas = p.QBool("recibirEncuestas") ?? pac.RecibirEncuestas;
                return p.OkB(new { RecibirEncuestas = pac.RecibirEncuestas });
            }), privado: true);
        }

        /// <summary>Ejecuta la acción con el paciente del parámetro pacienteId, o responde que no existe.</summary>
        internal static JObject ConPaciente(Peticion p, Func<Datos.Paciente, JObject> accion)
        {
            var paciente = p.Estado.Paciente(p.QInt("pacienteId"));
            return paciente == null ? p.ErrorB("Paciente no encontrado.", (int)CodigoRespuestaApp.PacienteNoEncontrado) : accion(paciente);
        }

        #region Usuario.svc

        /// <summary>
        /// Por número de paciente o alias, con la contraseña cifrada por la app. Da la ClavePrivada del paciente en
        /// ese dispositivo y devuelve la Clave tal cual, pues la app la guarda para volver a entrar.
        /// </summary>
        static RespuestaAppDto LoginUsuario(Peticion p)
        {
            var e = p.Estado;
            if (p.DispositivoId == null || !e.Dispositivos.ContainsKey(p.DispositivoId))
            {
                return p.Error("Dispositivo no registrado.", (int)CodigoRespuestaApp.ErrorDispositivoInvalido);
            }
            var datos = p.Leer<PacienteDto>();
            var paciente = datos?.PacienteId != null
                ? e.Paciente(datos.PacienteId)
                : e.Datos.Pacientes.FirstOrDefault(x => x.Alias != null && string.Equals(x.Alias, datos?.Alias?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (paciente != null && paciente.Password == null)
            {
                return p.Error(SinAccesoOnline);
            }
            if (paciente == null || e.Descifrar(datos.Clave) != paciente.Password)
            {
                return p.Error(CredencialesErroneas);
            }
            var respuesta = e.PacienteDto(paciente, p.DispositivoId);
            respuesta.Clave = datos.Clave;
            return p.Ok(respuesta);
        }

        /// <summary>
        /// Los datos del paciente para quien ya tiene su sesión en el dispositivo o ha abierto en él un enlace suyo.
        /// </summary>
        static RespuestaAppDto ObtenerInformacionUsuario(Peticion p)
        {
            var e = p.Estado;
            var paciente = e.Paciente(p.Id("PacienteId", "Paciente.PacienteId"));
            if (paciente == null || p.DispositivoId == null
                || (p.PacienteAutenticado != paciente.PacienteId && !e.AutorizadosPorEnlace.Contains((paciente.PacienteId, p.DispositivoId))))
            {
                return p.Error("No tiene acceso a los datos de este paciente.", (int)CodigoRespuestaApp.ErrorAutenticacion);
            }
            var respuesta = e.PacienteDto(paciente, p.DispositivoId);
            respuesta.Clave = (string)p.Datos?["Clave"] ?? e.Cifrar(paciente.Password);
            return p.Ok(respuesta);
        }

        /// <summary>
        /// Cambio de contraseña con la actual, o restauración con un enlace de restauración abierto en la app.
        /// </summary>
        static RespuestaAppDto ActualizarPasswordUsuario(Peticion p)
        {
            var e = p.Estado;
            var datos = p.Leer<ActualizarPasswordDto>();
            var paciente = e.Paciente(datos?.Paciente?.PacienteId);
            var nueva = e.Descifrar(datos?.PasswordNuevoCifrado);
            if (paciente == null || string.IsNullOrWhiteSpace(nueva))
            {
                return p.Error("Faltan datos para cambiar la contraseña.");
            }
            if (datos.EsRestauracionPassword)
            {
                if (!e.Restauraciones.Remove(paciente.PacienteId, out var enlace))
                {
                    return p.Error("El enlace para restablecer la contraseña no es válido o ya se ha usado. Solicite otro.");
                }
                enlace.Usado = true;
            }
            else if (e.Descifrar(datos.PasswordActualCifrado) != paciente.Password)
            {
                return p.Error("La contraseña actual no es correcta.");
            }
            paciente.Password = nueva;
            return p.Ok(null, "Su contraseña se ha cambiado correctamente.");
        }

        /// <summary>
        /// Alta de paciente (también durante una cita) o de acceso al portal de un paciente que ya lo es. El formulario
        /// no lleva contraseña: se da una provisional en el mensaje y se envía al paciente.
        /// </summary>
        static RespuestaAppDto AltaPaciente(Peticion p)
        {
            var e = p.Estado;
            var alta = p.Leer<AltaPacienteDTO>();
            if (alta == null)
            {
                return p.Error("Faltan los datos del alta.");
            }
            var documento = alta.Documento?.Trim();
            var existente = e.Datos.Pacientes.FirstOrDefault(x =>
                (alta.Nhc != null && x.PacienteId.ToString(CultureInfo.InvariantCulture) == alta.Nhc.Trim())
                || (!string.IsNullOrEmpty(documento) && string.Equals(x.Documento, documento, StringComparison.OrdinalIgnoreCase)));

            if (existente != null && (existente.Password != null || !alta.SoloAltaPortalOnline))
            {
                // Ya registrado: los datos llevan su número y su teléfono (oculto) para el aviso de la app.
                return new RespuestaAppDto
                {
                    CodigoRespuesta = (int)CodigoRespuestaApp.Error,
                    MensajeUsuario = $"Ya está registrado como paciente con el número {existente.PacienteId}. Si no recuerda su contraseña, use «He olvidado mi contraseña».",
                    MensajeRespuesta = "Paciente ya registrado",
                    DatosRespuesta = Estado.Json(new AltaPacienteDTO { PacienteId = existente.PacienteId, Nhc = existente.PacienteId.ToString(CultureInfo.InvariantCulture), Telefono = Oculto(existente.Telefono), Email = existente.Email }),
                };
            }
            if (alta.SoloAltaPortalOnline && existente == null)
            {
                return p.Error("No hemos encontrado ningún paciente con esos datos. Revise el número de historia o el documento, o contacte con nosotros.", (int)CodigoRespuestaApp.PacienteNoEncontrado);
            }
            if (!alta.SoloAltaPortalOnline && (string.IsNullOrWhiteSpace(alta.Nombre) || string.IsNullOrWhiteSpace(alta.Apellido1) || string.IsNullOrEmpty(documento)))
            {
                return p.Error("Faltan datos obligatorios: nombre, primer apellido y documento.");
            }

            var paciente = existente ?? new Datos.Paciente
            {
                PacienteId = e.Datos.Pacientes.Max(x => x.PacienteId) + 1,
                CentroId = alta.CentroBDId ?? e.Centro(alta.CentroFisicoId)?.CentroBd ?? e.Datos.Centros[0].CentroBd,
                Nombre = alta.Nombre?.Trim(),
                Apellido1 = alta.Apellido1?.Trim(),
                Apellido2 = alta.Apellido2?.Trim(),
                Documento = documento,
                FechaNacimiento = alta.FechaNacimiento,
                PagadorId = alta.PagadorId ?? 1,
            };
            if (existente == null)
            {
                e.Datos.Pacientes.Add(paciente);
            }
            paciente.Email = string.IsNullOrWhiteSpace(alta.Email) ? paciente.Email : alta.Email.Trim();
            paciente.Telefono = string.IsNullOrWhiteSpace(alta.Telefono) ? paciente.Telefono : alta.Telefono.Trim();
            paciente.Password = ContrasenaProvisional();

            var credenciales = $"Su número de paciente es {paciente.PacienteId} y su contraseña provisional es {paciente.Password}.";
            var enviado = e.Enviar(paciente, "Alta en el portal del paciente", $"Bienvenido/a, {paciente.Nombre}. {credenciales} Puede cambiarla desde la app.", codigo: paciente.Password);
            var mensaje = $"Alta realizada. {credenciales}" + (enviado ? " También se los hemos enviado." : string.Empty);
            return p.Ok(new AltaPacienteDTO { PacienteId = paciente.PacienteId, Nhc = paciente.PacienteId.ToString(CultureInfo.InvariantCulture) }, mensaje);
        }

        static string ContrasenaProvisional()
        {
            const string letras = "abcdefghjkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            return new string(Enumerable.Range(0, 8).Select(_ => letras[Random.Shared.Next(letras.Length)]).ToArray());
        }

        static string Oculto(string telefono) =>
            string.IsNullOrEmpty(telefono) || telefono.Length <= 3 ? telefono : new string('*', telefono.Length - 3) + telefono[^3..];

        #endregion

        #region Pasarela.svc

        /// <summary>
        /// Resuelve un enlace que envió el servidor (por su referencia) en los datos que la app necesita para abrir su
        /// página. TipoAppLink sigue a TipoReferenciaEmail. Abrir el enlace autoriza al dispositivo a pedir los datos
        /// de su paciente.
        /// </summary>
        static RespuestaAppDto ProcesarAppLink(Peticion p)
        {
            var e = p.Estado;
            var datos = p.Leer<AppLinkDataDto>();
            var referencia = Regex.Match(datos?.Url ?? string.Empty, "[0-9A-Fa-f]{8}-([0-9A-Fa-f]{4}-){3}[0-9A-Fa-f]{12}").Value;
            var enlace = e.Datos.Enlaces.FirstOrDefault(x => string.Equals(x.Referencia, referencia, StringComparison.OrdinalIgnoreCase));
            if (enlace == null)
            {
                return p.Error("El enlace no es válido o ha caducado.");
            }
            if (enlace.Usado)
            {
                return p.Error("Este enlace ya se ha utilizado.");
            }
            var paciente = e.Paciente(enlace.PacienteId);
            var respuesta = new AppLinkDataDto
            {
                TipoAppLink = enlace.Tipo,
                Url = enlace.Url ?? datos.Url,
                Paciente = paciente == null ? null : new PacienteDto { PacienteId = paciente.PacienteId, CentroId = paciente.CentroId, NombreApellidos = paciente.NombreApellidos },
            };
            if (paciente != null && p.DispositivoId != null)
            {
                e.AutorizadosPorEnlace.Add((paciente.PacienteId, p.DispositivoId));
            }

            switch ((TipoReferenciaEmail)enlace.Tipo)
            {
                case TipoReferenciaEmail.RestauracionPaswd:
                    e.Restauraciones[paciente.PacienteId] = enlace;
                    break;
                case TipoReferenciaEmail.PedirCitaEmail:
                case TipoReferenciaEmail.CitasRXWeb:
                    ServiciosCitas.CompletarEnlaceCita(e, enlace, respuesta);
                    break;
                case TipoReferenciaEmail.EdicionCita:
                    var cita = e.Datos.Citas.FirstOrDefault(c => c.CitaId == enlace.CitaId);
                    var usuario = datos.Paciente;
                    // Solo la sesión del propio paciente puede abrir su cita: si no, la app pide iniciar sesión.
                    if (usuario?.PacienteId != enlace.PacienteId || !e.ClaveValida(enlace.PacienteId.Value, p.DispositivoId, usuario.ClavePrivada))
                    {
                        var error = p.Error($"Inicie sesión como {paciente?.NombreApellidos} para ver esta cita.", (int)CodigoRespuestaApp.ErrorAutenticacion);
                        error.DatosRespuesta = Estado.Json(respuesta);
                        return error;
                    }
                    if (cita == null || cita.Anulada || cita.FechaHora < e.Ahora)
                    {
                        return p.Error("Esta cita ya no se puede modificar.");
                    }
                    respuesta.CitaId = cita.CitaId;
                    respuesta.ParametrosCita = Estado.Json(e.CitaDto(cita));
                    break;
                case TipoReferenciaEmail.VisualizacionInformes:
                    var documento = e.Datos.Documentos.First(d => d.Id == enlace.DocumentoId);
                    respuesta.Fichero = File.ReadAllBytes(Path.Combine(e.Directorio, documento.Fichero));
                    respuesta.NombreFichero = documento.Nombre + Path.GetExtension(documento.Fichero);
                    break;
                case TipoReferenciaEmail.CallMe:
                    respuesta.CitaId = enlace.CitaId;
                    respuesta.CitaPeticion = enlace.CitaId != null;
                    respuesta.CentroCitaPeticionEmailId = enlace.CentroId;
                    respuesta.TelefonoCallMe = paciente?.Telefono;
                    break;
                case TipoReferenciaEmail.ConfigurarAppPacientes:
                    respuesta.Paciente = e.PacienteDto(paciente, p.DispositivoId);
                    respuesta.Paciente.Clave = e.Cifrar(paciente.Password);
                    break;
            }
            return p.Ok(respuesta);
        }

        #endregion

        #region Comun.svc

        /// <summary>Envía al correo dado los números de paciente y alias que tiene.</summary>
        static JObject RecordarUsuario(Peticion p)
        {
            var email = p.Q("email")?.Trim();
            var pacientes = p.Estado.Datos.Pacientes.Where(x => x.Password != null && string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase)).ToList();
            if (pacientes.Any())
            {
                var usuarios = string.Join("; ", pacientes.Select(x => x.Alias == null ? $"número de paciente {x.PacienteId}" : $"número de paciente {x.PacienteId} (alias {x.Alias})"));
                p.Estado.Buzon.Enviar(p.Estado.Ahora, "E-mail", pacientes[0].Email, "Recordatorio de usuario", $"Sus datos de acceso: {usuarios}.");
            }
            return p.OkB(new { EstaValidado = pacientes.Any() });
        }

        /// <summary>Envía al paciente (por número, tipoUsuario 0, o alias, 1) un enlace para restablecer la contraseña.</summary>
        static JObject RecordarPassword(Peticion p)
        {
            var e = p.Estado;
            var usuario = p.Q("usuario")?.Trim();
            var paciente = p.QInt("tipoUsuario") == 1
                ? e.Datos.Pacientes.FirstOrDefault(x => x.Alias != null && string.Equals(x.Alias, usuario, StringComparison.OrdinalIgnoreCase))
                : e.Paciente(int.TryParse(usuario, out var id) ? id : null);
            var enviado = paciente != null && e.Enviar(paciente, "Restablecer su contraseña",
                "Para elegir una nueva contraseña abra este enlace desde el móvil:",
                e.NuevoEnlace(new Datos.Enlace { Tipo = (int)TipoReferenciaEmail.RestauracionPaswd, PacienteId = paciente.PacienteId }));
            return p.OkB(new { EstaValidado = enviado });
        }

        static JObject SolicitaValidacionTelefono(Peticion p)
        {
            var e = p.Estado;
            var telefono = p.Q("telefono");
            if (string.IsNullOrWhiteSpace(telefono))
            {
                return p.ErrorB("Falta el teléfono.");
            }
            var dispositivo = e.ObtenerDispositivo(p.DispositivoId);
            var codigo = Random.Shared.Next(1000, 10000).ToString(CultureInfo.InvariantCulture);
            e.Validaciones[dispositivo.IdCorto] = (telefono, codigo);
            e.Buzon.Enviar(e.Ahora, "SMS", telefono, "Validación del teléfono", $"Su código de validación es {codigo}.", codigo: codigo);
            return p.OkB(new { Codigo = int.Parse(codigo, CultureInfo.InvariantCulture), DispositivoIdCorto = dispositivo.IdCorto });
        }

        static JObject ValidarTelefono(Peticion p)
        {
            var e = p.Estado;
            var corto = p.Q("dispositivoIdCorto");
            var valido = corto != null && e.Validaciones.TryGetValue(corto, out var pendiente)
                && pendiente.Telefono == p.Q("telefono") && pendiente.Codigo == p.Q("clave")?.Trim();
            if (valido)
            {
                e.Validaciones.Remove(corto);
                e.TelefonosValidados.Add((p.Q("telefono"), e.Dispositivos.First(d => d.Value.IdCorto == corto).Key));
            }
            return p.OkB(new { EstaValidado = valido });
        }

        #endregion
    }
}
