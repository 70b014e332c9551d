/*
 * Adds the mappings shared by every report item to an ElementMapBuilder. These are Name as an XML
 * attribute, the four position and size lengths, Visibility through a surrogate, LayerName, and
 * the Bookmark, Label and ToolTip expressions. It returns the same builder chain so callers can
 * append item-specific mappings after it.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using System;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class ReportItemMappingExtensions
	{
		/// <summary>
		/// Each Prop pairs a property with a coder or a default. The lengths use LengthEmptyOrZero,
		/// Visibility goes to the surrogate registered under Visibility for this context, LayerName
		/// uses String with "default", and the three expressions use EmptyString. T must be a
		/// ReportItem with a public parameterless constructor.
		/// </summary>
		public static GrapeCity.QuaveRen.Core.Rdl.Serialization.ElementMapBuilder<T> ReportItem<T>(this GrapeCity.QuaveRen.Core.Rdl.Serialization.ElementMapBuilder<T> builder, GrapeCity.QuaveRen.Core.Rdl.Serialization.SerializationContext manager)
		where T : GrapeCity.QuaveRen.PageReportModel.ReportItem, new ()
		{
			return builder.Attr("Name", (Expression<Func<T, string>>)(x => x.Name)).Prop<GrapeCity.QuaveRen.PageReportModel.Length>((Expression<Func<T, GrapeCity.QuaveRen.PageReportModel.Length>>)(x => x.Left), GrapeCity.QuaveRen.Core.Rdl.Serialization.Coders.LengthEmptyOrZero).Prop<GrapeCity.QuaveRen.PageReportModel.Length>((Expression<Func<T, GrapeCity.QuaveRen.PageReportModel.Length>>)(x => x.Top), GrapeCity.QuaveRen.Core.Rdl.Serialization.Coders.LengthEmptyOrZero).Prop<GrapeCity.QuaveRen.PageReportModel.Length>((Expression<Func<T, GrapeCity.QuaveRen.PageReportModel.Length>>)(x => x.Width), GrapeCity.QuaveRen.Core.Rdl.Serialization.Coders.LengthEmptyOrZero).Prop<GrapeCity.QuaveRen.PageReportModel.Length>((Expression<Func<T, GrapeCity.QuaveRen.PageReportModel.Length>>)(x => x.Height), GrapeCity.QuaveRen.Core.Rdl.Serialization.Coders.LengthEmptyOrZero).Prop<GrapeCity.QuaveRen.PageReportModel.Visibility>("Visibility", (Expression<Func<T, GrapeCity.QuaveRen.PageReportModel.Visibility>>)(x => x.Visibility), GrapeCity.QuaveRen.Core.Rdl.Serialization.Coders.Surrogate<GrapeCity.QuaveRen.PageReportModel.Visibility>(manager, "Visibility")).Prop<string>((Expression<Func<T, string>>)(x => x.LayerName), GrapeCity.QuaveRen.Core.Rdl.Serialization.Coders.String("default")).Prop((Expression<Func<T, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>>)(x => x.Bookmark), GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString).Prop((Expression<Func<T, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>>)(x => x.Label), GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString).Prop((Expression<Func<T, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>>)(x => x.ToolTip), GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString);
		}
	}
}
