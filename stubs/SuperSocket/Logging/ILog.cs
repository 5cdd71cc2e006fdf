// Stand-in for SuperSocket 1.6's logger (no registry here serves SuperSocket): writes to the console.
using System;

namespace SuperSocket.SocketBase.Logging
{
    public interface ILog
    {
        void Info(object message);
        void Error(object message);
    }

    class ConsoleLog : ILog
    {
        public void Info(object message)
        {
            Console.WriteLine("INFO  " + message);
        }

        public void Error(object message)
        {
            Console.WriteLine("ERROR " + message);
        }
    }
}
