// Stand-in for Android's activity manager: starts the app's activities through their lifecycle (one task,
// single-top: an activity already running gets the new intent), finishes them, and shows on the screen the
// intents that go to other apps (browser, dialer, e-mail, file viewer, settings).
using System;
using Android.App;
using Android.Content;

namespace Dispositivo
{
    public static class Actividades
    {
        /// <summary>La actividad en primer plano, si la hay.</summary>
        public static Activity Actual { get; private set; }

        /// <summary>La actividad lanzadora del manifiesto.</summary>
        public static Type Lanzadora { get; set; }

        public static void Iniciar(Context origen, Intent intent)
        {
            var tipo = intent.Component
                ?? (intent.Action == Intent.ActionMain && intent.Package == Proceso.Paquete ? Lanzadora : null);
            if (tipo == null)
            {
                Proceso.Avisar(Describir(intent));
                return;
            }
            Proceso.Hilo.Encolar(() => Lanzar(tipo, intent));
        }

        static void Lanzar(Type tipo, Intent intent)
        {
            if (Actual != null && Actual.GetType() == tipo)
            {
                Actual.Intent = intent;
                Actual.NuevoIntent(intent);
                return;
            }
            Actual?.Pausar();
            Actual?.Parar();
            var actividad = (Activity)Activator.CreateInstance(tipo);
            actividad.Intent = intent;
            Actual = actividad;
            actividad.Crear(null);
            actividad.Iniciar();
            actividad.Reanudar();
        }

        public static void Terminar(Activity actividad)
        {
            actividad.Pausar();
            actividad.Parar();
            actividad.Destruir();
            if (Actual == actividad)
            {
                Actual = null;
                Proceso.Avisar("La app ya no está en pantalla (pantalla de inicio del teléfono)");
            }
        }

        static string Describir(Intent intent)
        {
            var datos = intent.Data?.ToString();
            switch (intent.Action)
            {
                case Intent.ActionView when datos != null && datos.StartsWith("content:"):
                    return $"Visor de ficheros abre {AndroidX.Core.Content.FileProvider.Fichero(datos)} ({intent.Type})";
                case Intent.ActionView:
                    return "Navegador abre " + datos;
                case Intent.ActionDial:
                    return "Marcador de teléfono: " + datos;
                case Intent.ActionSendto:
                    return "Correo nuevo: " + datos + " " + intent.GetStringExtra(Intent.ExtraSubject);
                case Intent.ActionApplicationDetailsSettings:
                    return "Ajustes del teléfono para la app " + datos;
                default:
                    return $"{intent.Action} {datos}";
            }
        }
    }
}
