/*
 * Holds a medical specialty read from JSON, with -1 and an empty name as defaults, and copies both
 * fields into an EspecialidadDto.
 */
using DataContracts;
using Newtonsoft.Json;

namespace AppPacientes.Models.legacy
{
    public class EspecialidadModel
    {
        [JsonProperty]
        public int EspecialidadId { get; set; } = -1;

        [JsonProperty]
        public string NomEspecialidad { get; set; } = string.Empty;

        public EspecialidadDto LegacyToDto()
        {
            return new EspecialidadDto
            {
                EspecialidadId = EspecialidadId,
                NomEspecialidad = NomEspecialidad
            };
        }
    }
}
