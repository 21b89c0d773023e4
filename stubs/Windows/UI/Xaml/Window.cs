// Stand-in for the Windows Runtime API: Windows.UI.Xaml.Window, the app's one window.
using Windows.Foundation;
using Windows.UI.Core;

namespace Windows.UI.Xaml
{
    public delegate void WindowSizeChangedEventHandler(object sender, WindowSizeChangedEventArgs e);

    public delegate void WindowActivatedEventHandler(object sender, WindowActivatedEventArgs e);

    public sealed class Window
    {
        private static readonly Window current = new Window();
        private UIElement content;

        private Window()
        {
            Bounds = new Rect(0, 0, 1366, 768);
        }

        public static Window Current
        {
            get { return current; }
        }

        public Rect Bounds { get; private set; }

        public event WindowSizeChangedEventHandler SizeChanged;
        public event WindowActivatedEventHandler Activated;

        /// <summary>
        /// The root of the live tree: what it holds is loaded.
        /// </summary>
        public UIElement Content
        {
            get { return content; }
            set
            {
                if (content != null)
                {
                    content.SetLoaded(false);
                }
                content = value;
                if (content != null)
                {
                    content.SetLoaded(true);
                }
            }
        }

        /// <summary>
        /// Stand-in: the user or the system resizes the window.
        /// </summary>
        public void SimulateResize(double width, double height)
        {
            Bounds = new Rect(0, 0, width, height);
            if (SizeChanged != null)
            {
                SizeChanged(this, new WindowSizeChangedEventArgs());
            }
        }

        /// <summary>
        /// Stand-in: the window gains or loses focus.
        /// </summary>
        public void SimulateActivation(CoreWindowActivationState state)
        {
            if (Activated != null)
            {
                Activated(this, new WindowActivatedEventArgs(state));
            }
        }
    }
}
