/*
 * A check-box column whose new cells copy a template cell that can paint as disabled.
 */
namespace GrapeCity.QuaveRen.Imports.Win
{
	public class DataGridViewDisabledCheckBoxColumn : System.Windows.Forms.DataGridViewCheckBoxColumn
	{
		public DataGridViewDisabledCheckBoxColumn() : base()
		{
			CellTemplate = new DataGridViewDisabledCheckBoxCell();
		}
	}
}
