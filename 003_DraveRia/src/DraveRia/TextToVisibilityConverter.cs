/*
 * Turns a bound string into a Visibility for one-way bindings: null, empty or whitespace-only text
 * collapses the target, and any other string shows it.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DraveRia
{
    /// <summary>
    /// 若字串為null則Visible的屬性會變成Collapsed(隱藏)
    /// </summary>
    public class TextToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a string makes this cast throw InvalidCastException.
            if (value == null || ((string)value).Trim().Length == 0)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }
        /// <summary>
        /// ConvertBack
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding back is not supported, so this throws.
            throw new NotImplementedException("error!");
        }
    }
}
