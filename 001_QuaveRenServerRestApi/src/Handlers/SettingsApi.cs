/*
 * Serves the admin REST endpoints under api/settings that read and change site options,
 * schedule-history access, SMTP delivery and custom UI appearance. Key/value options go through
 * SettingsBase subclasses: each one loads a configuration section into a dictionary on first use,
 * exposes typed properties that read with defaults and write strings, and persists the whole
 * dictionary with Apply. UI options are kept instead as a single UiSetting document, read and
 * written through a document session opened on the OWIN context. Most endpoints call
 * EnsureAdminUser before doing anything, and the writing endpoints reply 204 No Content. The SMTP
 * test sends one sample message built from the submitted values without saving them.
 */
namespace QuaveRen.Server.RestApi.Handlers
{
    using System;
    using System.Configuration;
    using System.Linq;
    using System.Text.RegularExpressions;
    using QuaveRen.Server.Configuration;
    using QuaveRen.Server.Documents;
    using QuaveRen.Server.Errors;
    using QuaveRen.Server.Extensions;
    using QuaveRen.Server.RestApi.DataContracts;
    using QuaveRen.Server.RestApi.Resources;
    using QuaveRen.Server.Scheduling;
    using QuaveRen.Server.Servicing;
    using QuaveRen.Server.Storage;
    using QuaveRen.Server.Validation;
    using QuaveRen.Server.Validation.Describe;
    using Authorization;
    using global::Owin;
    using Microsoft.Owin;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using global::Owin.Routing;
    using System.Collections.Generic;
    using TeslaDb.Common;
    using TeslaDb.Server;
    using Resources;
    using ConfigurationSection = QuaveRen.Server.Configuration.ConfigurationSection;

    [RoutePrefix("api/settings")]
    internal class SettingsApi : BaseApi
    {
        /// <summary>
        /// Gives the response serializer the shared settings below, so enums go out as member names
        /// and null properties are left out of the JSON.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => JsonSerializerSettings;

