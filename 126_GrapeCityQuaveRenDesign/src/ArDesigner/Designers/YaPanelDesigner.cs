/*
 * A designer for a container control. It places new child controls at the top-left of the panel's
 * display area and draws the design grid over that area when grid drawing is on.
 */
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Annotations;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	internal sealed class YaPanelDesigner : ParentControlDesigner
	{
		protected override Point DefaultControlLocation
		{
			// Using the display rectangle's location, not (0,0), places dropped controls inside
			// any padding or border offset.
			get { return Control.DisplayRectangle.Location; }
		}
		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			if(DrawGrid) 
			{
				Rectangle bounds = Control.DisplayRectangle;
				// The rectangle grows by one pixel each way, so grid points that fall on the right
				// and bottom edges of the display area are still drawn.
				bounds.Width += 1;
				bounds.Height += 1;
				Control panel = Control;
				ControlPaint.DrawGrid(pe.Graphics, bounds, GridSize, panel.BackColor);
			}
		}
	}
}
