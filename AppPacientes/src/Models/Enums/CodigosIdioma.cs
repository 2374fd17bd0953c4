/*
 * Language codes where System is zero and the others follow as 1 to 5.
 */
namespace AppPacientes.Models.Enums
{
    public enum CodigosIdioma
    {
        System = 0,
        es,
        gb,
        de,
        no,
        nl
    }
}
