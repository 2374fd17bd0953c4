/*
 * Writes diagnostic and error messages for the app. LogDebug sends text to the platform IDeviceLog
 * service, but only in debug mode. LogError builds a timestamped message with the caller's name,
 * passes it through LogDebug and stores it in Extras.UltimoMensajeError. LogFatal reports
 * exceptions to the server through WSReport.LogReport on a background task. Network-style failures
 * are collected in a shared static list and sent together as one report. Exceptions raised inside
 * the logging code are caught and discarded, so callers are not interrupted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AppPacientes.Helpers;
using AppPacientes.Services;
using AppPacientes.WebServices;
using Xamarin.Forms;

namespace AppPacientes.Debug
{
    public static class Logger
    {
        private static List<string> _listaErroresAcumulados { get; set; }
        /// <summary>
        /// Because the check below uses a strict greater-than, five grouped network errors stay
        /// quiet and the sixth one triggers the combined report.
        /// </summary>
        static readonly int MAX_ERRORES_RED = 5;

        //Lista de excepciones que no logearemos una a una: se acumulan y se envía un solo reporte con el detalle de todas ellas.
        static string[] LISTA_ERRORES_RED = {
            "No such host is known",
            "The operation has timed out",
            "TaskCanceledException",
            "MobileAuthenticatedStream",
            "Socket closed",
            "System.Threading.CancellationToken",
            "Connection reset by peer"
        };

        public static void LogInicio([CallerMemberName] string callerName = "")
        {
            LogDebug("Inicio de " + callerName);
        }

        public static void LogFin([CallerMemberName] string callerName = "")
        {
            LogDebug("Fin de " + callerName);
        }

        public static void LogDebug(string text, Exception ex = null, [CallerMemberName] string callerName = "")
        {
            try
            {
                // Nothing is written unless debug mode is on.
                if (AppManager.ModoDebug)
                {
                    string mensaje = "\n\nLOG.INFO: " + text + ".";
                    if (ex != null)
                    {
                        mensaje += $" Excepción:\n{ex}\n\n";
                    }

                    DependencyService.Get<IDeviceLog>()?.LogInfo(mensaje);                    
                }
            }
            catch
            {

            }
        }

        public static void LogError(string text, Exception ex = null, [CallerMemberName] string callerName = "")
        {
            try
            {
                // Keeps only ex.Message and drops the stack trace. The exception is not passed on
                // to LogDebug.
                string errorMessage = $"\n\n({DateTime.Now}) Error en {callerName}: {text}. Excepción: {ex?.Message}";

                LogDebug(errorMessage);

                // Stored whether or not debug mode is on, even though the device log only gets the
                // text in debug mode.
                Extras.UltimoMensajeError = errorMessage;
            }
            catch
            {

            }
        }

        public static void LogFatal(Exception ex, [CallerMemberName] string callerName = "")
        {
            // Uses the caller's name both in the text and as the location of the error.
            LogFatal("Excepción en método " + callerName, ex, callerName);
        }

        public static void LogFatal(string text, Exception ex = null, [CallerMemberName] string callerName = "")
        {
            try
            {
                // The whole exception, including inner exceptions and stack trace, goes into the
                // report.
                string strDetalles = ex != null ? $"{ex}" : "(NO HAY DETALLES DE LA EXCEPCIÓN)";
                string mensajeError = $"{text}\nExcepción en [{callerName}]:\n{strDetalles}\n";

                bool enviarReporte = true;

                //VALIDACIÓN PARA AGRUPAR ERRORES DE RED:
                try
                {
                    // Created on first use and shared by every LogFatal call.
                    if (_listaErroresAcumulados == null)
                        _listaErroresAcumulados = new List<string>();

                    //Revisar si es un error de red o de timeout. En este caso, no grabar el error al menos que se hayan acumulado más de N errores para dar oportunidad a una reconexión al Api.
                    if ((ex is OperationCanceledException || LISTA_ERRORES_RED.Any(men => mensajeError.Contains(men))))
                    {
                        // Each grouped error keeps its own timestamp, so the combined report shows
                        // when each one happened.
                        _listaErroresAcumulados.Add($"Excepción lanzada en {DateTime.Now}. MensajeError -->\n{mensajeError}");

                        // Example: errors 1 to 5 only set enviarReporte to false. On the sixth,
                        // Count is 6, which is greater than 5, so all six are joined into one
                        // message and the list is cleared, and counting starts again from zero.
                        if (_listaErroresAcumulados.Count > MAX_ERRORES_RED)
                        {
                            mensajeError = String.Join("\n\n", _listaErroresAcumulados);
                            _listaErroresAcumulados.Clear();
                        }
                        else
                        {
                            enviarReporte = false;
                        }
                    }

                }
                catch
                {

                }

                // Network errors that are still piling up stop here, with no console output, alert
                // or upload.
                if (!enviarReporte)
                    return;

                // In development builds the exception is also printed to the console and an alert
                // is shown before the report goes out.
                if (AppManager.IsDesarrollo)
                {
                    System.Console.WriteLine($"LogFatalException: {ex}");

                    UIManager.DisplayAlert("LogFatalException", "", "Ok");
                }

                // The upload runs on a thread-pool task that is not awaited, so LogFatal returns
                // before the report is sent, and upload failures are swallowed.
                Task.Run(async () =>
                {
                    try
                    {
                        await WSReport.LogReport(mensajeError).ConfigureAwait(false);
                    }
                    catch
                    {

                    }
                    finally
                    {
                        // Runs in finally, so the message is recorded even when the upload fails.
                        Extras.UltimoMensajeError = mensajeError;
                    }
                });
            }
            catch
            {

            }
        }
    }
}
