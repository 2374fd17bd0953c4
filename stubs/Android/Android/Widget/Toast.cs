// Stand-in for Android.Widget.Toast (Mono.Android): a short message the phone shows over any screen.
namespace Android.Widget
{
    public class Toast : Java.Lang.Object
    {
        readonly string _texto;

        Toast(string texto)
        {
            _texto = texto;
        }

        public static Toast MakeText(Content.Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Dispositivo.Proceso.Avisar("Toast: " + _texto);

        public void Cancel()
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }
}
