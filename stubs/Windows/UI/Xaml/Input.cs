// Stand-in for the Windows Runtime API: Windows.UI.Xaml.Input, the arguments of routed input events.
using Windows.Devices.Input;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Core;

namespace Windows.UI.Xaml.Input
{
    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);

    public delegate void RightTappedEventHandler(object sender, RightTappedRoutedEventArgs e);

    public delegate void KeyEventHandler(object sender, KeyRoutedEventArgs e);

    public sealed class TappedRoutedEventArgs : RoutedEventArgs
    {
        private readonly Point position;

        internal TappedRoutedEventArgs(PointerDeviceType pointerDeviceType, Point position)
        {
            PointerDeviceType = pointerDeviceType;
            this.position = position;
        }

        public PointerDeviceType PointerDeviceType { get; private set; }

        /// <summary>
        /// The tap's position relative to the element, or to the window for null.
        /// </summary>
        public Point GetPosition(UIElement relativeTo)
        {
            return Relative(position, relativeTo);
        }

        /// <summary>
        /// The origin is only the summed Canvas.Left and Canvas.Top of the element and its
        /// ancestors, so layout and transforms that Windows counts are left out.
        /// </summary>
        internal static Point Relative(Point position, UIElement relativeTo)
        {
            var origin = relativeTo == null ? new Point() : UIElement.WindowPosition(relativeTo);
            return new Point(position.X - origin.X, position.Y - origin.Y);
        }
    }

    public sealed class RightTappedRoutedEventArgs : RoutedEventArgs
    {
        private readonly Point position;

        internal RightTappedRoutedEventArgs(Point position)
        {
            this.position = position;
        }

        public Point GetPosition(UIElement relativeTo)
        {
            return TappedRoutedEventArgs.Relative(position, relativeTo);
        }
    }

    public sealed class KeyRoutedEventArgs : RoutedEventArgs
    {
        internal KeyRoutedEventArgs(VirtualKey key)
        {
            Key = key;
            // Every press reports a RepeatCount of 1 with the other fields at their defaults,
            // while Windows describes the real key, including repeats.
            KeyStatus = new CorePhysicalKeyStatus { RepeatCount = 1 };
        }

        public VirtualKey Key { get; private set; }
        public CorePhysicalKeyStatus KeyStatus { get; private set; }
    }
}
