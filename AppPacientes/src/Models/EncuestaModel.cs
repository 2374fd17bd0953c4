using System;
using Newtonsoft.Json;

namespace AppPacientes.Models
{
    /// <summary>
    /// Clase serializable con la información de una encuesta
    /// </summary>
    public class EncuestaModel
    {
        /// <summary>
        /// Timestamp del servidor
        /// (tiempo en el que se ha ejectuado esto)
        /// </summary>
        [JsonProperty(PropertyName = "timestamp")]
        public DateTime? Timestamp { get; set; }

        /// <summary>
        /// Fecha del momento en el que la encuesta expira
        /// </summary>
        [JsonProperty(PropertyName = "fecha_caducidad")]
        public DateTime? FechaCaducidad { get; set; }

        /// <summary>
        /// Url de la encuesta
        /// </summary>
        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }
    }
}
