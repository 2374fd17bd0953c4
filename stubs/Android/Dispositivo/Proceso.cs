// Stand-in for what the phone's OS keeps for the app's process: its data folder (/data/data/<package>), the
// package of the manifest, the main looper, and the line through which the phone shows what happens outside
// the app (toast, notification, browser, dialer, e-mail, calendar...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Dispositivo
{
    public static class Proceso
    {
        static string _carpetaDatos;

        /// <summary>Carpeta de datos de la app: APPPACIENTES_DATOS o, si no hay, una carpeta temporal.</summary>
        public static string CarpetaDatos
        {
            get
            {
                if (_carpetaDatos == null)
                {
                    var carpeta = Environment.GetEnvironmentVariable("APPPACIENTES_DATOS");
                    if (string.IsNullOrWhiteSpace(carpeta))
                        carpeta = Path.Combine(Path.GetTempPath(), "AppPacientes");
                    _carpetaDatos = Directory.CreateDirectory(carpeta).FullName;
                }
                return _carpetaDatos;
            }
            set { _carpetaDatos = value == null ? null : Directory.CreateDirectory(value).FullName; }
        }

        /// <summary>Carpeta dentro de la de datos, creada si falta.</summary>
        public static string Carpeta(string nombre) => Directory.CreateDirectory(Path.Combine(CarpetaDatos, nombre)).FullName;

        /// <summary>Paquete de la app, del manifiesto.</summary>
        public static string Paquete { get; set; } = "app";

        /// <summary>Lo que el teléfono muestra fuera de la app.</summary>
        public static Action<string> Avisar { get; set; } = texto => Console.WriteLine("* " + texto);

        /// <summary>Pone una notificación en la bandeja del teléfono: título, texto y extras del intent que envía al tocarla.</summary>
        public static Action<string, string, IDictionary<string, string>> Notificar { get; set; } =
            (titulo, texto, extras) => Avisar($"Notificación: {titulo} - {texto}");

        /// <summary>Lo que hace el teléfono cuando el proceso termina.</summary>
        public static Action AlTerminar { get; set; } = () => { };

        /// <summary>Termina el proceso: el hilo principal deja de atender y el teléfono lo da por cerrado.</summary>
        public static void Terminar()
        {
            Avisar("La app se ha cerrado");
            Hilo.Detener();
            AlTerminar();
        }

        /// <summary>Si el teléfono concede los permisos que se le piden.</summary>
        public static bool ConcederPermisos { get; set; } = true;

        /// <summary>Si el teléfono tiene red.</summary>
        public static bool HayRed { get; set; } = true;

        /// <summary>Los ensamblados del proceso (los de su contexto de carga).</summary>
        public static Func<Assembly[]> Ensamblados { get; set; } = () => AppDomain.CurrentDomain.GetAssemblies();

        /// <summary>Hilo principal (looper) del proceso.</summary>
        public static HiloPrincipal Hilo { get; } = new HiloPrincipal();
    }
}
