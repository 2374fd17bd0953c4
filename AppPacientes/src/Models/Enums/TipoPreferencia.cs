/*
 * Stored preference categories, numbered implicitly from zero in declaration order, so
 * Preferencias is 0.
 */
namespace AppPacientes.Models.Enums
{
    public enum TipoPreferencia
    {
        Preferencias,
        Usuarios,
        UsuarioLogado,
        SalaEspera,
        PeticionAmbulancia,
        FormularioAlta,
        NotificacionPendiente
    }
}
