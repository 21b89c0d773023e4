// Stand-in for the Windows Runtime API: Windows.Devices.Input.
namespace Windows.Devices.Input
{
    public enum PointerDeviceType
    {
        Touch,
        Pen,
        Mouse
    }
}
