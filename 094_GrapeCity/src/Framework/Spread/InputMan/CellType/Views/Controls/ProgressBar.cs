/*
 * Draws a themed progress bar. The filled chunk is proportional to Value within Minimum to
 * Maximum, or in Marquee style it is a fixed 40-pixel chunk that a timer slides along the fill
 * direction. The range setters drag the other bound and Value along, so Minimum never exceeds
 * Maximum after any setter returns. The Value setter itself rejects anything out of range.
 * Painting draws the frame through ProgressBarRender, clips to the content area for the chunk,
 * then restores the clip and centers either the formatted fraction or Text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using Timer = System.Windows.Forms.Timer;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls {
	internal class ProgressBar : Control {
		private static readonly object EventValueChanged = new object();
		private ProgressBarStyle _style;
		private bool _showCaption;
		private ProgressBarFillDirection _fillDirection;
		private int _minimum;
		private int _step = 10;
		private int _maximum = 100;
		private int _value;

		private System.Drawing.Color _captionColor = SystemColors.ControlText;
		private Timer _timer;
		#region Marquee

		/// <summary>
		/// This is the timer interval in milliseconds between marquee steps.
		/// </summary>
		private int _marqueeAnimationSpeed = 100;
		/// <summary>
		/// The percent symbol multiplies by 100, so a fraction of 0.375 shows as 37.5%.
		/// </summary>
		private string _captionFormat = "#0.##%";

		private const int MARQUEE_SIZE = 40;
		private const int MARQUEE_INCREMENT = 8;

		/// <summary>
		/// The offset starts one chunk length before the leading edge, so the chunk slides in from
		/// outside the bar.
		/// </summary>
		private int _marqueeOffset = -MARQUEE_SIZE;
		#endregion

		public ProgressBar() {
			this.ForeColor = SystemColors.Highlight;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && _timer != null) {
				_timer.Dispose();
			}

			base.Dispose(disposing);
		}

		public event EventHandler ValueChanged {
			add { Events.AddHandler(EventValueChanged, value); }
			remove { Events.RemoveHandler(EventValueChanged, value); }
		}

		protected virtual void OnValueChanged(EventArgs e) {
			EventHandler eh = (EventHandler)Events[EventValueChanged];
			if (eh != null)
				eh(this, e);
		}

		public ProgressBarFillDirection FillDirection {
			get { return _fillDirection; }
			set {
				if (_fillDirection != value) {
					_fillDirection = value;
					Refresh();
				}
			}
		}

		public bool ShowCaption {
			get { return _showCaption; }
			set {
				if (_showCaption != value) {
					_showCaption = value;
					Refresh();
				}
			}
		}

		/// <summary>
		/// Step is only stored. It does not repaint and takes effect only through PerformStep, so a
		/// negative step moves backwards.
		/// </summary>
		public int Step {
			get { return _step; }
			set {
				if (_step != value) {
					_step = value;
				}
			}
		}

		public ProgressBarStyle Style {
			get { return _style; }
			set {
				if (_style != value) {
					// Leaving Marquee stops the timer. Entering Marquee starts it, and the first
					// tick repaints rather than an immediate Refresh.
					if (_style == ProgressBarStyle.Marquee) {
						StopMarqueeAnimation();
					}

					_style = value;
					if (_style == ProgressBarStyle.Marquee) {
						StartMarqueeAnimation();
					} else {
						Refresh();
					}
				}
			}
		}

		public System.Drawing.Color CaptionColor {
			get { return _captionColor; }
			set {
				if (_captionColor != value) {
					_captionColor = value;
					Refresh();
				}
			}
		}

		public int Maximum {
			get { return _maximum; }
			set {
				if (_maximum != value) {
					_maximum = value;
					// Lowering the maximum below the minimum collapses everything to the new
					// value. For example, with Minimum 10, Value 10 and Maximum set to 5, Minimum
					// and Value both become 5. Otherwise only a Value above the new maximum is
					// pulled down.
					if (Maximum < Minimum) {
						Value = Minimum = Maximum;
					}
					if (Value > Maximum) {
						Value = Maximum;
					}
					Refresh();
				}
			}
		}

		public int Minimum {
			get { return _minimum; }
			set {
				if (_minimum != value) {
					_minimum = value;
					// Raising the minimum above the maximum pushes Maximum and Value up to it. For
					// example, with 0..100 and Value 20, setting Minimum to 150 leaves all three
					// at 150.
					if (Maximum < Minimum) {
						Value = Maximum = Minimum;
					}
					if (Value < Minimum) {
						Value = Minimum;
					}
					Refresh();
				}
			}
		}

		public int Value {
			get { return _value; }
			set {
				// Out-of-range values throw instead of clamping. Assigning an in-range value
				// raises ValueChanged and repaints even when the value is unchanged.
				if (value > this.Maximum || value < this.Minimum) {
					throw new ArgumentException();
				}

				this._value = value;
				OnValueChanged(EventArgs.Empty);
				Refresh();
			}
		}

		public int MarqueeAnimationSpeed {
			get { return _marqueeAnimationSpeed; }
			set {
				if (_marqueeAnimationSpeed != value) {
					_marqueeAnimationSpeed = value;
					// If the timer already exists, its interval is updated live. Otherwise the
					// value is used when StartMarqueeAnimation creates the timer.
					if (_timer != null) {
						_timer.Interval = value;
					}
				}
			}
		}

		public string CaptionFormat {
			get { return _captionFormat; }
			set {
				if (_captionFormat != value) {
					(0d).ToString(value);
					_captionFormat = value;
					Refresh();
				}
			}
		}

		public void StartMarqueeAnimation() {
			// The timer is created once and reused on later starts. This method does not check
			// Style, but the moving chunk is drawn only in Marquee style.
			if (_timer == null) {
				_timer = new Timer();
				_timer.Tick += new EventHandler(Timer_Tick);
				_timer.Interval = _marqueeAnimationSpeed;
			}
			_timer.Start();
		}

		public void StopMarqueeAnimation() {
			if (_timer != null) {
				_timer.Stop();
			}
		}

		private void Timer_Tick(object sender, EventArgs e) {
			// Each tick moves the chunk 8 pixels along the fill axis and wraps once it passes the
			// bar's length. For a width of 100 the offset runs -40, -32, ... 96, 104 and then
			// returns to -40.
			_marqueeOffset += MARQUEE_INCREMENT;

			if (FillDirection == ProgressBarFillDirection.LeftToRight || FillDirection == ProgressBarFillDirection.RightToLeft) {
				if (_marqueeOffset > Width) {
					_marqueeOffset = -MARQUEE_SIZE;
				}
			} else {
				if (_marqueeOffset > Height) {
					_marqueeOffset = -MARQUEE_SIZE;
				}
			}

			Refresh();
		}

		public void Increment(int value) {
			// The sum is clamped into range before assignment, so Increment never throws. For
			// example, Increment(-500) at Value 20 with Minimum 0 lands on 0.
			value += Value;
			if (value > Maximum) {
				value = Maximum;
			}
			if (value < Minimum) {
				value = Minimum;
			}

			Value = value;
		}

		public void PerformStep() {
			Increment(Step);
		}

		protected override void OnPaintControl(PaintEventArgs e) {
			// An empty range returns before any drawing, including the frame and caption, which
			// also avoids dividing by zero below.
			if (Maximum == Minimum) {
				return;
			}

			var range = Maximum - Minimum;
			var pos = Value - Minimum;
			// With Minimum 0, Maximum 200 and Value 50, the fraction is 0.25.
			var perc = (double)pos / (double)range;

			#region Whole Section
			var render = new ProgressBarRender();

			render.Theme = UITheme.CreateTheme(this);
			// If the theme from UITheme cannot be used, drawing falls back to the default theme.
			if (!render.Theme.IsSupported) {
				render.Theme = Theme.Default;
			}

			if (!this.Enabled) {
				render.State = ComponentState.Disabled;
				render.Chunk.State = ComponentState.Disabled;
			}

			// The fill direction is converted to the renderer's own enum by its underlying value.
			render.FillDirection = (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ProgressBarFillDirection)FillDirection;
			Rectangle boundsSection = this.ClientRectangle;

			render.Draw(e.Context.GdiplusGraphics, boundsSection);

			// From here on, the chunk and the caption are placed inside the frame's content area
			// rather than the whole client area.
			boundsSection = render.BoundsComponentToContent(boundsSection);
			#endregion

			#region Bar
			// Every style other than Continuous draws its chunk with the FullWidth chunk style.
			render.Chunk.Style = (Style == ProgressBarStyle.Continuous ? ProgressBarRender.ChunkStyle.Continuous : ProgressBarRender.ChunkStyle.FullWidth);

			// The clip is narrowed to the content area so a marquee chunk hanging past either edge
			// is cut off. It is restored once the chunk is drawn.
			var prevClip = e.Context.GdiplusGraphics.Clip;
			e.Context.GdiplusGraphics.IntersectClip(boundsSection);

			if (Style == ProgressBarStyle.Marquee) {
				var boundsChunk = boundsSection;

				switch (FillDirection) {
					case ProgressBarFillDirection.LeftToRight:
						boundsChunk.Width = MARQUEE_SIZE;
						// For example, with an offset of -16, the 40-pixel chunk starts 16 pixels
						// left of the content edge, and 24 pixels of it show after clipping.
						boundsChunk.X = boundsSection.Left + _marqueeOffset;
						break;
					case ProgressBarFillDirection.RightToLeft:
						boundsChunk.Width = MARQUEE_SIZE;
						boundsChunk.X = boundsSection.Right - _marqueeOffset - MARQUEE_SIZE;
						break;
					case ProgressBarFillDirection.BottomToTop:
						boundsChunk.Height = MARQUEE_SIZE;
						boundsChunk.Y = boundsSection.Bottom - _marqueeOffset - MARQUEE_SIZE;
						break;
					case ProgressBarFillDirection.TopToBottom:
						boundsChunk.Height = MARQUEE_SIZE;
						boundsChunk.Y = boundsSection.Top + _marqueeOffset;
						break;
				}

				// Draw the partial chunk
				render.Chunk.Draw(e.Context.GdiplusGraphics, boundsChunk);
			} else {
				var boundsChunk = boundsSection;

				switch (FillDirection) {
					case ProgressBarFillDirection.LeftToRight:
						// The length is truncated toward zero. A 200-pixel content width at 0.25
						// fills 50 pixels.
						boundsChunk.Width = (int)(boundsChunk.Width * perc);
						break;
					case ProgressBarFillDirection.RightToLeft:
						// The reverse directions are drawn with the same length, anchored at the far edge.
						boundsChunk.Width = (int)(boundsChunk.Width * perc);
						boundsChunk.X = boundsSection.Right - boundsChunk.Width;
						break;
					case ProgressBarFillDirection.BottomToTop:
						boundsChunk.Height = (int)(boundsChunk.Height * perc);
						boundsChunk.Y = boundsSection.Bottom - boundsChunk.Height;
						break;
					case ProgressBarFillDirection.TopToBottom:
						boundsChunk.Height = (int)(boundsChunk.Height * perc);
						break;
				}
				render.Chunk.Draw(e.Context.GdiplusGraphics, boundsChunk);
			}

			e.Context.GdiplusGraphics.Clip = prevClip;
			#endregion

			#region Text
			// The fraction is always formatted. When ShowCaption is off, Text is shown instead,
			// and a null or empty string draws no caption.
			var text = perc.ToString(_captionFormat);
			text = ShowCaption ? text : this.Text;
			if (text != null && text != string.Empty) {
				var format = new TextFormat{
					Multiline = true,
					WordWrap = true
				};
				TextRender.Draw(e.Context.GdiplusGraphics, text, this.Font, boundsSection, ContentAlignment.MiddleCenter, format, this.CaptionColor); 
			}
			#endregion
		}
	}
}
