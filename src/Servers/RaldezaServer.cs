using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;

namespace SensorHub.Servers
{
    /// <summary>
    /// The device port: takes the binary frames of the devices.
    /// </summary>
    public class RaldezaServer : AppServer<RaldezaSession, StringRequestInfo>
    {
        public RaldezaServer() : base(new RaldezaReceiveFilterFactory())
        {
        }

        protected override void OnStarted()
        {
            Common.raldezaServer = this;
        }
    }
}
