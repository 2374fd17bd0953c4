/*
 * Platform service contract with a single call to hide the on-screen keyboard.
 */
namespace AppPacientes.Services
{
    public interface IInputService
    {
        void HideKeyboard();
    }
}
