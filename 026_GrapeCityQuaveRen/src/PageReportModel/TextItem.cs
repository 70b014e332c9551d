using System.Drawing.Design;
using System.Xml.Serialization;
using System.Design;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A TextItem defines the abstract base of text items that can be included in a PageReport
	/// </summary>
	public abstract class TextItem : ReportItem
	{
		private DataElementStyle _dataElementStyle;

        protected TextItem()
        {
            // Value starts as an empty-string expression rather than null, so a new text item
            // passes its required Value check.
            Value = ExpressionInfo.EmptyString;
            DataElementStyle = DataElementStyle.Auto;
            // Both the setting and its default start true.
            KeepTogether = true;
            KeepTogetherDefault = true;
	    }

		/// <summary>
		/// [03.3.24] Defines the value (report expression or text) of the text box.
		/// </summary>
		public ExpressionInfo Value { get; set; }

		/// <summary>
		/// [03.3.25] The DataElementStyle element defines how the text item is presented 
		/// in the data model.
		/// </summary>
		public DataElementStyle DataElementStyle
		{
			get
			{
				return _dataElementStyle;
			}
			set
			{
				// Rejects values outside the defined DataElementStyle members before storing.
				Validator2.ValidateEnum(value, typeof(DataElementStyle));
				_dataElementStyle = value;
			}
		}
	}
}
