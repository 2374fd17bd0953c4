// Stand-in for Android.Gms.Tasks.Task and IOnSuccessListener (Google Play services): a result delivered to the
// listener on the main thread when it is ready.
using System;

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        readonly Func<Java.Lang.Object> _resultado;

        internal Task(Func<Java.Lang.Object> resultado)
        {
            _resultado = resultado;
        }

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            System.Threading.Tasks.Task.Run(_resultado).ContinueWith(t =>
            {
                if (t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                    Dispositivo.Proceso.Hilo.Encolar(() => listener.OnSuccess(t.Result));
            });
            return this;
        }
    }

    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }
}
