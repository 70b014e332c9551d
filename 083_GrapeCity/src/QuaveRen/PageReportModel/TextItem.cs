using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a report item that displays a text value.
	/// </summary>
	public abstract class TextItem : ReportItem
	{
		private DataElementStyle _dataElementStyle;

		protected TextItem()
		{
			// Starts as an empty expression, so Value is not null right after construction.
			this.Value = ExpressionInfo.EmptyString;
			// Goes through the setter, so the default also passes the enum range check.
			this.DataElementStyle = DataElementStyle.Auto;
			this.KeepTogether = true;
			// The default flag is set alongside the value, so both start out true.
			this.KeepTogetherDefault = true;
		}

		/// <summary>
		/// Gets or sets the value expression of the item.
		/// </summary>
		public ExpressionInfo Value { get; set; }

		/// <summary>
		/// Gets or sets how the item is rendered in data output.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is not a member of the <see cref="GrapeCity.QuaveRen.PageReportModel.DataElementStyle"/> enumeration.
		/// </exception>
		public DataElementStyle DataElementStyle
		{
			get
			{
				return this._dataElementStyle;
			}
			set
			{
				// Throws before assigning, so a rejected value never reaches the field.
				ValidationUtils.ValidateEnum(value, typeof(DataElementStyle));
				this._dataElementStyle = value;
			}
		}
	}
}
