/*
 * Serializes Page through the Design.FixedPageItem shape. Writing copies the page's style, report
 * items and placeholder flag into that item. Reading deserializes the item and builds a Page from
 * it.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
	/// <summary>
	/// Converter for Page.
	/// </summary>
	internal sealed class FixedPageConverter : JsonConverter
	{
		/// <inheritdoc/>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var page = (Page)value;
			var item = new Design.FixedPageItem { Style = page.Style, ReportItems = page.ReportItems.ToArray(), ThrowIfPlaceHoldersEmpty=page.ThrowIfPlaceHoldersEmpty};
			var obj = JObject.FromObject(item, serializer);
			obj.WriteTo(writer);
		}
	
		/// <inheritdoc/>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var item = serializer.Deserialize<Design.FixedPageItem>(reader);
			// An absent style falls back to a new Style and an absent flag to false, so neither is
			// ever null after reading.
			var page = new Page { Style = item.Style ?? new Style(), ThrowIfPlaceHoldersEmpty = item.ThrowIfPlaceHoldersEmpty ?? false };

			// When the items array is absent, nothing is added to ReportItems.
			page.ReportItems.AddRange(item.ReportItems ?? Enumerable.Empty<ReportItem>());

			return page;
		}

		/// <inheritdoc/>
		public override bool CanConvert(Type objectType) => typeof(Page).IsAssignableFrom(objectType);
	}
}
