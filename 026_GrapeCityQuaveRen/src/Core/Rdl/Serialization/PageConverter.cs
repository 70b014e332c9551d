/*
 * Stores a Page in the JSON shape of FixedPageItem. Writing copies the style, report items and
 * placeholder flag into a FixedPageItem and serializes it. Reading deserializes a FixedPageItem
 * and builds a Page from it.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using System.Collections.Generic;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal sealed class PageConverter : JsonConverter
  {
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      var page = (Page)value;
      var fixedPage = new FixedPageItem
      {
        Style = page.Style,
        ReportItems = page.ReportItems.ToArray(),
        ThrowIfPlaceHoldersEmpty = page.ThrowIfPlaceHoldersEmpty
      };
      // Goes through JObject with the same serializer, so its converters and settings also apply
      // to the nested report items.
      JObject.FromObject(fixedPage, serializer).WriteTo(writer);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      var fixedPage = serializer.Deserialize<FixedPageItem>(reader);
      var page = new Page
      {   
        Style = fixedPage.Style ?? new Style(),
        ThrowIfPlaceHoldersEmpty = fixedPage.ThrowIfPlaceHoldersEmpty ?? false,
      };

      page.ReportItems.AddRange((fixedPage.ReportItems) ?? Enumerable.Empty<ReportItem>());
      return page;
    }

    public override bool CanConvert(Type objectType)
    {
      return typeof(Page).IsAssignableFrom(objectType);
    }
  }
}
