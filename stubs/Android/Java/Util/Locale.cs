// Stand-in for Java.Util.Locale (Mono.Android): a language (and country); the phone's default is its language
// setting (APPPACIENTES_IDIOMA, as "es_ES"; Spanish if not set).
using System;

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        readonly string _codigo;

        public Locale(string language)
        {
            _codigo = language;
        }

        public static Locale Default => new Locale(string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("APPPACIENTES_IDIOMA"))
            ? "es_ES" : Environment.GetEnvironmentVariable("APPPACIENTES_IDIOMA"));

        public override string ToString() => _codigo;
    }
}
