/*
 * Holds a payer with its price-plan ids and flags, as read from JSON through the named properties.
 * LegacyToDto gives a one-to-one copy as a PagadorDto for the data contracts.
 */
using DataContracts;
using Newtonsoft.Json;

namespace AppPacientes.Models.legacy;

public class PagadorModel
{
    [JsonProperty(PropertyName = nameof(NomPagador))]
    public string NomPagador { get; set; } = string.Empty;
    /// <summary>
    /// The ids default to -1, so a field missing from the JSON keeps that value rather than 0.
    /// </summary>
    [JsonProperty(PropertyName = nameof(PagadorId))]
    public int PagadorId { get; set; } = -1;
    [JsonProperty(PropertyName = nameof(PlanPrecioCentroId))]
    public int PlanPrecioCentroId { get; set; } = -1;
    [JsonProperty(PropertyName = nameof(PlanPrecioId))]
    public int PlanPrecioId { get; set; } = -1;

    [JsonProperty(PropertyName = nameof(PorDefecto))]
    public bool PorDefecto { get; set; }
    [JsonProperty(PropertyName = nameof(RequiereColectivo))]
    public bool RequiereColectivo { get; set; }
    /// <summary>
    /// Nullable, so a missing segment stays null instead of taking a -1 default like the other ids.
    /// </summary>
    [JsonProperty(PropertyName = nameof(SegmentoId))]
    public int? SegmentoId { get; set; }
    [JsonProperty(PropertyName = nameof(Concertado))]
    public bool Concertado { get; set; }

    /// <summary>
    /// Copies every property unchanged, and a null SegmentoId passes through as null.
    /// </summary>
    public PagadorDto LegacyToDto()
    {
        return new PagadorDto
        {
            PagadorId = PagadorId,
            NomPagador = NomPagador,
            PlanPrecioId = PlanPrecioId,
            PlanPrecioCentroId = PlanPrecioCentroId,
            PorDefecto = PorDefecto,
            RequiereColectivo = RequiereColectivo,
            SegmentoId = SegmentoId,
            Concertado = Concertado
        };
    }
}
