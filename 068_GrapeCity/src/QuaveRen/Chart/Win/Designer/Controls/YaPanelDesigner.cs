using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	/// <summary>
	/// Designer that support changing default control location when dragging new control on a panel.
	/// </summary>
	internal sealed class YaPanelDesigner : ParentControlDesigner
	{
		protected override Point DefaultControlLocation
		{
			get
			{
				// Dropped controls land at the top left of the area below the title bar and inside
				// the border and padding.
				return Control.DisplayRectangle.Location;
			}
		}

		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			if (DrawGrid)
			{
				Control control = Control;
				Rectangle display = control.DisplayRectangle;
				// One extra pixel in each direction so the grid dots on the right and bottom edges
				// are drawn too.
				display.Width += 1;
				display.Height += 1;
				ControlPaint.DrawGrid(pe.Graphics, display, GridSize, control.BackColor);
			}
		}
	}
}
