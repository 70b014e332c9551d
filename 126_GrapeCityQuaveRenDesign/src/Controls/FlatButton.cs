/*
 * A WinForms button that paints itself: a vertical gradient in a rectangle or ellipse, a border,
 * an optional image and centered text, with colors picked from its state (disabled, checked,
 * pressed or hovered). Theme code gets setter callbacks from GetElements that fill nullable
 * override fields. When an override is unset, the private color properties fall back to the public
 * Normal, Checked and Border colors. Mouse handlers flip the hover and press flags and invalidate,
 * so OnPaint reads them again. A positive LongClickInterval makes a timer raise the click
 * repeatedly while the mouse is held, and the usual Checked toggle is then skipped.
 */
namespace GrapeCity.QuaveRen.Design.Controls
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using System.Linq;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Viewer.Win.Theming;

	internal sealed class FlatButton : Button, IColorableControl
	{
		/// <summary>
		/// Start and end of the vertical gradient used for the background.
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

			/// <summary>
			/// Passing the same color twice makes the gradient brush paint one uniform fill.
			/// </summary>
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
		/// Null means the theme set no override, and the getters below then derive a color from the
		/// public properties.
		/// </summary>
		private Color? _disabledBorderColor;
		private Color? _pressedBorderColor;
		private GradientColors? _enabledColors;
		private GradientColors? _disabledColors;
		private GradientColors? _pressedColors;
		private GradientColors? _checkedColors;

		private bool _checked;
		private bool _hotTrack;
		private bool _isHovering;
		private bool _isPressed;
		private bool _roundStyle;
		private Color _textColor = SystemColors.ControlText;
		private Color _textDisabledColor = ControlPaint.LightLight(SystemColors.ControlText);
		private Point _textOffset;
		private Timer _timer;
		private ToolTip _toolTip;
		private string _toolTipText;

		public FlatButton()
		{
			// OnPaint draws the whole surface itself, and the surface is double-buffered.
			// ResizeRedraw is needed because the image and text layout depend on Size.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			// These defaults feed CheckedColors unless a theme supplies a checked background.
			CheckedBorderColor = ProfessionalColors.MenuItemBorder;
			CheckedStartColor = ProfessionalColors.ButtonSelectedGradientBegin;
			CheckedEndColor = ProfessionalColors.ButtonSelectedGradientEnd;
		}

		/// <summary>
		/// Each element pairs a state and a part with a setter that the theme code calls. Checked
		/// and Pressed have no Text entry, so GetTextColor uses the enabled text color for them.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			return new[]
			{
				new ColorableElement()
				{
					ControlType = ControlType.Enabled,
					ElementType = ElementType.Background,
					ApplyColor = (color => { _enabledColors = new GradientColors(color); })
				},
				new ColorableElement()
				{
					ControlType = ControlType.Enabled,
					ElementType = ElementType.Text,
					ApplyColor = (color => { _textColor = color; })
				},
				new ColorableElement()
				{
					ControlType = ControlType.Enabled,
					ElementType = ElementType.Border,
					ApplyColor = (color => { BorderColor = color; })
				},
				new ColorableElement()
				{
					ControlType = ControlType.Disabled,
					ElementType = ElementType.Background,
					ApplyColor = (color => { _disabledColors = new GradientColors(color); })
				},
				new ColorableElement()
				{
					ControlType = ControlType.Disabled,
					ElementType = ElementType.Text,
					ApplyColor = (color => { _textDisabledColor = color; })
				},
				new ColorableElement()
				{
					ControlType = ControlType.Disabled,
					ElementType = ElementType.Border,
					ApplyColor = (color => { _disabledBorderColor = color; }),
				},
				new ColorableElement()
				{
					ControlType = ControlType.Checked,
					ElementType = ElementType.Background,
					ApplyColor = (color => { _checkedColors = new GradientColors(color); })
				},
				new ColorableElement()
				{
					ControlType = ControlType.Checked,
					ElementType = ElementType.Border,
					ApplyColor = (color => { CheckedBorderColor = color; }),
				},
				new ColorableElement()
				{
					ControlType = ControlType.Pressed,
					ElementType = ElementType.Background,
					ApplyColor = (color => { _pressedColors = new GradientColors(color); })
				},
				new ColorableElement()
				{
					ControlType = ControlType.Pressed,
					ElementType = ElementType.Border,
					ApplyColor = (color => { _pressedBorderColor = color; })
				}
			};
		}

		/// <summary>
		/// The button has no children, so a theme walk stops here.
		/// </summary>
		public IEnumerable<IColorableControl> GetChildControls() => Enumerable.Empty<IColorableControl>();
		public Action<IColorableControl> ReApplyColors { get; set; }
		public bool CheckBoxBehavior { get; set; }

		public bool Checked
		{
			get { return _checked; }
			set
			{
				// Without CheckBoxBehavior, writes are ignored and _checked stays false, so the
				// toggle in OnClick has no effect.
				if (CheckBoxBehavior == false)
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

		/// <summary>
		/// A null or empty value disposes the tooltip. Otherwise one ToolTip is created lazily and
		/// reused for later texts.
		/// </summary>
		public string ToolTipText
		{
			get { return _toolTipText; }
			set
			{
				_toolTipText = value;
				if (string.IsNullOrEmpty(_toolTipText))
				{
					DisposeToolTip();
					return;
				}
				if (_toolTip == null)
					_toolTip = new ToolTip();
				_toolTip.SetToolTip(this, _toolTipText);
			}
		}

		/// <summary>
		/// Milliseconds between repeated clicks while the mouse is held. Zero or a negative value
		/// turns long-click off (see LongClickEnabled).
		/// </summary>
		public int LongClickInterval { get; set; }

		/// <summary>
		/// Fallback: a gradient from NormalStartColor to NormalEndColor.
		/// </summary>
		private GradientColors EnabledColors => _enabledColors ?? new GradientColors(NormalStartColor, NormalEndColor);

		/// <summary>
		/// Fallback: a flat fill in NormalStartColor.
		/// </summary>
		private GradientColors DisabledColors => _disabledColors ?? new GradientColors(NormalStartColor);

		private GradientColors CheckedColors => _checkedColors ?? new GradientColors(CheckedStartColor, CheckedEndColor);

		/// <summary>
		/// Fallback: the normal gradient reversed, so the button looks pushed in.
		/// </summary>
		private GradientColors PressedColors => _pressedColors ?? new GradientColors(NormalEndColor, NormalStartColor);

		/// <summary>
		/// Fallback: BorderColor lightened twice. The pressed border below is lightened once.
		/// </summary>
		private Color DisabledBorderColor => _disabledBorderColor ?? ControlPaint.LightLight(BorderColor);

		private Color PressedBorderColor => _pressedBorderColor ?? ControlPaint.Light(BorderColor);

		protected override void OnPaint(PaintEventArgs e)
		{
			if (!Visible)
				return;
			// The border rectangle is one pixel smaller because a one-pixel pen draws Width+1
			// pixels. For an 80x24 button the border spans x 0..79 and y 0..23.
			var position = Point.Empty;
			var size = Size;

			var rc = new Rectangle(position, size);
			var borderRect = rc;
			borderRect.Width -= 1;
			borderRect.Height -= 1;

			// BackColor fills the whole client area first, so the corners outside the ellipse in
			// RoundStyle show the back color.
			using (Brush brush = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(brush, rc);

			DrawBackground(e.Graphics, GetGradientColors(), borderRect);
			using (var pen = new Pen(GetBorderColor()))
			{
				if (RoundStyle)
				{
					// Save and Restore keep antialiasing to the ellipse only.
					var state = e.Graphics.Save();
					e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
					e.Graphics.DrawEllipse(pen, borderRect);
					e.Graphics.Restore(state);
				}
				else
				{
					e.Graphics.DrawRectangle(pen, borderRect);
				}
			}

			var imagePosition = Point.Empty;
			if (Image != null)
			{
				// With text, the X coordinate is computed from Height, so the left margin equals
				// the vertical margin. For Height 24 and a 16-pixel image, the image is drawn at
				// (4,4).
				var imageLocation = string.IsNullOrEmpty(Text)
					? // if no text, center the image in the button
					new Point(
						(int)Math.Floor((double)(Width / 2f - Image.Width / 2f)),
						(int)Math.Floor((double)(Height / 2f - Image.Height / 2f)))
					: // with text, place the image at the left, vertically centered
					new Point(
						(int)Math.Floor((double)(Height / 2f - Image.Height / 2f)),
						(int)Math.Floor((double)(Height / 2f - Image.Height / 2f)));
				imagePosition = imageLocation;
				e.Graphics.DrawImage(Image, imagePosition);
			}

			if (string.IsNullOrEmpty(Text)) return;
			using (Brush brush = new SolidBrush(GetTextColor()))
			{
				// HotkeyPrefix.Show underlines the character after '&'. Text that is too long ends
				// in an ellipsis.
				var stringFormat = new StringFormat
				{
					HotkeyPrefix = HotkeyPrefix.Show,
					Alignment = StringAlignment.Center,
					LineAlignment = StringAlignment.Center,
					Trimming = StringTrimming.EllipsisCharacter
				};
				// Text starts after the image plus a right margin equal to the image's X. With X=4
				// and a 16-pixel image, text runs from 24 over rc.Width-24 pixels.
				var textArea = Image != null
					? new Rectangle(imagePosition.X * 2 + Image.Width, rc.Y, rc.Width - imagePosition.X * 2 - Image.Width, rc.Height)
					: rc;
				e.Graphics.DrawString(Text, Font, brush, textArea, stringFormat);
			}
		}

		/// <summary>
		/// Priority is disabled, then checked, then pressed, then normal. Hovering never changes
		/// the background.
		/// </summary>
		private GradientColors GetGradientColors()
		{
			if (Enabled == false)
			{
				return DisabledColors;
			}

			if (Checked)
			{
				return CheckedColors;
			}

			return _isPressed ? PressedColors : EnabledColors;
		}

		private Color GetBorderColor()
		{
			// Hover counts only when the button is unchecked. For example, an enabled, unchecked,
			// hovered, unpressed button gets DisabledBorderColor. Pressing it switches the border
			// to PressedBorderColor.
			var hoverState = _isHovering && Checked == false;

			if (Enabled == false || (hoverState && _isPressed == false))
				return DisabledBorderColor;
			if (Checked)
				return CheckedBorderColor;
			return _isPressed ? PressedBorderColor : BorderColor;
		}

		private Color GetTextColor()
		{
			return Enabled ? _textColor : _textDisabledColor;
		}

		private void DrawBackground(Graphics g, GradientColors colors, Rectangle rect)
		{
			// This guards against an empty rectangle, which LinearGradientBrush rejects.
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			using (var brush = new LinearGradientBrush(rect, colors.Start, colors.End, LinearGradientMode.Vertical))
			{
				// The end color peaks at 90% of the height, and the gradient falls back toward the
				// start color at the bottom edge.
				brush.SetSigmaBellShape(.9f);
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
			// Only the first move sets the flag and repaints, not every mouse move.
			if (_isHovering) return;
			_isHovering = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (_isHovering == false) return;
			_isHovering = false;
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Any earlier timer is replaced. One click fires at once, and then one more each
			// Interval until mouse up or dispose.
			if (LongClickEnabled)
			{
				DisposeTimer();
				_timer = new Timer { Interval = LongClickInterval };
				_timer.Tick += OnLongClickTimerTick;
				OnLongClickTimerTick(this, e);
				_timer.Start();
			}

			if (_isPressed) return;
			_isPressed = true;
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// The timer is disposed first, so repeats stop as soon as the button is released.
			DisposeTimer();
			base.OnMouseUp(e);
			if (_isPressed == false) return;
			_isPressed = false;
			Invalidate();
		}

		protected override void OnClick(EventArgs e)
		{
			// In long-click mode the timer has already raised the clicks, so the click that Button
			// raises on release is swallowed and Checked is not toggled.
			if (LongClickEnabled) return;
			Checked = !Checked;
			base.OnClick(e);
		}

		/// <summary>
		/// Only the managed disposal path releases the tooltip and the timer.
		/// </summary>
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
			// Calling base.OnClick skips the override above, so each tick raises Click even though
			// long-click is enabled.
			base.OnClick(e);
		}

		private bool LongClickEnabled => LongClickInterval > 0;

		private void DisposeToolTip()
		{
			if (_toolTip == null)
				return;
			_toolTip.Dispose();
			_toolTip = null;
		}

		private void DisposeTimer()
		{
			// The timer is stopped and unhooked before disposal, so no later Tick reaches this
			// button.
			_timer?.Stop();
			if (_timer == null)
				return;
			_timer.Tick -= OnLongClickTimerTick;
			_timer.Dispose();
			_timer = null;
		}
	}
}
