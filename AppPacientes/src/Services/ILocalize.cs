/*
 * Contract to read the current culture, optionally for a language, or to set it.
 */
using System.Globalization;

namespace AppPacientes.Services
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo(string? idioma=null);
        void SetLocale(CultureInfo ci);
    }
}
