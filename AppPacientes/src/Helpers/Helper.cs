using AppPacientes.Debug;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using AppPacientes.Services;
using DataContracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppPacientes.Helpers
{
    public static class Helper
    {
        private static CultureInfo _currentCulture;

        /// <summary>
        /// Devuelve el nombre del método actual. Para ello se debe utilizar el atributo [CallerMemberName].
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetCurrentMethod([CallerMemberName] string name = "")
        {
            return name;
        }

        /// <summary>
        /// Obtiene la propiedad usada como id que identifica el centro en la BD a partir de los datos locales.
        /// </summary>
        /// <param name="centro"></param>
        /// <returns></returns>
        public static int? GetCentroBdFromCentro(CentroDto centro)
        {
            if (centro == null)
                return null;

            return (!centro.CentroPadreId.HasValue || centro.CentroPadreId == 99) ? centro.CentroId : centro.CentroPadreId.Value;
        }

        /// <summary>
        /// Transforma los centros del modelo Legacy a un modelo DTO.
        /// </summary>
        /// <param name="centroLegacy"></param>
        /// <returns></returns>
        public static List<CentroDto> GetListaCentrosDto(List<Models.legacy.CentroModel> centroLegacy)
        {
            List<CentroDto> centros = new List<CentroDto>();
            foreach (var c in centroLegacy)
            {
                int? conexion = TryParseNullable(c.CentroConexionId);

                centros.Add(new CentroDto()
                {
                    CentroId = c.CentroId,
                    CentroConexionId = conexion,
                    CentroPadreId = c.CentroPadreId,
                    Direccion = c.Direccion,
                    NomCentro = c.NomCentro,
                    Telefono = c.Telefono,
                });
            }

            return centros;
        }

        /// <summary>
        /// Convierte un objeto de tipo Dictionary a string.
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        public static string DictionaryToString(System.Collections.Generic.IDictionary<string, string> dict)
        {
            string res = null;
            try
            {
                // Pairs are joined with Environment.NewLine and ":::" so that StringToDictionary
                // can split them back. Both methods must use the same separators.
                res = string.Join(Environment.NewLine, dict.Select(d => d.Key + ":::" + d.Value));
            }
            catch (Exception ex)
            {
                Logger.LogError($"{nameof(DictionaryToString)}. Excepcion al convertir el objeto Dictionary<string,string> a string." +
                    $"Excepcion: {ex}",
                    callerName: nameof(DictionaryToString));
            }

            return res;
        }

        /// <summary>
        /// Convierte un objeto de tipo String en el formato generado por el método DictionaryToString a un objeto de tipo Dictionary.
        /// </summary>
        /// <param name="cadena"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IDictionary<string, string> StringToDictionary(string cadena)
        {
            if (string.IsNullOrWhiteSpace(cadena))
                return null;

            System.Collections.Generic.IDictionary<string, string> dict = null;
            try
            {
                // Each line is split on ":::" after being trimmed. Only the first two pieces are
                // used, so a value that itself contains ":::" is cut short.
                dict = Array.ConvertAll(cadena.Split(new string[] { Environment.NewLine }, StringSplitOptions.None),
                    p => p.Trim().Split(new string[] { ":::" }, StringSplitOptions.None)).ToDictionary(p => p[0], p => p[1]);
            }
            catch (Exception ex)
            {
                Logger.LogError($"{nameof(StringToDictionary)}. Excepcion al convertir el objeto string a Dictionary<string,string>." +
                    $"Excepcion: {ex}",
                    callerName: nameof(StringToDictionary));
            }

            return dict;
        }

        /// <summary>
        /// Convierte a mayúsculas la primera letra de un string.
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static string StringFirstsLettersToUpper(string original)
        {
            // Words are split on single spaces only, so runs of spaces give empty parts, which are
            // skipped and rejoined as they were.
            string[] parts = original?.Split(' ');
            if (parts == null)
                return original;

            for (int i = 0; i < parts.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(parts[i]))
                    continue;

                // The whole word is lower-cased first and then its first letter is upper-cased, so
                // "mARÍA" becomes "María". Invariant casing makes the result independent of the
                // device culture.
                char[] letters = parts[i].ToLowerInvariant().ToCharArray();
                letters[0] = char.ToUpperInvariant(letters[0]);
                parts[i] = new string(letters);
            }

            return string.Join(" ", parts);
        }

        /// <summary>
        /// Parsea un objeto de tipo <see cref="DateTime"/> a <see cref="string"/>.
        /// </summary>
        /// <param name="date">Fecha a parsear</param>
        /// <param name="formato">Indica el formato deseado en el que se devuelve el objeto <see cref="string"/>. En caso de estar a <see langword="null"/>, se seguirá el formato por defecto de <see cref="DateTime.ToString()"/>.</param>
        /// <param name="culture">Indica la cultura que se requiere. En caso de estar a <see langword="null"/>, se cogerá la cultura definida por <see cref="CultureInfo.InvariantCulture"/>.</param>
        /// <returns>La cadena que representa la fecha obtenida de la hora y fecha indicadas en date o <see langword="null"/> en caso de error.</returns>
        public static string DateToString(DateTime? date, string formato = null, CultureInfo culture = null)
        {
            string cadena = null;
            try
            {
                // A null date returns null without logging.
                if (date.HasValue)
                {
                    // Si no se pasa una cultura, se coge la cultura por defecto
                    if (culture == null)
                        culture = CultureInfo.InvariantCulture;

                    // Si se ha indicado un formato, se cogerá. Si no, null es lo mismo que invocar .ToString() por defecto
                    if (formato != null)
                        cadena = date.Value.ToString(formato, culture);
                    else
                        cadena = date.Value.ToString(culture);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError($"{nameof(DateToString)}. Excepcion al convertir el objeto DateTime a string.\n" +
                    $"date:{date},\n" +
                    $"formato:{formato},\n" +
                    $"culture:{culture}\n" +
                    $"Excepcion: {ex}",
                    callerName: nameof(DateToString));
            }

            return cadena;
        }


        /// <summary>
        /// Indica el nombre del día (en el idioma indicado) de la fecha indicada.
        /// </summary>
        /// <param name="date">Fecha.</param>
        /// <returns>El nombre del día.</returns>
        public static string DateToDayOfTheWeek(DateTime? date)
        {
            string day = string.Empty;

            try
            {
                // Se coge y se establece el idioma seleccionado por el usuario para mostrar las horas
                CultureInfo culture = GetCurrentCulture() ?? CultureInfo.InvariantCulture;

                day = date.Value.ToString("dddd", culture);
            }
            catch (Exception ex)
            {
                Logger.LogFatal($"Excepcion en DateToDayOfTheWeek con date: {date}",
                    ex,
                    nameof(DateToDayOfTheWeek));
            }

            return day;
        }

        /// <summary>
        /// Convierte el día de la semana en su representación.
        /// </summary>
        /// <param name="diaInt">Dia de la semana como entero. 1=lunes,...,7=domingo.</param>
        /// <returns>El nombre del día o 'lunes' en caso de no poder convertir el día.</returns>
        public static string GetDiaSemanaFromInt(int diaInt)
        {
            switch (diaInt)
            {
                case 1: return AppResources.Dia_Lunes;
                case 2: return AppResources.Dia_Martes;
                case 3: return AppResources.Dia_Miercoles;
                case 4: return AppResources.Dia_Jueves;
                case 5: return AppResources.Dia_Viernes;
                case 6: return AppResources.Dia_Sabado;
                case 7: return AppResources.Dia_Domingo;
                // Any value outside 1 to 7, including 0, gives Monday.
                default: return AppResources.Dia_Lunes;
            }
        }

        /// <summary>
        /// Lista de idiomas que soporta la aplicación.
        /// </summary>
        public static List<IdiomaModel> Idiomas = new List<IdiomaModel>()
        {
            new IdiomaModel(0, CodigosIdioma.System, AppResources.Configuracion_IdiomaDispositivo),
            new IdiomaModel(1, CodigosIdioma.es, "Español"),
            new IdiomaModel(3, CodigosIdioma.gb, "English"),
            new IdiomaModel(5, CodigosIdioma.de, "Deutsch"),
            new IdiomaModel(7, CodigosIdioma.no, "Norsk bokmål (Norge)"),
            new IdiomaModel(14, CodigosIdioma.nl, "Nederlands"),
        };

        /// <summary>
        /// Obtiene el Id del idioma por defecto, es decir, el castellano.
        /// </summary>
        public static int IdiomaIdDefecto => Idiomas?.FirstOrDefault(i => i.Codigo == CodigosIdioma.es)?.IdiomaId ?? 1;

        /// <summary>
        /// Obtiene la instancia del modelo que corresponde con el código indicado.
        /// </summary>
        /// <param name="iso"></param>
        /// <returns></returns>
        private static IdiomaModel GetIdiomaFromISOCode(string iso)
        {
            // Spanish is the fallback for any ISO code without a case below. The three Norwegian
            // codes all map to the single no entry, and "en" maps to gb.
            IdiomaModel res = Idiomas.FirstOrDefault(i => i.Codigo == CodigosIdioma.es);

            switch (iso)
            {
                case "es":
                    res = Idiomas.FirstOrDefault(i => i.Codigo == CodigosIdioma.es);
                    break;

                case "en":
                case "gb":
                    res = Idiomas.FirstOrDefault(i => i.Codigo == CodigosIdioma.gb);
                    break;

                case "de":
                    res = Idiomas.FirstOrDefault(i => i.Codigo == CodigosIdioma.de);
                    break;

                case "no":
                case "nn":
                case "nb":
                    res = Idiomas.FirstOrDefault(i => i.Codigo == CodigosIdioma.no);
                    break;

                case "nl":
                    res = Idiomas.FirstOrDefault(i => i.Codigo == CodigosIdioma.nl);
                    break;
            }

            return res;
        }

        /// <summary>
        /// Obtiene el código de idioma que se usará en el resto de la aplicación.
        /// </summary>
        /// <returns></returns>
        public static string GetCodigoIdioma()
        {
            // Define el idioma por defecto
            string codigoIdioma = "es-ES";

            try
            {
                // An explicit language choice wins over the device culture. The System value means
                // "follow the device", so it falls through to the cached culture.
                if (PreferencesManager.Preferences?.IdiomaSelector?.Codigo != null &&
                    PreferencesManager.Preferences?.IdiomaSelector?.Codigo != CodigosIdioma.System)
                {
                    codigoIdioma = PreferencesManager.Preferences.IdiomaSelector.Codigo.ToString();
                }
                else if (_currentCulture != null)
                {
                    var idiomaEncontrado = GetIdiomaFromISOCode(_currentCulture.TwoLetterISOLanguageName);
                    if (idiomaEncontrado != null)
                        codigoIdioma = idiomaEncontrado.Codigo.ToString();
                }
            }
            catch { }

            return codigoIdioma;
        }

        /// <summary>
        /// Obtiene del modelo de la lista estática Idiomas, el registro que corresponde con el idioma actual.
        /// </summary>
        /// <returns></returns>
        public static IdiomaModel GetIdiomaActual()
        {
            // Devuleve el idioma por defecto
            IdiomaModel idioma = Idiomas.Find(i => i.Codigo == CodigosIdioma.es);

            var idiomaIso = GetCodigoIdioma();
            // The enum name is compared with the result of GetCodigoIdioma. The "es-ES" fallback
            // matches no entry, so the Spanish entry from the line above is kept.
            idioma = Idiomas.Find(i => i.Codigo.ToString() == idiomaIso) ?? idioma;

            return idioma;
        }


        /// <summary>
        /// Establece la cultura que se tiene que utilizar para traducir mediante el .resx.
        /// </summary>
        /// <returns></returns>
        public static void SetDeviceCulture()
        {
            try
            {
                UpdateDeviceCulture(GetCurrentCulture());
            }
            catch (Exception ex)
            {
                Logger.LogError("Error en SetCulture: " + ex,
                    callerName: nameof(SetDeviceCulture));
            }
        }

        /// <summary>
        /// Obtiene la cultura del idioma que la aplicación ha utilizado para traducir.
        /// </summary>
        /// <param name="update">Indica si se tiene que forzar la obtención de la cultura en lugar de coger la almacenada en la variable estática.</param>
        /// <returns></returns>
        public static CultureInfo GetCurrentCulture(bool update = false)
        {
            IdiomaModel idioma = PreferencesManager.Preferences?.IdiomaSelector;

            // En caso de que aún no existan las preferencias, se cargarán.
            if (_currentCulture == null || update)
            {
                // Obtiene la cultura del dispositivo
                string languageISO = null;

                if (idioma != null && idioma.Codigo != default)
                    languageISO = idioma.Codigo.ToString();

                // The platform ILocalize service resolves the culture. A null languageISO is
                // passed when no language has been chosen, which leaves the choice to that
                // service.
                _currentCulture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo(languageISO);
                // The resx culture and the platform locale are set together, so translated text
                // and platform formatting always follow the same culture.
                UpdateDeviceCulture(_currentCulture);
            }

            // The "device language" entry is renamed on every call so its label follows the
            // resource culture that was just applied.
            Idiomas[0].Nombre = AppResources.Configuracion_IdiomaDispositivo;
            // With no language chosen, or one equal to the enum default, the first entry (the
            // device language) is stored as the user's preference.
            if (idioma == null || idioma != null && idioma.Codigo == default)
            {
                if (PreferencesManager.Preferences != null)
                    PreferencesManager.Preferences.IdiomaSelector = Idiomas.FirstOrDefault();
            }

            return _currentCulture;
        }

        /// <summary>
        /// Actualiza la cultura utilizada por parte de la aplicación.
        /// </summary>
        /// <param name="ci"></param>
        private static void UpdateDeviceCulture(CultureInfo ci)
        {
            AppResources.Culture = ci;
            DependencyService.Get<ILocalize>().SetLocale(ci);
        }

        /// <summary>
        /// Si un teléfono está en formato internacional (con el prefijo 34), le quitamos el prefijo.
        /// </summary>
        /// <param name="telefono"></param>
        /// <returns></returns>
        public static string LimpiaTelefono(string telefono)
        {
            // Null, empty and whitespace input are returned unchanged.
            if (string.IsNullOrWhiteSpace(telefono))
                return telefono;

            // Si pareciera un formato internacional (+34..), lo limpiamos
            if (telefono.StartsWith("34") && telefono.Length > 9)
                telefono = telefono.Remove(0, 2);

            return telefono;
        }

        /// <summary>
        /// Intenta parsear un int
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static int? TryParseNullable(string val)
        {
            try
            {
                // TryParse does not throw on null or bad text. Both return null, and parsing uses
                // the current culture.
                return int.TryParse(val, out var result) ? result : (int?)null;
            }
            catch
            {
            }
            return default;
        }

        /// <summary>
        /// Tries to convert from a string value to a <see cref="short"/> value.
        /// </summary>
        /// <param name="texto">The text.</param>
        /// <returns>The value or <see langword="null"/> otherwise.</returns>
        public static short? StringToInt16(string texto)
        {
            if (texto == null)
                return null;

            try
            {
                short valor = -1;

                // Se hace el cast y se comprueba que no sea nulo antes de devolverlo.
                if (short.TryParse(texto, out valor))
                    return valor;

                return null;
            }
            catch (Exception ex)
            {
                Logger.LogError("Hubo un problema al parsear el string a int16: " + ex, callerName: nameof(StringToInt16));
                return null;
            }
        }

        /// <summary>
        /// Tries to convert from a string value to an <see cref="int"/> value.
        /// </summary>
        /// <param name="texto">The text.</param>
        /// <returns>The value or <see langword="null"/> otherwise.</returns>
        public static int? StringToInt32(string texto)
        {
            if (texto == null)
                return null;

            try
            {
                var valor = -1;

                // Se hace el cast y se comprueba que no sea nulo antes de devolverlo.
                if (int.TryParse(texto, out valor))
                    return valor;

                return null;
            }
            catch (Exception ex)
            {
                Logger.LogError("Hubo un problema al parsear el string a int32: " + ex, callerName: nameof(StringToInt32));
                return null;
            }
        }

        /// <summary>
        /// Tries to convert from a string value to a <see cref="bool"/> value.
        /// </summary>
        /// <param name="texto">The text.</param>
        /// <returns>The value or <see langword="null"/> otherwise.</returns>
        public static bool? StringToBool(string texto)
        {
            if (texto == null)
                return null;

            try
            {
                // Only "true" or "false" are accepted, ignoring case and surrounding spaces.
                // Values such as "1" or "yes" return null.
                if (bool.TryParse(texto, out bool valor))
                    return valor;

                return null;
            }
            catch (Exception ex)
            {
                Logger.LogError("Hubo un problema al parsear el string a booleano: " + ex, callerName: nameof(StringToBool));
                return null;
            }
        }



        /// <summary>
        /// Parsea un objeto de tipo <see cref="string"/> a <see cref="DateTime"/>.
        /// </summary>
        /// <param name="texto">fecha.</param>
        /// <param name="formato">Indica el formato en el que esta escrita la fecha <see cref="string"/>. En caso de estar a <see langword="null"/>, se seguirá el formato por defecto de dd/MM/yyyy HH:mm.</param>
        /// <returns>Un <see cref="DateTime"/> o null en caso de error.</returns>
        public static DateTime? StringToDateTime(string texto, string formato = null)
        {
            // The text must match the format exactly. With the default, "05/03/2024 09:30" parses
            // and "5/3/2024 9:30" does not. A null provider means the current culture's
            // separators.
            formato = formato ?? "dd/MM/yyyy HH:mm";

            if (string.IsNullOrWhiteSpace(texto))
                return null;

            try
            {
                // DateTimeOffset.DateTime drops the offset and keeps the clock time as written.
                return DateTimeOffset.ParseExact(texto, formato, null).DateTime;
            }
            catch (Exception ex)
            {
                Logger.LogDebug("Hubo un problema al parsear el string a DateTime: " + ex, callerName: nameof(StringToDateTime));
                return null;
            }
        }

        /// <summary>
        /// Parsea un objeto de tipo <see cref="string"/> a <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="horaString">fecha.</param>
        /// <param name="formato">Indica el formato en el que esta escrita la fecha <see cref="string"/>. En caso de estar a <see langword="null"/>, se usará dd/MM/yyyy HH:mm en minúsculas.</param>
        /// <returns>Un <see cref="TimeSpan"/> o null en caso de error.</returns>
        public static TimeSpan? StringToTimeSpan(string horaString, string formato = null)
        {
            if (horaString == null)
                return null;

            try
            {
                // Without a format, the lower-cased default "dd/mm/yyyy hh:mm" is used. Callers
                // should pass a TimeSpan format such as "hh\\:mm".
                formato = formato ?? "dd/MM/yyyy HH:mm".ToLower(CultureInfo.CurrentCulture);
                return TimeSpan.ParseExact(horaString, formato, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger.LogError("Hubo un problema al parsear el string a TimeSpan: " + ex, callerName: nameof(StringToTimeSpan));
                return null;
            }
        }

        /// <summary>
        /// Obtiene un objeto de tipo <see cref="DateTime"/> a partir de una fecha <see cref="DateTime"/> y una hora <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="fecha">La fecha.</param>
        /// <param name="hora">La hora.</param>
        /// <returns>Objeto <see cref="DateTime"/> con día, mes, año, hora, minutos y segundos indicados.</returns>
        public static DateTime? CreateNewDateAndTime(DateTime fecha, TimeSpan hora)
        {
            try
            {
                // Only the date part of fecha and the hours, minutes and seconds of hora are used,
                // so days and milliseconds in hora are dropped. For example, a TimeSpan of 1.02:00
                // gives 02:00 on that day.
                return new DateTime(fecha.Year, fecha.Month, fecha.Day, hora.Hours, hora.Minutes, hora.Seconds);
            }
            catch (Exception ex)
            {
                Logger.LogError("CreateNewDateAndTime. Hubo un problema al unir la fecha y la hora indicadas: " + ex, callerName: nameof(CreateNewDateAndTime));
                return default;
            }
        }

        /// <summary>
        /// Compara que dos listas de fechas contengan fechas idénticas y en el mismo orden.
        /// Se compara en el orden indicado (indice 0 con 0...).
        /// </summary>
        /// <param name="lista1"></param>
        /// <param name="lista2"></param>
        /// <returns>Indica si las fechas son iguales en contenido y posición.</returns>
        public static bool CompararListaFechas(List<DateTime> lista1, List<DateTime> lista2)
        {
            // Two null lists count as equal. One null list, or lists of different lengths, count
            // as different before any item is compared.
            var result = (lista1 == null && lista2 == null) || (lista1 != null && lista2 != null && lista1.Count == lista2.Count);
            for (int i = 0; result && lista1 != null && i < lista1.Count; i++)
            {
                // The comparison stops at the first difference. Kind is ignored by CompareTo, so
                // only ticks are compared.
                result = lista1[i].CompareTo(lista2[i]) == 0;
            }

            return result;
        }


        /// <summary>
        /// Hora mínima que soporta la aplicación.
        /// </summary>
        public static TimeSpan HoraMinima { get; set; } = new TimeSpan(0, 0, 0);

        /// <summary>
        /// Hora máxima que soporta la aplicación.
        /// </summary>
        public static TimeSpan HoraMaxima { get; set; } = new TimeSpan(23, 0, 0);


        #region Criptografía

        /// <summary>
        /// Cifra el texto indicado.
        /// </summary>
        /// <param name="text">Texto en plano.</param>
        /// <returns>La cadena cifrada.</returns>
        public static string Encrypt(string text)
        {
            return CryptoTools.Encrypt(text, "ENCRYPTION_KEY_PLACEHOLDER");
        }

        /// <summary>
        /// Descifra el texto indicado.
        /// </summary>
        /// <param name="text">Texto cifrado.</param>
        /// <returns>La cadena en texto plano.</returns>
        public static string Decrypt(string text)
        {
            return CryptoTools.Decrypt(text, "ENCRYPTION_KEY_PLACEHOLDER");
        }

        /// <summary>
        /// Convierte un texto a base64.
        /// </summary>
        /// <param name="text">El texto.</param>
        /// <returns>Texto serializado en base64.</returns>
        public static string StringToBase64(string text)
        {
            return CryptoTools.StringToBase64(text);
        }

        /// <summary>
        /// Convierte un texto desde base64 a texto plano.
        /// </summary>
        /// <param name="text">Texto serializado en base64.</param>
        /// <returns>El texto original.</returns>
        public static string Base64ToString(string text)
        {
            return CryptoTools.Base64ToString(text);
        }

        /// <summary>
        /// Codifica en URL el texto indicado.
        /// </summary>
        /// <param name="text">La cadena a codificar.</param>
        /// <returns>El texto compatible con una URL.</returns>
        public static string UrlEncode(string text)
        {
            // WebUtility encodes spaces as "+", and UrlDecode turns "+" back into a space.
            return WebUtility.UrlEncode(text);
        }

        /// <summary>
        /// Decodifica en URL el texto indicado.
        /// </summary>
        /// <param name="text">La cadena a decodificar.</param>
        /// <returns>El texto decodificado de la URL.</returns>
        public static string UrlDecode(string text)
        {
            return WebUtility.UrlDecode(text);
        }

        #endregion


        #region Compresión

        /// <summary>
        /// Comprime un Array de bytes.
        /// </summary>
        /// <param name="data">Datos a comprimir.</param>
        /// <returns>Array de bytes comprimido.</returns>
        public static byte[] ByteArrayCompress(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var dstream = new GZipStream(output, CompressionMode.Compress))
                {
                    dstream.Write(data, 0, data.Length);
                }

                // MemoryStream.ToArray still works after the GZip stream has closed the underlying
                // stream, so the result is taken here.
                return output.ToArray();
            }
        }

        /// <summary>
        /// Descomprime un Array de bytes.
        /// </summary>
        /// <param name="data">Datos a descomprimir.</param>
        /// <returns>Array de bytes descomprimido.</returns>
        public static byte[] ByteArrayDecompress(byte[] data)
        {
            var buffer = new byte[256];
            var byteArrays = new List<byte[]>();
            int count = 0, total = 0;
            using (var inflate = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                // Read can return fewer than 256 bytes before the end of the stream, so every
                // chunk is stored at its real length and the loop stops only when Read returns 0.
                while ((count = inflate.Read(buffer, 0, 256)) > 0)
                {
                    // A full chunk hands over the buffer itself and a new buffer is allocated, so
                    // later reads never overwrite a stored chunk.
                    if (count == 256)
                    {
                        byteArrays.Add(buffer);
                        buffer = new byte[256];
                    }
                    else
                    {
                        // A partial chunk is copied into an array of exactly count bytes so the
                        // final join does not pick up stale bytes from earlier reads.
                        var trimedBuffer = new byte[count];
                        Array.Copy(buffer, 0, trimedBuffer, 0, count);
                        byteArrays.Add(trimedBuffer);
                    }

                    total += count;
                }
            }

            // The total is known only after the stream ends. For example, 256 + 256 + 40 bytes
            // gives a 552-byte result.
            var completeArray = new byte[total];
            count = 0;
            foreach (var array in byteArrays)
            {
                Array.Copy(array, 0, completeArray, count, array.Length);
                count += array.Length;
            }

            return completeArray;
        }

        #endregion

    }
}
