// Stand-in for the Windows Runtime API: Windows.UI.Input.
namespace Windows.UI.Input
{
    public enum HoldingState
    {
        Started,
        Completed,
        Canceled
    }
}
