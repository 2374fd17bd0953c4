using System;
using System.Globalization;

namespace AppPacientes.Helpers
{
    /// <summary>
    /// Formatting helpers that make the culture choice explicit at each call site; both nulls pass
    /// through as null.
    /// </summary>
    public static class Culture
    {
        public static CultureInfo CurrentCulture => CultureInfo.CurrentCulture;

        public static CultureInfo InvariantCulture => CultureInfo.InvariantCulture;

        // Use this only for string concatenation that
        // is visible to the end user. If the string is
        // for the user or "in the field", then this should be used.
        public static string ToCurrent(FormattableString fString)
        {
            if (fString == null) return null;
            return fString.ToString(CurrentCulture);
        }

        // Use this only for string concatenation that is not
        // visible to the end user. Use this as a way to self-document
        // the string as being safe for concatenation.
        public static string ToInvariant(FormattableString fString)
        {
            if (fString == null) return null;
            return fString.ToString(InvariantCulture);
        }

        // Use this only for string concatenation that is not
        // visible to the end user. Use this as a way to self-document
        // the string as being safe for concatenation.
        // Be advised that ToString on the object is being
        // performed in the Current Culture.
        public static string ToInvariant(object fObject)
        {
            if (fObject == null) return null;
            // Plain ToString uses the current culture, so numbers and dates here can still vary by
            // device locale.
            return fObject.ToString();
        }


    }
}
