/*
 * Names the generic web service path and its two operations: identification document types and
 * online messages.
 */
namespace AppPacientes.Resources.ServicioWeb
{
    public static class Generico
    {
        // WSDL: IGenerico
        // http:\\10.10.91.14\Servicios\Generico.svc?WSDL
        public static string UriTemplate => "Generico.svc";

        public enum  Metodo
        {
            ObtenerDocumentosIdentificacion,
            ObtenerMensajesOnline
        }
    }
}
