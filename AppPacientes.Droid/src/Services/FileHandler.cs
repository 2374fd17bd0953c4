/*
 * Saves byte arrays to the app's external files directory and opens files in another app.
 * FileHandler.SaveFile writes the file and, when asked, hands the path to OpenFile, which creates
 * a short-lived AndroidFileHandler; that one picks a MIME type from the extension, turns the path
 * into a content URI through the package's fileprovider authority and starts a view intent.
 * Results are strings: a path, null, or an error message.
 */
using Android;
using Android.Content;
using Android.Net;
using Android.OS;
using AndroidX.Core.Content;
using Java.IO;
using System;
using System.IO;
using System.Threading.Tasks;

namespace AppPacientes.Droid.Services
{
    /// <summary>
    /// Derives from FileProvider, but its OpenFile uses only static FileProvider calls and the
    /// application context.
    /// </summary>
    public class AndroidFileHandler : FileProvider
    {

        /// <summary>
        /// Herramienta para poder abrir un fichero atraves de un intent
        /// </summary>
        /// <param name="filePath">Ruta de fichero a abrir</param>
        public async Task<string> OpenFile(string filePath)
        {
            string result = null;
            try
            {
                string mimetype = string.Empty;
                var extension = Path.GetExtension(filePath);
                switch (extension.ToLower())
                {
                    case ".doc":
                    case ".docx":
                        mimetype = "application/msword";
                        break;
                    case ".pdf":
                        mimetype = "application/pdf";
                        break;
                    case ".xls":
                    case ".xlsx":
                        mimetype = "application/vnd.ms-excel";
                        break;
                    case ".jpg":
                    case ".jpeg":
                    case ".png":
                        mimetype = "image/jpeg";
                        break;
                    default:
                        mimetype = "*/*";
                        break;
                }
                        
                Java.IO.File mediaFile = new Java.IO.File(filePath);
                mediaFile.SetReadable(true);
               
                //OJO: El segundo parámetro de FileProvider.getUriForFile() debe coincidir con el android:authorities de la tag provider del AndroidManifiest.xml
                var authority = Android.App.Application.Context.PackageName + ".fileprovider";
                Android.Net.Uri path = FileProvider.GetUriForFile(Android.App.Application.Context, authority, mediaFile);

                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(path, mimetype);
                // GrantReadUriPermission lets the receiving app read the content URI, and NewTask
                // is needed because the activity is started from the application context, not from
                // an activity.
                intent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewDocument | ActivityFlags.NewTask | ActivityFlags.NoHistory);
                try
                {
                    Android.App.Application.Context.StartActivity(intent);
                }
                catch (Exception ex)
                {
                    // Reached when no installed app can handle the intent; the message names the
                    // extension.
                    result = string.Format("No hay ninguna app para abrir la extension: {0} --> Excepcion: {1}", extension.ToLower(), ex);
                }
            }
            catch (Exception ex)
            {
                result = "Hubo un problema al leer el documento " + Path.GetFileName(filePath) + " --> Excepcion: " + ex;
            }
            // Null means the viewer was started; otherwise the text says what failed.
            return result;
        }

    }

    public class FileHandler : AppPacientes.Services.IFileHandler
    {
        public async Task<string> OpenFile(string filepath)
        {
            // The handler is a Java object, so it is disposed once its OpenFile has finished.
            using (AndroidFileHandler afh = new AndroidFileHandler())
            {
                return await afh.OpenFile(filepath).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns the saved path, or null if no external storage is mounted or the file could not
        /// be written. With open=true it returns OpenFile's result instead: null on success, or an
        /// error message.
        /// </summary>
        public async Task<string> SaveFile(string filename, byte[] bytes, bool open = false)
        {
            string filepath = null;
            try
            {
                if (Android.OS.Environment.ExternalStorageState != Android.OS.Environment.MediaMounted)
                {
                    return null;
                }
                // A null type gives the root of the app-specific directory on external storage.
                var filesDirectory = Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath;
                filepath = Path.Combine(filesDirectory, filename);
                if (System.IO.File.Exists(filepath))
                    System.IO.File.Delete(filepath);
                System.IO.File.WriteAllBytes(filepath, bytes);
                if (open)
                {
                    return await OpenFile(filepath).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Excepcion al guarda el fichero: " + ex);
                // Nothing is saved: no path, or with open=true the error message.
                filepath = open ? "Excepcion al guarda el fichero: " + ex : null;
            }

            return filepath;
        }



    }
}
