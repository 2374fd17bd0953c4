/*
 * Password strength levels, ordered from Vacio (0) to Fuerte (3).
 */
namespace AppPacientes.Models.Enums
{
    public enum PasswordScore
    {
        Vacio,
        Debil,
        Medio,
        Fuerte
    }
}
