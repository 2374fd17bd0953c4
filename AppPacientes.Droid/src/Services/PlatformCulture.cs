using System;

namespace AppPacientes.Droid.Services
{
    /// <summary>
    /// Una cultura como la da la plataforma ("es-ES" o "es_ES"), de la que Localize toma el idioma ("es").
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            if (string.IsNullOrEmpty(platformCultureString))
                throw new ArgumentException("Se esperaba una cultura", nameof(platformCultureString));

            LanguageCode = platformCultureString.Replace("_", "-").Split('-')[0];
        }

        public string LanguageCode { get; }
    }
}
