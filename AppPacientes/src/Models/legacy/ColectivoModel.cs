/*
 * Maps a group record read from JSON to the ColectivoDto contract, preferring the web-facing name
 * over the plain name when one is set.
 */
using DataContracts;
using Newtonsoft.Json;

namespace AppPacientes.Models.legacy;

public class ColectivoModel
{
    [JsonProperty(PropertyName = nameof(ColectivoId))]
    public int ColectivoId { get; set; } = -1;
    [JsonProperty(PropertyName = nameof(NomColectivo))]
    public string NomColectivo { get; set; } = string.Empty;
    [JsonProperty(PropertyName = nameof(NomColectivoWeb))]
    public string NomColectivoWeb { get; set; } = string.Empty;

    /// <summary>
    /// The ?? falls back only when NomColectivoWeb is null; the default empty string is returned as
    /// is, not replaced by NomColectivo.
    /// </summary>
    public string NombreVisible => NomColectivoWeb ?? NomColectivo;

    public DataContracts.ColectivoDto LegacyToDto()
    {
        return new ColectivoDto
        {
            ColectivoId = ColectivoId,
            NomColectivo = NomColectivo,
            NomColectivoWeb = NomColectivoWeb ?? NomColectivo
        };
    }
}
