/*
 * Uses the same truth rules as the bool converter but yields a Visibility: true values become
 * Visible and others Collapsed, and any non-null ConverterParameter inverts the outcome.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;

namespace Alvetra.Converters
{
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            bool boolValue;
            string stringValue;
            // null, false, an empty string, Collapsed and a boxed int 0 are hidden; Visible,
            // non-empty strings, non-zero ints and any other object are shown.
            if (value == null)
            {
                boolValue = false;
            }
            else if (value is bool)
            {
                boolValue = (bool) value;
            }
            else if ((stringValue = value as string) != null)
            {
                boolValue = !string.IsNullOrEmpty(stringValue);
            }
            else if (object.Equals(value, Visibility.Collapsed))
            {
                // value is <Visibility>
                boolValue = false;
            }
            else if (object.Equals(value, 0))
            {
                boolValue = false;
            }
            else
            {
                boolValue = true;
            }
            if (parameter != null)
            {
                boolValue = !boolValue;
            }
            return boolValue ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            // Visible reads as true and Collapsed as false before the parameter's inversion; the
            // cast throws if the value is not a Visibility.
            var flag = (Visibility) value == Visibility.Visible;
            if (parameter != null)
            {
                flag = !flag;
            }
            // A Visibility target gets a Visibility back; every other target type, not only bool,
            // receives the plain bool.
            if (targetType.Name == typeof (Visibility).Name)
            {
                return flag ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                return flag;
            }
        }
    }
}
