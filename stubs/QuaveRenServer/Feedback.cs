// Stand-in for the report server's feedback senders (QuaveRen.Server.Servicing): BugzScout, which
// files an inquiry in the bug tracker of the server's maker, an outside service that isn't here,
// and EmailSender, which mails the feedback to the administrators.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Xml.Linq;
using QuaveRen.Server.Configuration;

namespace QuaveRen.Server.Servicing
{
    public static class BugzScout
    {
        /// <summary>The app setting holding the address of the bug tracker's submission page.</summary>
        public const string UrlSetting = "BugzScoutUrl";

        /// <summary>Posts the inquiry to the tracker and returns its answer; throws when the tracker reports an error.</summary>
        public static string ReportInquiry(string title, string text, string email)
        {
            var url = ConfigurationManager.AppSettings[UrlSetting];
            if (string.IsNullOrEmpty(url))
                throw new InvalidOperationException("No bug tracker address is set (" + UrlSetting + ").");
            using (var client = new WebClient())
            {
                var answer = Encoding.UTF8.GetString(client.UploadValues(url, new NameValueCollection
                {
                    { "Description", title }, { "Extra", text }, { "Email", email ?? "" }, { "FriendlyResponse", "1" }
                }));
                var reply = XElement.Parse(answer);
                if (reply.Name.LocalName == "Error")
                    throw new InvalidOperationException(reply.Value);
                return reply.Value;
            }
        }
    }

    public static class EmailSender
    {
        /// <summary>Mails the feedback to each of the addresses through the server's e-mail settings.</summary>
        public static void SendFeedback(IConfiguration configuration, string message, string[] addresses)
        {
            var recipients = addresses.Where(address => !string.IsNullOrEmpty(address)).ToArray();
            if (recipients.Length == 0)
                return;
            using (var mail = new MailMessage { Subject = "[Customer Feedback]", Body = message })
            {
                foreach (var address in recipients)
                    mail.To.Add(address);
                new SmtpService(configuration.Get(QuaveRen.Server.Configuration.ConfigurationSection.Email)).Send(mail);
            }
        }
    }
}
