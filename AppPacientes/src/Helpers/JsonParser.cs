using AppPacientes.Debug;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace AppPacientes.Helpers
{
    /// <summary>
    /// Clase con utilerías que trabajan con JSON.
    /// </summary>
    public static class JsonParser
    {
        /// <summary>
        /// Devuelve la configuración que se utiliza al serializar un objeto en JSON.
        /// </summary>
        /// <returns></returns>
        public static Func<JsonSerializerSettings> GetJsonDefaultSettings()
        {
            // A new settings instance is built on every call, so no caller can change settings
            // shared by others.
            return new Func<JsonSerializerSettings>(() =>
            new JsonSerializerSettings()
            {
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
                DateParseHandling = DateParseHandling.DateTimeOffset,
            });
        }

        /// <summary>
        /// Función que serializa un objeto genérico a un string JSON.
        /// </summary>
        /// <param name="value">Dato a serializar.</param>
        /// <param name="dateTimeFormat">En caso de estar a <see langword="null"/> usará "yyyy-MM-dd HH:mm:ss.fff". Formato utilizado en los campos DateTime.</param>
        /// <param name="callerName"></param>
        /// <returns>El JSON.</returns>
        public static string Serialize(object value, string dateTimeFormat = null, [CallerMemberName] string callerName = "")
        {
            // This replaces the global JsonConvert defaults, so it also affects any other
            // JsonConvert call in the app that runs afterwards.
            JsonConvert.DefaultSettings = GetJsonDefaultSettings();

            // The default format has milliseconds and no time zone and is written with the
            // invariant culture. For example, "2024-03-05 09:30:00.000".
            dateTimeFormat = dateTimeFormat ?? "yyyy-MM-dd HH:mm:ss.fff";

            string res = null;
            try
            {
                res = JsonConvert.SerializeObject(value, Formatting.None,
                    new IsoDateTimeConverter { DateTimeFormat = dateTimeFormat, Culture = CultureInfo.InvariantCulture });
            }
            catch (Exception ex)
            {
                // A serialization error is only logged at debug level and returns null. Callers
                // must handle null.
                Logger.LogDebug("Excepcion al serializar un objeto", ex, callerName);
            }

            return res;
        }

        /// <summary>
        /// Función que deserializa un string JSON a un objeto genérico.
        /// </summary>
        /// <typeparam name="T">Tipo a hacer cast.</typeparam>
        /// <param name="jsonString">JSON a deserializar.</param>
        /// <param name="callerName"></param>
        /// <returns>El objeto tipado.</returns>
        public static T Deserialize<T>(string jsonString, [CallerMemberName] string callerName = "")
        {
            JsonConvert.DefaultSettings = GetJsonDefaultSettings();

            T res = default;
            try
            {
                // Dates in the JSON are read with the global default settings, not with the
                // Serialize format.
                res = JsonConvert.DeserializeObject<T>(jsonString);
            }
            catch (Exception ex)
            {
                Logger.LogDebug($"Excepcion al deserializar el objeto {jsonString}", ex, callerName);
            }

            return res;
        }

        /// <summary>
        /// Parsea un JSON a JObject.
        /// </summary>
        /// <param name="jsonString">El string a parsear.</param>
        /// <returns>Un <see cref="JObject"/></returns>
        public static JObject Parse(string jsonString)
        {
            JsonConvert.DefaultSettings = GetJsonDefaultSettings();

            JObject res = null;
            try
            {
                res = JsonConvert.DeserializeObject<JObject>(jsonString);
            }
            catch (Exception ex)
            {
                // Unlike Deserialize, a parse error here is logged as fatal, but null is still
                // returned.
                Logger.LogFatal($"Excepcion al parsear el objeto {jsonString}", ex, nameof(Parse));
            }

            return res;
        }
    }
}
