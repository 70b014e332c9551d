// Stand-in for the report server's settings pieces that the REST API reads and writes: the look of
// the admin site and the portal (a UiSetting document), who sees schedule history (a setting of
// the Common section) and the SMTP client that sends mail with the settings of a section.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using QuaveRen.Server.Configuration;
using TeslaDb.Common;

namespace QuaveRen.Server.Documents
{
    public class UiSetting : Document
    {
        public bool Enabled { get; set; }
        public UiCommonSettings CommonSiteSettings { get; set; }
        public UiSiteSettings PortalSiteSettings { get; set; }
        public UiSiteSettings AdminSiteSettings { get; set; }
    }

    /// <summary>The images (documents of the images collection) both sites show.</summary>
    public class UiCommonSettings
    {
        public bool ShowLogo { get; set; } = true;
        public DocumentId LoginLogo { get; set; }
        public DocumentId HeaderLogo { get; set; }
        public DocumentId MobileLogo { get; set; }
        public DocumentId Favicon { get; set; }
    }

    /// <summary>The CSS colours of one site.</summary>
    public class UiSiteSettings
    {
        public string HeaderBackgroundColor { get; set; }
        public string HeaderHighlightedBackgroundColor { get; set; }
        public string HeaderHoverBackgroundColor { get; set; }
        public string HeaderTextColor { get; set; }
        public string SidebarBackgroundColor { get; set; }
        public string SidebarActiveItemBackgroundColor { get; set; }
        public string SidebarTextColor { get; set; }
        public string SidebarActiveItemTextColor { get; set; }
    }
}

namespace QuaveRen.Server.Scheduling
{
    /// <summary>Whose schedule history a user sees.</summary>
    public enum ScheduleSecurity
    {
        AllUsers,
        OwnerOnly
    }

    /// <summary>The schedule history setting, kept in the Common section.</summary>
    public sealed class ScheduleSecurityConfiguration
    {
        const string Key = "ScheduleHistoryAccess";
        readonly IConfiguration _configuration;

        public ScheduleSecurityConfiguration(IConfiguration configuration)
        {
            _configuration = configuration;
            ScheduleSecurity security;
            Security = Enum.TryParse(_configuration.Get(ConfigurationSection.Common).Get(Key), out security) ? security : ScheduleSecurity.AllUsers;
        }

        public ScheduleSecurity Security { get; set; }

        public void Apply()
        {
            var settings = _configuration.Get(ConfigurationSection.Common);
            settings[Key] = Security.ToString();
            _configuration.Set(ConfigurationSection.Common, settings);
        }
    }
}

namespace QuaveRen.Server
{
    /// <summary>Sends mail through the SMTP server that a settings section names.</summary>
    public sealed class SmtpService
    {
        public static class Settings
        {
            public const string Host = "Host";
            public const string Port = "Port";
            public const string Username = "Username";
            public const string Password = "Password";
            public const string From = "From";
            public const string UseSsl = "UseSsl";
        }

        readonly IDictionary<string, string> _settings;

        public SmtpService(IDictionary<string, string> settings)
        {
            _settings = settings ?? new Dictionary<string, string>();
        }

        public void Send(MailMessage message)
        {
            var host = _settings.Get(Settings.Host);
            if (string.IsNullOrEmpty(host))
                throw new InvalidOperationException("No SMTP server is set.");
            var from = _settings.Get(Settings.From);
            if (message.From == null && from != null && from.Contains("@"))
                message.From = new MailAddress(from);
            int port;
            bool ssl;
            using (var client = new SmtpClient(host, int.TryParse(_settings.Get(Settings.Port), out port) ? port : 25))
            {
                client.EnableSsl = bool.TryParse(_settings.Get(Settings.UseSsl), out ssl) && ssl;
                var user = _settings.Get(Settings.Username);
                if (!string.IsNullOrEmpty(user))
                    client.Credentials = new NetworkCredential(user, _settings.Get(Settings.Password));
                client.Send(message);
            }
        }
    }
}