        /// <summary>
        /// Case-insensitive email shape check: the local part starts with a letter or digit, then
        /// word characters, hyphens or dots, then @. After that come one or more dot-separated
        /// labels of letters, digits or hyphens, and a final label made only of letters, so a
        /// domain ending in digits fails.
        /// </summary>
        private static readonly Regex EmailValidationRegex = new Regex(@"^[0-9a-z]+[\w-\.]*\@[0-9a-z-]{1,}(\.[0-9a-z-]{1,}){0,}\.[a-z]{1,}$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Accepts three host forms: four dot-separated groups of 1 to 3 digits, optionally wrapped
        /// in square brackets; a dotted name whose last label has at least two letters; or a single
        /// label of letters, digits and hyphens, such as a machine name.
        /// </summary>
        private static readonly Regex HostValidationRegex = new Regex(@"^((\[?(\d{1,3}\.){3}\d{1,3}\]?)|(([-a-zA-Z0-9]+\.)+[a-zA-Z]{2,})|[-a-zA-Z0-9]+)$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.None,
            NullValueHandling = NullValueHandling.Ignore,
            Converters = new List<JsonConverter> { new StringEnumConverter() }
        };

        /// <summary>
        /// The configuration passed here is handed to every SettingsBase object the endpoints
        /// create, so each request reads and writes the same backing store.
        /// </summary>
        public SettingsApi(IOwinContext owinContext, IConfiguration configuration)
            : base(owinContext)
        {
            if(configuration == null)
                throw new ArgumentNullException("configuration");
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; private set; }

        /// <summary>
        /// Has no admin check, so any signed-in user can read it. Admins get the full set,
        /// including the notification URL, hidden admin pages and scheduling flag; other users get
        /// only six flags that affect what they may use.
        /// </summary>
        [Route("site")]
        public object GetSiteSettings()
        {
            var settings = new SiteSettings(Configuration);

            // The cast to object lets the conditional join two different anonymous types.
            // PreviewMode is turned into its name string for the admin view only.
            return CurrentUser.IsAdmin()
                ? new
                {
                    settings.NotificationLinkUrl,
                    PreviewMode = settings.PreviewMode.ToString(),
                    settings.IsEveryoneRoleDisabled,
                    settings.IsEudDisabled,
                    settings.IsWebDesignerDisabled,
                    settings.HideEmptyCategories,
                    settings.HiddenAdminPages,
                    settings.DisableEmptyReportsScheduling,
                    settings.EnableFplInWebDesigner,
                    settings.PreviewPagesLimit
                }
                : (object)new
                {
                    settings.IsEudDisabled,
                    settings.IsWebDesignerDisabled,
                    settings.HideEmptyCategories,
                    settings.IsEveryoneRoleDisabled,
                    settings.EnableFplInWebDesigner,
                    settings.PreviewPagesLimit
                };
        }

        /// <summary>
        /// Replaces every site option in one call. The whole section, including keys this call does
        /// not touch, is written back by Apply.
        /// </summary>
        [Route("site")]
        public void UpdateSiteSettings(string notificationLinkUrl, PreviewMode previewMode, bool disableEveryoneRole,
            bool hideEmptyCategories, string[] hiddenAdminPages, bool disableEUD, bool disableEmptyReportsScheduling, bool disableWebDesigner, int previewPagesLimit)
        {
            EnsureAdminUser();
            var settings = new SiteSettings(Configuration);
            // A null or empty URL skips validation and is stored as given, which clears the link.
            if(!String.IsNullOrEmpty(notificationLinkUrl))
            {
                // Absolute URIs only: a relative path such as "/reports" throws ArsException with
                // code "InvalidUri" before any setting is assigned.
                if(!Uri.IsWellFormedUriString(notificationLinkUrl, UriKind.Absolute))
                {
                    throw new ArsException("InvalidUri", SR.SiteSettings_NotificationLinkUriNotValid);
                }
            }

            settings.NotificationLinkUrl = notificationLinkUrl;
            settings.IsEveryoneRoleDisabled = disableEveryoneRole;
            settings.IsEudDisabled = disableEUD;
            settings.IsWebDesignerDisabled = disableWebDesigner;
            settings.PreviewMode = previewMode;
            settings.HideEmptyCategories = hideEmptyCategories;
            // A null array stays null, which makes the HiddenAdminPages setter store an empty
            // string. Each name is converted to an AdminSitePage value.
            settings.HiddenAdminPages = hiddenAdminPages.IfNotNull(a => a.Select(s => s.ToEnum<AdminSitePage>()).ToArray());
            settings.DisableEmptyReportsScheduling = disableEmptyReportsScheduling;
            settings.PreviewPagesLimit = previewPagesLimit;
            // EnableFplInWebDesigner has no parameter here because its value comes only from
            // application settings, not from this section.
            settings.Apply();
            SetStatusCode(System.Net.HttpStatusCode.NoContent);
        }

        /// <summary>
        /// The stored access level is returned as its enum name.
        /// </summary>
        [Route("schedules")]
        public object GetScheduleSecuritySettings()
        {
            EnsureAdminUser();
            var settings = new ScheduleSecurityConfiguration(Configuration);

            return new { ScheduleHistoryAccess = settings.Security.ToString() };
        }

        [Route("schedules")]
        public void UpdateScheduleSecuritySettings(ScheduleSecurity scheduleHistoryAccess)
        {
            EnsureAdminUser();
            // Only Security is set before Apply persists the section.
            var settings = new ScheduleSecurityConfiguration(Configuration)
            {
                Security = scheduleHistoryAccess
            };
            settings.Apply();
            SetStatusCode(System.Net.HttpStatusCode.NoContent);
        }

        /// <summary>
        /// The stored From value has the form "Name &lt;email&gt;" and is split back into
        /// SenderName and SenderEmail. If it does not match that form, both come back null.
        /// </summary>
        [Route("smtp")]
        public object GetSmtpSettings()
        {
            EnsureAdminUser();
            var settings = new SmtpSettings(Configuration);
            string name;
            string address;
            MatchAddress(settings.FromAddress, out name, out address);
            return new {
                settings.Host,
                settings.Port,
                settings.Username,
                settings.Password,
                SenderName = name,
                SenderEmail = address,
                settings.UseSsl
            };
        }

        /// <summary>
        /// Fill checks host and sender email before Apply, so an invalid value throws and nothing
        /// is persisted.
        /// </summary>
        [Route("smtp")]
        public void UpdateSmtpSettings(SmtpParams smtpParams)
        {
            EnsureAdminUser();
            var settings = new SmtpSettings(Configuration);
            settings.Fill(smtpParams);
            settings.Apply();
            SetStatusCode(System.Net.HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Lets an admin try SMTP values before saving them, by mailing a sample message to their
        /// own address. The reply is a result flag plus an error message, not an HTTP error, for
        /// the common failure types.
        /// </summary>
        [Route("smtp/testing")]
        [HttpPost]
        public object TestSmtpSettings(SmtpParams smtpParams)
        {
            EnsureAdminUser();
            
            var email = CurrentUser.Email;
            // The "$local_admin" account is matched by name; its mail goes to the first stored
            // user holding the Administrator role, compared case-insensitively. A null Roles list
            // counts as no roles. If no such user exists, the current user's email is kept.
            if(CurrentUser.Name == "$local_admin")
            {
                var firstAdmin = OwinContext.OpenDocumentSession(session =>
                    session.GetCollection<User>().Find()
                    .FirstOrDefault(user =>
                        (user.Value.Roles ?? Enumerable.Empty<String>())
                            .Any((String r) => String.Equals(r, "Administrator", StringComparison.OrdinalIgnoreCase))));
                if(firstAdmin != null)
                {
                    email = firstAdmin.Value.Email;
                }
            }

            // The recipient is added before the try block, so any exception from a missing or
            // malformed address propagates instead of becoming result false.
            var message = new System.Net.Mail.MailMessage();
            message.To.Add(email);
            message.Subject = MailResources.Diag_SmtpSampleSubject;
            message.Body = MailResources.Diag_SmtpSampleMessageBody;
            // Backing the settings with MockConfigService starts from an empty dictionary, so only
            // the submitted values are used. Apply is never called, because its Set throws
            // NotSupportedException.
            var service = new SmtpSettings(new MockConfigService());
            try
            {
                service.Fill(smtpParams);
                var smtpService = new SmtpService(service.GetSettings());
                smtpService.Send(message);
            }
            catch(Exception e)
            {
                // Only these four exception types turn into a result=false body carrying the
                // exception message. Any other type is rethrown with its stack trace intact.
                if(e is ArgumentException
                    || e is InvalidRequestException
                    || e is InvalidOperationException
                    || e is System.Net.Mail.SmtpException)
                {
                    return new { result = false, message = e.Message };
                }
                throw;
            }

            return new { result = true, message = "" };
        }

        /// <summary>
        /// Has no admin check. Returns the stored document, or defaults, with empty objects in
        /// place of missing sections.
        /// </summary>
        [Route("ui")]
        public UiSetting GetUiSetting()
        {
            return OwinContext.OpenDocumentSession(session => GetUiSettings(session));
        }

        [Route("ui")]
        public void UpdateUiSettings([MapJson] UiSettingWrapper newSettings)
        {
            EnsureAdminUser();
            OwinContext.OpenDocumentSession(session =>
            {
                var oldSettings = session.GetCollection<UiSetting>()
                                         .Scan()
                                         .FirstOrDefault();
                var updatedSettings = new UiSetting
                {
                    Enabled = newSettings.Enabled ?? oldSettings.IfNotNull(os => os.Value.Enabled),
                    AdminSiteSettings = newSettings.AdminSiteSettings,
                    CommonSiteSettings = newSettings.CommonSiteSettings,
                    PortalSiteSettings = newSettings.PortalSiteSettings
                };

                // With no stored document a new one is inserted; otherwise the first scanned
                // document is overwritten by its Id.
                if(oldSettings == null)
                {
                    session.Insert(updatedSettings);
                }
                else
                {
                    session.Update(oldSettings.Id, updatedSettings, null, false);
                }
            });
            SetStatusCode(System.Net.HttpStatusCode.NoContent);
        }

        /// <summary>
        /// This endpoint and the three section endpoints below change one property through UpdateUi
        /// and leave the rest of the stored document as it was.
        /// </summary>
        [Route("ui/enabled")]
        public void UpdateEnabled(bool enabled)
        {
            EnsureAdminUser();
            OwinContext.OpenDocumentSession(session =>
            {
                UpdateUi(session, uiSettings =>
                {
                    uiSettings.Enabled = enabled;
                });
                SetStatusCode(System.Net.HttpStatusCode.NoContent);
            });
        }

        [Route("ui/common")]
        public void UpdateUiCommonSetting([MapJson] UiCommonSettings newCommonSettings)
        {
            EnsureAdminUser();
            OwinContext.OpenDocumentSession(session =>
            {
                UpdateUi(session, uiSettings =>
                {
                    uiSettings.CommonSiteSettings = newCommonSettings;
                });
                SetStatusCode(System.Net.HttpStatusCode.NoContent);
            });
        }

        [Route("ui/portal")]
        public void UpdateUiPortalSetting([MapJson] UiSiteSettings newPortalSettings)
        {
            EnsureAdminUser();
            OwinContext.OpenDocumentSession(session =>
            {
                UpdateUi(session, uiSettings =>
                {
                    uiSettings.PortalSiteSettings = newPortalSettings;
                });
                SetStatusCode(System.Net.HttpStatusCode.NoContent);
            });
        }

        [Route("ui/admin")]
        public void UpdateUiAdminSetting([MapJson] UiSiteSettings newAdminSettings)
        {
            EnsureAdminUser();
            OwinContext.OpenDocumentSession(session =>
            {
                UpdateUi(session, uiSettings =>
                {
                    uiSettings.AdminSiteSettings = newAdminSettings;
                });
                SetStatusCode(System.Net.HttpStatusCode.NoContent);
            });
        }

        /// <summary>
        /// Read-modify-write on the first UiSetting document found by a scan, so the store is
        /// treated as holding a single UI document. When none exists, a fresh UiSetting with only
        /// the one property set is added to the collection.
        /// </summary>
        private void UpdateUi(TeslaDb.Common.IDocumentSession session, Action<UiSetting> updateProperty)
        {
            var collection = session.GetCollection<UiSetting>();
            var uiDocument = collection.Scan().FirstOrDefault();
            if(uiDocument == null)
            {
                var uiSetting = new UiSetting();
                updateProperty(uiSetting);
                collection.Add(uiSetting);
            }
            else
            {
                var uiSettings = uiDocument.Value;
                updateProperty(uiSettings);
                session.Update(uiDocument.Id, uiSettings, null, false);
            }
        }

        /// <summary>
        /// Expects the request body to be gzip-compressed image bytes; they are decompressed, then
        /// inspected to find the MIME type stored with the resource. The resource is saved as
        /// Hidden under the name "customui-image" and shared with Everyone and Anonymous. The reply
        /// is 201 with the new document id.
        /// </summary>
        [Route("ui/images")]
        [HttpPost]
        public CreateResponse UploadSettingImage(System.IO.Stream content)
        {
            // This null check runs before the admin check.
            if(content == null)
            {
                throw new ArgumentNullException("content");
            }
            EnsureAdminUser();
            var imageData = content.ToByteArray().DecompressGZip();
            var imageDoc = DescribeImpl.DescribeImage(imageData);

            return OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.Resources();
                var resource = new Resource { MimeType = imageDoc.MimeType, Name = "customui-image" };
                var doc = collection.Add(resource, w =>
                {
                    w.Write(imageData, 0, imageData.Length);
                }, null, DocumentStatus.Hidden);

                session.Share<Resource>(doc, new[] { "Everyone", "Anonymous" });
                SetStatusCode(System.Net.HttpStatusCode.Created);
                return new CreateResponse { Id = doc };
            });
        }

        /// <summary>
        /// Throws ArsException with the given code and message when the value does not match.
        /// Callers skip it for null or empty input, which never reaches IsMatch.
        /// </summary>
        private static void ValidateRegEx(string val, Regex regex, string erorCode, string message)
        {
            if(!regex.IsMatch(val))
            {
                throw new ArsException(erorCode, message);
            }
        }

        /// <summary>
        /// Splits "Name &lt;email&gt;": the name is matched lazily up to an optional single space
        /// before '&lt;', and the email is one or more characters up to '&gt;'. "Ops Team
        /// &lt;box&gt;" gives name "Ops Team" and email "box". " &lt;box&gt;" gives an empty name.
        /// " &lt;&gt;" does not match because the email needs at least one character, so both
        /// outputs stay null.
        /// </summary>
        private static void MatchAddress(string address, out string username, out string email)
        {
            username = null;
            email = null;

            if(address == null)
            {
                return;
            }

            var re = new Regex(@"(?<name>.*?) ?\<(?<email>[^\>]+)\>", RegexOptions.Singleline);
            var match = re.Match(address);

            if (!match.Success || match.Groups["name"] == null || match.Groups["email"] == null)
            {
                return;
            }
            username = match.Groups["name"].Value;
            email = match.Groups["email"].Value;
        }

        /// <summary>
        /// Missing sections are filled with empty objects only in the returned instance; nothing is
        /// saved here.
        /// </summary>
        private static UiSetting GetUiSettings(TeslaDb.Common.IDocumentSession session)
        {
            var uiDocument = session.GetCollection<UiSetting>().Scan().FirstOrDefault();
            var settings = uiDocument != null ? uiDocument.Value : new UiSetting();
            if(settings.CommonSiteSettings == null)
            {
                settings.CommonSiteSettings = new UiCommonSettings();
            }
            if(settings.PortalSiteSettings == null)
            {
                settings.PortalSiteSettings = new UiSiteSettings();
            }
            if(settings.AdminSiteSettings == null)
            {
                settings.AdminSiteSettings = new UiSiteSettings();
            }
            return settings;
        }

        /// <summary>
        /// Typed view over the Site section. Each getter returns a default when the key is absent,
        /// and each setter stores the value's string form.
        /// </summary>
        internal class SiteSettings : SettingsBase
        {
            private const string NotificationLinkUrlKey = "NotificationLinkUrl";
            private const string IsEveryoneRoleDisabledKey = "IsEveryoneRoleDisabled";
            private const string IsEudDisabledKey = "IsEudDisabled";
            private const string DisableEmptyReportsSchedulingKey = "DisableEmptyReportsScheduling";
            private const string IsWebDesignerDisabledKey = "IsWebDesignerDisabled";
            private const string PreviewModeKey = "PreviewMode";
            private const string HideEmptyCategoriesKey = "HideEmptyCategories";
            private const string HiddenAdminPagesKey = "HiddenAdminPages";
            private const string PreviewPagesLimitKey = "PreviewPagesLimit ";

            /// <summary>
            /// Used when no HiddenAdminPages value is stored, so a fresh install hides Stylesheets.
            /// </summary>
            private readonly AdminSitePage[] _defaultHiddenPages = new[] { AdminSitePage.Stylesheets };


            public SiteSettings(IConfiguration configuration) :
                base(configuration, ConfigurationSection.Site)
            {
            }

            public int PreviewPagesLimit
            {
                get { return Settings.GetSafe(PreviewPagesLimitKey, 0); }
                set { Settings[PreviewPagesLimitKey] = value.ToString(); }
            }

            public string NotificationLinkUrl
            {
                get { return Settings.GetSafe(NotificationLinkUrlKey, string.Empty); }
                set { Settings[NotificationLinkUrlKey] = value; }
            }

            public bool IsEveryoneRoleDisabled
            {
                get { return Settings.GetSafe(IsEveryoneRoleDisabledKey, false); }
                set { Settings[IsEveryoneRoleDisabledKey] = value.ToString(); }
            }

            public bool HideEmptyCategories
            {
                get { return Settings.GetSafe(HideEmptyCategoriesKey, false); }
                set { Settings[HideEmptyCategoriesKey] = value.ToString(); }
            }

            public bool IsEudDisabled
            {
                get { return Settings.GetSafe(IsEudDisabledKey, false); }
                set { Settings[IsEudDisabledKey] = value.ToString(); }
            }

            public bool IsWebDesignerDisabled
            {
                get { return Settings.GetSafe(IsWebDesignerDisabledKey, false); }
                set { Settings[IsWebDesignerDisabledKey] = value.ToString(); }
            }

            /// <summary>
            /// Read-only and taken from the application's appSettings, not the Site section. A
            /// missing or unparsable value means true; "false" in any letter case turns it off.
            /// </summary>
            public bool EnableFplInWebDesigner
            {
                get
                {
                    bool enableFplInWD;
                    if(!Boolean.TryParse(ConfigurationManager.AppSettings["EnableFplInWebDesigner"], out enableFplInWD))
                    {
                        enableFplInWD = true;
                    }
                    return enableFplInWD;
                }
            }

            /// <summary>
            /// Defaults to HTML5 and is stored by enum name.
            /// </summary>
            public PreviewMode PreviewMode
            {
                get { return Settings.GetSafe(PreviewModeKey, PreviewMode.HTML5); }
                set { Settings[PreviewModeKey] = value.ToString(); }
            }

            public bool DisableEmptyReportsScheduling
            {
                get { return Settings.GetSafe(DisableEmptyReportsSchedulingKey, false); }
                set { Settings[DisableEmptyReportsSchedulingKey] = value.ToString(); }
            }

            /// <summary>
            /// Stored as comma-separated names, so "Reports,Themes" reads back as Reports and
            /// Themes, with empty entries dropped. An empty string read back splits to an empty
            /// array rather than null, so it does not fall back to the default list.
            /// </summary>
            public AdminSitePage[] HiddenAdminPages
            {
                get
                {
                    return Settings.GetSafe(HiddenAdminPagesKey, (string)null)
                           .IfNotNull(str => str.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                          .Select(a => a.ToEnum<AdminSitePage>()).ToArray())
                           ?? _defaultHiddenPages;
                }
                set
                {
                    // A null array is stored as an empty string.
                    Settings[HiddenAdminPagesKey] = value.IfNotNull(a => string.Join(",", a.Select(page => page.ToString()))) ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Immutable set of SMTP values bound from request-body fields. It is shared by the save
        /// and test endpoints.
        /// </summary>
        internal sealed class SmtpParams
        {
            public readonly string Host;
            public readonly int Port;
            public readonly string Username;
            public readonly string Password;
            public readonly string SenderName;
            public readonly string SenderEmail;
            public readonly bool UseSsl;

            public SmtpParams([FromBody] string host, [FromBody] int port, [FromBody] string username
                , [FromBody] string password, [FromBody] string senderName, [FromBody] string senderEmail, [FromBody] bool useSsl)
            {
                Host = host;
                Port = port;
                Username = username;
                Password = password;
                SenderName = senderName;
                SenderEmail = senderEmail;
                UseSsl = useSsl;
            }
        }

        /// <summary>
        /// Get hands back a new empty dictionary on each call, and Set throws
        /// NotSupportedException. It therefore only serves SmtpSettings objects that are filled and
        /// read, never applied.
        /// </summary>
        internal class MockConfigService : IConfiguration
        {
            public IDictionary<string, string> Get(ConfigurationSection section)
            {
                return new Dictionary<string, string>();
            }

            public void Set(ConfigurationSection section, IDictionary<string, string> settings)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Uses the SmtpService.Settings key names, so the dictionary from GetSettings can be
        /// passed directly to SmtpService.
        /// </summary>
        internal class SmtpSettings : SettingsBase
        {
            public SmtpSettings(IConfiguration configuration)
                : base(configuration, ConfigurationSection.Smtp)
            {
            }

            public string Host
            {
                get { return Settings.GetSafe(SmtpService.Settings.Host, string.Empty); }
                set { Settings[SmtpService.Settings.Host] = value; }
            }

            public int Port
            {
                get { return Settings.GetSafe(SmtpService.Settings.Port, 25); }
                // Written with the invariant culture so the stored number reads back the same
                // under any server locale. The default when absent is 25.
                set { Settings[SmtpService.Settings.Port] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
            }

            public string Username
            {
                get { return Settings.GetSafe(SmtpService.Settings.Username, string.Empty); }
                set { Settings[SmtpService.Settings.Username] = value; }
            }

            public string Password
            {
                get { return Settings.GetSafe(SmtpService.Settings.Password, string.Empty); }
                set { Settings[SmtpService.Settings.Password] = value; }
            }

            public string FromAddress
            {
                get { return Settings.GetSafe(SmtpService.Settings.From, string.Empty); }
                set { Settings[SmtpService.Settings.From] = value; }
            }

            public bool UseSsl
            {
                get { return Settings.GetSafe(SmtpService.Settings.UseSsl, false); }
                set { Settings[SmtpService.Settings.UseSsl] = value.ToString(); }
            }

            /// <summary>
            /// The host is checked before any assignment. The sender email is checked after Host,
            /// Port, Username and Password are already in the dictionary, but the throw still
            /// prevents Apply. A null host is stored as "". FromAddress always gets the "Name
            /// &lt;email&gt;" form, so empty name and email give " &lt;&gt;".
            /// </summary>
            public void Fill(SmtpParams p)
            {
                if (!String.IsNullOrEmpty(p.Host))
                {
                    ValidateRegEx(p.Host, HostValidationRegex, "InvalidHost", SR.HostValidationErrorMessage);
                }
                Host = p.Host ?? "";
                Port = p.Port;
                Username = p.Username;
                Password = p.Password;
                if (!String.IsNullOrEmpty(p.SenderEmail))
                {
                    ValidateRegEx(p.SenderEmail, EmailValidationRegex, "InvalidEmail", SR.EmailValidationErrorMessage);
                }
                FromAddress = String.Format("{0} <{1}>", p.SenderName ?? string.Empty, p.SenderEmail ?? string.Empty);
                UseSsl = p.UseSsl;
            }

            /// <summary>
            /// Returns a new dictionary holding the current entries rather than the loaded one.
            /// </summary>
            public IDictionary<string, string> GetSettings()
            {
                return new Dictionary<string, string>(Settings);
            }
        }

        /// <summary>
        /// Enabled is nullable so that UpdateUiSettings can tell an omitted value from an explicit
        /// false.
        /// </summary>
        internal class UiSettingWrapper
        {
            public bool? Enabled { get; set; }

            public UiSiteSettings PortalSiteSettings { get; set; }

            public UiSiteSettings AdminSiteSettings { get; set; }

            public UiCommonSettings CommonSiteSettings { get; set; }
        }

        /// <summary>
        /// Stored and returned by member name, so renaming a member changes the stored format.
        /// </summary>
        internal enum PreviewMode
        {
            Flash,
            HTML5,
            JSViewer
        }
        /// <summary>
        /// Names stored comma-separated in HiddenAdminPages.
        /// </summary>
        internal enum AdminSitePage
        {
            DataSources,
            DataSets,
            Categories,
            Models,
            Printers,
            Reports,
            Schedules,
            Stylesheets,
            Styles,
            Themes,
            Images,
            ReportTemplates
        }

        /// <summary>
        /// Holds one configuration section as a string dictionary. Subclass properties read and
        /// write entries in it, and Apply saves the whole dictionary at once.
        /// </summary>
        internal abstract class SettingsBase
        {
            private readonly Lazy<IDictionary<string, string>> _settings;
            private readonly IConfiguration _configuration;
            private readonly ConfigurationSection _section;

            protected SettingsBase(IConfiguration configuration, ConfigurationSection section)
            {
                if(configuration == null)
                    throw new ArgumentNullException("configuration");
                _configuration = configuration;
                _section = section;
                // Loading is deferred to the first Settings access, and a null section is replaced
                // by an empty dictionary so getters fall back to their defaults.
                _settings = new Lazy<IDictionary<string, string>>(() => _configuration.Get(section) ?? new Dictionary<string, string>());
            }

            protected IDictionary<string, string> Settings
            {
                get { return _settings.Value; }
            }

            /// <summary>
            /// Calling Apply before any property access still loads the section and writes it back
            /// unchanged.
            /// </summary>
            public void Apply()
            {
                _configuration.Set(_section, Settings);
            }
        }
    }
}
