/*
 * Base class for text report items, holding the Value expression and the data element style. The
 * constructor starts Value as the empty-string expression, sets the style to Auto, and sets
 * KeepTogether and its default to true.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using GrapeCity.Enterprise.Data.Expressions;

	public abstract class TextItem : ReportItem
	{
		private DataElementStyle
			_dataElementStyle;

		/// <summary>
		/// ValueExpr property.
		/// </summary>
		public ExpressionInfo Value { get; set; }

		public DataElementStyle DataElementStyle
		{
			get { return _dataElementStyle; }
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(DataElementStyle));
				_dataElementStyle = value;
			}
		}

		protected TextItem()
		{
			Value = ExpressionInfo.EmptyString;
            DataElementStyle = DataElementStyle.Auto;
			KeepTogether = true;
			KeepTogetherDefault = true;
		}
	}
}
