/*
 * Enums nested in LoginPage for the kind of login identifier and the numbered login steps.
 */
namespace AppPacientes.Views
{
    public partial class LoginPage
    {
        public enum TipoUsuarioLogin
        {
            Nhc,
            Alias
        }

        public enum PasoLogin
        {
            /// <summary>
            /// Setting None to -1 makes TipoUsuario 0, so the real steps run from 0 to 3.
            /// </summary>
            None = -1,
            TipoUsuario,
            Usuario,
            Password,
            Validar,
        }
    }
}
