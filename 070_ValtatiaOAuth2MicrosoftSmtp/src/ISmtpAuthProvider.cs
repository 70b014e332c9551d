using System.Net.Mail;
using System.Threading.Tasks;

namespace Valtatia.OAuth2.Microsoft.Smtp
{
    /// <summary>
    /// Signs in on an open connection using the named auth method.
    /// </summary>
    public interface ISmtpAuthProvider
    {
        /// <summary>
        /// True when the provider can sign in with the named auth method.
        /// </summary>
        bool get_CanAuth(string strAuthMethod);

        void PerformAuth(SmtpClientOAuth2 scClient, string strAuthMethod, SmtpConnection scConnection);

        Task PerformAuthAsync(SmtpClientOAuth2 scClient, string strAuthMethod, SmtpConnection scConnection);
    }
}
