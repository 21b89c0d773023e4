// Stand-in for the Windows Runtime API: Windows.UI.Xaml.Media.
using System.Collections.ObjectModel;
using Windows.Foundation;

namespace Windows.UI.Xaml.Media
{
    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element == null ? null : element.VisualParent;
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element == null ? 0 : element.VisualChildren.Count;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).VisualChildren[childIndex];
        }
    }

    public sealed class PointCollection : Collection<Point>
    {
    }

    /// <summary>
    /// A move by an offset, which is all that TransformToVisual gives in the stand-in's layout.
    /// </summary>
    public sealed class GeneralTransform
    {
        private readonly double offsetX;
        private readonly double offsetY;

        internal GeneralTransform(double offsetX, double offsetY)
        {
            this.offsetX = offsetX;
            this.offsetY = offsetY;
        }

        public Point TransformPoint(Point point)
        {
            return new Point(point.X + offsetX, point.Y + offsetY);
        }
    }
}
