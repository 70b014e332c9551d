// Stand-in for the report server's security layer (QuaveRen.Server.Security): the provider that
// checks user names and passwords and hands out tokens.
namespace QuaveRen.Server.Security
{
    public interface ISecurityProvider
    {
    }
}
