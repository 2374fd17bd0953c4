/*
 * String keys for the stored settings, the logged-in user and the user list.
 */
namespace AppPacientes.Resources.Constantes
{
    public static class Preferencia
    {
        public const string Settings = "Preferences";
        public const string UsuarioLogado = "UsuarioLogado";
        public const string Usuarios = "Usuarios";
    }
}
