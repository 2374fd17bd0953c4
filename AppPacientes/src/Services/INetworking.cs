using System.Net.Http;

namespace AppPacientes.Services
{
    /// <summary>
    /// Métodos relacionados con la red
    /// </summary>
    public interface INetworking
    {
        /// <summary>
        /// Obtiene un manejador especifíco por las peculiariedades de cada plataforma móvil (investigar)
        /// </summary>
        /// <returns></returns>
        HttpMessageHandler GetHttpClientHandlerImplementation();

        /// <summary>
        /// Comprueba si el host de la url es alcanzable
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        bool IsHostReacheable(string url);
    }
}
