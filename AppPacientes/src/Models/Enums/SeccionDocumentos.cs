/*
 * Document sections: MiHistorial is 1, so MisDocumentos is 2 and zero is unnamed.
 */
namespace AppPacientes.Models.Enums
{
    public enum SeccionDocumentos
    {
        MiHistorial = 1,
        MisDocumentos
    }
}
