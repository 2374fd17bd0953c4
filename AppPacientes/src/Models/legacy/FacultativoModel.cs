/*
 * Turns a doctor record read from JSON into the generic RecursoDto that the data contracts use.
 */
using DataContracts;
using Newtonsoft.Json;

namespace AppPacientes.Models.legacy;

public class FacultativoModel
{
    /// <summary>
    /// This property has no initializer, unlike the others, so it stays null when the JSON omits
    /// it.
    /// </summary>
    [JsonProperty(PropertyName = nameof(TextoCondicion))]
    public string TextoCondicion { get; set; }

    /// <summary>
    /// MedicoId and NomMedico become RecursoId and NomRecurso; the other two fields copy straight
    /// across.
    /// </summary>
    public RecursoDto LegacyToDto()
    {
        return new RecursoDto
        {
            RecursoId = MedicoId,
            NomRecurso = NomMedico,
            RecursoTipoConsultaAtiendeId = RecursoTipoConsultaAtiendeId,
            TextoCondicion = TextoCondicion
        };
    }

    [JsonProperty(PropertyName = nameof(MedicoId))]
    public int MedicoId { get; set; } = -1;
    [JsonProperty(PropertyName = nameof(NomMedico))]
    public string NomMedico { get; set; } = string.Empty;
    [JsonProperty(PropertyName = nameof(RecursoTipoConsultaAtiendeId))]
    public int RecursoTipoConsultaAtiendeId { get; set; } = -1;
}
