using Newtonsoft.Json;

namespace AppPacientes.Models
{
    /// <summary>
    /// Modelo para el tono de notificación.
    /// </summary>
    public class TonoNotificacion
    {
        /// <summary>
        /// El identificador del tono de notificación.
        /// </summary>
        public int? Id { get; set; }

        /// <summary>
        /// El nombre del tono de notificación.
        /// </summary>
        public string Nombre { get; set; }

        /// <summary>
        /// El URI completo del tono de notificación.
        /// </summary>
        public string UriCompleta { get; set; }
    }
}
