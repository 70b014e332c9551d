using GrapeCity.Documents.Drawing;
using Excel = GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
	#region IXlCheckBox

	/// <summary>
	/// Measures the text of a value. Both methods return a DoubleSize.
	/// </summary>
	internal interface IValueFactory
    {
		DoubleSize CreateNumberValue(string text, double value, bool wrap, bool vertical);
		/// <summary>
		/// By default value is null, there is no wrapping, and width is 0.
		/// </summary>
		DoubleSize CreateTypedValue(string text, FontStyle2 font, object value = null, bool wrap = false, double width = 0d);
		/// <summary>Which measure the sizes are in: the screen's or the PDF output's.</summary>
		ExportFormat Metrics { get; }
	}

	#endregion
}
