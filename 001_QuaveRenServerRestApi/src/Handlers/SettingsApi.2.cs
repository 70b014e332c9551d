/*
 * Serves the api/settings REST routes: site flags, schedule-history access, SMTP configuration
 * with a test send, and UI customization documents plus uploaded images. Site and SMTP values are
 * string dictionaries in configuration sections. Nested SettingsBase subclasses wrap them: each
 * loads its section lazily, exposes typed properties over it and writes the whole dictionary back
 * on Apply. UI settings are a single UiSetting document, read and updated through a document
 * session. Each write route calls EnsureAdminUser before doing its work, and the update routes
 * answer 204 No Content; the SMTP test route fills settings into an in-memory configuration, so
 * nothing it receives is persisted.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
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
using QuaveRen.Server.Validation.Describe;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/settings")]
	internal class SettingsApi : BaseApi
	{
		#region Fields

		/// <summary>
		/// Requires the local part to start with a letter or digit and the domain to end in a dot
		/// plus at least one letter; matching ignores case.
		/// </summary>
		private static readonly Regex EmailValidationRegex =
			new Regex(@"^[0-9a-z]+[\w-\.]*\@[0-9a-z-]{1,}(\.[0-9a-z-]{1,}){0,}\.[a-z]{1,}$",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

		/// <summary>
		/// Accepts three shapes: four dot-separated groups of one to three digits (optionally in
		/// square brackets), a dotted name ending in a label of two or more letters, or a single
		/// label of letters, digits and hyphens.
		/// </summary>
		private static readonly Regex HostValidationRegex =
			new Regex(@"^((\[?(\d{1,3}\.){3}\d{1,3}\]?)|(([-a-zA-Z0-9]+\.)+[a-zA-Z]{2,})|[-a-zA-Z0-9]+)$",
				RegexOptions.Compiled | RegexOptions.CultureInvariant);

		/// <summary>
		/// Enums go out as their names rather than numbers, null members are omitted from the
		/// response, and no type names are emitted.
		/// </summary>
		private static readonly JsonSerializerSettings JsonSerializerSettings =
			new JsonSerializerSettings
				{
					TypeNameHandling = TypeNameHandling.None,
					NullValueHandling = NullValueHandling.Ignore,
					Converters = new List<JsonConverter> { new StringEnumConverter() }
				};

		#endregion Fields

		#region Constructors

		public SettingsApi(IOwinContext owinContext, IConfiguration configuration)
			: base(owinContext)
		{
			if (configuration == null)
				throw new ArgumentNullException("configuration");

			Configuration = configuration;
		}

		#endregion Constructors

		#region Properties
		
		/// <summary>
		/// Exposed through the ResponseSerializerSettings attribute so responses from this handler
		/// use the serializer settings above.
		/// </summary>
		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings
		{
			get
			{
				return JsonSerializerSettings;
			}
		}

		/// <summary>
		/// Passed to every SettingsBase subclass created by the routes; each request builds fresh
		/// wrappers over it.
		/// </summary>
		public IConfiguration Configuration { get; private set; }

		#endregion Properties
		#region Nested Types
		#region Routes
		#region SiteSettings	
		[Route("site")]
		public object GetSiteSettings()
		{
			// Has no admin check: any caller may read, but non-admins get a reduced object.
			var settings = new SiteSettings(Configuration);

			return
				CurrentUser.IsAdmin() ?
				new
				{
				    NotificationLinkUrl = settings.NotificationLinkUrl,
				    PreviewMode = settings.PreviewMode.ToString(),
				    IsEveryoneRoleDisbaled = settings.IsEveryoneRoleDisabled,
				    IsEudDisabled = settings.IsEudDisabled,
					IsWebDesignerDisabled = settings.IsWebDesignerDisabled,
					HideEmptyCategories = settings.HideEmptyCategories,
					HiddenAdminPages = settings.HiddenAdminPages,
                    DisableEmptyReportsScheduling = settings.DisableEmptyReportsScheduling,
					EnableFplInWebDesigner = settings.EnableFplInWebDesigner,
					PreviewPagesLimit = settings.PreviewPagesLimit
				} :
				(object) new
				{
					// The non-admin shape leaves out NotificationLinkUrl, PreviewMode,
					// HiddenAdminPages and DisableEmptyReportsScheduling.
					IsEudDisabled = settings.IsEudDisabled,
					IsWebDesignerDisabled = settings.IsWebDesignerDisabled,
					HideEmptyCategories = settings.HideEmptyCategories,
					IsEveryoneRoleDisbaled = settings.IsEveryoneRoleDisabled,
					EnableFplInWebDesigner = settings.EnableFplInWebDesigner,
					PreviewPagesLimit = settings.PreviewPagesLimit
				};
		}
		
		/// <summary>
		/// Overwrites every site value at once, so a client must send all fields, not just the ones
		/// it changes.
		/// </summary>
		[Route("site")]
		public void UpdateSiteSettings(string notificationLinkUrl, PreviewMode previewMode, bool disableEveryoneRole,
			bool hideEmptyCategories, string[] hiddenAdminPages, bool disableEUD,
            bool disableEmptyReportsScheduling, bool disableWebDesigner, int previewPagesLimit)
		{
			EnsureAdminUser();

			var settings = new SiteSettings(Configuration);


			// A null or empty URL skips validation and is stored as given, which clears the link.
			if (!string.IsNullOrEmpty(notificationLinkUrl))
			{
				if (!Uri.IsWellFormedUriString(notificationLinkUrl, UriKind.Absolute))
					throw new ArsException("InvalidUri", SR.SiteSettings_NotificationLinkUriNotValid);
			}

			settings.NotificationLinkUrl = notificationLinkUrl;
            settings.IsEveryoneRoleDisabled = disableEveryoneRole;
			settings.IsEudDisabled = disableEUD;
			settings.IsWebDesignerDisabled = disableWebDesigner;
			settings.PreviewMode = previewMode;
			settings.HideEmptyCategories = hideEmptyCategories;
			// Each page name is converted with ToEnum<AdminSitePage>; the array goes through
			// IfNotNull before the conversion, and the setter turns a null array into an empty
			// stored string.
			settings.HiddenAdminPages = hiddenAdminPages.IfNotNull(a => a.Select(s => s.ToEnum<AdminSitePage>()).ToArray());
			settings.DisableEmptyReportsScheduling = disableEmptyReportsScheduling;
			settings.PreviewPagesLimit = previewPagesLimit;						

			// Nothing reaches configuration until Apply; a validation throw above leaves the
			// stored section untouched.
			settings.Apply();

			SetStatusCode(HttpStatusCode.NoContent);
		}
		#endregion SiteSettings
		#region ScheduleSecuritySettings
		[Route("schedules")]
		public object GetScheduleSecuritySettings()
		{
			EnsureAdminUser();

			// Security is returned as its enum name string.
			var scheduleConfigurationService = new ScheduleSecurityConfiguration(Configuration);
			return new
				{
					ScheduleHistoryAccess = scheduleConfigurationService.Security.ToString()
				};
		}

		[Route("schedules")]
		public void UpdateScheduleSecuritySettings(ScheduleSecurity scheduleHistoryAccess)
		{
			EnsureAdminUser();

			// Only the Security value is set before Apply writes the section back.
			var scheduleConfigurationService = new ScheduleSecurityConfiguration(Configuration)
			    {
			        Security = scheduleHistoryAccess
			    };
			scheduleConfigurationService.Apply();

			SetStatusCode(HttpStatusCode.NoContent);
		}
		#endregion ScheduleSecuritySettings
		#region SmtpSettings
		[Route("smtp")]		
		public object GetSmtpSettings()
		{
			EnsureAdminUser();

			var settings = new SmtpSettings(Configuration);

			// Both outputs stay null when the stored From value lacks the "name <address>" shape.
			string nickname, address;
			MatchAddress(settings.FromAddress, out nickname, out address);
			return new
				{
					Host = settings.Host,
					Port = settings.Port,
					Username = settings.Username,
					Password = settings.Password,
					SenderName = nickname,
					SenderEmail = address,
					UseSsl = settings.UseSsl
				};
		}

		[Route("smtp")]		
		public void UpdateSmtpSettings(SmtpParams smtpParams)
		{
			EnsureAdminUser();

			// Fill may throw on an invalid host or sender email, in which case Apply is never
			// reached and configuration is unchanged.
			var settings = new SmtpSettings(Configuration);
			settings.Fill(smtpParams);
			settings.Apply();

			SetStatusCode(HttpStatusCode.NoContent);
		}

		[Route("smtp/testing"), HttpPost]
		public object TestSmtpSettings(SmtpParams smtpParams)
		{
			EnsureAdminUser();

			// The test mail goes to the caller's own email, except for the built-in "$local_admin"
			// account.
			string address = CurrentUser.Email;
			if ("$local_admin".Equals(CurrentUser.Name))
			{
				// For the local admin, takes the first user holding the Administrator role
				// (case-insensitive; null Roles count as none) and uses that user's email; if none
				// exists, the caller's own email is kept.
				IDocumentEnvelope<User> envelope = OwinContext.OpenDocumentSession(session =>
					session.GetCollection<User>().Find().FirstOrDefault(user =>
						(user.Value.Roles ?? Enumerable.Empty<string>()).Any(r => string.Equals(r, "Administrator", StringComparison.OrdinalIgnoreCase))));

				if (envelope != null)
					address = envelope.Value.Email;
			}
			
			var msg = new MailMessage();
			msg.To.Add(address);
			msg.Subject = MailResources.Diag_SmtpSampleSubject;
			msg.Body = MailResources.Diag_SmtpSampleMessageBody;

			// The in-memory configuration returns an empty section and discards writes, so Fill
			// only populates this instance's dictionary and the stored SMTP settings are never
			// read or changed.
			var mockConfigurationService = new MockConfigService();
			var settings = new SmtpSettings(mockConfigurationService);
			try
			{
				settings.Fill(smtpParams);

				// GetSettings hands SmtpService a copy of the dictionary just filled from
				// smtpParams.
				var service = new SmtpService(settings.GetSettings());
				service.Send(msg);
			}
			catch (Exception e)
			{
				// Validation and SMTP failures of these four types come back as Result=false with
				// the exception message; any other exception propagates.
				if (e is ArgumentException || e is InvalidRequestException ||
					e is InvalidOperationException || e is SmtpException)
				{
					return new
					{
						Result = false,
						Error = e.Message
					};
				}
				throw;
			}
			return new
			{
				Result = true,
				Error = ""
			};
		}
		#endregion
		#region UiSettings

		[Route("ui")]
		public UiSetting GetUiSetting()
		{
			// Null sections are replaced with empty objects in the returned value only; nothing is
			// written back.
			return OwinContext.OpenDocumentSession(session => GetUiSettings(session));
		}

		/// <summary>
		/// Replaces all three section objects with what the client sent (including nulls); only
		/// Enabled falls back to the stored value when omitted.
		/// </summary>
		[Route("ui")]
		public void UpdateUiSettings([MapJson] UiSettingWrapper newSettings)
		{
			EnsureAdminUser();

			OwinContext.OpenDocumentSession(session =>
				{
					IDocumentEnvelope<UiSetting> uiSettings = session.GetCollection<UiSetting>().Scan().FirstOrDefault();				
					// With no stored document, an omitted Enabled takes whatever IfNotNull yields
					// for a null envelope.
					var newUiSettings = new UiSetting
					                        {
					                            Enabled = newSettings.Enabled ??
					                                      uiSettings.IfNotNull(os => os.Value.Enabled),
					                            AdminSiteSettings = newSettings.AdminSiteSettings,
					                            CommonSiteSettings = newSettings.CommonSiteSettings,
					                            PortalSiteSettings = newSettings.PortalSiteSettings
					                        };
					if (uiSettings == null)
						session.Insert(newUiSettings);
					else
						session.Update(uiSettings.Id, newUiSettings);
				});

			SetStatusCode(HttpStatusCode.NoContent);
		}

		[Route("ui/enabled")]
		public void UpdateEnabled(bool enabled)
		{
			EnsureAdminUser();

			OwinContext.OpenDocumentSession(session =>
			{
				UpdateUi(session, uiSettings => uiSettings.Enabled = enabled);
				// Set inside the session callback, after UpdateUi has finished without throwing.
				SetStatusCode(HttpStatusCode.NoContent);
			});
		}

		[Route("ui/common")]
		public void UpdateUiCommonSetting([MapJson] UiCommonSettings newCommonSettings)
		{
			EnsureAdminUser();

			OwinContext.OpenDocumentSession(session =>
			{
				UpdateUi(session, uiSettings => uiSettings.CommonSiteSettings = newCommonSettings);
				SetStatusCode(HttpStatusCode.NoContent);
			});
		}

		[Route("ui/portal")]
		public void UpdateUiPortalSetting([MapJson] UiSiteSettings newPortalSettings)
		{
			EnsureAdminUser();

			OwinContext.OpenDocumentSession(session =>
			{
				UpdateUi(session, uiSettings => uiSettings.PortalSiteSettings = newPortalSettings);
				SetStatusCode(HttpStatusCode.NoContent);
			});
		}

		[Route("ui/admin")]
		public void UpdateUiAdminSetting([MapJson] UiSiteSettings newAdminSettings)
		{
			EnsureAdminUser();

			OwinContext.OpenDocumentSession(session =>
			{
				UpdateUi(session, uiSettings => uiSettings.AdminSiteSettings = newAdminSettings);
				SetStatusCode(HttpStatusCode.NoContent);
			});
		}

		/// <summary>
		/// Applies one property change to the stored UiSetting and saves it, leaving its other
		/// sections as they were; creates the document when none exists yet.
		/// </summary>
		private void UpdateUi(IDocumentSession session, Action<UiSetting> updateProperty)
		{
			IDocumentCollection<UiSetting> uiSettingsCollection = session.GetCollection<UiSetting>();
			// Only the first UiSetting found by the scan is used; the code treats the collection
			// as holding a single document.
			IDocumentEnvelope<UiSetting> uiSettings = uiSettingsCollection.Scan().FirstOrDefault();

			if (uiSettings == null)
			{
				var newAdminSettings = new UiSetting();
				updateProperty(newAdminSettings);
				uiSettingsCollection.Add(newAdminSettings);
			}
			else
			{
				UiSetting value = uiSettings.Value;
				updateProperty(value);
				session.Update(uiSettings.Id, value);
			}
		}

		/// <summary>
		/// Expects a gzip-compressed request body; it is decompressed before anything else looks at
		/// it.
		/// </summary>
		[Route("ui/images"), HttpPost]
		public CreateResponse UploadSettingImage(Stream content)
		{
			// The null check runs before the admin check, so a missing body fails with
			// ArgumentNullException regardless of the caller.
			if (content == null)
				throw new ArgumentNullException("content");
			
			EnsureAdminUser();

			var zippedBinary = content.ToByteArray();
			var data = zippedBinary.DecompressGZip();

			// The MIME type stored with the resource comes from inspecting the decompressed bytes,
			// not from request headers.
			Image imageDoc = DescribeImpl.DescribeImage(data);

			return OwinContext.OpenDocumentSession(session =>
				{
					// The uncompressed image bytes are written into the new resource through the
					// callback.
					DocumentId resourceId = session.Resources().Add(new Resource { MimeType = imageDoc.MimeType, Name = "customui-image" },
						s =>
							{
								s.Write(data, 0, data.Length);
							});

					// Shares the resource with the "Everyone" and "Anonymous" names.
					session.Share<Resource>(resourceId, "Everyone", "Anonymous");

					// Returns 201 Created with the new resource id, which the client needs to
					// reference the image.
					SetStatusCode(HttpStatusCode.Created);
					return new CreateResponse { Id = resourceId };
				});
		}

		#endregion UiSettings
		#endregion Routes		
		
		#region SettingsServices
		/// <summary>
		/// Holds one configuration section as a mutable string dictionary; subclasses read and
		/// write typed values through Settings and call Apply to persist.
		/// </summary>
		internal abstract class SettingsBase
		{
			private readonly ConfigurationSection _section;
			private readonly IConfiguration _configuration;
			private readonly Lazy<IDictionary<string, string>> _settings;

			protected SettingsBase(IConfiguration configuration, ConfigurationSection section)
			{
				if (configuration == null)
					throw new ArgumentNullException("configuration");

				_configuration = configuration;
				_section = section;
				// Deferred until the first Settings access; a null section from configuration
				// becomes an empty dictionary, so getters fall back to their defaults.
				_settings = new Lazy<IDictionary<string, string>>(() =>
					_configuration.Get(section) ?? new Dictionary<string, string>());
			}

			protected IDictionary<string, string> Settings
			{
				get { return _settings.Value; }
			}

			/// <summary>
			/// Writes the entire dictionary, so keys loaded but not modified are written back
			/// unchanged alongside edited ones.
			/// </summary>
			public void Apply()
			{
				_configuration.Set(_section, Settings);
			}
		}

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
			/// <summary>
			/// PreviewPagesLimit is read and written under this exact key string, so both accessors
			/// stay consistent with each other.
			/// </summary>
			private const string PreviewPagesLimitKey = "PreviewPagesLimit ";
			/// <summary>
			/// Returned by HiddenAdminPages when the stored lookup yields null, so Stylesheets is
			/// hidden by default.
			/// </summary>
			private readonly AdminSitePage[] _defaultHiddenPages = { AdminSitePage.Stylesheets };

			public SiteSettings(IConfiguration configuration)
				: base(configuration, ConfigurationSection.SiteSettings)
			{
			}

            public int PreviewPagesLimit
            {
                // Defaults to 0 when the key is not present.
                get { return Settings.GetSafe(PreviewPagesLimitKey, 0); }
                set { Settings[PreviewPagesLimitKey] = value.ToString(); }
            }

			public string NotificationLinkUrl
			{
				get { return Settings.GetSafe(NotificationLinkUrlKey, String.Empty); }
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
			/// Read from the application's appSettings, not from the site section, so Apply neither
			/// saves nor changes it; a missing or non-boolean value gives true.
			/// </summary>
			public bool EnableFplInWebDesigner
			{
				get
				{
					bool enableFpl;
					if (!Boolean.TryParse(ConfigurationManager.AppSettings["EnableFplInWebDesigner"], out enableFpl))
						enableFpl = true;
					return enableFpl;
				}
			}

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

			public AdminSitePage[] HiddenAdminPages
			{ 
				get
				{
					// A stored "Reports,Schedules" splits into two enum values; an empty stored
					// string splits to an empty array, which is not null, so the default is not
					// used for it.
					return Settings.GetSafe(HiddenAdminPagesKey).IfNotNull(str => (
						str.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
							.Select(a => a.ToEnum<AdminSitePage>())
							.ToArray())) ?? _defaultHiddenPages;
				}
				set
				{
					// Pages are joined with commas in the form the getter splits; a null array is
					// stored as an empty string, which reads back as no hidden pages.
					Settings[HiddenAdminPagesKey] = value.IfNotNull(a => string.Join(",", a.Select(page => page.ToString()))) ?? string.Empty;
				}	
			}			
		}

		/// <summary>
		/// Bound from the request body; read-only carrier of SMTP form values consumed by
		/// SmtpSettings.Fill.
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

		    public SmtpParams([FromBody] string host, [FromBody] int port, [FromBody] string username,
		        [FromBody] string password, [FromBody] string senderName, [FromBody] string senderEmail,
		        [FromBody] bool useSsl)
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
		/// Keys come from SmtpService.Settings, so the dictionary built here is in the form
		/// SmtpService takes in its constructor.
		/// </summary>
		internal class SmtpSettings : SettingsBase
		{
			public SmtpSettings(IConfiguration configuration)
				: base(configuration, ConfigurationSection.SmtpSettings)
			{
			}

			public string Host
			{
				get { return Settings.GetSafe(SmtpService.Settings.Host, String.Empty); }
				set { Settings[SmtpService.Settings.Host] = value; }
			}

			public int Port
			{
				get { return Settings.GetSafe(SmtpService.Settings.Port, 25); }
				// Stored with the invariant culture so the number text does not vary with the
				// server locale; defaults to 25 when absent.
				set { Settings[SmtpService.Settings.Port] = ((int)value).ToString(CultureInfo.InvariantCulture); }
			}

			public string Username
			{
				get { return Settings.GetSafe(SmtpService.Settings.Username, String.Empty); }
				set { Settings[SmtpService.Settings.Username] = value; }
			}

			public string Password
			{
				get { return Settings.GetSafe(SmtpService.Settings.Password, String.Empty); }
				set { Settings[SmtpService.Settings.Password] = value; }
			}

			public string FromAddress
			{
				get { return Settings.GetSafe(SmtpService.Settings.From, String.Empty); }
				set { Settings[SmtpService.Settings.From] = value; }
			}

			public bool UseSsl
			{
				get { return Settings.GetSafe(SmtpService.Settings.UseSsl, false); }
				set { Settings[SmtpService.Settings.UseSsl] = value.ToString(); }
			}

			/// <summary>
			/// Copies request values into the dictionary, validating host and sender email only
			/// when they are non-empty; an invalid email throws after Host, Port, Username and
			/// Password are already set in memory.
			/// </summary>
			public void Fill(SmtpParams p)
			{
				if (!String.IsNullOrEmpty(p.Host))
					ValidateRegEx(p.Host, HostValidationRegex, "InvalidHost", SR.HostValidationErrorMessage);

				Host = p.Host ?? "";
				Port = p.Port;
				Username = p.Username;
				Password = p.Password;

				if (!String.IsNullOrEmpty(p.SenderEmail))
					ValidateRegEx(p.SenderEmail, EmailValidationRegex, "InvalidEmail", SR.EmailValidationErrorMessage);

				// Combines name and email as "name <email>"; MatchAddress splits this back on
				// read. With the name "Ops" and no email the stored text is "Ops <>", which
				// MatchAddress cannot match, so both fields read back as null.
				FromAddress = String.Format("{0} <{1}>", p.SenderName ?? String.Empty, p.SenderEmail ?? String.Empty);

				UseSsl = p.UseSsl;
			}

			/// <summary>
			/// Returns a copy, so the caller's dictionary is independent of this instance's
			/// Settings.
			/// </summary>
			public IDictionary<string, string> GetSettings()
			{
				return new Dictionary<string, string>(Settings);
			}
		}
		#endregion SettingsServices
		
		#region Aux. classes
		/// <summary>
		/// Values are stored and parsed by name in the comma-separated HiddenAdminPages setting.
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
            ReportTemplates,
		}
		internal enum PreviewMode
		{
			Flash,
			HTML5,
			JSViewer
		}		
		internal class MockConfigService : IConfiguration
		{
			public IDictionary<string, string> Get(ConfigurationSection section)
			{
				return new Dictionary<string, string>();
			}

			public void Set(ConfigurationSection section, IDictionary<string, string> settings)
			{
			}
		}
		/// <summary>
		/// Enabled is nullable so UpdateUiSettings can tell an omitted flag from false.
		/// </summary>
		internal class UiSettingWrapper
		{
			public bool? Enabled { get; set; }
			public UiSiteSettings PortalSiteSettings { get; set; }
			public UiSiteSettings AdminSiteSettings { get; set; }
			public UiCommonSettings CommonSiteSettings { get; set; }
		}
		#endregion Aux. classes
		#endregion Nested Types

		#region Private Members
		/// <summary>
		/// Throws ArsException carrying the given error code and message when the value does not
		/// match.
		/// </summary>
		private static void ValidateRegEx(string val, Regex regex, string erorCode, string message)
		{
			if (!regex.IsMatch(val))
				throw new ArsException(erorCode, message);
		}

		private static void MatchAddress(string address, out string username, out string email)
		{
			username = null;
			email = null;

			if (address == null)
				return;

			// The name group is lazy and the space before the bracket optional, so " <x>" yields
			// an empty name and x; the email group needs at least one character inside the
			// brackets.
			var regexMail = new Regex(@"(?<name>.*?) ?\<(?<email>[^\>]+)\>", RegexOptions.Singleline);
			Match match = regexMail.Match(address);

			if (!match.Success || match.Groups["name"] == null || match.Groups["email"] == null)
				return;

			username = match.Groups["name"].Value;
			email = match.Groups["email"].Value;
		}

		private static UiSetting GetUiSettings(IDocumentSession session)
		{
			IDocumentEnvelope<UiSetting> uiSettings = session.GetCollection<UiSetting>().Scan().FirstOrDefault();

			// A missing document yields a fresh UiSetting, so GET always returns an object with
			// all three sections non-null.
			var result = uiSettings != null ? uiSettings.Value : new UiSetting();
			if (result.CommonSiteSettings == null)
				result.CommonSiteSettings = new UiCommonSettings();
			if (result.PortalSiteSettings == null)
				result.PortalSiteSettings = new UiSiteSettings();
			if (result.AdminSiteSettings == null)
				result.AdminSiteSettings = new UiSiteSettings();

			return result;
		}
		#endregion Private Members
	}
}
