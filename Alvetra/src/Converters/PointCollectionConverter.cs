/*
 * Copies a sequence of Points into a new PointCollection in the same order. A null value gives
 * null, and a value that is not an IEnumerable<Point> makes the cast throw.
 */
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;

namespace Alvetra.Converters
{
    public class PointCollectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (value == null)
            {
                return null;
            }
            var points = (IEnumerable<Point>) value;
            var result = new PointCollection();
            foreach (var point in points)
            {
                result.Add(point);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException("ConvertBack is not supported");
        }
    }
}
