// Stand-in for the hospital backend's request handling: credentials, parameters and answers of both styles.
using System.Globalization;
using DataContracts;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Servidor
{
    /// <summary>
    /// Una petición de la app: POST con PeticionAppDto (estilo A) o GET con parámetros (estilo B).
    /// </summary>
    public sealed class Peticion
    {
        const string UsuarioPublico = "public,Obdavio";

        readonly IQueryCollection _consulta;

        public Estado Estado { get; }
        /// <summary>El cuerpo de una petición POST; null en las GET.</summary>
        public PeticionAppDto Dto { get; }
        /// <summary>Datos de la petición POST leídos como JSON; null si no lo son.</summary>
        public JToken Datos { get; }
        public string DispositivoId { get; private set; }
        /// <summary>El paciente de las credenciales privadas, si la petición las trae válidas.</summary>
        public int? PacienteAutenticado { get; private set; }

        public Peticion(Estado estado, PeticionAppDto dto, IQueryCollection consulta)
        {
            Estado = estado;
            Dto = dto;
            _consulta = consulta;
            DispositivoId = dto != null ? dto.DispositivoId : Q("dispositivoId");
            try
            {
                Datos = string.IsNullOrWhiteSpace(dto?.Datos) ? null : Estado.Parse(dto.Datos);
            }
            catch
            {
                Datos = null;
            }
        }

        #region Credenciales

        /// <summary>
        /// Comprueba las credenciales de una petición POST: las públicas, o las privadas con la ClavePrivada
        /// del paciente en ese dispositivo. Devuelve el error, o null si son buenas.
        /// </summary>
        public RespuestaAppDto Autenticar() =>
            CredencialesValidas(Dto?.UsuarioServicio, Dto?.PasswordServicio, false) ? null : ErrorSesion();

        /// <summary>
        /// Lo mismo para las GET: además, un dispositivo desconocido recibe el código 15 (la app lo registra y
        /// repite la petición) y una privada solo vale para su propio paciente.
        /// </summary>
        public JObject AutenticarGet(bool privada)
        {
            if (DispositivoId != null && !Estado.Dispositivos.ContainsKey(DispositivoId))
            {
                return ErrorB("Dispositivo no registrado.", (int)CodigoRespuestaApp.ErrorDispositivoInvalido);
            }
            if (!CredencialesValidas(Q("usuarioServicio"), Q("passwordServicio"), privada)
                || (privada && QInt("pacienteId") is int pacienteId && pacienteId != PacienteAutenticado))
            {
                return ErrorB(ErrorSesion().MensajeUsuario, (int)CodigoRespuestaApp.ErrorAutenticacion);
            }
            return null;
        }

        bool CredencialesValidas(string usuario, string clave, bool privada)
        {
            var partes = (usuario ?? string.Empty).Split(',');
            if (partes.Length == 3 && partes[0] == "private" && int.TryParse(partes[1], out var pacienteId)
                && Estado.ClaveValida(pacienteId, partes[2], clave))
            {
                PacienteAutenticado = pacienteId;
                DispositivoId ??= partes[2];
                return true;
            }
            return !privada && usuario == UsuarioPublico;
        }

        RespuestaAppDto ErrorSesion() => Error("Su sesión ha caducado. Vuelva a iniciar sesión.", (int)CodigoRespuestaApp.ErrorAutenticacion);

        #endregion

        #region Lectura de parámetros

        public T Leer<T>() => Datos == null || Datos.Type == JTokenType.Null ? default : Datos.ToObject<T>(Estado.Lector);

        /// <summary>El primer entero que haya en alguna de las rutas de Datos (por ejemplo "Centro.CentroId", "CentroId").</summary>
        public int? Id(params string[] rutas)
        {
            foreach (var ruta in rutas)
            {
                var valor = (Datos as JObject)?.SelectToken(ruta);
                if (valor != null && valor.Type == JTokenType.Integer)
                {
                    return valor.Value<int>();
                }
            }
            return null;
        }

        /// <summary>Un parámetro de la consulta (sin distinguir mayúsculas en el nombre).</summary>
        public string Q(string nombre) => _consulta != null && _consulta.TryGetValue(nombre, out var valor) ? valor.ToString() : null;

        public int? QInt(string nombre) => int.TryParse(Q(nombre), NumberStyles.Integer, CultureInfo.InvariantCulture, out var valor) ? valor : null;

        /// <summary>Los valores lógicos llegan como True/False.</summary>
        public bool? QBool(string nombre) => bool.TryParse(Q(nombre), out var valor) ? valor : null;

        /// <summary>Una fecha dd/MM/yyyy y, si se da su parámetro, una hora HH:mm.</summary>
        public DateTime? QFecha(string nombre, string nombreHora = null)
        {
            var texto = Q(nombre) + (nombreHora == null ? string.Empty : " " + Q(nombreHora));
            var formato = nombreHora == null ? "dd/MM/yyyy" : "dd/MM/yyyy HH:mm";
            return DateTime.TryParseExact(texto, formato, CultureInfo.InvariantCulture, DateTimeStyles.None, out var fecha) ? fecha : null;
        }

        #endregion

        #region Respuestas

        /// <summary>Respuesta correcta de estilo A; DatosRespuesta es el JSON de los datos (o el texto, si es texto).</summary>
        public RespuestaAppDto Ok(object datos = null, string mensajeUsuario = null) => new RespuestaAppDto
        {
            Ok = true,
            CodigoRespuesta = (int)CodigoRespuestaApp.Ok,
            MensajeRespuesta = "OK",
            MensajeUsuario = mensajeUsuario,
            DatosRespuesta = datos as string ?? (datos == null ? null : Estado.Json(datos)),
        };

        public RespuestaAppDto Error(string mensajeUsuario, int codigo = (int)CodigoRespuestaApp.Error) => new RespuestaAppDto
        {
            Ok = false,
            CodigoRespuesta = codigo,
            MensajeRespuesta = mensajeUsuario,
            MensajeUsuario = mensajeUsuario,
        };

        /// <summary>Respuesta correcta de estilo B: los campos dados más CodigoRespuesta 0.</summary>
        public JObject OkB(object campos = null)
        {
            var resultado = campos == null ? new JObject() : JObject.FromObject(campos, Estado.Serializador);
            resultado["CodigoRespuesta"] = (int)CodigoRespuestaApp.Ok;
            resultado["MensajeRespuesta"] = "OK";
            return resultado;
        }

        public JObject ErrorB(string mensaje, int codigo = (int)CodigoRespuestaApp.Error) => new JObject
        {
            ["CodigoRespuesta"] = codigo,
            ["MensajeRespuesta"] = mensaje,
        };

        #endregion
    }
}
