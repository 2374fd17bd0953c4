/*
 * Toast contract with long and short alerts and a cancel call.
 */
namespace AppPacientes.Services
{
    public interface IToastMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
        void CancelAlert();
    }
}
