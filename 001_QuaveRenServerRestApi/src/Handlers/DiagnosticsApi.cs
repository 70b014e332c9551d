/*
 * Serves an admin-only diagnostics endpoint that runs a diagnostic service over a set of fixture
 * types and returns the outcome either as a JSON category tree or as a zip holding a plain-text
 * report. GetDiagnostics checks admin rights, builds request-derived parameters (token, user
 * email, site paths, public URL) and passes them to the service. For JSON, top-level tests and
 * most top-level categories are merged by name under one "Server" category, followed by the
 * categories keyed as Diagnostics. Each category's Status is computed lazily as the most severe
 * status beneath it. For zip, ZipFormatter writes the whole tree as en-US text into an in-memory
 * archive and then copies it to the response body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Configuration;
using System.Globalization;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Remoting.Diagnostics;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuaveRen.Server.RestApi.Diagnostics;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/diagnostics")]
	internal class DiagnosticsApi : BaseApi
	{
		public DiagnosticsApi(IOwinContext ctx, IDiagnosticService diagnosticService) : base(ctx)
		{
			// When no service is passed in, a default one is built from the request context.
			DiagnosticService = diagnosticService ?? CreateDiagnosticsService(OwinContext);
		}

		private IDiagnosticService DiagnosticService { get; set; }

#pragma warning disable 3002
		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings
		{
			get { return BaseJsonSettings; }
		}
#pragma warning restore 3002

		[Route("/")]
		public async Task<DiagnosticsReport> GetDiagnostics([FromUri]bool zip)
		{
			// The admin check comes before any diagnostic runs or any response header is set.
			this.EnsureAdminUser();
			var result = DiagnosticService.Diagnose(null, GetParameters());
			if (zip)
			{
				// Headers must be set before the body is written; after the archive is copied into
				// the body, the method returns null because the payload is already written.
				OwinContext.Response.ContentType = "application/x-zip-compressed";
				OwinContext.Response.Headers.Set("Content-Disposition", "attachment; filename=\"diagnostic-report.zip\"");
				await ZipFormatter.ProcessZip(result, OwinContext.Response.Body);
				return null;
			}
			return new DiagnosticsReport() { Categories = ConvertDiagnosticsResult(result) };
		}

		private static IDiagnosticService CreateDiagnosticsService(IOwinContext ctx)
		{
			// These fixture types are always included; the designer fixture is added only if its
			// assembly can be resolved.
			var tests = new List<Type> { typeof(EnvironmentLab), typeof(CrossDomainFixture), typeof(SiteFixture), typeof(SmtpFixture), typeof(ServiceFixture), typeof(InstallerFixture) };
			try
			{
				// Type.GetType returns null for an unknown type, but loading its assembly can
				// still throw; the empty catch swallows that, so diagnostics then run without this
				// fixture.
				var designerFixtureType = Type.GetType("QuaveRen.Server.ReportServices.DesignerFixture, QuaveRen.Server.ReportServices, Culture=neutral, PublicKeyToken=d557f2f30a260da2");
				if (designerFixtureType != null) tests.Add(designerFixtureType);
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch //nop
			{ }
			return new DiagnosticService(new ConfigurationProvider(tests.ToArray()), RestServices.GetService<QuaveRen.Server.Servicing.IServiceProvider>(ctx));
		}

		private IDictionary<string, string> GetParameters()
		{
			var result = new Dictionary<string, string>();
			// A null email becomes an empty string so that the parameter is still present.
			var email = CurrentUser.Email ?? string.Empty;
			result.Add("authToken", AuthToken);
			result.Add("currentUserEmail", email);
			var sitePath = SearchSiteRoot();
			// The forwarded headers take priority over the raw request, so the reported URL
			// reflects the externally visible address.
			var originalUri = OwinContext.Request.Headers["X-ARS-Original-URI"] ?? OwinContext.Request.Uri.ToString();
			var applicationPath = OwinContext.Request.Headers["X-ARS-AppPath"] ?? OwinContext.Request.PathBase.Value;
			var websiteUrl = new UriBuilder(new Uri(originalUri).GetLeftPart(UriPartial.Authority)) { Path = applicationPath };
			result.Add("websitePath", sitePath);
			result.Add("applicationPath", applicationPath);
			// If no site root was found, this becomes the relative path "Bin".
			result.Add("siteBinDirectory", Path.Combine(sitePath, "Bin"));
			// This is null when the setting is absent.
			result.Add("logDirectory", ConfigurationManager.AppSettings["Settings.LogsDirectory"]);
			result.Add("websiteUrl", websiteUrl.Uri.ToString());
			return result;
		}

		/// <summary>
		/// Search root directory of the Reporting Service site by moving up from current location.
		/// </summary>
		/// <returns>Service installation root path</returns>
		private static string SearchSiteRoot()
		{
			// Walks upward one directory at a time, checking each level for a "Site" child,
			// nearest level first. When no ancestor has one, the walk ends at the root and returns
			// an empty string.
			var searchDir = Directory.GetParent(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
			do
			{
				var testDir = Path.Combine(searchDir.FullName, "Site");
				if (Directory.Exists(testDir)) return testDir;
				searchDir = searchDir.Parent;
			} while (searchDir != null);
			return "";
		}

		public class DiagnosticsReport
		{
			public DiagCategory[] Categories { get; set; }
		}


		public class DiagCategory
		{
			/// <summary>
			/// Computed once, on the first read of Status. SubCategories and Tests must therefore
			/// be filled in before then, and later changes do not alter the cached status.
			/// </summary>
			private readonly Lazy<DiagRecordStatus> _status;

			public DiagCategory()
			{
				_status = new Lazy<DiagRecordStatus>(() =>
				{
					var subCategories = SubCategories ?? Enumerable.Empty<DiagCategory>();
					var tests = Tests ?? Enumerable.Empty<DiagTest>();
					// Takes the maximum by enum order, seeded with Information. For example, tests
					// Healthy and Warning plus a subcategory at Error give Error, and an empty
					// category gives Information. Union's removal of duplicates does not affect
					// the maximum.
					return subCategories.Select(a => a.Status).Union(tests.Select(a => a.Status)).Aggregate(DiagRecordStatus.Information, (acc, item) => acc > item ? acc : item);
				});
			}

			public string Name { get; set; }
			public object[] NameData { get; set; }
			public DiagCategory[] SubCategories { get; set; }
			public DiagTest[] Tests { get; set; }

			[JsonConverter(typeof(StringEnumConverter))]
			public DiagRecordStatus Status
			{
				get { return _status.Value; }
			}
		}

		public class DiagTest
		{
			public DiagMessage Message { get; set; }
			[JsonConverter(typeof(StringEnumConverter))]
			public DiagRecordStatus Status { get; set; }
			public string HelpCode { get; set; }
			public DiagMessage[] Details { get; set; }
			public string ExceptionDetails { get; set; }
		}

		/// <summary>
		/// Member order is significant, because category status picks the highest value.
		/// </summary>
		internal enum DiagRecordStatus
		{
			Information,
			Healthy,
			Warning,
			Error
		}

		private static DiagCategory[] ConvertDiagnosticsResult(DiagnosticResult result)
		{
			// Category keys are compared case-insensitively against the Diagnostics name. Matching
			// categories stay at the top level, and all others go under Server.
			var diagnostics = result.Items.OfType<DiagnosticCategory>().Where(category => string.Equals(category.Name.MessageKey, Categories.Diagnostics.ToString(), StringComparison.OrdinalIgnoreCase));
			var serverDiagnostics = result.Items.OfType<DiagnosticCategory>().Where(category => !string.Equals(category.Name.MessageKey, Categories.Diagnostics.ToString(), StringComparison.OrdinalIgnoreCase));
			// Tests found directly at the top level are wrapped in a synthetic category placed
			// inside Server.
			var diagEntry = new DiagCategory() { Name = "Diagnostics", Tests = result.Items.OfType<DiagnosticTest>().Select(ConvertTestItem).ToArray() };
			// Server children that share a Name are merged into one node.
			var resultCategory = new DiagCategory { Name = "Server", SubCategories = MergeCategories(new[] { diagEntry }.Concat(serverDiagnostics.Select(ConvertCategoryItem))) };
			// The result is always Server first, then each Diagnostics-keyed category unmerged, in
			// source order.
			return (new[] { resultCategory }.Concat(diagnostics.Select(ConvertCategoryItem))).ToArray();
		}

		private static DiagCategory[] MergeCategories(IEnumerable<DiagCategory> categories)
		{
			// GroupBy keeps keys in order of first appearance, so merging does not reorder
			// categories.
			return categories.GroupBy(a => a.Name, MergeCategory).ToArray();
		}

		/// <summary>
		/// Merges same-named categories recursively. Subcategories are pooled and merged again by
		/// name, tests are concatenated in order, and NameData comes from the first category that
		/// has it. Empty results become null. For example, two "Web" nodes, each with one test and
		/// a "Bindings" child, become one "Web" with two tests and one merged "Bindings".
		/// </summary>
		private static DiagCategory MergeCategory(string name, IEnumerable<DiagCategory> categories)
		{
			// Materialized because the group is enumerated three times below.
			categories = categories.ToArray();
			var subCategories = categories.SelectMany(a => a.SubCategories ?? Enumerable.Empty<DiagCategory>()).GroupBy(a => a.Name, MergeCategory).ToArray();
			var tests = categories.SelectMany(a => a.Tests ?? Enumerable.Empty<DiagTest>()).ToArray();
			var nameData = categories.Select(a => a.NameData).FirstOrDefault(d => d != null);
			return new DiagCategory() { Name = name, NameData = nameData, SubCategories = subCategories.Length > 0 ? subCategories : null, Tests = tests.Length > 0 ? tests : null };
		}

		private static DiagCategory ConvertCategoryItem(DiagnosticCategory category)
		{
			return new DiagCategory()
			{
				Name = category.Name.IfNotNull(name => name.MessageKey),
				NameData = category.Name.IfNotNull(name => (object[])name.Data),
				SubCategories = category.Items.IfNotNull(a => a.OfType<DiagnosticCategory>().Select(ConvertCategoryItem).ToArray()),
				Tests = category.Items.IfNotNull(a => a.OfType<DiagnosticTest>().Select(ConvertTestItem).ToArray())
			};
		}

		private static DiagTest ConvertTestItem(DiagnosticTest test)
		{
			var message = new DiagMessage(test.Description.IfNotNull(m => m.MessageKey), test.Description.IfNotNull(m => ((object[])m.Data).Select(d => d.ToString()).ToArray()));
			// Details and exception text are sent only when the status is not the enum's zero
			// value.
			var hasDetails = test.Status != default(DiagnosticTestStatus);
			return new DiagTest()
			{
				Message = message,
				Details = hasDetails ? test.Detail.IfNotNull(detail => detail.Information) : null,
				ExceptionDetails = hasDetails ? test.Detail.IfNotNull(detail => detail.Exception).IfNotNull(a => a.ToString()) : null,
				Status = ConvertStatus(test.Status),
				HelpCode = test.HelpCode
			};
		}

		/// <summary>
		/// No maps to Healthy, while Yes and Unknown map to Information. Any other value throws,
		/// which fails the whole conversion.
		/// </summary>
		private static DiagRecordStatus ConvertStatus(DiagnosticTestStatus status)
		{
			switch (status)
			{
				case DiagnosticTestStatus.Error:
					return DiagRecordStatus.Error;
				case DiagnosticTestStatus.Warning:
					return DiagRecordStatus.Warning;
				case DiagnosticTestStatus.No:
					return DiagRecordStatus.Healthy;
				case DiagnosticTestStatus.Unknown:
				case DiagnosticTestStatus.Yes:
					return DiagRecordStatus.Information;
				default:
					throw new NotSupportedException();
			}
		}

		private static class ZipFormatter
		{
			private const string DiagnosticReportName = "DiagnosticReport.txt";

			public static async Task ProcessZip(DiagnosticResult result, Stream outputStream)
			{
				// The archive is written into memory with leaveOpen set, so that disposing it
				// completes the zip structure while zipOutput stays usable. Only after that is the
				// stream rewound and copied to the response.
				using (var zipOutput = new MemoryStream())
				{
					using (var zip = new ZipArchive(zipOutput, ZipArchiveMode.Create, true))
					{
						using (var stream = zip.CreateEntry(DiagnosticReportName).Open())
						{
							using (var writer = new StreamWriter(stream))
							{
								foreach (var item in result.Items)
								{
									ProcessZipItem(writer, item);
								}
								// Pending text is flushed into the entry before the entry and
								// archive are disposed.
								writer.Flush();
								stream.Flush();
							}
						}
					}
					zipOutput.Seek(0, SeekOrigin.Begin);
					await zipOutput.CopyToAsync(outputStream);
				}
			}

			private static void ProcessZipItem(StreamWriter writer, DiagnosticItem item)
			{
				var category = item as DiagnosticCategory;
				var test = item as DiagnosticTest;
				if (category != null)
				{
					// Category names are looked up under a "Diag_Category_" prefixed resource key.
					writer.Write("Category {0}:", FormatCategoryName(category.Name, ZipMessagesCulture));
					writer.WriteLine();
					foreach (var subItem in category.Items)
					{
						ProcessZipItem(writer, subItem);
					}
				}
				else if (test != null)
				{
					// Status is written by its enum member name, not converted the way the JSON
					// path converts it.
					writer.Write("{0}: {1}", test.Status, FormatDiagMessage(test.Description, ZipMessagesCulture));
					writer.WriteLine();
					if (test.Detail != null)
					{
						foreach (var info in test.Detail.Information)
						{
							writer.WriteLine(FormatDiagMessage(info, ZipMessagesCulture));
						}
						// WriteLine(object) writes the exception's ToString, or an empty line when
						// there is none.
						writer.WriteLine(test.Detail.Exception);
					}
				}
			}

			private static string FormatCategoryName(DiagMessage categoryName, CultureInfo culture)
			{
				return FormatDiagMessage("Diag_Category_" + categoryName.MessageKey, (object[])categoryName.Data, culture);
			}

			private static string FormatDiagMessage(DiagMessage message, CultureInfo culture)
			{
				return FormatDiagMessage(message.MessageKey, (object[])message.Data, culture);
			}

			/// <summary>
			/// An empty key joins the data with spaces, so [1, "x"] gives "1 x". An unknown key is
			/// traced as a warning and returned as is. Otherwise the resource is used as a format
			/// string for the data.
			/// </summary>
			private static string FormatDiagMessage(string messageKey, object[] data, CultureInfo culture)
			{
				CultureInfo formatProvider = culture ?? CultureInfo.CurrentCulture;
				if (string.IsNullOrEmpty(messageKey))
				{
					return String.Join(" ", data.Select(x => Convert.ToString(x, formatProvider)).ToArray());
				}
				var format = DiagMessages.ResourceManager.GetString(messageKey, culture);
				if (format == null)
				{
					QuaveRen.Server.Diagnostics.DiagContext.Global.TraceWarning("Missed diagnostic message resource: {0}", messageKey);
					return messageKey;
				}
				return String.Format(formatProvider, format, data);
			}

            /// <summary>
            /// A fixed culture makes the report text independent of the server's current culture.
            /// </summary>
            private static CultureInfo ZipMessagesCulture
			{
				get
				{
					return CultureInfo.GetCultureInfo("en-US");
				}
			}
		}
	}
}
