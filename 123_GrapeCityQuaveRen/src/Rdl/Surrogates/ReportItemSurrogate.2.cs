/*
 * Adds the properties every report item shares to a surrogate builder: the Name attribute,
 * position and size lengths, Visibility through its own surrogate, LayerName, and the Bookmark,
 * Label and ToolTip expressions.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Surrogates.Common;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	#region ReportItemSurrogate
	internal static class ReportItemSurrogate
	{
		/// <summary>
		/// Returns the builder chain, so a caller can keep adding type-specific properties after
		/// these.
		/// </summary>
		public static SurrogateBuilder<T> ReportItem<T>(this SurrogateBuilder<T> builder, GrapeCity.QuaveRen.Rdl.Persistence.Manager manager)
			where T : ReportItem, new()
		{
			return builder.Attr("Name", x => x.Name)
				.Prop(x => x.Left, Coders.LengthEmptyOrZero)
				.Prop(x => x.Top, Coders.LengthEmptyOrZero)
				.Prop(x => x.Width, Coders.LengthEmptyOrZero)
				.Prop(x => x.Height, Coders.LengthEmptyOrZero)
				.Prop("Visibility", x => x.Visibility, Coders.Surrogate<Visibility>(manager, nameof(Visibility)))
				.Prop(x => x.LayerName, Coders.String("default"))
				.Prop(x => x.Bookmark, ExpressionInfo.EmptyString)
				.Prop(x => x.Label, ExpressionInfo.EmptyString)
				.Prop(x => x.ToolTip, ExpressionInfo.EmptyString);
		}
	}
	#endregion ReportItemSurrogate
}
