// Stand-in for what Android does for the app's process, as the phone outside it asks (Lanzador's Telefono calls
// these by name: only strings, delegates and dictionaries cross, as each process has its own load context):
// start the process like Android (the package of Properties/AndroidManifest.xml, the [Application] class and
// its OnCreate), launch the [Activity(MainLauncher = true)], send it an app link, hand Firebase messages to the
// app's service, read the screen, touch it, press back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Dispositivo
{
    public static class Sistema
    {
        /// <summary>Arranca el proceso de la app: su hilo principal y su Application.</summary>
        public static void Arrancar(string carpetaApp, string carpetaDatos, Func<Assembly[]> ensamblados, Action<string> avisar,
            Action<string, string, IDictionary<string, string>> notificar, Action alTerminar)
        {
            Recursos.CarpetaApp = carpetaApp;
            Proceso.CarpetaDatos = carpetaDatos;
            Proceso.Ensamblados = ensamblados;
            Proceso.Avisar = avisar;
            Proceso.Notificar = notificar;
            Proceso.AlTerminar = alTerminar;
            Proceso.Paquete = (string)XDocument.Load(Path.Combine(carpetaApp, "Properties", "AndroidManifest.xml")).Root.Attribute("package");
            var tipos = ensamblados().Where(a => a.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>() != null).SelectMany(a => a.GetTypes()).ToList();
            Actividades.Lanzadora = tipos.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var tipoApp = tipos.SingleOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null) ?? typeof(Application);
            Proceso.Hilo.TrasCadaTrabajo = Dispositivo.Pantalla.Revisar;
            Proceso.Hilo.Arrancar();
            Proceso.Hilo.Ejecutar(() =>
            {
                var app = (Application)(tipoApp.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }) != null
                    ? Activator.CreateInstance(tipoApp, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer)
                    : Activator.CreateInstance(tipoApp));
                Application.Context = app;
                app.OnCreate();
                return app;
            });
        }

        /// <summary>Toca el icono de la app (o una notificación suya, con los extras de su intent).</summary>
        public static void AbrirApp(IDictionary<string, string> extras)
        {
            var intent = Application.Context.PackageManager.GetLaunchIntentForPackage(Proceso.Paquete);
            intent.AddFlags(ActivityFlags.NewTask);
            foreach (var extra in extras ?? new Dictionary<string, string>())
                intent.PutExtra(extra.Key, extra.Value);
            Application.Context.StartActivity(intent);
        }

        /// <summary>Abre un enlace en la app: un intent VIEW explícito a su actividad lanzadora.</summary>
        public static void AbrirEnlace(string url)
        {
            var intent = new Intent(Application.Context, Actividades.Lanzadora) { Action = Intent.ActionView };
            intent.SetDataAndType(Android.Net.Uri.Parse(url), null);
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }

        /// <summary>Firebase entrega un mensaje de datos a la app.</summary>
        public static void EntregarMensaje(IDictionary<string, string> datos) => Mensajeria.Entregar(datos).Wait(TimeSpan.FromSeconds(60));

        /// <summary>El token de Firebase de esta instalación.</summary>
        public static string TokenMensajeria() => Mensajeria.Token();

        public static string Pantalla() => Proceso.Hilo.Ejecutar(() => Dispositivo.Pantalla.Texto());

        /// <summary>Tipo y título de la página de delante ("" si la app no está en pantalla).</summary>
        public static string Pagina() => Proceso.Hilo.Ejecutar(() =>
        {
            var pagina = Dispositivo.Pantalla.Arriba();
            return pagina == null ? "" : pagina.GetType().Name + "|" + pagina.Title;
        });

        /// <summary>Toca (con valor: escribe o elige en) lo que nombra el objetivo. Devuelve null o el error.</summary>
        public static string Tocar(string objetivo, string valor) => Proceso.Hilo.Ejecutar(() => Dispositivo.Pantalla.Tocar(objetivo, valor));

        public static string Intro() => Proceso.Hilo.Ejecutar(() => Dispositivo.Pantalla.Intro());

        public static string Atras() => Proceso.Hilo.Ejecutar(() => Dispositivo.Pantalla.Atras());

        /// <summary>Si el hilo principal tiene trabajo o lo ha tenido en los últimos milisegundos dados.</summary>
        public static bool Ocupado(int milisegundos) =>
            Proceso.Hilo.Pendientes > 0 || (DateTime.UtcNow - Proceso.Hilo.UltimaActividad).TotalMilliseconds < milisegundos;

        /// <summary>Si el teléfono concede los permisos que pide la app.</summary>
        public static bool ConcederPermisos
        {
            get => Proceso.ConcederPermisos;
            set => Proceso.ConcederPermisos = value;
        }

        /// <summary>El teléfono mata el proceso.</summary>
        public static void Matar() => Proceso.Hilo.Detener();
    }
}
