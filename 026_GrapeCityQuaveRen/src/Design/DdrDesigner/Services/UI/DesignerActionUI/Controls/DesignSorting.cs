/*
 * Wraps a report sort definition for editing in a designer list. The sort expression reads and
 * writes straight through to the wrapped SortBy, and ToString shortens that expression's text to
 * use as the item's display text.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal sealed class DesignSorting
	{
		/// <summary>
		/// Creates a sorting with its own new SortBy, so that BindingList.AddNew can create items
		/// when AllowNew is set.
		/// </summary>
		public DesignSorting()
			: this(new PageReportModel.SortBy())
		{
		}

		public DesignSorting(PageReportModel.SortBy sortBy)
		{
			SortBy = sortBy;
		}

		[TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo SortExpression
		{
			get { return SortBy.SortExpression; }
			set { SortBy.SortExpression = value; }
		}

		public override string ToString()
		{
			return Utils.ShortenDisplayText((string)SortExpression);
		}

		internal PageReportModel.SortBy SortBy { get; private set; }
	}
}
