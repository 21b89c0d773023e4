// Stand-in for the Windows Runtime API: Windows.UI.Xaml.Automation. ScrollBehavior names the
// namespace but uses none of its members.
namespace Windows.UI.Xaml.Automation
{
    public static class AutomationProperties
    {
    }
}
