// Stand-in for the Windows Runtime API: Windows.UI.Core.
namespace Windows.UI.Core
{
    public enum CoreWindowActivationState
    {
        CodeActivated,
        Deactivated,
        PointerActivated
    }

    public sealed class WindowActivatedEventArgs
    {
        internal WindowActivatedEventArgs(CoreWindowActivationState windowActivationState)
        {
            WindowActivationState = windowActivationState;
        }

        public CoreWindowActivationState WindowActivationState { get; private set; }
    }

    /// <summary>
    /// Empty here, lacking the Size and Handled that the Windows class has.
    /// </summary>
    public sealed class WindowSizeChangedEventArgs
    {
    }

    public struct CorePhysicalKeyStatus
    {
        public uint RepeatCount { get; set; }
    }
}
