using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppPacientes.Converters
{
    /// <summary>
    /// True (visible) cuando el valor no es null.
    /// </summary>
    public class NullToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
