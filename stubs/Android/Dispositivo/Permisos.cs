// Stand-in for Android's runtime permissions: the app's grants, kept in the app-data folder; a request is
// answered by the device's setting (Proceso.ConcederPermisos) and shown on the screen.
using System.IO;
using System.Linq;
using Android.Content.PM;

namespace Dispositivo
{
    public static class Permisos
    {
        static string Fichero => Path.Combine(Proceso.CarpetaDatos, "permisos.txt");

        public static Permission Comprobar(string permiso) =>
            File.Exists(Fichero) && File.ReadAllLines(Fichero).Contains(permiso) ? Permission.Granted : Permission.Denied;

        public static Permission Pedir(string permiso)
        {
            if (Comprobar(permiso) == Permission.Granted)
                return Permission.Granted;
            Proceso.Avisar($"Permiso {permiso} pedido: {(Proceso.ConcederPermisos ? "concedido" : "denegado")}");
            if (!Proceso.ConcederPermisos)
                return Permission.Denied;
            File.AppendAllLines(Fichero, new[] { permiso });
            return Permission.Granted;
        }
    }
}
