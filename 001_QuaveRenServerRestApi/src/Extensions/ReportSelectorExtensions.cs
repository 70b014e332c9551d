using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.Server.Documents;
using Newtonsoft.Json.Linq;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.Extensions
{
	/// <summary>
	/// Report selectors as the reports list takes them: a document selector whose "Tags" property
	/// names tags (one id, a list, or {"$in": [...]}), which the tag records resolve.
	/// </summary>
	internal static class ReportSelectorExtensions
	{
		const string TagsProperty = "Tags";

		public static IEnumerable<JToken> SelectTags(this JObject selector)
		{
			var tags = selector.GetValue(TagsProperty, StringComparison.OrdinalIgnoreCase);
			if (tags == null || tags.Type == JTokenType.Null)
				return Enumerable.Empty<JToken>();
			if (tags is JObject)
				return tags.Values().SelectMany(v => v is JArray ? v.Children() : (IEnumerable<JToken>)new[] { v }).ToArray();
			return tags is JArray ? tags.Children().ToArray() : new[] { tags };
		}

		/// <summary>A copy of the selector without its tag condition.</summary>
		public static JObject FilterTags(this JObject selector)
		{
			var filtered = (JObject)selector.DeepClone();
			filtered.RemoveIgnoreCase(TagsProperty);
			return filtered;
		}

		/// <summary>The reports that match the selector (all when it is empty).</summary>
		public static IEnumerable<IDocumentEnvelope<Report>> Search(this IDocumentSession session, JObject selector)
		{
			var reports = session.GetCollection<Report>();
			return selector == null || selector.IsEmptySelector() ? reports.Scan() : reports.Find(selector);
		}
	}
}
