/*
 * Names the configuration web service path and its operations: service availability, app licence,
 * contact information and language update.
 */
namespace AppPacientes.Resources.ServicioWeb
{
    public static class Configuracion
    {
        // WSDL: IConfiguracion
        // http:\\10.10.91.14\Servicios\Configuracion.svc?WSDL
        public static string UriTemplate => "Configuracion.svc";

        public enum  Metodo
        {
            EstaServicioAppDisponible,
            ObtenerLicenciaApp,
            ObtenerInformacionContacto,
            ActualizarIdioma
        }
    }
}
