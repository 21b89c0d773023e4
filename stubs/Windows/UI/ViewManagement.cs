// Stand-in for the Windows Runtime API: Windows.UI.ViewManagement.
namespace Windows.UI.ViewManagement
{
    public enum ApplicationViewState
    {
        FullScreenLandscape,
        Filled,
        Snapped,
        FullScreenPortrait
    }

    public static class ApplicationView
    {
        /// <summary>
        /// Stand-in: the system sets the view state, as Windows does when the user snaps, fills
        /// or turns the screen.
        /// </summary>
        public static ApplicationViewState Value { get; set; }
    }
}
