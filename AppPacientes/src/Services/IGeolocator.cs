using System.Threading.Tasks;

namespace AppPacientes.Services
{
    /// <summary>
    /// Dependency service para obtener la dirección a partir de una posición
    /// </summary>
    public interface IGeolocator
    {
        /// <summary>
        /// Takes no position parameter, so the implementation has to obtain the current location
        /// itself.
        /// </summary>
        Task<string> GetAddressForPositionAsync();
    }
}
