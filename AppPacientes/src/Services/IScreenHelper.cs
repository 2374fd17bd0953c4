/*
 * Contract to capture the screen, returning the image as a byte array.
 */
namespace AppPacientes.Services
{
    public interface IScreenHelper
    {
        byte[] TakeScreenshot();
    }
}
