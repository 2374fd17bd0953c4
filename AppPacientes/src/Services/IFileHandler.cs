using System.Threading.Tasks;

namespace AppPacientes.Services
{
    public interface IFileHandler
    {
        /// <param name="filename"></param>
        /// <param name="bytes"></param>
        /// <param name="open"></param>
        /// <returns>La felia donde se han almacenado los datos</returns>
        Task<string> SaveFile(string filename, byte[] bytes, bool open = false);
        /// <summary>
        /// Counterpart to SaveFile. It takes the path that SaveFile returns.
        /// </summary>
        Task<string> OpenFile(string filepath);
    }
}
