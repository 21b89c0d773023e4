// Stand-in for the Windows Runtime API: the elements of Windows.UI.Xaml. Each element knows its
// visual parent and children, is loaded while it is in the window's tree or in an open popup, and
// routes Tapped, RightTapped and KeyDown from itself to its ancestors until one handles them.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Devices.Input;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum FocusState
    {
        Unfocused,
        Programmatic = 3
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public sealed class RoutedEvent
    {
    }

    public class RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public class Style
    {
    }

    /// <summary>
    /// Stand-in: built in code from a function that creates the content, in place of XAML.
    /// </summary>
    public sealed class DataTemplate
    {
        private readonly Func<UIElement> loadContent;

        public DataTemplate(Func<UIElement> loadContent)
        {
            this.loadContent = loadContent;
        }

        public UIElement LoadContent()
        {
            return loadContent();
        }
    }

    public class UIElement : DependencyObject
    {
        public static readonly RoutedEvent TappedEvent = new RoutedEvent();
        public static readonly RoutedEvent RightTappedEvent = new RoutedEvent();
        public static readonly RoutedEvent KeyDownEvent = new RoutedEvent();

        private readonly List<Tuple<RoutedEvent, Delegate, bool>> handlers = new List<Tuple<RoutedEvent, Delegate, bool>>();

        public Visibility Visibility { get; set; }

        internal UIElement VisualParent { get; private set; }

        internal bool IsLoaded { get; private set; }

        internal virtual IList<UIElement> VisualChildren
        {
            get { return new UIElement[0]; }
        }

        public event TappedEventHandler Tapped
        {
            add { AddHandler(TappedEvent, value, false); }
            remove { RemoveHandler(TappedEvent, value); }
        }

        public event RightTappedEventHandler RightTapped
        {
            add { AddHandler(RightTappedEvent, value, false); }
            remove { RemoveHandler(RightTappedEvent, value); }
        }

        public event KeyEventHandler KeyDown
        {
            add { AddHandler(KeyDownEvent, value, false); }
            remove { RemoveHandler(KeyDownEvent, value); }
        }

        public void AddHandler(RoutedEvent routedEvent, object handler, bool handledEventsToo)
        {
            handlers.Add(Tuple.Create(routedEvent, (Delegate)handler, handledEventsToo));
        }

        public void RemoveHandler(RoutedEvent routedEvent, object handler)
        {
            var index = handlers.FindIndex(h => h.Item1 == routedEvent && h.Item2.Equals(handler));
            if (index >= 0)
            {
                handlers.RemoveAt(index);
            }
        }

        /// <summary>
        /// Layout is worked out when a size or position is read, so there is nothing left to do.
        /// </summary>
        public void UpdateLayout()
        {
        }

        public GeneralTransform TransformToVisual(UIElement visual)
        {
            var from = WindowPosition(this);
            var to = visual == null ? new Point() : WindowPosition(visual);
            return new GeneralTransform(from.X - to.X, from.Y - to.Y);
        }

        /// <summary>
        /// Stand-in: the user taps the element with a device, at a point in window coordinates.
        /// </summary>
        public TappedRoutedEventArgs SimulateTap(PointerDeviceType pointerDeviceType, Point position)
        {
            return Raise(TappedEvent, new TappedRoutedEventArgs(pointerDeviceType, position));
        }

        /// <summary>
        /// Stand-in: the user right-taps the element, at a point in window coordinates.
        /// </summary>
        public RightTappedRoutedEventArgs SimulateRightTap(Point position)
        {
            return Raise(RightTappedEvent, new RightTappedRoutedEventArgs(position));
        }

        /// <summary>
        /// Stand-in: the user presses a key while the element has focus; a first press.
        /// </summary>
        public KeyRoutedEventArgs SimulateKeyDown(VirtualKey key)
        {
            return Raise(KeyDownEvent, new KeyRoutedEventArgs(key));
        }

        private TArgs Raise<TArgs>(RoutedEvent routedEvent, TArgs args) where TArgs : RoutedEventArgs
        {
            for (var element = this; element != null; element = element.VisualParent)
            {
                foreach (var handler in element.handlers.Where(h => h.Item1 == routedEvent).ToList())
                {
                    if (!args.Handled || handler.Item3)
                    {
                        handler.Item2.DynamicInvoke(element, args);
                    }
                }
            }
            return args;
        }

        /// <summary>
        /// The sum of the Canvas.Left and Canvas.Top of the element and its ascendants.
        /// </summary>
        internal static Point WindowPosition(UIElement element)
        {
            var position = new Point();
            for (; element != null; element = element.VisualParent)
            {
                position.X += Convert.ToDouble(element.GetValue(Canvas.LeftProperty));
                position.Y += Convert.ToDouble(element.GetValue(Canvas.TopProperty));
            }
            return position;
        }

        /// <summary>
        /// Whether children placed in this element are in the live tree.
        /// </summary>
        internal virtual bool ChildrenLoaded
        {
            get { return IsLoaded; }
        }

        internal void AddVisualChild(UIElement child)
        {
            if (child != null)
            {
                child.VisualParent = this;
                child.SetLoaded(ChildrenLoaded);
            }
        }

        internal void RemoveVisualChild(UIElement child)
        {
            if (child != null)
            {
                child.VisualParent = null;
                child.SetLoaded(false);
            }
        }

        internal void SetLoaded(bool value)
        {
            if (IsLoaded == value)
            {
                return;
            }
            IsLoaded = value;
            foreach (var child in VisualChildren)
            {
                child.SetLoaded(ChildrenLoaded);
            }
            OnLoadedChanged(value);
        }

        internal virtual void OnLoadedChanged(bool isLoaded)
        {
        }
    }

    public class FrameworkElement : UIElement
    {
        private object dataContext;
        private bool hasDataContext;

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
        }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        public double Width { get; set; }
        public double Height { get; set; }
        public Style Style { get; set; }

        /// <summary>
        /// Inherited from the visual parent until set on the element itself.
        /// </summary>
        public object DataContext
        {
            get
            {
                var parent = VisualParent as FrameworkElement;
                return hasDataContext || parent == null ? dataContext : parent.DataContext;
            }
            set
            {
                dataContext = value;
                hasDataContext = true;
            }
        }

        /// <summary>
        /// The Width when set, the window's width for the window's content, else as wide as the
        /// widest child.
        /// </summary>
        public double ActualWidth
        {
            get { return ActualSize(Width, Window.Current.Bounds.Width, c => c.ActualWidth); }
        }

        public double ActualHeight
        {
            get { return ActualSize(Height, Window.Current.Bounds.Height, c => c.ActualHeight); }
        }

        private double ActualSize(double size, double windowSize, Func<FrameworkElement, double> childSize)
        {
            if (!double.IsNaN(size))
            {
                return size;
            }
            if (Window.Current.Content == this)
            {
                return windowSize;
            }
            return VisualChildren.OfType<FrameworkElement>().Select(childSize).DefaultIfEmpty(0).Max();
        }

        internal override void OnLoadedChanged(bool isLoaded)
        {
            var handler = isLoaded ? Loaded : Unloaded;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }
        }
    }
}
