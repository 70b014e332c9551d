/*
 * Draws a horizontal progress bar whose filled width is the fraction of Value between Minimum and
 * Maximum. Setters keep Minimum at most Maximum and clamp Value into range when it is set. Render
 * draws the background from the element style or from system visuals, then draws the fill with
 * ProgressStyle or system chunks.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	internal class ProgressBarElement : Element
	{
		/// <summary>
		/// _percentDone holds the raw Value, not a percentage.
		/// </summary>
		int _percentDone, _min, _max;
		Style _style;

		public ProgressBarElement(Style style)
			: base(style)
		{
			_percentDone = _min = 0;
			_max = 100;
			SetSize(100, 18);
		}
		public ProgressBarElement()
			: this(null)
		{
		}
		public int Minimum
		{
			get { return _min; }
			set
			{
				value = System.Math.Min(value, _max);
				if (value != _min)
				{
					_min = value;
					SetDirty();
					Invalidate();
				}
			}
		}
		public int Maximum
		{
			get { return _max; }
			set
			{
				value = System.Math.Max(value, _min);
				if (value != _max)
				{
					_max = value;
					SetDirty();
					Invalidate();
				}
			}
		}
		public int Value
		{
			get { return _percentDone; }
			set
			{
				// Value is clamped into [Minimum, Maximum]; e.g. with 0..100, setting 150 stores
				// 100 and setting -5 stores 0.
				value = System.Math.Min(_max, System.Math.Max(value, _min));
				if (value != _percentDone)
				{
					_percentDone = value;
					SetDirty();
					Invalidate();
				}
			}
		}
		public Style ProgressStyle
		{
			get { return _style; }
			set
			{
				if (_style != value)
				{
					_style = value;
					Invalidate();
				}
			}
		}

		public override void Render(Graphics g, Rectangle r)
		{
			// draw background
			if (Style != null)
			{
				Style cs = this.RenderStyle as Style;
				RenderContent(this.RenderStyle, g, null, r);
				// The fill goes inside the style's deflated content area; without a style it sits
				// 2 pixels inside the system frame.
				r = cs.Deflate(r);
			}
			else
			{
				if (Application.RenderWithVisualStyles)
				{
					ProgressBarRenderer.DrawHorizontalBar(g, r);
				}
				else
				{
					ControlPaint.DrawButton(g, r, ButtonState.Pushed);
				}
				r.Inflate(-2, -2);
			}

			// draw foreground
			int width = System.Convert.ToInt32(r.Width * GetPercentDone());
			if (RightToLeft)
			{
				// Right-to-left fills from the right edge.
				r.X += r.Width - width;
			}
			r.Width = width;
			if (r.Width > 0 && r.Height > 0)
			{
				if (ProgressStyle != null)
				{
					ProgressStyle.RightToLeft = RightToLeft;
					RenderContent(ProgressStyle, g, null, r);
				}
				else
				{
					if (Application.RenderWithVisualStyles)
					{
						ProgressBarRenderer.DrawHorizontalChunks(g, r);
					}
					else
					{
						g.FillRectangle(SystemBrushes.ControlDark, r);
					}
				}
			}
		}
		protected float GetPercentDone()
		{
			float f = 0.0f;

			// When Maximum equals Minimum there is no range, so the result is 0 and the bar stays
			// empty rather than dividing by zero.
			if (_max > _min)
			{
				f = (float)(_percentDone - _min) / (float)(_max - _min);
			}
			return f;
		}
	}
}
