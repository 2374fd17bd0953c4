using Android.OS;
using AppPacientes.Helpers;
using AppPacientes.Services;
using System;
using System.IO;
using Xamarin.Android.Net;
using AndroidOs = Android.OS;
using HttpClient = System.Net.Http.HttpClient;
using HttpMessageHandler = System.Net.Http.HttpMessageHandler;

namespace AppPacientes.Droid.Services
{
    /// <summary>
    /// Android network helpers used by the shared HTTP layer.
    /// </summary>
    public class Networking : INetworking
    {
        /// <summary>
        /// Nos devuelve el httpClientHandler adecuado en función de la cadena de compilación (debug o release)
        /// </summary>
        /// <returns>HttpMessageHandler con el soporte necesario de certificados</returns>
        public HttpMessageHandler GetHttpClientHandlerImplementation()
        {
            // Returns null in development builds or below Lollipop, and the caller then uses its
            // default handler.
            if (!AppManager.IsDesarrollo && AndroidOs.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                return new AndroidClientHandler();

            return null;
        }

        /// <summary>
        /// Indica si el dispositivo tiene acceso a la url proporcionada
        /// </summary>
        /// <param name="url">Url del host</param>
        /// <returns>TRUE o FALSE</returns>
        public bool IsHostReacheable(string url)
        {
            bool result = false;
            //Lo pasamos a Uri
            Uri myUri = new Uri(url);
            // Only the host and port are tested; the path is ignored. For a URL with no explicit
            // port, Uri gives the scheme default, e.g. 443 for https.
            Java.Net.SocketAddress sock = new Java.Net.InetSocketAddress(myUri.Host, myUri.Port);

            //Hacemos el acceso
            using (Java.Net.Socket socket = new Java.Net.Socket())
            {
                // Connect waits up to 2000 ms before failing with a timeout.
                int timeoutMs = 2000;   // 2 seconds
                try
                {
                    // A successful TCP connect counts as reachable; nothing is sent over the
                    // socket.
                    socket.Connect(sock, timeoutMs);
                    result = true;
                }
                catch (IOException)
                { //Something went wrong we're not connected return false
                }
                catch (Java.IO.IOException)
                {
                }
            }
            return result;
        }

    }
}
