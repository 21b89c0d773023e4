/*
 * Turns an arbitrary binding value into a bool, and turns a bool back into a Visibility or a bool.
 * Any non-null ConverterParameter, whatever its value, inverts the result in both directions.
 */
using System;
using Windows.UI.Xaml.Data;

namespace Alvetra.Converters
{
    public class BooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            bool boolValue;
            string stringValue;
            // null, false, an empty string, Visibility.Collapsed and a boxed int 0 give false, and
            // everything else gives true, including Visibility.Visible. A double 0.0 or long 0L is
            // not equal to a boxed int 0, so either one counts as true.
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
            else if (object.Equals(value, Windows.UI.Xaml.Visibility.Collapsed))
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
            return boolValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            var boolValue = (bool) value;
            if (parameter != null)
            {
                boolValue = !boolValue;
            }
            // Targets are matched by the type's short Name, so only Visibility and Boolean are
            // handled; a bool? target has the Name Nullable`1 and reaches the throw.
            switch (targetType.Name)
            {
                case nameof(Windows.UI.Xaml.Visibility):
                    return boolValue ? Windows.UI.Xaml.Visibility.Visible : Windows.UI.Xaml.Visibility.Collapsed;
                case nameof(Boolean):
                    return boolValue;
                default:
                    throw new NotSupportedException($"Conversion from {nameof(Boolean)} to {targetType.Name} is not supported.");
            }
        }
    }
}
