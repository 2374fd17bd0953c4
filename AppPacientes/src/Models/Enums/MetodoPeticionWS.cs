/*
 * HTTP request methods where POST is zero, the default value.
 */
namespace AppPacientes.Models.Enums
{
    public enum MetodoPeticionWS
    {
        POST,
        GET
    }
}
