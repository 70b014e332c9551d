/*
 * Adds the properties every report item shares to an object coder builder, so each item coder
 * starts from the same type tag, position, size and common expressions.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json.Coders
{
	using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

	static class ReportItemBaseCoder
	{
		/// <summary>
		/// Returns the builder unfinished so callers can chain item-specific properties and then
		/// call End. The Type property always writes typeName, and its setter does nothing, so the
		/// decoded value is discarded.
		/// </summary>
		public static JsonObjectCoderBuilder<T> ReportItem<T>(this JsonObjectCoderBuilder<T> coder, string typeName) where T : ReportItem, new()
		{
			return coder
				.Prop<string>("Type", JsonCoders.String, _ => typeName, (_, __) => { })
				.Prop<string>(x => x.Name, JsonCoders.String)
				.Prop<Length>(x => x.Left, JsonReportCoders.LengthDefZero)
				.Prop<Length>(x => x.Top, JsonReportCoders.LengthDefZero)
				.Prop<Length>(x => x.Width, JsonReportCoders.LengthDefZero)
				.Prop<Length>(x => x.Height, JsonReportCoders.LengthDefZero)
				.Prop<int>(x => x.ZIndex, JsonCoders.IntDefZero)
				.Prop<string>(x => x.DataElementName, JsonCoders.StringDefEmpty)
				.Prop<string>(x => x.LayerName, JsonCoders.Default(JsonCoders.String, "default"))
				.Prop<ExpressionInfo>(x => x.Bookmark, JsonReportCoders.ExpressionDefEmpty)
				.Prop<ExpressionInfo>(x => x.ToolTip, JsonReportCoders.ExpressionDefEmpty)
				.Prop<ExpressionInfo>(x => x.Label, JsonReportCoders.ExpressionDefEmpty)
				.Prop(x => x.Visibility, JsonCoders.Optional(VisibilityCoder));
		}

		/// <summary>
		/// Hidden is paired with the expression "false" as its default, and ToggleItem uses the
		/// empty-default string coder.
		/// </summary>
		static readonly JsonCoder<Visibility> VisibilityCoder = new JsonObjectCoderBuilder<Visibility>()
			.Prop<ExpressionInfo>(x => x.Hidden, JsonCoders.Default(JsonReportCoders.Expression, (ExpressionInfo)"false"))
			.Prop<string>(x => x.ToggleItem, JsonCoders.StringDefEmpty)
			.End();
	}
}
