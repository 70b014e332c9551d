/*
 * Lets the user pick a gradient type from a drop-down list of every GradientType value, previewing
 * each one as a gradient swatch. The owner-drawn list box is filled in the constructor and hosted
 * in this drop-down. DrawItem paints a swatch and the name on each row, and Picked copies the
 * selection into GradientType. The button face shows a larger swatch of the current type. Every
 * swatch is built by createGradientBrush from the two sample colors.
 */
using GrapeCity.QuaveRen.Chart.Win.Support;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GT=GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	/// <summary>
	/// Choose gradient type tool button.
	/// </summary>
	internal class ChooseGradientTypeToolBtn:ToolStripDropDown,IButtonRenderer,IOwnerDrawItem
	{
		private DropDownListBox control;
		/// <summary>
		/// Starts as Vertical, the same value that gradientTypeFromIndex falls back to.
		/// </summary>
		private GT.GradientType gradientType = GT.GradientType.Vertical;
		private Color sampleColor1 = Color.Black,sampleColor2 = Color.White;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChooseGradientTypeToolBtn"/> class.
		/// </summary>
		public ChooseGradientTypeToolBtn()
		{
			control = new DropDownListBox(this);
			control.Visible = false;
			control.IntegralHeight = false;
			control.DrawMode = DrawMode.OwnerDrawFixed;
			control.ItemHeight = SystemInformation.MenuFont.Height+2;
			control.Items.Clear();
			foreach(GT.GradientType dt in Enum.GetValues(typeof(GT.GradientType)))
			{
				control.Items.Add(new UiHelpers.TypedValueWrapper(dt,typeof(GT.GradientType)));
			}
			// Same height rule as the fill-style list (rows times row height plus 4), with a
			// 130-pixel width for both the list and its host.
			control.Size = new Size(130,control.Items.Count*control.ItemHeight+4);

			this.Items.Add(new ToolStripControlHost(control)
			{
				AutoSize = false,
				Size = new Size(130,control.Items.Count*control.ItemHeight+4)
			});
		}

		public Color SampleColor1
		{
			set{sampleColor1 = value;}
		}

		public Color SampleColor2
		{
			set{sampleColor2 = value;}
		}

		public GT.GradientType GradientType
		{
			get{return gradientType;}
			set{gradientType = value;}
		}

		internal DropDownListBox Control
		{
			get{return control;}
		}

		#region IButtonRenderer

		void IButtonRenderer.Draw(System.Drawing.Graphics g,Rectangle bounds,bool enabled,bool selected,bool down)
		{
			int x = bounds.X;
			int y = bounds.Y;
			// The right 12 pixels of the button are trimmed off, and the swatch is then inset 3
			// pixels on each side.
			int width = bounds.Width-12;
			int height = bounds.Height;

			Rectangle r = new Rectangle(x,y,width,height);
            r.Inflate(-3, -3);
            // The button face is a swatch of the current type, not text.
            using (Brush textureBrush = createGradientBrush(r, gradientType))
            {
                if (textureBrush != null)
                {
                    g.FillRectangle(textureBrush, r);
                    g.DrawRectangle(SystemPens.ControlText, r);
                }
            }

			// The disabled state is shown by hatching over the whole untrimmed bounds, after the
			// swatch is drawn.
			if(!enabled)
				HatchPainter.FillHatchBackground(g,bounds);
		}

		void IOwnerDrawItem.DrawItem(System.Drawing.Graphics g,Rectangle bounds,int index,bool selected)
		{
			if(index < 0)
				return;
			if(control == null)
				return;
			using(Brush backBrush = new SolidBrush(selected?SystemColors.Highlight:control.BackColor))
			{
				g.FillRectangle(backBrush,bounds.Left,bounds.Top,bounds.Width,bounds.Height);
			}

			// Draw sample style
            object o = control.Items[index];
            UiHelpers.TypedValueWrapper eItem = (UiHelpers.TypedValueWrapper)o;
			GT.GradientType dt = (GT.GradientType)eItem.Value;

			Rectangle r = bounds;
			// The swatch is 1.5 times the row height wide, then inset 2: a 17-pixel row gives 21
			// by 13.
			r.Width = r.Height*3/2;
			r.Inflate(-2,-2);
            // Each row previews its own type using the current sample colors.
            using (Brush textureBrush = createGradientBrush(r, dt))
            {
                if (textureBrush != null)
                {
                    g.FillRectangle(textureBrush, r);
                    g.DrawRectangle(SystemPens.ControlText, r);
                }
            }

			g.DrawString(
				eItem.ToString(),
				SystemInformation.MenuFont,
				SystemBrushes.ControlText,
				new PointF(bounds.Left+r.Width+4,bounds.Top));
		}

		void IOwnerDrawItem.Picked()
		{
			// The selection becomes GradientType, which the button face then draws.
			if(control != null)
				gradientType = gradientTypeFromIndex(control.SelectedIndex);
		}

		#endregion IButtonRenderer

		#region Private methods

		private GT.GradientType gradientTypeFromIndex(int index)
		{
			// A negative index falls back to Vertical.
			if(control == null || index < 0 || index > control.Items.Count)
				return GT.GradientType.Vertical;
			else
				return (GT.GradientType)(((UiHelpers.TypedValueWrapper)(control.Items[index])).Value);
		}

		/// <summary>
		/// Returns a new brush that the caller disposes, or null for a type with no case.
		/// </summary>
		private Brush createGradientBrush(Rectangle rect, GT.GradientType dt)
		{
			Brush brush = null;
			switch(dt)
			{
				// DiagonalUp maps to BackwardDiagonal and DiagonalDown maps to ForwardDiagonal.
				case GT.GradientType.DiagonalUp:
					brush = new LinearGradientBrush(rect,sampleColor1,sampleColor2,LinearGradientMode.BackwardDiagonal);
					break;
				case GT.GradientType.DiagonalDown:
					brush = new LinearGradientBrush(rect,sampleColor1,sampleColor2,LinearGradientMode.ForwardDiagonal);
					break;
				case GT.GradientType.FromCenter:
				case GT.GradientType.FromCorner:
					// The circle's diameter is the rectangle's diagonal, so the circle centered on
					// it reaches every corner; a 21 by 13 swatch gives about 24.7.
					float diameter = (float)Math.Sqrt(rect.Width*rect.Width + rect.Height*rect.Height);
                    GraphicsPath path = new GraphicsPath();
					// The center uses integer halves, so a left of 2 and a width of 21 give x =
					// 12.
					PointF center = new PointF(rect.Left+rect.Width/2,rect.Top+rect.Height/2);
                    path.AddEllipse(center.X - diameter / 2, center.Y - diameter / 2, diameter, diameter); 
                    // FromCenter puts sampleColor1 in the middle, fading to sampleColor2 at the
                    // circle's edge; FromCorner swaps the two colors over the same circle.
                    var pgBrush=new PathGradientBrush(path)
                    {
                        CenterPoint = center,
                        CenterColor = dt== GT.GradientType.FromCenter? sampleColor1 : sampleColor2,
                        SurroundColors = new[] { dt == GT.GradientType.FromCenter ? sampleColor2 : sampleColor1 },
                    };
					brush = pgBrush;
					break;
				case GT.GradientType.Horizontal:
					brush = new LinearGradientBrush(rect,sampleColor1,sampleColor2,LinearGradientMode.Horizontal);
					break;
				case GT.GradientType.Vertical:
					brush = new LinearGradientBrush(rect,sampleColor1,sampleColor2,LinearGradientMode.Vertical);
					break;
			}
			return brush;
		}

		#endregion Private methods
	}
}
