/*
 * Ambulance request states numbered from 1, so the default zero matches no state.
 */
namespace AppPacientes.Models.Enums
{
    public enum PeticionAmbulanciaEstado
    {
        EnTramite = 1,
        EnCamino = 2,
        Cerrada = 3,
        Anulada = 4,
        PacienteRecogido = 5
    }
}
