// Stand-in for SuperSocket 1.6's command base (no registry here serves SuperSocket).
namespace SuperSocket.SocketBase.Command
{
    /// <summary>
    /// The server runs a command for each request whose Key is the command's Name.
    /// </summary>
    public abstract class CommandBase<TAppSession, TRequestInfo>
    {
        public virtual string Name
        {
            get { return GetType().Name; }
        }

        public abstract void ExecuteCommand(TAppSession session, TRequestInfo requestInfo);
    }
}
