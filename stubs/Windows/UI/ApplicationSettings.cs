// Stand-in for the Windows Runtime API: Windows.UI.ApplicationSettings, the system settings pane.
namespace Windows.UI.ApplicationSettings
{
    public enum SettingsEdgeLocation
    {
        Right,
        Left
    }

    public sealed class SettingsPane
    {
        /// <summary>
        /// Stand-in: the system sets the edge, from the user's reading direction.
        /// </summary>
        public static SettingsEdgeLocation Edge { get; set; }

        /// <summary>
        /// Stand-in: how often the system settings pane was shown.
        /// </summary>
        public static int ShowCount { get; private set; }

        public static void Show()
        {
            ShowCount++;
        }
    }
}
