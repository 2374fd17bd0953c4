using System;
using System.Globalization;
using AppPacientes.Services;

[assembly: Xamarin.Forms.Dependency(typeof(AppPacientes.Droid.Services.Localize))]
namespace AppPacientes.Droid.Services
{
    /// <summary>
    /// Registered with DependencyService through the assembly attribute above.
    /// </summary>
    class Localize : ILocalize
    {
        public void SetLocale(System.Globalization.CultureInfo ci)
        {
            // Both the defaults for new threads and the current thread are set, so threads created
            // later also use the chosen culture.
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
        }

        public System.Globalization.CultureInfo GetCurrentCultureInfo(string idioma = null)
        {
            // Java writes locales as "es_ES"; .NET needs "es-ES".
            string locale = Java.Util.Locale.Default.ToString().Replace("_", "-");
            // An explicit language overrides the device locale.
            if (idioma != null){

                locale = idioma;
            }

            locale = AndroidToDotnetLanguage(locale);

            try
            {
                return new CultureInfo(locale);
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    // Second attempt uses only the language part, e.g. "xx-YY" becomes "xx".
                    return new CultureInfo(ToDotnetFallbackLanguage(new PlatformCulture(locale)));
                }
                catch (CultureNotFoundException)
                {
                    // The bast we can do is fallback to default 
                    return new CultureInfo("es-ES");
                }
            }
        }

        private string AndroidToDotnetLanguage(string androidLanguage)
        {
            return GetEquivalentNetLanguage(androidLanguage);

        }

        private string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            string netLanguage = platCulture.LanguageCode; // use the first part of the country code
            return GetEquivalentNetLanguage(netLanguage);

        }

        string GetEquivalentNetLanguage(string languageCode)
        {
            //netLanguage will have value of language code in c# format
            string netLanguage = languageCode;
            //checking the old code against the c#/unicode format
            if (netLanguage.ToLower().Contains("es", StringComparison.InvariantCulture))
            {
                netLanguage = "es-ES";
            }
            else
            {
                // Codes not listed are returned unchanged.
                switch (netLanguage)
                {
                    case "gb":
                    case "en":
                    case "en-US":
                        // English variants are all mapped to British English.
                        netLanguage = "en-GB";
                        break;
                    case "ms-MY":
                    case "ms-SG":
                        netLanguage = "ms"; // "bahasa Melayu - Bahasa Malaysia" is not supported
                        break;
                    case "gsw-CH":
                        netLanguage = "de-CH"; // netLanguage = "de-CH" i.e (German) + (Switzerland)- Schwiiz, because there is no such thy as "Schwiss German"
                        break;
                    case "no":
                    case "nn": // Norwegian Nynorsk (Norwegian) is not supported
                    case "nb": // same with Norwegian Bokmål | Norsk Bokmål (Norwegian)
                        netLanguage = "nb-NO";
                        break;
                }
            }
            //this new language code will be used forward in the localization service- so that no other method needs to be changed 
            return netLanguage;
        }

    }
}
