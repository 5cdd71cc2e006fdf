using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;

namespace SensorHub.Servers
{
    /// <summary>
    /// The platform port: takes and sends one JSON object a line.
    /// </summary>
    public class ThirdpartyServer : AppServer<ThirdpartySession, StringRequestInfo>
    {
        public ThirdpartyServer() : base(new ThirdpartyReceiveFilterFactory())
        {
        }

        protected override void OnStarted()
        {
            Common.thirdpartyServer = this;
        }
    }
}
