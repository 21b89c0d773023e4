// Stand-in for the Windows Runtime API: Windows.Networking.HostName, a host name or address as text.
namespace Windows.Networking
{
    public sealed class HostName
    {
        public HostName(string hostName)
        {
            RawName = hostName;
        }

        public string RawName { get; private set; }
    }
}
