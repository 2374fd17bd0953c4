/*
 * Writes a byte array to the app cache folder and opens it with the platform file handler. On
 * Android, storage permission is checked and requested first, and an alert is shown if it is
 * denied. The result is `true` only when the handler reports no error.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using AppPacientes.Debug;

using AppPacientes.Services;

using AppPacientes.Locale;
using Xamarin.Forms;
using Xamarin.Essentials;
using AppPacientes.Models.Enums;

namespace AppPacientes.Helpers
{
    public static class GestorFicheros
    {
        /// <summary>
        /// Target folder for every written file; its contents may be removed by the system.
        /// </summary>
        public static string RUTA_FICHEROS = FileSystem.CacheDirectory;

        public static string EXTENSION_PDF = ".pdf";


        public static async Task<bool> AbrirFicheroFromBytes(byte[] ficheroBytes, string nombre)
        {
            // Only Android asks for storage permission; other platforms go straight to writing.
            if (Device.RuntimePlatform == Device.Android)
            {
                var permisos = await PermissionManager.CheckPermission(Permiso.Storage).ConfigureAwait(true);

                if (!permisos)
                {
                    permisos = await PermissionManager.RequestPermission(Permiso.Storage).ConfigureAwait(true);
                }

                if (!permisos)
                {
                    await UIManager.DisplayAlert(AppResources.AppNoTienePermisos, "", "Ok", "").ConfigureAwait(true);

                    return false;
                }
            }

            var fileHandler = DependencyService.Get<IFileHandler>();

            // `nombre` must include its extension; a file with the same name is overwritten.
            var ruta = Path.Combine(RUTA_FICHEROS, nombre);

            File.WriteAllBytes(ruta, ficheroBytes);

            // The handler returns an error message, so an empty or whitespace string means the
            // file opened.
            var mensajeError = await fileHandler.OpenFile(ruta).ConfigureAwait(true);

            bool result = string.IsNullOrWhiteSpace(mensajeError);

            if (!result)
            {
                Logger.LogDebug("Hubo un error al abrir el fichero con ruta: " + ruta + ".", new Exception(mensajeError), nameof(AbrirFicheroFromBytes));
            }

            return result;
        }
    }
}
