// Stand-in for SuperSocket 1.6's request types (no registry here serves SuperSocket).
namespace SuperSocket.SocketBase.Protocol
{
    public interface IRequestInfo
    {
        string Key { get; }
    }

    public class StringRequestInfo : IRequestInfo
    {
        public StringRequestInfo(string key, string body, string[] parameters)
        {
            Key = key;
            Body = body;
            Parameters = parameters;
        }

        public string Key { get; private set; }
        public string Body { get; private set; }
        public string[] Parameters { get; private set; }
    }
}
