/*
 * Defines a callback type that Windows Forms grid column code can take.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// Takes the column style, its currency manager and a row number, and returns a bool.
	/// </summary>
	public delegate bool IsReadOnlyHandler(DataGridColumnStyle sender, CurrencyManager source, int rowNumber);
}
