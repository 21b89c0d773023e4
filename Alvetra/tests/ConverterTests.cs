/*
 * Checks each value converter by calling Convert and ConvertBack directly with a value, a target
 * type and a parameter, with no binding involved.
 */
using System;
using System.Collections.Generic;
using Alvetra.Converters;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Xunit;

// The stand-in's window, view state and settings pane are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alvetra.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void BooleanConverterTruthRulesAndInversion()
        {
            var converter = new BooleanConverter();
            Assert.Equal(false, converter.Convert(null, typeof(bool), null, null));
            Assert.Equal(false, converter.Convert("", typeof(bool), null, null));
            Assert.Equal(true, converter.Convert("x", typeof(bool), null, null));
            Assert.Equal(false, converter.Convert(Visibility.Collapsed, typeof(bool), null, null));
            Assert.Equal(true, converter.Convert(Visibility.Visible, typeof(bool), null, null));
            Assert.Equal(false, converter.Convert(0, typeof(bool), null, null));
            Assert.Equal(true, converter.Convert(0.0, typeof(bool), null, null));
            Assert.Equal(true, converter.Convert(false, typeof(bool), "False", null));

            // With the parameter "x", true converts back to Collapsed. A nullable bool target is
            // refused with NotSupportedException.
            Assert.Equal(Visibility.Collapsed, converter.ConvertBack(true, typeof(Visibility), "x", null));
            Assert.Equal(true, converter.ConvertBack(true, typeof(bool), null, null));
            Assert.Throws<NotSupportedException>(() => converter.ConvertBack(true, typeof(bool?), null, null));
        }

        [Fact]
        public void VisibilityConverterBothWays()
        {
            var converter = new VisibilityConverter();
            Assert.Equal(Visibility.Visible, converter.Convert("x", typeof(Visibility), null, null));
            Assert.Equal(Visibility.Collapsed, converter.Convert(0, typeof(Visibility), null, null));
            // A null value counts as false, and the "False" parameter inverts it to Visible.
            Assert.Equal(Visibility.Visible, converter.Convert(null, typeof(Visibility), "False", null));

            Assert.Equal(Visibility.Collapsed, converter.ConvertBack(Visibility.Visible, typeof(Visibility), "x", null));
            Assert.Equal(true, converter.ConvertBack(Visibility.Visible, typeof(bool), null, null));
        }

        [Fact]
        public void ConstantToVisibilityMatchesEnumMemberByNumber()
        {
            var converter = new ConstantToVisibilityConverter();
            // Enum values are matched against the parameter by their number: Tuesday is 2, so 2
            // matches and 3 does not. Strings are matched by equality.
            Assert.Equal(Visibility.Visible, converter.Convert(DayOfWeek.Tuesday, typeof(Visibility), 2, null));
            Assert.Equal(Visibility.Collapsed, converter.Convert(DayOfWeek.Tuesday, typeof(Visibility), 3, null));
            Assert.Equal(Visibility.Visible, converter.Convert("a", typeof(Visibility), "a", null));
        }

        [Fact]
        public void PointCollectionConverterCopiesPoints()
        {
            var converter = new PointCollectionConverter();
            var points = new List<Point> { new Point(1, 2), new Point(3, 4) };
            // Converting a list of points gives a new PointCollection holding the same points in
            // the same order; null converts to null.
            Assert.Equal(points, Assert.IsType<PointCollection>(converter.Convert(points, null, null, null)));
            Assert.Null(converter.Convert(null, null, null, null));
        }

        [Fact]
        public void EvaluatorConverterComputesArithmetic()
        {
            var converter = new EvaluatorConverter();
            // $1 is the value: 3*2+4=10 for int, "7" is parsed to give 7/2=3.5 for double, and
            // 7%3-1+1=1 becomes "1" for string. For an int target, 7/2 gives 3.5, which is not an
            // integer, so Convert throws FormatException.
            Assert.Equal(10, converter.Convert(3, typeof(int), "$1*2+4", null));
            Assert.Equal(3.5, converter.Convert("7", typeof(double), "$1/2", null));
            Assert.Equal("1", converter.Convert(7, typeof(string), "$1%3-1+1", null));
            Assert.Throws<FormatException>(() => converter.Convert(7, typeof(int), "$1/2", null));
        }
    }
}
