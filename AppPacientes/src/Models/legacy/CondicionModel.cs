using DataContracts;
using Newtonsoft.Json;

namespace AppPacientes.Models.legacy
{
    /// <summary>
    /// Alertas que informa el sistema sobre la cita y condiciones de la cita, como pueden ser los que se pide autorización específica
    /// </summary>
    public class CondicionModel
    {
        /// <summary>
        /// A JsonProperty attribute without a name maps each property by its own name.
        /// </summary>
        [JsonProperty]
        public int RecursoTipoConsultaAtiendeId { get; set; }
        [JsonProperty]
        public string TextoOpcion { get; set; } = string.Empty;
        
        /// <summary>
        /// Both fields are copied unchanged into the DTO.
        /// </summary>
        public CondicionDto LegacyToDto() 
        {
            return new CondicionDto
            {
                RecursoTipoConsultaAtiendeId = RecursoTipoConsultaAtiendeId,
                TextoOpcion = TextoOpcion
            };
        }
    }
}
