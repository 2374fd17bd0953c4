/*
 * Picks the base address of the web services from the app's publication mode each time it is read,
 * so a change of mode applies to the next request.
 */
using AppPacientes.Models.Enums;

namespace AppPacientes.Resources.ServicioWeb
{
    public static class ServidorPublicacion
    {
        public static string Servidor
        {
            get
            {
                // Starting value, kept for any mode that matches none of the cases below.
                string server = "https://10.10.91.14/Servicios/";

                // Every case below replaces the starting value with the address for that mode;
                // there is no default branch.
                switch (Helpers.AppManager.ModoPublicacion)
                {
                    case ModoPublicacion.Unreachable:
                        server = "https://192.168.2.119/Servicios/";
                        break;

                    case ModoPublicacion.Local:
                        server = "https://10.10.91.43:44300/Servicios/";
                        break;

                    case ModoPublicacion.Test:
                        server = "https://10.3.200.221/Servicios/";
                        break;

                    case ModoPublicacion.Preproduccion:
                        server = "https://10.3.200.57:4443/Servicios/";
                        break;

                    // Producción siempre
                    case ModoPublicacion.Produccion:
                        server = "https://mobileapp.hospital.example:14443/Servicios/";
                        break;
                }

                // A server named in the APPPACIENTES_SERVIDOR setting (a base address ending in
                // "/Servicios/") takes the place of the mode's address.
                server = System.Environment.GetEnvironmentVariable("APPPACIENTES_SERVIDOR") ?? server;

                return server;
            }
        }
    }
}
