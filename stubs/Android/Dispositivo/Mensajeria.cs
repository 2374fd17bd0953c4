// Stand-in for Firebase Cloud Messaging on the phone: the token of this installation (fcm_token.txt in the
// app-data folder) and the delivery of data messages to the app's service (the one whose intent filter is
// com.google.firebase.MESSAGING_EVENT), on a worker thread as Firebase does.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Firebase.Messaging;

namespace Dispositivo
{
    public static class Mensajeria
    {
        static readonly object _bloqueo = new object();
        static FirebaseMessagingService _servicio;

        static string Fichero => Path.Combine(Proceso.CarpetaDatos, "fcm_token.txt");

        static FirebaseMessagingService Servicio
        {
            get
            {
                lock (_bloqueo)
                {
                    if (_servicio == null)
                    {
                        var tipo = Proceso.Ensamblados().SelectMany(a => a.GetTypes())
                            .First(t => typeof(FirebaseMessagingService).IsAssignableFrom(t)
                                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
                        _servicio = (FirebaseMessagingService)Activator.CreateInstance(tipo);
                    }
                    return _servicio;
                }
            }
        }

        public static string Token()
        {
            lock (_bloqueo)
            {
                if (File.Exists(Fichero))
                    return File.ReadAllText(Fichero);
                var token = "fcm-" + Guid.NewGuid().ToString("N");
                File.WriteAllText(Fichero, token);
                System.Threading.Tasks.Task.Run(() => Servicio.OnNewToken(token));
                return token;
            }
        }

        public static void Suscribir(string tema) => Android.Util.Log.Info("FirebaseMessaging", "Suscrito al tema " + tema);

        /// <summary>Entrega un mensaje de datos al servicio de la app.</summary>
        public static System.Threading.Tasks.Task Entregar(System.Collections.Generic.IDictionary<string, string> datos) =>
            System.Threading.Tasks.Task.Run(() => Servicio.OnMessageReceived(new RemoteMessage(datos)));
    }
}
