// Stand-in for Android.Content.Context (Mono.Android): the app's access to the phone (resources, shared
// preferences, folders inside the app-data folder, system services, starting activities).
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string LocationService = "location";

        static readonly Dictionary<string, object> _servicios = new Dictionary<string, object>();

        public string PackageName => Dispositivo.Proceso.Paquete;

        public Res.Resources Resources => Res.Resources.Sistema;

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public Java.IO.File CacheDir => new Java.IO.File(Dispositivo.Proceso.Carpeta("cache"));

        /// <summary>La carpeta externa de la app (Android/data/&lt;paquete&gt;/files) está dentro de la de datos.</summary>
        public Java.IO.File GetExternalFilesDir(string tipo) =>
            new Java.IO.File(Dispositivo.Proceso.Carpeta(Path.Combine("external", "files", tipo ?? "")));

        public string GetString(int id) => Resources.GetString(id);

        /// <summary>
        /// The mode is ignored here; Android instead throws a SecurityException for the
        /// world-readable or world-writable modes, though this enum names only Private.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Dispositivo.PreferenciasCompartidas.Abrir(name);

        public object GetSystemService(string name)
        {
            lock (_servicios)
            {
                if (!_servicios.TryGetValue(name, out var servicio))
                {
                    servicio = name switch
                    {
                        InputMethodService => new Views.InputMethods.InputMethodManager(),
                        NotificationService => new App.NotificationManager(),
                        LocationService => new Locations.LocationManager(),
                        _ => null
                    };
                    _servicios[name] = servicio;
                }
                return servicio;
            }
        }

        public virtual void StartActivity(Intent intent) => Dispositivo.Actividades.Iniciar(this, intent);
    }

    public enum FileCreationMode
    {
        Private = 0
    }
}
