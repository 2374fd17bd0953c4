using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppPacientes.Converters
{
    /// <summary>
    /// Invierte un valor booleano, en los dos sentidos.
    /// </summary>
    public class InvertBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
