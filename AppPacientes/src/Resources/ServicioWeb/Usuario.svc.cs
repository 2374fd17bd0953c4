/*
 * Names the user web service path and its operations: login, user information, password change and
 * patient registration.
 */
namespace AppPacientes.Resources.ServicioWeb
{
    public static class Usuario
    {
        // WSDL: IUsuario
        // http:\\10.10.91.14\Servicios\Usuario.svc?WSDL
        public static string UriTemplate => "Usuario.svc";

        public enum Metodo
        {
            LoginUsuario,
            ObtenerInformacionUsuario,
            ActualizarPasswordUsuario,
            AltaPaciente
        }
    }
}
