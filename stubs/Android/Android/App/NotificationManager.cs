// Stand-in for Android.App.NotificationManager (Mono.Android): the app's channels (kept by the phone, in the
// app-data folder's canales.txt) and notifications posted to the phone's tray, where tapping one sends its intent.
using System.IO;
using System.Linq;

namespace Android.App
{
    public class NotificationManager : Java.Lang.Object
    {
        static string Fichero => Path.Combine(Dispositivo.Proceso.CarpetaDatos, "canales.txt");

        static string[] Canales => File.Exists(Fichero) ? File.ReadAllLines(Fichero) : new string[0];

        public void CreateNotificationChannel(NotificationChannel channel) => File.WriteAllLines(Fichero, Canales.Append(channel.Id).Distinct());

        public void DeleteNotificationChannel(string channelId) => File.WriteAllLines(Fichero, Canales.Where(c => c != channelId));

        /// <summary>
        /// Tag and id are ignored here; on Android the pair identifies a notification, so reposting
        /// replaces it.
        /// </summary>
        public void Notify(string tag, int id, Notification notification)
        {
            if (!Canales.Contains(notification.Canal))
            {
                Dispositivo.Proceso.Avisar("Notificación descartada: no existe el canal " + notification.Canal);
                return;
            }
            Dispositivo.Proceso.Notificar(notification.Titulo, notification.Texto, notification.Intent?.Extras.Valores);
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// Name and importance are dropped here; Android keeps both on the channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }

        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        internal string Canal { get; set; }

        internal string Titulo { get; set; }

        internal string Texto { get; set; }

        internal Content.Intent Intent { get; set; }
    }

    public enum NotificationImportance
    {
        High = 4
    }

    public enum NotificationPriority
    {
        High = 1
    }

    public enum NotificationVisibility
    {
        Private = 0
    }
}
