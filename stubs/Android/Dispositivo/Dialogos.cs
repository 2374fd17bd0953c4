// Stand-in for the Android dialogs of Xamarin.Forms (alerts and action sheets): kept open on the device's
// screen until a button is tapped or back cancels them.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    public static class Dialogos
    {
        public class Dialogo
        {
            public string Titulo { get; set; }

            public string Mensaje { get; set; }

            public List<string> Botones { get; set; }

            /// <summary>El botón que equivale a cancelar (atrás).</summary>
            public string Cancelar { get; set; }

            public Action<string> Responder { get; set; }
        }

        /// <summary>Los diálogos abiertos; el último está delante.</summary>
        public static List<Dialogo> Abiertos { get; } = new List<Dialogo>();

        public static void Suscribir(object actividad)
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(actividad, Page.AlertSignalName, (pagina, a) => Abrir(new Dialogo
            {
                Titulo = a.Title,
                Mensaje = a.Message,
                Botones = new[] { a.Accept, a.Cancel }.Where(b => b != null).ToList(),
                Cancelar = a.Cancel,
                Responder = boton => a.SetResult(boton != null && boton == a.Accept)
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(actividad, Page.ActionSheetSignalName, (pagina, a) => Abrir(new Dialogo
            {
                Titulo = a.Title,
                Botones = new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Concat(new[] { a.Cancel }).Where(b => b != null).ToList(),
                Cancelar = a.Cancel,
                Responder = boton => a.SetResult(boton)
            }));
        }

        public static void Anular(object actividad)
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(actividad, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(actividad, Page.ActionSheetSignalName);
        }

        static void Abrir(Dialogo dialogo) => Abiertos.Add(dialogo);

        /// <summary>Cierra el diálogo de delante con el botón dado (null: cancelado con atrás).</summary>
        public static void Cerrar(string boton)
        {
            var dialogo = Abiertos.Last();
            Abiertos.Remove(dialogo);
            dialogo.Responder(boton ?? dialogo.Cancelar);
        }
    }
}
