/*
 * Shows an element only when the bound value equals the ConverterParameter. For an enum value the
 * parameter is first turned into that enum type, so an integer parameter of 2 matches the member
 * whose value is 2.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace Alvetra.Converters
{
    public class ConstantToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is Enum)
            {
                parameter = Enum.ToObject(value.GetType(), parameter);
            }

            return Equals(value, parameter) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException("ConvertBack is not supported");
        }
    }
}
