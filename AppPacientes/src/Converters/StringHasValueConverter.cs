using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppPacientes.Converters
{
    /// <summary>
    /// True cuando el texto tiene algo más que espacios; sirve para ocultar lo que no tiene texto.
    /// </summary>
    public class StringHasValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrWhiteSpace(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
