// Stand-in for SuperSocket 1.6's server (no registry here serves SuperSocket): a TCP listener with
// one session a connection and a receive filter a session, running the commands of the server's
// assembly by the requests' Key.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;

namespace SuperSocket.SocketBase
{
    public abstract class AppServer<TAppSession, TRequestInfo>
        where TAppSession : AppSession<TAppSession, TRequestInfo>, new()
        where TRequestInfo : class, IRequestInfo
    {
        private readonly IReceiveFilterFactory<TRequestInfo> receiveFilterFactory;
        private readonly Dictionary<string, CommandBase<TAppSession, TRequestInfo>> commands;
        private readonly ConcurrentDictionary<string, TAppSession> sessions = new ConcurrentDictionary<string, TAppSession>();
        private TcpListener listener;

        protected AppServer(IReceiveFilterFactory<TRequestInfo> receiveFilterFactory)
        {
            this.receiveFilterFactory = receiveFilterFactory;
            commands = GetType().Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(CommandBase<TAppSession, TRequestInfo>).IsAssignableFrom(t))
                .Select(t => (CommandBase<TAppSession, TRequestInfo>)Activator.CreateInstance(t))
                .ToDictionary(c => c.Name);
        }

        /// <summary>
        /// Setup always returns true in this stub; SuperSocket's Setup returns false when the setup
        /// fails.
        /// </summary>
        public bool Setup(int port)
        {
            listener = new TcpListener(IPAddress.Any, port);
            return true;
        }

        /// <summary>
        /// Start always returns true here and throws when the port cannot be bound, where
        /// SuperSocket's Start returns false on failure.
        /// </summary>
        public bool Start()
        {
            listener.Start();
            OnStarted();
            Task.Run(AcceptSessions);
            return true;
        }

        protected virtual void OnStarted()
        {
        }

        public void Stop()
        {
            listener.Stop();
            foreach (TAppSession session in sessions.Values)
            {
                session.Close();
            }
        }

        /// <summary>
        /// The sessions whose connection is open.
        /// </summary>
        public IEnumerable<TAppSession> GetAllSessions()
        {
            return sessions.Values;
        }

        private async Task AcceptSessions()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Receive(client));
            }
        }

        private void Receive(TcpClient client)
        {
            TAppSession session = new TAppSession();
            NetworkStream stream = session.Initialize(client);
            sessions[session.SessionID] = session;
            IReceiveFilter<TRequestInfo> filter = receiveFilterFactory.CreateFilter(session);
            byte[] buffer = new byte[4096];
            int length = 0;
            try
            {
                int read;
                while ((read = stream.Read(buffer, length, buffer.Length - length)) > 0)
                {
                    length += read;
                    int offset = 0;
                    TRequestInfo request;
                    while (length > 0 && (request = filter.Filter(buffer, offset, length, false, out int rest)) != null)
                    {
                        offset += length - rest;
                        length = rest;
                        ExecuteCommand(session, request);
                    }
                    Buffer.BlockCopy(buffer, offset, buffer, 0, length);
                    if (length == buffer.Length)
                    {
                        Array.Resize(ref buffer, buffer.Length * 2);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!(ex is IOException || ex is ObjectDisposedException))
                {
                    session.Logger.Error(ex.ToString());
                }
            }
            finally
            {
                sessions.TryRemove(session.SessionID, out _);
                session.Close();
            }
        }

        private void ExecuteCommand(TAppSession session, TRequestInfo request)
        {
            if (!commands.TryGetValue(request.Key, out CommandBase<TAppSession, TRequestInfo> command))
            {
                session.Logger.Error("Unknown request: " + request.Key);
                return;
            }
            try
            {
                command.ExecuteCommand(session, request);
            }
            catch (Exception ex)
            {
                session.Logger.Error(ex.ToString());
            }
        }
    }
}
