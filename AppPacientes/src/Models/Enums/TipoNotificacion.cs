/*
 * Notification kinds where General is zero and the others follow as 1 to 3.
 */
namespace AppPacientes.Models.Enums
{
    public enum TipoNotificacion
    {
        General = 0,
        SalaDeEspera,
        Encuesta,
        Retraso
    }
}
