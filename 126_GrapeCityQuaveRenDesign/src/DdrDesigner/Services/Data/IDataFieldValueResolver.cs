using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
	/// <summary>
	/// Turns a selected data field into an expression for a report item.
	/// </summary>
	public interface IDataFieldValueResolver
	{
		/// <summary>
		/// Gets a value indicating whether selected item consists only of data fields
		/// </summary>
		/// <returns>True if selected item consists only of data fields</returns>
		bool IsDataField();

		/// <summary>
		/// Resolves the data field value in the scope of a report item.
		/// </summary>
		/// <param name="reportItem">A report item.</param>
		/// <param name="aggregate"><code>true</code> to wrap the data field value with the Sum expression.</param>
		/// <param name="isNumeral"><code>true</code> if data field value is a numeral otherwise <code>false</code></param>
		/// <returns>An expression that represents the value of the data field.</returns>
		ExpressionInfo ResolveDataFieldValue(ReportItem reportItem, bool aggregate, bool isNumeral, out string dataSetName);
	}
}
