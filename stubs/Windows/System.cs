// Stand-in for the Windows Runtime API: Windows.System.
namespace Windows.System
{
    public enum VirtualKey
    {
        Enter = 13,
        Escape = 27
    }
}
