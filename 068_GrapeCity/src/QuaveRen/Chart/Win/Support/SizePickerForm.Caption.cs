using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	partial class SizePickerForm
	{
		/// <summary>
		/// The caption under (or over) the grid: the selected columns by rows, such as "3 x 2".
		/// </summary>
		private string GetCaptionText()
		{
			return string.Format(CultureInfo.CurrentCulture, "{0} x {1}", selectedCells.Width, selectedCells.Height);
		}
	}
}
