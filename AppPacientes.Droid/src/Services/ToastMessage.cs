/*
 * Shows toasts on the application context and keeps the last one, so each new toast and
 * CancelAlert first cancel the previous one instead of letting it finish.
 */
using Android.App;
using Android.Widget;
using AppPacientes.Services;

namespace AppPacientes.Droid.Services
{
    public class ToastMessage : IToastMessage
    {
        Toast currentToast;

        public void LongAlert(string message)
        {
            CancelAlert();
            currentToast = Toast.MakeText(Application.Context, message, ToastLength.Long);
            currentToast.Show();
        }

        public void ShortAlert(string message)
        {
            CancelAlert();
            currentToast = Toast.MakeText(Application.Context, message, ToastLength.Short);
            currentToast.Show();
        }

        public void CancelAlert()
        {
            // Does nothing before the first toast.
            currentToast?.Cancel();
        }
    }
}
