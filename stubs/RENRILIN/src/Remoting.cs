// Stand-in for the RENRILIN terminal's framework, namespace BRITEZA.RENRILIN.Remoting: the sign-in session. Its
// identity is the trial account 试用账号; only a test's own call may set another (SignedIn is internal, visible
// to AddIns.Tests only).
namespace BRITEZA.RENRILIN.Remoting
{
    public class RemotingIdentity
    {
        public RemotingIdentity(string userId, string userName)
        {
            UserID = userId;
            UserName = userName;
        }

        public string UserID { get; private set; }
        public string UserName { get; private set; }
    }

    public interface IRemoting
    {
        RemotingIdentity Identity { get; }
    }

    public class RemotingSession : IRemoting
    {
        internal static RemotingIdentity SignedIn = new RemotingIdentity("试用账号", "试用账号");

        public RemotingIdentity Identity
        {
            get { return SignedIn; }
        }
    }
}
