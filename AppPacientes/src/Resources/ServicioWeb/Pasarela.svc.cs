/*
 * Names the gateway web service path and its two operations: processing app links and fetching
 * preparation templates.
 */
using AppPacientes.Helpers;

namespace AppPacientes.Resources.ServicioWeb
{
    public static class Pasarela
    {
        // WSDL: IPasarela
        // http:\\10.10.91.14\Servicios\Pasarela.svc?WSDL
        public static string UriTemplate => "Pasarela.svc";

        public enum Metodo
        {
            ProcesarAppLink,
            ObtenerPlantillasPreparaciones
        }
    }
}
