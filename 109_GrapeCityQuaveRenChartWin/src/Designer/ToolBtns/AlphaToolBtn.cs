/*
 * Lets the user pick an alpha level in a drop-down and paints a toolbar preview of it: a
 * checkerboard frame with a red square drawn at the chosen alpha, hatched over when disabled.
 * AlphaLevel reads and writes straight through to the picker, so the picker holds the only copy of
 * the value.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Designer.Dialog;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal class AlphaToolBtn : ToolStripDropDown,IButtonPainter
	{
		private AlphaLevelPicker control = new AlphaLevelPicker();

		/// <summary>
		/// Constructor.
		/// </summary>
		public AlphaToolBtn()
		{
			AlphaLevel = 255;
			// The host item starts hidden; the first Draw call makes Items[0] visible.
			Items.Add(new ToolStripControlHost(control){Visible=false});
		}

		/// <summary>
		/// Gets or sets alpha transparency level. From 0 to 255.
		/// </summary>
		public byte AlphaLevel
		{
			get
			{
				return control.AlphaLevel;
			}
			set
			{
				control.AlphaLevel = value;
			}
		}


		#region IButtonPainter Members
		void IButtonPainter.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			ToolStripItem item =  this.Items[0];
			item.Visible=true;

			// Example: bounds of 40x20 at the origin give r = (6,4,16,12).
			Rectangle r = new Rectangle(bounds.X+6,bounds.Y+4,bounds.Width-24,bounds.Height-8);
			using(Brush b = new HatchBrush(HatchStyle.LargeCheckerBoard,Color.White,Color.DarkGray))
			{
				g.FillRectangle(b,r);
				g.DrawRectangle(SystemPens.ControlText,r);
			}
			using(Brush b=new SolidBrush(Color.FromArgb(AlphaLevel,Color.Red)))
			{
				// Shrinks r by a quarter of its size on each side: the 16x12 example becomes 8x6
				// at (10,7), so the checkerboard shows around the red square.
				r.Inflate(-r.Width/4,-r.Height/4);
				g.FillRectangle(b,r);
			}

			if(!enabled)
				HatchPainter.FillHatch(g,bounds);
		}
		#endregion
	}
}
