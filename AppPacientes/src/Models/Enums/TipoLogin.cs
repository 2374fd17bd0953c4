/*
 * Login identifier kinds: Nhc, which is zero and the default, or Alias.
 */
namespace AppPacientes.Models.Enums
{
    public enum TipoLogin
    {
        Nhc,
        Alias
    }
}
