/*
 * Negates a bool in both directions, so a binding can drive a property from the opposite of a flag
 * and write the negation back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileAlert.Controls
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws when value is null or not a bool.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
