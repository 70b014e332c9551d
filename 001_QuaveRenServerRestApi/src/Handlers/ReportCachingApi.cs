/*
 * Reads and edits a report's cache setting, which is stored as a policy of type Cache targeting
 * the report id. The read reports whether such a policy exists and gives its expiration as text.
 * The update inserts or updates that policy when Enabled is true and deletes it when Enabled is
 * false. Expiration strings go through ParseExpiration, which falls back to one hour.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using QuaveRen.Server.Caching;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi.Extensions;
using Microsoft.Owin;
using TeslaDb.Server;
using Owin.Routing;
using QuaveRen.Server.Scheduling;

namespace QuaveRen.Server.RestApi.Handlers
{

	[RoutePrefix("api/reports/{id}/caching")]
	internal class ReportCachingApi : BaseApi
	{
		public class CachingContract
		{
			public bool Enabled { get; set; }
			public string Expiration { get; set; }
		}

		private static readonly TimeSpan DefaultExpiration = TimeSpan.FromHours(1);

		public ReportCachingApi(IOwinContext owinContext, IControllerService controller) : base(owinContext)
		{
			if (controller == null)
				throw new ArgumentNullException("controller");
			Controller = controller;
		}

		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

		public IControllerService Controller { get; private set; }

		[Route("/")]
		public object GetCaching([FromRoute("id")]string reportId)
		{
			OwinContext.IsDocumentExists<Documents.Report>(reportId);
			// Caching counts as enabled only when a Cache policy exists and carries a CachePolicy.
			// The expiration is sent via ToString, so one hour becomes "01:00:00", which
			// ParseExpiration reads back through TimeSpan.TryParse.
			CachePolicy cachePolicy = FindCachePolicy(reportId).IfNotNull(x => x.CachePolicy);
			return new CachingContract
			{
				Enabled = cachePolicy != null,
				Expiration = cachePolicy.IfNotNull(p => p.AbsoluteExpirationAppendage).IfNotNull(expiration => expiration.ToString())
			};
		}

		[Route("/")]
		public void UpdateCaching([FromRoute("id")]string reportId,[MapJson]CachingContract caching)
		{
			OwinContext.IsDocumentExists<Documents.Report>(reportId);
			var token = OwinContext.GetAuthToken();
			// The expiration is parsed even when disabling; an absent or unreadable value becomes
			// one hour.
			var ttl = ParseExpiration(caching.Expiration);

			var filter = FindCachePolicy(reportId);
			if (caching.Enabled)
			{
				if (filter == null)
				{
					filter = new Policy
					{
						ModifiedDate = DateTime.UtcNow,
						CreationDate = DateTime.UtcNow,
						PolicyType = PolicyType.Cache,
						Name = "[cache]",
						TargetId = reportId,
						SharedPolicyTemplateId = string.Empty,
						CachePolicy = new CachePolicy
						{
							Priority = CacheItemPriority.Default,
							AbsoluteExpirationAppendage = ttl
						}
					};
					Controller.InsertPolicy(token, filter);
				}
				else
				{
					// An existing policy without a CachePolicy gets a new one so the expiration
					// can be set.
					filter.CachePolicy = filter.CachePolicy ?? new CachePolicy();
					filter.CachePolicy.AbsoluteExpirationAppendage = ttl;
					Controller.UpdatePolicy(token, filter);
				}
			}
			else if(filter != null)
				Controller.DeletePolicy(token, filter.Id);
			// 204 is sent on every path, including disabling when no policy exists.
			SetStatusCode(HttpStatusCode.NoContent);
		}

		private Policy FindCachePolicy(string id)
		{
			var token = OwinContext.GetAuthToken();
			// Yields null if the service is missing, if the query result is not a
			// PolicyCollectionQueryResult, or if no Cache-type policy targets the id. When there
			// are several, the first one wins.
			return RestServices.GetService<IControllerService>(OwinContext)
				.IfNotNull(c => c.SelectPolicies(token, new TargetPolicyQuery {TargetId = id}) as PolicyCollectionQueryResult)
				.IfNotNull(x => x.Collection)
				.IfNotNull(x => x.FirstOrDefault(t => t.PolicyType == PolicyType.Cache));
		}

		private static TimeSpan ParseExpiration(string s)
		{
			// Formats are tried in order: a bare integer as milliseconds ("90000" is 1.5 minutes),
			// an integer with an m/h/d suffix ("15m", "2h"), then TimeSpan syntax ("01:30:00"). A
			// numeric prefix with an unknown suffix such as "10s" returns the default rather than
			// falling through.
			if (string.IsNullOrEmpty(s)) return DefaultExpiration;
			int ms;
			if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out ms))
				return TimeSpan.FromMilliseconds(ms);
			var unit = s.Substring(s.Length - 1, 1);
			int num;
			if (int.TryParse(s.Substring(0, s.Length - 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
			{
				switch (unit.ToLowerInvariant())
				{
					case "m":
						return TimeSpan.FromMinutes(num);
					case "h":
						return TimeSpan.FromHours(num);
					case "d":
						return TimeSpan.FromDays(num);
					default:
						return DefaultExpiration;
				}
			}
			TimeSpan expiration;
			if (!TimeSpan.TryParse(s, CultureInfo.InvariantCulture, out expiration))
				return DefaultExpiration;
			return expiration;
		}
	}
}
