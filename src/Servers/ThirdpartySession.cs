using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;

namespace SensorHub.Servers
{
    /// <summary>
    /// A connection of the management platform.
    /// </summary>
    public class ThirdpartySession : AppSession<ThirdpartySession, StringRequestInfo>
    {
    }
}
