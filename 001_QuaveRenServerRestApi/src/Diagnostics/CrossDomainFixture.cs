/*
 * Checks that the site's crossdomain.xml policy, and for an application in a virtual directory
 * also the policy there, lets the site's own host call it with a SOAPAction header.
 * DiagnoseCrossDomain chooses the root or virtual-directory path from applicationPath. It fetches
 * policies through Download, reads single values through the Get helpers and passes full root
 * checks to VerifyRoot. All findings for one run are recorded through DiagAssert inside a single
 * DiagAssert.Record scope.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using QuaveRen.Server.Remoting.Diagnostics;

namespace QuaveRen.Server.RestApi.Diagnostics
{
    internal sealed class CrossDomainFixture
    {
		[DiagnosticTest(Category = Categories.Security, AreParametersRequired = true)]
		public void DiagnoseCrossDomain(string websiteUrl, string applicationPath)
		{
			// Both separator kinds are trimmed, so an applicationPath of "", "/" or "\" counts as
			// the site root.
			if (string.IsNullOrEmpty(applicationPath.Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)))
			{
				// root application virtual directory
				var uriBuilder = new UriBuilder(websiteUrl);
				var uri = new Uri(uriBuilder.Uri, "crossdomain.xml");

				XElement policy = null;

				using (DiagAssert.Record(DiagMessage.Create("SitePolicyValid", uri, uriBuilder.Uri), DiagMessage.Create("CrossDomainInfo")))
				{
					DiagAssert.RecordThat(() => (policy = Download(uri)) != null,
						DiagMessage.Create("SitePolicyNotExist", uri),
						DiagMessage.Create("SitePolicyNotExistInfo"));

					// GetSiteControl returns "master-only" when the policy names no site-control
					// value, so only an explicit "none" fails here.
					DiagAssert.RecordThat(GetSiteControl(policy) != "none",
						DiagMessage.Create("PolicyNotPermitted", uri),
						DiagMessage.Create("PolicyNotPermittedInfo"));

					VerifyRoot(uri, policy);
				}
			}
			else
			{
				// virtual directory
				var uriBuilder = new UriBuilder(websiteUrl);
            
				// Clearing the path points the builder at the host root, which gives the site-wide
				// policy URL.
				uriBuilder.Path = null;
				var root = new Uri(uriBuilder.Uri, "crossdomain.xml");
            
				uriBuilder.Path = applicationPath + "/";
				var vDir = new Uri(uriBuilder.Uri, "crossdomain.xml");

				XElement rootPolicy = null;
				XElement vDirPolicy = null;

				using (DiagAssert.Record(DiagMessage.Create("VDirPolicyValid", vDir, uriBuilder.Uri), DiagMessage.Create("CrossDomainInfo")))
				{
					DiagAssert.RecordThat(() => (rootPolicy = Download(root)) != null,
						DiagMessage.Create("SitePolicyNotExist", root),
						DiagMessage.Create("SitePolicyNotExistInfo"));

					var siteControl = GetSiteControl(rootPolicy);

					DiagAssert.RecordThat(siteControl != "none",
						DiagMessage.Create("PolicyNotPermitted", root),
						DiagMessage.Create("PolicyNotPermittedInfo"));

					// Under master-only, whether stated or defaulted, only the root policy counts,
					// so the directory policy is never fetched and the root is verified alone.
					if (siteControl == "master-only")
					{
						VerifyRoot(root, rootPolicy);
						return;
					}

					// Download throws when the file cannot be fetched or parsed. That case is
					// reported only as a warning, and the check falls back to the root policy.
					try
					{
						vDirPolicy = Download(vDir);
					}
					catch
					{
						DiagAssert.Warning(DiagMessage.Create("VDirPolicyNotExist", vDir),
							DiagMessage.Create("VDirPolicyNotExistInfo"));

						VerifyRoot(root, rootPolicy);
						return;
					}

					var rootDomains = GetAllowedDomains(rootPolicy);
					var vDirDomains = GetAllowedDomains(vDirPolicy);
					// A grant in either policy is enough, and both policies are tested against the
					// root host. For example, a root domain of "*" passes even when the directory
					// policy has no allow-access-from element.
					DiagAssert.RecordThat(rootDomains == "*" || vDirDomains == "*" || rootDomains.Contains(root.Host) || vDirDomains.Contains(root.Host),
						DiagMessage.Create("VDirPolicyDomainNotValid", root, vDir, root.Host),
						DiagMessage.Create("PolicyDomainNotValidInfo"));

					var rootRequests = GetRequestDomains(rootPolicy);
					var vDirRequests = GetRequestDomains(vDirPolicy);
					DiagAssert.RecordThat(rootRequests == "*" || vDirRequests == "*" || rootRequests.Contains(root.Host) || vDirRequests.Contains(root.Host),
						DiagMessage.Create("VDirPolicyRequestHeadersDomainNotValid", root, vDir, root.Host),
						DiagMessage.Create("PolicyRequestHeadersDomainNotValidInfo"));

					// Either policy may allow the SOAPAction header, and the match is a substring
					// test on the attribute's raw text.
					var rootHeaders = GetRequestHeaders(rootPolicy);
					var vDirHeaders = GetRequestHeaders(vDirPolicy);
					DiagAssert.RecordThat(rootHeaders == "*" || vDirHeaders == "*" || rootHeaders.Contains("SOAPAction") || vDirHeaders.Contains("SOAPAction"),
						DiagMessage.Create("VDirPolicyRequestHeadersNotValid", root, vDir, root.Host),
						DiagMessage.Create("PolicyRequestHeadersNotValidInfo"));
				}
			}
		}

		private static XElement Download(Uri uri)
		{
			var webClient = new WebClient();
			// Only the root element is returned and its name is not checked, so any well-formed
			// XML document is accepted as a policy.
			return XDocument.Parse(webClient.DownloadString(uri)).Root;
		}

		/// <summary>
		/// Reads the permitted-cross-domain-policies attribute of the first site-control element
		/// and falls back to "master-only" when the element or the attribute is absent.
		/// </summary>
		private static string GetSiteControl(XContainer rootPolicy)
		{
			var siteControl = rootPolicy.Elements("site-control").FirstOrDefault();
			if (siteControl != null)
			{
				var permitted = siteControl.Attributes("permitted-cross-domain-policies").FirstOrDefault();
				if (permitted != null)
				{
					return permitted.Value;
				}
			}
			return "master-only";
		}

		/// <summary>
		/// This helper and the two after it read only the first matching element and attribute.
		/// They return string.Empty instead of null when either is missing, so the Contains calls
		/// in DiagnoseCrossDomain never receive null.
		/// </summary>
		private static string GetAllowedDomains(XContainer policy)
		{
			var allow = policy.Elements("allow-access-from").FirstOrDefault();
			if (allow != null)
			{
				var domain = allow.Attributes("domain").FirstOrDefault();
				if (domain != null)
				{
					return domain.Value;
				}
			}
			return string.Empty;
		}

		private static string GetRequestDomains(XContainer policy)
		{
			var headers = policy.Elements("allow-http-request-headers-from").FirstOrDefault();
			if (headers != null)
			{
				var domain = headers.Attributes("domain").FirstOrDefault();
				if (domain != null)
				{
					return domain.Value;
				}
			}
			return string.Empty;
		}

		private static string GetRequestHeaders(XContainer policy)
		{
			var allow = policy.Elements("allow-http-request-headers-from").FirstOrDefault();
			if (allow != null)
			{
				var headers = allow.Attributes("headers").FirstOrDefault();
				if (headers != null)
				{
					return headers.Value;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Runs the full root checks in order: an allow-access-from domain, then an
		/// allow-http-request-headers-from element, then its domain and headers. First() throws
		/// when an element or attribute is absent, and the lambda forms pass that to RecordThat.
		/// Later checks use the domains and requests values captured by earlier lambdas.
		/// </summary>
		private static void VerifyRoot(Uri uri, XContainer policy)
		{
			string domains = null;
			DiagAssert.RecordThat(() =>
			{
				domains = policy.Elements("allow-access-from").First().Attributes("domain").First().Value;
			},
				DiagMessage.Create("SitePolicyNoDomainRecord", uri),
				DiagMessage.Create("SitePolicyNoDomainRecordInfo"));

			// The test is a substring match, so a domain list such as "a.test b.test" passes for
			// host b.test.
			DiagAssert.RecordThat(domains == "*" || domains.Contains(uri.Host),
				DiagMessage.Create("SitePolicyDomainNotValid", uri, uri.Host),
				DiagMessage.Create("PolicyDomainNotValidInfo"));

			XElement requests = null;
			DiagAssert.RecordThat(() =>
			{
				requests = policy.Elements("allow-http-request-headers-from").First();
			},
				DiagMessage.Create("SitePolicyNoRequestHeadersRecord", uri),
				DiagMessage.Create("SitePolicyNoRequestHeadersRecordInfo"));

			DiagAssert.RecordThat(() =>
			{
				var domain = requests.Attributes("domain").First().Value;
				return domain == "*" || domain.Contains(uri.Host);
			},
				DiagMessage.Create("SitePolicyRequestHeadersDomainNotValid", uri, uri.Host),
				DiagMessage.Create("PolicyRequestHeadersDomainNotValidInfo"));

			DiagAssert.RecordThat(() =>
			{
				var headers = requests.Attributes("headers").First().Value;
				return headers == "*" || headers.Contains("SOAPAction");
			},
				DiagMessage.Create("SitePolicyRequestHeadersNotValid", uri),
				DiagMessage.Create("PolicyRequestHeadersNotValidInfo"));
		}
	}
}
