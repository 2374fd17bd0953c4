/*
 * Publication modes with Local and Unreachable as negative values below Desarrollo (0).
 */
namespace AppPacientes.Models.Enums
{
    public enum ModoPublicacion
    {
        Unreachable = -2,
        Local = -1,
        Desarrollo = 0,
        Test = 1,
        Preproduccion = 2,
        Produccion = 3
    }
}
