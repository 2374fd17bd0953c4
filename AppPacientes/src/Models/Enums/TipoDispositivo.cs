/*
 * Device platform kinds, where None is zero, the default of an unset field.
 */
namespace AppPacientes.Models.Enums
{
    public enum TipoDispositivo
    {
        None,
        Android,
        IOS
    }
}
