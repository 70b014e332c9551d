using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// This is the base class for elements that contain text markup.
	/// </summary>
	public abstract class TextItem : ReportItem
	{
		private DataElementStyle _dataElementStyle;

		//Create a new TextItem
		protected TextItem()
		{
			// Value starts as the empty expression rather than null, so a new text item passes the
			// TextBox Value null check.
			Value = ExpressionInfo.EmptyString;
			this.DataElementStyle = DataElementStyle.Auto;
            this.KeepTogether = true;
            this.KeepTogetherDefault = true;
		}

        /// <summary>
        /// Expression for this report item.
        /// </summary>
        public ExpressionInfo Value { get; set; }

		public DataElementStyle DataElementStyle
		{
			get { return _dataElementStyle; }
			set
			{
				// Rejects values that are not defined members of DataElementStyle before they are
				// stored.
				Validator2.ValidateEnum(value, typeof(DataElementStyle));
				_dataElementStyle = value;
			}
		}

	}
}
