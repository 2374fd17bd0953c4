/*
 * Static helpers that read values with fallbacks: an application resource by key, a string from a
 * string- or object-valued dictionary, and the text of an embedded assembly resource. Each method
 * catches and logs its own exceptions and returns a fallback instead: null for lookups, or the
 * localized error text for file loading. Callers can therefore check the result without wrapping
 * the call in try/catch.
 */
using AppPacientes.Debug;
using AppPacientes.Locale;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppPacientes.Helpers
{
    public static class ResourceHelper
    {
        /// <summary>
        /// Devuelve un recurso según la clave
        /// </summary>
        /// <param name="recurso"></param>
        /// <returns></returns>
        public static object GetResource(string recurso)
        {
            object resource = null;
            try
            {
                // Any exception from this lookup is logged below, and the method then returns
                // null.
                resource = Application.Current.Resources[recurso];
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Helpers.GetResource: Hubo una excepcion al obtener el recurso '" + recurso, ex);
            }

            return resource;
        }

        /// <summary>
        ///     Obtiene un valor del diccionario.
        /// </summary>
        /// <param name="key">Key a obtener</param>
        /// <returns>object (string).</returns>
        public static string GetValueFromKey(IDictionary<string, object> coleccion, string key)
        {
            object value = null;
            try
            {
                // TryGetValue leaves value null when the key is absent, and a null dictionary
                // throws into the catch, so both cases return null.
                coleccion.TryGetValue(key, out value);
            }
            catch (Exception ex)
            {
                Logger.LogError(
                    $"{nameof(GetValueFromKey)}. Excepcion al obtener el valor del diccionario {coleccion} con key {key}\nExcepcion: {ex}");
            }

            // The as cast also gives null when the stored object is not a string, for example a
            // boxed int.
            return value as string;
        }

        /// <summary>
        ///     Obtiene un valor del diccionario.
        /// </summary>
        /// <param name="key">Key a obtener</param>
        /// <returns>object (string).</returns>
        public static string GetValueFromKey(IDictionary<string, string> coleccion, string key)
        {
            string value = null;
            try
            {
                // Like the object overload, a missing key or a null dictionary both end in a null
                // result.
                coleccion.TryGetValue(key, out value);
            }
            catch (Exception ex)
            {
                Logger.LogError(
                    $"{nameof(GetValueFromKey)}. Excepcion al obtener el valor del diccionario {coleccion} con key {key}\nExcepcion: {ex}");
            }

            return value;
        }

        /// <summary>
        ///     Carga texto desde un fichero de forma asíncrona
        /// </summary>
        /// <param name="ruta"></param>
        /// <returns></returns>
        public static async Task<string> CargaTextoDesdeFicheroAsync(string ruta)
        {
            var text = string.Empty;

            // The read runs on a thread-pool thread; the closure writes text there, and it is
            // returned only after the await completes.
            await Task.Run(() =>
            {
                try
                {
                    // The resource is looked up in the assembly that defines Helper, so ruta must
                    // be a manifest resource name from that assembly.
                    var assembly = typeof(Helper).GetTypeInfo().Assembly;
                    // For an unknown name this returns null, and the StreamReader constructor then
                    // throws ArgumentNullException, which the catch handles.
                    var stream = assembly.GetManifestResourceStream(ruta);

                    using (var reader = new StreamReader(stream))
                    {
                        text = reader.ReadToEnd();
                    }
                }
                catch (Exception e)
                {
                    // On any failure the caller receives this localized error message in place of
                    // the file content.
                    text = AppResources.ErrorCargandoDatos;
                    Logger.LogFatal($"Error cargando texto desde fichero para la ruta: {ruta}", e);
                }
            }).ConfigureAwait(false);

            return text;
        }
    }
}
