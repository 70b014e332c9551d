/*
 * Gives the panel its design-time behavior: dropped child controls start at the display
 * rectangle's origin, and the snap grid is painted only within that rectangle, leaving the title
 * and border bare.
 */
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	sealed class YaPanelDesigner : ParentControlDesigner
	{
		protected override System.Drawing.Point DefaultControlLocation
		{
			get
			{
				return Control.DisplayRectangle.Location;
			}
		}
		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			if (this.DrawGrid)
			{
				Control ctrl = Control;

				// The panel's DisplayRectangle already excludes the border, title height and dock
				// padding.
				Rectangle rect = ctrl.DisplayRectangle;
				//Cause equal spacing look between objects if get the full size
				rect.Width += 1;
				rect.Height += 1;
				ControlPaint.DrawGrid(pe.Graphics, rect, GridSize, ctrl.BackColor);
			}
		}
	}
}
