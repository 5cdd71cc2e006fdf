// Stand-in for SuperSocket 1.6's receive filter and its factory (no registry here serves SuperSocket).
namespace SuperSocket.SocketBase.Protocol
{
    /// <summary>
    /// Cuts one request off the front of the received data. rest is the count of bytes after the
    /// request, left for the next call. A null request means the data is not complete yet: the
    /// server keeps all of it and calls again when more arrives.
    /// </summary>
    public interface IReceiveFilter<TRequestInfo> where TRequestInfo : IRequestInfo
    {
        TRequestInfo Filter(byte[] readBuffer, int offset, int length, bool toBeCopied, out int rest);
    }

    /// <summary>
    /// Makes the receive filter of each new session.
    /// </summary>
    public interface IReceiveFilterFactory<TRequestInfo> where TRequestInfo : IRequestInfo
    {
        IReceiveFilter<TRequestInfo> CreateFilter(IAppSession appSession);
    }
}
