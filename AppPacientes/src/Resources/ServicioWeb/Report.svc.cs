using System;
using AppPacientes.Helpers;

namespace AppPacientes.Resources.ServicioWeb
{
    public static class Report
    {
        /// <summary>
        /// This is relative to ServidorPublicacion.Servidor, which already ends with a slash.
        /// </summary>
        public static string UriTemplate => "Report.svc";

        /// <summary>
        /// Values follow declaration order, from RegistrarDispositivo 0 to LogReport 4. Inserting a
        /// member shifts every value after it.
        /// </summary>
        public enum  Metodo
        {
            /// <summary>
            /// Método para registrar el dispositivo y obtener el Id
            /// </summary>
            RegistrarDispositivo,
            /// <summary>
            /// Método que guarda la información y el ID del dispositivo pasado por parámetros
            /// </summary>
            GuardarInformacionDispositivo,
            /// <summary>
            /// Método que registra en el servidor el Token para las notificaciones Push de la app.
            /// </summary>
            RegistrarPushToken,
            /// <summary>
            /// Método que registra en el servidor si una notificación se ha recibido y si se ha abierto.
            /// </summary>
            ReportNotificacionPush,
            /// <summary>
            /// Método para enviar logs de debug
            /// </summary>
            LogReport
        }
    }
}
