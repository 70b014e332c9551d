/*
 * Describes the JSON form of a part item. It starts from the common report item properties tagged
 * with type "partitem", then adds the part and library names, the overflow name and a collection
 * of name/value mapped properties.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json.Coders
{
	using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

	static class PartItemCoder
	{
		/// <summary>
		/// Encodes one mapped property as an object holding its name and its expression value. The
		/// value is omitted when it is an empty string.
		/// </summary>
		static readonly JsonCoder<MappedProperty> PropertyCoder =
			new JsonObjectCoderBuilder<MappedProperty>()
				.Prop<string>(x => x.Name, JsonCoders.String)
				.Prop<ExpressionInfo>(x => x.Value, JsonReportCoders.ExpressionDefEmpty)
				.End();

		public static readonly JsonCoder<PartItem> Instance = ReportItemBaseCoder
			.ReportItem(new JsonObjectCoderBuilder<PartItem>(), "partitem")
			.Prop<string>(x => x.ReportPart, JsonCoders.String)
			.Prop<string>(x => x.Library, JsonCoders.String)
			.Prop<string>(x => x.OverflowName, JsonCoders.StringDefNull)
			.Prop<MappedPropertiesCollection>(x => x.Properties, JsonCoders.CollectionDefNull<MappedProperty, MappedPropertiesCollection>(PropertyCoder))
			.End();
	}
}
