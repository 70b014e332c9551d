/*
 * Owner-drawn WinForms button that paints a vertical gradient background, a border, an optional
 * image and centred text, choosing colours from its enabled, checked, pressed and hover state.
 * Theme colours arrive through the GetElements delegates, which fill nullable overrides; while an
 * override is unset, the private colour properties derive a value from the Normal, Checked and
 * Border colours. Mouse handlers track hover and press state and invalidate, so OnPaint runs
 * again. When LongClickInterval is positive, a press raises Click immediately and then again on a
 * timer until release; otherwise a click toggles Checked when CheckBoxBehavior is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.Controls
{
	[ToolboxItem(false)]
	internal sealed class FlatButton : Button, IColorableControl
	{
		/// <summary>
		/// The single-colour constructor gives a flat fill, because start and end are the same.
		/// </summary>
		private struct GradientColors
		{
			public readonly Color Start;
			public readonly Color End;

			public GradientColors(Color startColor, Color endColor)
			{
				Start = startColor;
				End = endColor;
			}

			public GradientColors(Color color) : this(color, color)
			{
			}
		}

		private Color _borderColor;
		private Color _hotEndColor;
		private Color _hotStartColor;
		private Color _normalEndColor;
		private Color _normalStartColor;
		/// <summary>
		/// These theme overrides are written only through GetElements; while one is null, the
		/// matching private property below computes a fallback.
		/// </summary>
		private Color? _disabledBorderColor;
		private Color? _pressedBorderColor;
		private GradientColors? _enabledColors;
		private GradientColors? _disabledColors;
		private GradientColors? _pressedColors;
		private GradientColors? _checkedColors;
		private Color _textDisabledColor = ControlPaint.LightLight(SystemColors.ControlText);
		private Color _textColor = SystemColors.ControlText;
		private bool _checked;
		private bool _hotTrack;
		private bool _isHovering;
		private bool _isPressed;
		private bool _roundStyle;
		private Point _textOffset;
		private Timer _timer;
		private ToolTip _toolTip;
		private string _toolTipText;

		public FlatButton()
		{
			// User painting with all painting done in WM_PAINT, plus double buffering, lets
			// OnPaint draw the whole control itself; ResizeRedraw repaints it on every size
			// change.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			CheckedBorderColor = ProfessionalColors.MenuItemBorder;
			CheckedStartColor = ProfessionalColors.ButtonSelectedGradientBegin;
			CheckedEndColor = ProfessionalColors.ButtonSelectedGradientEnd;
		}

		/// <summary>
		/// Background setters store a flat GradientColors, so a themed background has no gradient.
		/// Apart from BorderColor, these setters write fields without calling Invalidate, so the
		/// new colours appear at the next repaint.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			return new ColorableElement[]
			{
				new ColorableElement()
				{
					ControlType = ControlType.Button,
					ElementType = ElementType.Background,
					ApplyColor = (color) => _enabledColors = new GradientColors(color)
				},
				new ColorableElement()
				{
					ControlType = ControlType.Button,
					ElementType = ElementType.Text,
					ApplyColor = (color) => _textColor = color
				},
				new ColorableElement()
				{
					ControlType = ControlType.Button,
					ElementType = ElementType.Border,
					ApplyColor = (color) => BorderColor = color
				},
				new ColorableElement()
				{
					ControlType = ControlType.ButtonDisabled,
					ElementType = ElementType.Background,
					ApplyColor = (color) => _disabledColors = new GradientColors(color)
				},
				new ColorableElement()
				{
					ControlType = ControlType.ButtonDisabled,
					ElementType = ElementType.Text,
					ApplyColor = (color) => _textDisabledColor = color
				},
				new ColorableElement()
				{
					ControlType = ControlType.ButtonDisabled,
					ElementType = ElementType.Border,
					ApplyColor = (color) => _disabledBorderColor = color
				},
				new ColorableElement()
				{
					ControlType = ControlType.ButtonChecked,
					ElementType = ElementType.Background,
					ApplyColor = (color) => _checkedColors = new GradientColors(color)
				},
				new ColorableElement()
				{
					ControlType = ControlType.ButtonChecked,
					ElementType = ElementType.Border,
					ApplyColor = (color) => CheckedBorderColor = color
				},
				new ColorableElement()
				{
					ControlType = ControlType.ButtonPressed,
					ElementType = ElementType.Background,
					ApplyColor = (color) => _pressedColors = new GradientColors(color)
				},
				new ColorableElement()
				{
					ControlType = ControlType.ButtonPressed,
					ElementType = ElementType.Border,
					ApplyColor = (color) => _pressedBorderColor = color
				},
			};
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		public bool CheckBoxBehavior { get; set; }

		public bool Checked
		{
			get { return _checked; }
			set
			{
				// Without CheckBoxBehavior the assignment is ignored, so Checked stays false and
				// the toggle in OnClick has no effect.
				if (!CheckBoxBehavior)
					return;
				_checked = value;
				Invalidate();
			}
		}

		public Color CheckedStartColor { get; set; }

		public Color CheckedEndColor { get; set; }

		public Color CheckedBorderColor { get; set; }

		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				_borderColor = value;
				Invalidate();
			}
		}

		public Color NormalStartColor
		{
			get { return _normalStartColor; }
			set
			{
				_normalStartColor = value;
				Invalidate();
			}
		}

		public Color NormalEndColor
		{
			get { return _normalEndColor; }
			set
			{
				_normalEndColor = value;
				Invalidate();
			}
		}

		[DefaultValue(false)]
		public bool RoundStyle
		{
			get { return _roundStyle; }
			set
			{
				_roundStyle = value;
				Invalidate();
			}
		}

		public string ToolTipText
		{
			get { return _toolTipText; }
			set
			{
				_toolTipText = value;
				if (!String.IsNullOrEmpty(_toolTipText))
				{
					// The ToolTip is created on the first non-empty text and disposed again when
					// the text becomes null or empty.
					if (_toolTip == null)
						_toolTip = new ToolTip();
					_toolTip.SetToolTip(this, _toolTipText);
				}
				else
					DisposeToolTip();
			}
		}

		public int LongClickInterval { get; set; }

		/// <summary>
		/// Unthemed fallbacks: the disabled state fills flat with NormalStartColor, and the pressed
		/// state swaps the normal start and end colours, which reverses the gradient.
		/// </summary>
		private GradientColors EnabledColors => _enabledColors ?? new GradientColors(NormalStartColor, NormalEndColor);

		private GradientColors DisabledColors => _disabledColors ?? new GradientColors(NormalStartColor);

		private GradientColors CheckedColors => _checkedColors ?? new GradientColors(CheckedStartColor, CheckedEndColor);

		private GradientColors PressedColors => _pressedColors ?? new GradientColors(NormalEndColor, NormalStartColor);
		
		/// <summary>
		/// The unthemed disabled border is BorderColor made much lighter with LightLight; the
		/// pressed border is made slightly lighter with Light.
		/// </summary>
		private Color DisabledBorderColor => _disabledBorderColor ?? ControlPaint.LightLight(BorderColor);

		private Color PressedBorderColor => _pressedBorderColor ?? ControlPaint.Light(BorderColor);

		protected override void OnPaint(PaintEventArgs e)
		{
			if (!Visible)
				return;
			var rect = new Rectangle(Point.Empty, Size);
			// Filling with BackColor first means that, in RoundStyle, the corners outside the
			// ellipse show the back colour.
			using (Brush brush = new SolidBrush(BackColor))
			{
				e.Graphics.FillRectangle(brush, rect);
			}
			DrawBackground(e.Graphics, GetGradientColors(), new Rectangle(Point.Empty, Size));
			using (var pen = new Pen(GetBorderColor()))
			{
				var borderRect = rect;
				// DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the
				// right and bottom edges of the outline inside the control.
				borderRect.Width -= 1;
				borderRect.Height -= 1;
				if (RoundStyle)
				{
					GraphicsState state = e.Graphics.Save();
					e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
					e.Graphics.DrawEllipse(pen, borderRect);
					e.Graphics.Restore(state);
				}
				else
					e.Graphics.DrawRectangle(pen, borderRect);
			}

			Point imagePoint = Point.Empty;
			if (Image != null)
			{
				// With no text the image is centred. With text it is inset from the left by the
				// same margin as from the top; for example, Height 24 and a 16-pixel image give
				// (4, 4).
				imagePoint = String.IsNullOrEmpty(Text) ?
					new Point(((int)Math.Round((Width / 2F) - Image.Width / 2F)),
						((int)Math.Round((Height / 2F) - Image.Height / 2F))) :
					new Point(((int)Math.Round((Height / 2F) - Image.Height / 2F)),
						((int)Math.Round((Height / 2F) - Image.Height / 2F)));
				e.Graphics.DrawImage(Image, imagePoint);
			}

			if (String.IsNullOrEmpty(Text)) return;
			using (Brush brush = new SolidBrush(GetTextColor()))
			{
				var stringFormat = new StringFormat()
				{
					HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show,
					Alignment = StringAlignment.Center,
					LineAlignment = StringAlignment.Center,
					Trimming = StringTrimming.EllipsisWord,
				};
				Rectangle textRect;
				if (Image != null)
				{
					// Text starts after the image plus a matching right margin: an image at X 4
					// with width 16 puts the text at 24.
					var move = imagePoint.X * 2 + Image.Width;
					textRect = new Rectangle(move, rect.Y, rect.Width - move, rect.Height);
				}
				else
				{
					textRect = rect;
				}

				e.Graphics.DrawString(Text, Font, brush, textRect, stringFormat);
			}
		}

		/// <summary>
		/// Disabled takes precedence over checked, and checked over pressed, so a checked button
		/// never shows the pressed gradient.
		/// </summary>
		private GradientColors GetGradientColors()
		{
			// order important!
			if (!Enabled) return DisabledColors;
			if (Checked) return CheckedColors;
			return _isPressed ? PressedColors : EnabledColors;
		}

		private Color GetBorderColor()
		{
			// Hovering over an enabled, unchecked, unpressed button gives it the lighter disabled
			// border; a checked or pressed button ignores hover.
			bool isHotTrack = (_isHovering && !Checked);
			// order important!
			if (!Enabled || (isHotTrack && !_isPressed)) return DisabledBorderColor;
			if (Checked) return CheckedBorderColor;
			return _isPressed ? PressedBorderColor : BorderColor;
		}

		private Color GetTextColor()
		{
			if (!Enabled) return _textDisabledColor;
			return _textColor;
		}

		private void DrawBackground(Graphics g, GradientColors colors, Rectangle rect)
		{
			// A LinearGradientBrush cannot be built on an empty rectangle, so zero or negative
			// sizes skip the fill.
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			using (var brush = new LinearGradientBrush(rect, colors.Start, colors.End, LinearGradientMode.Vertical))
			{
				// The sigma bell blend puts the End colour at its peak 90% of the way down and
				// fades back toward Start at both edges.
				brush.SetSigmaBellShape(0.9F);
				if (RoundStyle)
					g.FillEllipse(brush, rect);
				else
					g.FillRectangle(brush, rect);
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Only the first move after the mouse enters sets the flag and repaints; later moves
			// do nothing until OnMouseLeave clears it.
			if (_isHovering)
				return;
			_isHovering = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (!_isHovering)
				return;
			_isHovering = false;
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Each press replaces any earlier timer, raises Click once at once through the tick
			// handler, and then raises it again every LongClickInterval milliseconds until mouse
			// up.
			if (LongClickEnabled)
			{
				DisposeTimer();
				_timer = new Timer() { Interval = LongClickInterval };
				_timer.Tick += OnLongClickTimerTick;
				OnLongClickTimerTick(this, e);
				_timer.Start();
			}
			if (_isPressed)
				return;
			_isPressed = true;
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// The timer is disposed before anything else, so no further repeated clicks are raised
			// after release.
			DisposeTimer();
			base.OnMouseUp(e);
			if (!_isPressed)
				return;
			_isPressed = false;
			Invalidate();
		}

		protected override void OnClick(EventArgs e)
		{
			if (LongClickEnabled) return; // hack to make a single click
			// Toggling before base.OnClick lets Click handlers read the new Checked value.
			Checked = !Checked;
			base.OnClick(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeToolTip();
				DisposeTimer();
			}
			base.Dispose(disposing);
		}    

		private void OnLongClickTimerTick(object sender, EventArgs e)
		{
			// Calls Button.OnClick directly and bypasses this class's OnClick, so repeated timed
			// clicks neither toggle Checked nor get blocked by the LongClickEnabled check.
			base.OnClick(e);
		}

		private bool LongClickEnabled => LongClickInterval > 0;

		private void DisposeToolTip()
		{
			if(_toolTip == null)
				return;
			_toolTip.Dispose();
			_toolTip = null;
		}

		private void DisposeTimer()
		{
			if (_timer == null)
				return;
			_timer.Stop();
			// The timer is stopped and unhooked before disposal, which ends the repeat and
			// releases its reference to this button's handler.
			_timer.Tick -= OnLongClickTimerTick;
			_timer.Dispose();
			_timer = null;
		}
	}
}
