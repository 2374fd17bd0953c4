/*
 * Preference keys numbered implicitly from zero, so reordering members changes the values that
 * follow.
 */
namespace AppPacientes.Models.Enums
{
    public enum Preferencia
    {
        LicenciaAceptada,
        NotificacionesActivadas,
        NotificacionesSonido,
        NotificacionesTono,
        NotificacionesVibracion,
        Telefono,
        TokenRefresh,
        TurnoActual,
        CitasEmail
    }
}
