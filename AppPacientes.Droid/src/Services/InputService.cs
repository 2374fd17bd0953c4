/*
 * Hides the soft keyboard of the current activity using the focused view's window token, then
 * clears focus from the window's decor view; when there is no current activity only the
 * application context is found and nothing happens.
 */
using Android.App;
using AppPacientes.Services;

namespace AppPacientes.Droid.Services
{
    public class InputService : IInputService
    {
        public void HideKeyboard()
        {
            var context = Xamarin.Essentials.Platform.CurrentActivity ?? global::Android.App.Application.Context;
            var inputMethodManager = context.GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            if (inputMethodManager != null && context is Activity activity)
            {
                var token = activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, Android.Views.InputMethods.HideSoftInputFlags.None);

                activity.Window.DecorView.ClearFocus();
            }
        }
    }
}
