// Stand-in for the Windows Runtime API: Windows.UI.Xaml.Navigation.
namespace Windows.UI.Xaml.Navigation
{
    /// <summary>
    /// Windows also has a Refresh mode, which is absent here.
    /// </summary>
    public enum NavigationMode
    {
        New,
        Back,
        Forward
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

    public sealed class NavigationEventArgs
    {
        internal NavigationEventArgs(NavigationMode navigationMode, object parameter)
        {
            NavigationMode = navigationMode;
            Parameter = parameter;
        }

        public NavigationMode NavigationMode { get; private set; }
        public object Parameter { get; private set; }
    }

    public sealed class NavigatingCancelEventArgs
    {
        public bool Cancel { get; set; }
    }
}
