/*
 * An integer spin box whose value lives as text in the inherited TextBox. Value reads and writes
 * that text through ConvertToValidValue, which clamps into Minimum..Maximum. Steps come from the
 * Up and Down keys, from a left click on the painted upper or lower button, and from a timer that
 * repeats the step while the button stays down and speeds up. OnPaint draws the border, buttons
 * and hover state itself, reading the pressed flags set between mouse down and mouse up. The text
 * box's Validating and TextChanged events are raised again from this control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	[ToolboxItem(false)]
	public sealed class NumericUpDownEx : ButtonEditBaseEx, ILayoutControl, ILayoutIndentable
	{
		/// <summary>
		/// "12" and "-5" match; "", "+3", "1.5" and " 7" do not, so they read as Minimum.
		/// </summary>
		private static readonly Regex MatchValidValue = new Regex("^[-]?[0-9]+$",
			RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

		/// <summary>
		/// Tests one typed character at a time, so a minus is accepted at any position; text such
		/// as "5-" then reads as Minimum.
		/// </summary>
		private static readonly Regex MatchValidKey = new Regex("[0-9-]",
			RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

		public int Maximum { get; set; } = 100;

		public int Minimum { get; set; } = 0;

		public int Increment { get; set; } = 1;

		private readonly Timer _timer = new Timer();

		private readonly Image _buttonUpBitmap;

		private readonly Image _buttonDownBitmap;

		private NumericDirection _direction;

		private int _tickCount;
		internal bool isUpPressed;

		internal bool isDownPressed;
		private readonly NumericUpDownInfo _controlInfo;

		public NumericUpDownEx(IServiceProvider serviceProvider, IThemeManager themeManager = null) : base(
			serviceProvider, themeManager)
        {
			_timer.Tick += Tick;
			TextBox.Validating += TextBoxValidating;
			TextBox.KeyPress += new KeyPressEventHandler(TextBox_KeyPress);
			TextBox.KeyDown += TextBox_KeyDown;
			TextBox.TextChanged += TextBox_TextChanged;

			_buttonUpBitmap = new Bitmap(CommonResources.SpinUp);
			((Bitmap)_buttonUpBitmap).MakeTransparent();
			_buttonDownBitmap = new Bitmap(CommonResources.SpinDown);
			((Bitmap)_buttonDownBitmap).MakeTransparent();
			Flat = true;

			var styleHelper = new ControlRendering(serviceProvider, themeManager);
			_controlInfo = styleHelper.ControlInfo(typeof(NumericUpDownEx)) as NumericUpDownInfo
			               ?? throw new Exception("Expected to be able to get a NumericUpDownInfo");
			TextBox.Font = _controlInfo.Font;
			Height = _controlInfo.Height;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_buttonUpBitmap != null)
					_buttonUpBitmap.Dispose();
				if (_buttonDownBitmap != null)
					_buttonDownBitmap.Dispose();
				if (_timer != null)
					_timer.Tick -= Tick;
			}

			base.Dispose(disposing);
		}

		public override string Text
		{
			get { return TextBox.Text; }
			set { TextBox.Text = value; }
		}

		/// <summary>
		/// Compares against Cursor.Position in screen coordinates at call time, so handlers see the
		/// live pointer rather than event coordinates.
		/// </summary>
		private bool IsUpMouseOver => RectangleToScreen(GetUpButtonRect(ClientRectangle, Flat)).Contains(Cursor.Position);

		private bool IsDownMouseOver => RectangleToScreen(GetDownButtonRect(ClientRectangle, Flat)).Contains(Cursor.Position);

		public int Value {
			get {
				return ConvertToValidValue(TextBox.Text);
			}
			set {
				// Setting goes through the same clamp; writing TextBox.Text raises TextChanged,
				// then the caret moves to the start.
				TextBox.Text = ConvertToValidValue(value.ToString()).ToString(System.Globalization.CultureInfo.CurrentUICulture);
				SetCaret();
			}
		}

		/// <summary>
		/// With Minimum 0 and Maximum 100: "150" gives 100, "-7" gives 0, "42" gives 42, "abc"
		/// gives 0, and a digit string too long for int such as "99999999999" gives 100.
		/// </summary>
		private int ConvertToValidValue(string strValue)
		{
			int num = Minimum;
			if (MatchValidValue.IsMatch(strValue))
			{
				int result;
				if (int.TryParse(strValue, out result))
				{
					if (result > Maximum)
						num = Maximum;
					else if (result < Minimum)
						num = Minimum;
					else
						num = result;
				}
				else
					num = Maximum;
			}

			return num;
		}

		private void SetCaret()
		{
			TextBox.SelectionStart = 0;
			TextBox.SelectionLength = 0;
		}

        private void DoUp() {
			int num = Value;
			// Stops at Maximum without overshoot: with Maximum 100 and Increment 5, 90 gives 95,
			// 95 gives 100 because 95 is not below 95, and 97 gives 100.
			if (Maximum - Increment > num)
				num += Increment;
			else
				num = Maximum;
			Value = num;
		}

		private void DoDown() {
			int num = Value;
			// Mirror of DoUp: with Minimum 0 and Increment 5, 12 gives 7 and 3 gives 0.
			if (Minimum + Increment < num)
				num -= Increment;
			else
				num = Minimum;
			Value = num;
		}

		/// <summary>
		/// For a 20-pixel button area the up half is 9 pixels tall when flat and 10 otherwise.
		/// </summary>
		private Rectangle GetUpButtonRect(Rectangle clientRect, bool flat)
		{
			var buttonRect = ControlRendering.GetButtonRect(clientRect, flat, ButtonWidth);
			var height = buttonRect.Height / 2 - 1;
			if (flat)
				return new Rectangle(buttonRect.X, buttonRect.Y, buttonRect.Width, height);
			return new Rectangle(buttonRect.X, buttonRect.Y, buttonRect.Width, height + 1);
        }

		/// <summary>
		/// For a 20-pixel area: flat starts at Y+12 with height 8, leaving a 3-pixel gap under the
		/// up button; not flat starts at Y+11 with height 9, a 1-pixel gap.
		/// </summary>
		private Rectangle GetDownButtonRect(Rectangle clientRect, bool flat)
		{
			var buttonRect = ControlRendering.GetButtonRect(clientRect, flat, ButtonWidth);
			var height = buttonRect.Height / 2 + 2;
			if (flat)
				return new Rectangle(buttonRect.X, buttonRect.Y + height, buttonRect.Width, buttonRect.Height - height);
			return new Rectangle(buttonRect.X, buttonRect.Y + height - 1, buttonRect.Width, buttonRect.Height - height + 1);
		}

		private void DrawNumericUpDown(Graphics g, Rectangle rect, string text, Font font, Color foreColor, Color backColor, bool isEnabled, bool isMouseOver,
			bool isUpMouseOver, bool isDownMouseOver, bool isUpPressed, bool isDownPressed, bool isFocused, bool flat, bool fillContent, Image buttonUpBitmap, Image buttonDownBitmap)
		{
			// While enabled the text box shows the value, so the text is painted here only in the
			// disabled state.
			if (isEnabled)
			{
				text = string.Empty;
			}
			if (fillContent)
			{
				using (SolidBrush solidBrush = new SolidBrush(backColor))
					g.FillRectangle(solidBrush, rect);
			}
			if (!isEnabled)
			{
				using (SolidBrush solidBrush = new SolidBrush(SystemColors.Control))
				{
					Rectangle disableRect = rect;
					disableRect.X += 2;
					disableRect.Y += 2;
					disableRect.Height -= 3;
					disableRect.Width -= 2;
					g.FillRectangle(solidBrush, disableRect);
				}
			}
			Rectangle upButtonRect = GetUpButtonRect(rect, flat);
			Rectangle downButtonRect = GetDownButtonRect(rect, flat);

			if (flat)
			{
				Color color = this.ControlRendering.Colors.ControlDark;
				if (isFocused)
					color = this.ControlRendering.Colors.SelectedText;
				using (Pen pen = new Pen(color))
					g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
			}
			else
			{
				rect.Width++;
				rect.Height++;
				ControlPaint.DrawBorder3D(g, rect, Border3DStyle.Sunken);
			}
			// Focus lights both buttons as hot, while the mouse-over flag applies to each half
			// separately.
			if (buttonUpBitmap != null && buttonDownBitmap != null)
				this.ControlRendering.DrawButton(g, upButtonRect, buttonUpBitmap, isUpPressed, isUpMouseOver | isFocused, isUpMouseOver, isEnabled, flat, this.ControlRendering.Colors);
			if (buttonUpBitmap != null && buttonDownBitmap != null)
				this.ControlRendering.DrawButton(g, downButtonRect, buttonDownBitmap, isDownPressed, isDownMouseOver | isFocused, isDownMouseOver, isEnabled, flat, this.ControlRendering.Colors);
			if (text != null)
			{
				Color color = foreColor;
				if (!isEnabled)
					color = this.ControlRendering.Colors.ControlDark;
				using (StringFormat format = new StringFormat())
				{
					using (SolidBrush solidBrush = new SolidBrush(color))
					{
						format.FormatFlags = StringFormatFlags.NoWrap;
						format.LineAlignment = StringAlignment.Center;
						g.DrawString(text, font, solidBrush, rect, format);
					}
				}
			}
			if (isMouseOver)
				g.DrawRectangle(this.ControlRendering.Pens.SelectedText, rect);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			// fillContent is false, so no background fill is painted here.
			DrawNumericUpDown(graphics, GetPaintRect(), Text, Font, ForeColor, BackColor, Enabled, IsMouseOver, IsUpMouseOver, IsDownMouseOver, isUpPressed, isDownPressed, Focused, Flat, false, _buttonUpBitmap, _buttonDownBitmap);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Any left press takes focus and repaints; a press over the buttons also steps once
			// immediately and starts the repeat timer at 300 ms with the tick count reset.
			int num = (int)(e.Button & MouseButtons.Left);
			if (num > 0)
			{
				if (IsMouseOverButton)
				{
					bool IsUpMouse = this.IsUpMouseOver;
					if (IsUpMouse)
					{
						_direction = NumericDirection.Up;
						DoUp();
					}
					else if (IsDownMouseOver)
					{
						_direction = NumericDirection.Down;
						DoDown();
					}
					_tickCount = 0;
					_timer.Interval = 300;
					_timer.Enabled = true;
					isUpPressed = IsUpMouseOver;
					isDownPressed = IsDownMouseOver;
				}
				Focus();
				base.Invalidate();
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
                isUpPressed = false;
                isDownPressed = false;
				_timer.Enabled = false;
				base.Invalidate();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Repaints the whole control on each move, because the hover flags are read from the
			// live cursor during paint.
			Invalidate();
		}

		private void TextBoxValidating(object sender, CancelEventArgs e)
		{
			OnValidating(e);
		}

		private static void TextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// 8 is backspace and is let through; any other character that is not a digit or minus
			// is swallowed.
			if (e.KeyChar == 8)
				return;
			bool isvalidKey = MatchValidKey.IsMatch(e.KeyChar.ToString(System.Globalization.CultureInfo.CurrentUICulture));
			e.Handled = !isvalidKey;
		}

		/// <summary>
		/// Hides the inherited event; OnTextChanged raises only this one, fed by the inner text
		/// box's TextChanged.
		/// </summary>
		public new event EventHandler TextChanged;

		protected override void OnTextChanged(EventArgs e)
		{
			TextChanged?.Invoke(this, e);
		}

		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			OnTextChanged(e);
		}

		/// <summary>
		/// Trace: ticks 1 to 3 come 300 ms apart and tick 3 switches to 100 ms; ticks 4 to 11 come
		/// 100 ms apart and tick 11 switches to 30 ms for the rest of the press.
		/// </summary>
		private void Tick(object sender, EventArgs e)
		{
			if (_direction == NumericDirection.Up)
				DoUp();
			else
				DoDown();
			++_tickCount;
			if (_tickCount > 2 && _timer.Interval == 300)
				_timer.Interval = 100;
			if (_tickCount <= 10 || _timer.Interval != 100)
				return;
			_timer.Interval = 30;
		}

		public ControlInfo ControlInfo => _controlInfo;

		public int Indentions { get; set; }

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Up:
					DoUp();
					e.Handled = true;
					return;
				case Keys.Down:
					DoDown();
					e.Handled = true;
					return;
			}
		}
	}

	/// <summary>
	/// Adds nothing to ControlInfo; the NumericUpDownEx constructor checks for this type.
	/// </summary>
	internal sealed class NumericUpDownInfo : ControlInfo
	{
		public NumericUpDownInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering)
        {
		}
	}
}
