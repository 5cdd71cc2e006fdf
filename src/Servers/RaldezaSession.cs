using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;

namespace SensorHub.Servers
{
    /// <summary>
    /// A device connection. HubAddr is the hub address of the last frame it sent, as hex.
    /// </summary>
    public class RaldezaSession : AppSession<RaldezaSession, StringRequestInfo>
    {
        public string HubAddr { get; set; }
    }
}
