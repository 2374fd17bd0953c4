// Stand-in for the hospital's e-mail and SMS gateways: what the real backend would send goes to the
// console, to a text file and to this list.
namespace Servidor
{
    /// <summary>
    /// Bandeja de salida: correos y SMS que el servidor real enviaría al paciente.
    /// </summary>
    public sealed class Buzon
    {
        public sealed class Mensaje
        {
            public DateTime Fecha { get; init; }
            /// <summary>"E-mail" o "SMS".</summary>
            public string Canal { get; init; }
            public string Destino { get; init; }
            public string Asunto { get; init; }
            public string Texto { get; init; }
            /// <summary>El enlace que lleva el mensaje, si lleva alguno.</summary>
            public string Enlace { get; init; }
            /// <summary>El código que lleva el mensaje (del SMS de validación, o la contraseña provisional de un alta), si lleva alguno.</summary>
            public string Codigo { get; init; }
        }

        readonly List<Mensaje> _mensajes = new();

        /// <summary>Fichero donde se anota cada mensaje.</summary>
        public string Ruta { get; internal set; }

        public IReadOnlyList<Mensaje> Mensajes
        {
            get { lock (_mensajes) return _mensajes.ToList(); }
        }

        /// <summary>El último mensaje enviado a un destino (e-mail o teléfono), o null.</summary>
        public Mensaje Ultimo(string destino) => Mensajes.LastOrDefault(m => string.Equals(m.Destino, destino, StringComparison.OrdinalIgnoreCase));

        internal void Enviar(DateTime fecha, string canal, string destino, string asunto, string texto, string enlace = null, string codigo = null)
        {
            var mensaje = new Mensaje { Fecha = fecha, Canal = canal, Destino = destino, Asunto = asunto, Texto = texto, Enlace = enlace, Codigo = codigo };
            var linea = $"[{fecha:yyyy-MM-dd HH:mm:ss}] {canal} a {destino} | {asunto} | {texto}";
            lock (_mensajes)
            {
                _mensajes.Add(mensaje);
                Console.WriteLine("[Buzón] " + linea);
                if (Ruta != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Ruta)));
                    File.AppendAllText(Ruta, linea + Environment.NewLine);
                }
            }
        }
    }
}
