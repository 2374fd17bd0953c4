// Stand-in for Android.Views.InputMethods.InputMethodManager (Mono.Android): the soft keyboard, shown on the
// device's screen while an entry has the focus.
namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            Dispositivo.Pantalla.TecladoVisible = false;
            return true;
        }
    }

    public enum HideSoftInputFlags
    {
        None = 0
    }
}
