// Stand-in for SuperSocket 1.6's session (no registry here serves SuperSocket): one TCP connection.
using System;
using System.Net.Sockets;
using System.Text;
using SuperSocket.SocketBase.Logging;
using SuperSocket.SocketBase.Protocol;

namespace SuperSocket.SocketBase
{
    public interface IAppSession
    {
        string SessionID { get; }
    }

    public abstract class AppSession<TAppSession, TRequestInfo> : IAppSession
        where TAppSession : AppSession<TAppSession, TRequestInfo>, new()
        where TRequestInfo : IRequestInfo
    {
        private TcpClient client;
        private NetworkStream stream;
        /// <summary>
        /// Logs go to the console in this stub; SuperSocket by default logs through log4net.
        /// </summary>
        private readonly ILog logger = new ConsoleLog();
        private readonly string sessionID = Guid.NewGuid().ToString();

        public string SessionID
        {
            get { return sessionID; }
        }

        public ILog Logger
        {
            get { return logger; }
        }

        internal NetworkStream Initialize(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
            return stream;
        }

        /// <summary>
        /// Sends the text as UTF-8, as it is.
        /// </summary>
        public void Send(string message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message);
            Send(data, 0, data.Length);
        }

        public void Send(byte[] data, int offset, int length)
        {
            lock (stream)
            {
                stream.Write(data, offset, length);
            }
        }

        public void Close()
        {
            client.Close();
        }
    }
}
