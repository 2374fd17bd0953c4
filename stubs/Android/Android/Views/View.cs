// Stand-in for Android.Views.View (Mono.Android): a native view; the window's root view holds the focus, drawn
// on a canvas as the device's text screen.
using System;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        /// <summary>La vista con el foco (un campo de texto en el que se escribe), si la hay.</summary>
        public View Focused { get; internal set; }

        public View RootView => this;

        public OS.IBinder WindowToken { get; } = new Token();

        public event EventHandler<TouchEventArgs> Touch;

        public void ClearFocus()
        {
            Focused = null;
            Dispositivo.Pantalla.QuitarFoco();
        }

        public void Draw(Graphics.Canvas canvas) => canvas.Texto = Dispositivo.Pantalla.Texto();

        internal void Tocar() => Touch?.Invoke(this, new TouchEventArgs());

        public class TouchEventArgs : EventArgs
        {
            public MotionEvent Event { get; internal set; }
        }
    }

    class Token : Java.Lang.Object, OS.IBinder
    {
    }
}
