/*
 * Names link kinds by fixed numeric codes, gaps and negative values included, so converting a
 * received number needs these exact codes, and a cast number may match no member.
 */
namespace AppPacientes.Models.Enums
{
    /// <summary>
    /// Tipos de enlace que resuelve Pasarela.svc/ProcesarAppLink; siguen DataContracts.TipoReferenciaEmail.
    /// </summary>
    public enum TipoAppLink
    {
        LinkRecordatorioCitaFutura = 1,
        LinkAdjuntarArchivo = 3,
        LinkModificarPassword = 5,
        LinkCitaRecitaSMS = 7,
        LinkCitaParametros = 9,
        LinkCitaEdicion = 10,
        LinkAutorizacionInfoPac = 41,
        LinkCorreoPacienteCita = 61,
        LinkContacto = -100,
        LinkNavWeb = -101,
        TratamientoOncologico = -102
    }
}
