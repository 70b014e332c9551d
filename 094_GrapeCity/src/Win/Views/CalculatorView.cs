using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
    using ControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;
    using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
    using TextEffect = GrapeCity.Win.Spread.InputMan.CellType.TextEffect;

    /// <summary>
    /// A button calculator drawn as one element: the output line above a grid of keys in the
    /// layout of the classic desk calculator (memory keys on the left, digits in the middle,
    /// operators on the right, BS / CE / C on top). The keys are pressed with the mouse or the
    /// keyboard; the arithmetic is the CalculatorEngine's.
    /// </summary>
    internal abstract class CalculatorBase : Control
    {
        /// <summary>The names of all calculator keys.</summary>
        internal static class ButtonNames
        {
            public static readonly List<string> Names = new List<string>
            {
                CalculatorKeyNames.BackSpace, CalculatorKeyNames.Delete, CalculatorKeyNames.DeleteAll,
                CalculatorKeyNames.Zero, CalculatorKeyNames.One, CalculatorKeyNames.Two, CalculatorKeyNames.Three, CalculatorKeyNames.Four,
                CalculatorKeyNames.Five, CalculatorKeyNames.Six, CalculatorKeyNames.Seven, CalculatorKeyNames.Eight, CalculatorKeyNames.Nine,
                CalculatorKeyNames.Sign, CalculatorKeyNames.Point,
                CalculatorKeyNames.Add, CalculatorKeyNames.Minus, CalculatorKeyNames.Multiply, CalculatorKeyNames.Divide,
                CalculatorKeyNames.SQRT, CalculatorKeyNames.Percent, CalculatorKeyNames.Reciprocal, CalculatorKeyNames.Equal,
                CalculatorKeyNames.MemoryClear, CalculatorKeyNames.MemoryLoad, CalculatorKeyNames.MemoryPlus, CalculatorKeyNames.MemorySave,
            };
        }

        /// <summary>The key grid below the top row: 4 rows of 6 keys.</summary>
        private static readonly string[,] Grid =
        {
            { CalculatorKeyNames.MemoryClear, CalculatorKeyNames.Seven, CalculatorKeyNames.Eight, CalculatorKeyNames.Nine, CalculatorKeyNames.Divide, CalculatorKeyNames.SQRT },
            { CalculatorKeyNames.MemoryLoad, CalculatorKeyNames.Four, CalculatorKeyNames.Five, CalculatorKeyNames.Six, CalculatorKeyNames.Multiply, CalculatorKeyNames.Percent },
            { CalculatorKeyNames.MemorySave, CalculatorKeyNames.One, CalculatorKeyNames.Two, CalculatorKeyNames.Three, CalculatorKeyNames.Minus, CalculatorKeyNames.Reciprocal },
            { CalculatorKeyNames.MemoryPlus, CalculatorKeyNames.Zero, CalculatorKeyNames.Sign, CalculatorKeyNames.Point, CalculatorKeyNames.Add, CalculatorKeyNames.Equal },
        };

        private const string IndicatorKey = "M";
        private const int Gap = 3;

        private readonly CalculatorEngine _engine = new CalculatorEngine();
        private readonly Dictionary<KeyGroups, CalculatorButtonStyle> _styles = new Dictionary<KeyGroups, CalculatorButtonStyle>();
        private readonly Dictionary<string, Rectangle> _keyBounds = new Dictionary<string, Rectangle>();
        private Rectangle _outputBounds;
        private Rectangle _indicatorBounds;
        private ButtonTextCollection _buttonTexts = new ButtonTextCollection();
        private CalculatorButtonMappingCollection _buttonMappings = new CalculatorButtonMappingCollection();
        private Padding _margins = new Padding(4);
        private int _outputHeight;
        private bool _showOutput = true;
        private ContentAlignment _textAlign = ContentAlignment.TopRight;
        private string _pressedKey;
        private string _hotKey;

        protected CalculatorBase()
        {
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this._styles[KeyGroups.NumKeys] = CalculatorButtonStyle.Normal;
            this._styles[KeyGroups.MemoryKeys] = CalculatorButtonStyle.Memory;
            this._styles[KeyGroups.MathKeys] = CalculatorButtonStyle.Math;
            this._styles[KeyGroups.ResetKeys] = CalculatorButtonStyle.Normal;
            this._styles[KeyGroups.EditKeys] = CalculatorButtonStyle.Normal;
            this._styles[KeyGroups.Output] = CalculatorButtonStyle.Output;
            this._styles[KeyGroups.Indicator] = CalculatorButtonStyle.Normal;
            this._engine.TextChanged += (sender, e) =>
            {
                this.Invalidate();
                this.OnTextChanged(EventArgs.Empty);
            };
            this.Size = this.GetPreferredSize(Size.Empty);
        }

        /// <summary>The arithmetic behind the keys.</summary>
        public CalculatorEngine CalculatorEngine
        {
            get { return this._engine; }
        }

        public bool IsExceptionStatus
        {
            get { return this._engine.IsExceptionStatus; }
        }

        /// <summary>The shown text ("0." style, or the error text).</summary>
        public override string Text
        {
            get { return this._engine.Text; }
            set { this._engine.Text = value; }
        }

        /// <summary>The shown value, or null in the error state.</summary>
        public object Value
        {
            get { return this._engine.Value; }
        }

        /// <summary>The names of the keys, in layout order.</summary>
        public ArrayList ButtonKeys
        {
            get { return new ArrayList(ButtonNames.Names); }
        }

        public ButtonTextCollection ButtonTextCollection
        {
            get { return this._buttonTexts; }
            set
            {
                this._buttonTexts = value ?? new ButtonTextCollection();
                this.Invalidate();
            }
        }

        public CalculatorButtonMappingCollection ButtonMappings
        {
            get { return this._buttonMappings; }
            set { this._buttonMappings = value ?? new CalculatorButtonMappingCollection(); }
        }

        /// <summary>The space between the edge and the output and keys.</summary>
        public Padding Margins
        {
            get { return this._margins; }
            set
            {
                this._margins = value;
                this.LayoutKeys();
                this.Invalidate();
            }
        }

        /// <summary>The height of the output line; 0 takes it from the font.</summary>
        public int OutputHeight
        {
            get { return this._outputHeight; }
            set
            {
                this._outputHeight = Math.Max(0, value);
                this.LayoutKeys();
                this.Invalidate();
            }
        }

        public bool ShowOutput
        {
            get { return this._showOutput; }
            set
            {
                if (this._showOutput != value)
                {
                    this._showOutput = value;
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    this.LayoutKeys();
                    this.Invalidate();
                }
            }
        }

        public ContentAlignment TextAlign
        {
            get { return this._textAlign; }
            set
            {
                this._textAlign = value;
                this.Invalidate();
            }
        }

        public void SetButtonStyle(KeyGroups groups, CalculatorButtonStyle style)
        {
            this._styles[groups] = style ?? CalculatorButtonStyle.Normal;
            this.Invalidate();
        }

        public void SetButtonStyle(KeyGroups groups, Color foreColor, Color backColor, TextEffect textEffect)
        {
            this.SetButtonStyle(groups, new CalculatorButtonStyle(foreColor, backColor, textEffect));
        }

        /// <summary>Sets the colours of a key group (the calculator style's change handlers use this).</summary>
        public void SetElementInfo(KeyGroups groups, Color foreColor, Color backColor, TextEffect textEffect)
        {
            this.SetButtonStyle(groups, foreColor, backColor, textEffect);
        }

        public Rectangle ClientRectangle
        {
            get { return new Rectangle(Point.Empty, this.Size); }
        }

        /// <summary>Clears the calculation (the C key).</summary>
        public void Clear()
        {
            this._engine.Clear();
        }

        /// <summary>Releases any key held down.</summary>
        public void ResetAllButtons()
        {
            this._pressedKey = null;
            this._hotKey = null;
            this.Invalidate();
        }

        /// <summary>Presses the key of the name.</summary>
        public void PerformKey(string keyName)
        {
            this._engine.Process(keyName);
            this.OnKeyPerformed(keyName);
        }

        protected virtual void OnKeyPerformed(string keyName)
        {
        }

        /// <summary>
        /// Presses the key the keyboard key stands for: first the user mappings, then the built-in
        /// keys (digits, operators, Enter for =, Escape for C, Delete for CE, Back for BS, F9 for
        /// +/-). Returns whether a key was pressed.
        /// </summary>
        public bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            string name = this.KeyNameOf(keyData);
            if (name == null)
            {
                return false;
            }
            this.PerformKey(name);
            return true;
        }

        private string KeyNameOf(Keys keyData)
        {
            if (this._buttonMappings.Count > 0)
            {
                int index = this._buttonMappings.IndexOf(((int)keyData).ToString(CultureInfo.CurrentCulture));
                if (index != -1)
                {
                    return this._buttonMappings[index];
                }
            }
            Keys key = keyData & Keys.KeyCode;
            bool shift = (keyData & Keys.Shift) == Keys.Shift;
            if ((keyData & (Keys.Control | Keys.Alt)) != 0)
            {
                return null;
            }
            if (key >= Keys.D0 && key <= Keys.D9 && !shift)
            {
                return ((char)('0' + (key - Keys.D0))).ToString();
            }
            if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
            {
                return ((char)('0' + (key - Keys.NumPad0))).ToString();
            }
            switch (key)
            {
                case Keys.Add: return CalculatorKeyNames.Add;
                case Keys.Oemplus: return shift ? CalculatorKeyNames.Add : CalculatorKeyNames.Equal;
                case Keys.Subtract:
                case Keys.OemMinus: return CalculatorKeyNames.Minus;
                case Keys.Multiply: return CalculatorKeyNames.Multiply;
                case Keys.D8: return shift ? CalculatorKeyNames.Multiply : null;
                case Keys.Divide:
                case Keys.OemQuestion: return CalculatorKeyNames.Divide;
                case Keys.D5: return shift ? CalculatorKeyNames.Percent : null;
                case Keys.Decimal:
                case Keys.OemPeriod: return CalculatorKeyNames.Point;
                case Keys.Enter: return CalculatorKeyNames.Equal;
                case Keys.Escape: return CalculatorKeyNames.DeleteAll;
                case Keys.Delete: return CalculatorKeyNames.Delete;
                case Keys.Back: return CalculatorKeyNames.BackSpace;
                case Keys.F9: return CalculatorKeyNames.Sign;
                case Keys.R: return CalculatorKeyNames.Reciprocal;
                case Keys.D2: return shift ? CalculatorKeyNames.SQRT : null;
            }
            return null;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            Message msg = new Message();
            if (!e.Handled && this.ProcessCmdKey(ref msg, e.KeyData))
            {
                e.Handled = true;
            }
        }

        protected override Size GetPreferredSize(Size proposedSize)
        {
            Size key = this.KeySize;
            int width = this._margins.Horizontal + 6 * key.Width + 5 * Gap;
            int height = this._margins.Vertical + 5 * key.Height + 4 * Gap;
            if (this._showOutput)
            {
                height += this.OutputLineHeight + Gap * 2;
            }
            return new Size(width, height);
        }

        private Size KeySize
        {
            get
            {
                Font font = this.Font ?? System.Windows.Forms.Control.DefaultFont;
                Size text = TextRenderer.MeasureText("SQRT", font);
                return new Size(Math.Max(text.Width + 6, 32), Math.Max(font.Height + 10, 26));
            }
        }

        private int OutputLineHeight
        {
            get
            {
                Font font = this.Font ?? System.Windows.Forms.Control.DefaultFont;
                return this._outputHeight > 0 ? this._outputHeight : font.Height + 8;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.LayoutKeys();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.OnPreferredSizeChanged(EventArgs.Empty);
            this.LayoutKeys();
        }

        /// <summary>Spreads the keys over the space left by the margins and the output line.</summary>
        private void LayoutKeys()
        {
            this._keyBounds.Clear();
            Rectangle area = new Rectangle(this._margins.Left, this._margins.Top,
                Math.Max(0, this.Width - this._margins.Horizontal), Math.Max(0, this.Height - this._margins.Vertical));
            int top = area.Top;
            if (this._showOutput)
            {
                this._outputBounds = new Rectangle(area.Left, top, area.Width, this.OutputLineHeight);
                top += this._outputBounds.Height + Gap * 2;
            }
            else
            {
                this._outputBounds = Rectangle.Empty;
            }
            int rows = 5;
            int keyWidth = Math.Max(1, (area.Width - 5 * Gap) / 6);
            int keyHeight = Math.Max(1, (area.Bottom - top - (rows - 1) * Gap) / rows);

            // top row: the memory indicator under the memory keys, then BS, CE and C over the rest
            this._indicatorBounds = new Rectangle(area.Left, top, keyWidth, keyHeight);
            int wideLeft = area.Left + keyWidth + Gap;
            int wideWidth = (area.Right - wideLeft - 2 * Gap) / 3;
            string[] topKeys = { CalculatorKeyNames.BackSpace, CalculatorKeyNames.Delete, CalculatorKeyNames.DeleteAll };
            for (int i = 0; i < topKeys.Length; i++)
            {
                this._keyBounds[topKeys[i]] = new Rectangle(wideLeft + i * (wideWidth + Gap), top, wideWidth, keyHeight);
            }
            for (int row = 0; row < Grid.GetLength(0); row++)
            {
                int y = top + (row + 1) * (keyHeight + Gap);
                for (int column = 0; column < Grid.GetLength(1); column++)
                {
                    this._keyBounds[Grid[row, column]] = new Rectangle(area.Left + column * (keyWidth + Gap), y, keyWidth, keyHeight);
                }
            }
        }

        private string KeyAt(Point point)
        {
            foreach (KeyValuePair<string, Rectangle> key in this._keyBounds)
            {
                if (key.Value.Contains(point))
                {
                    return key.Key;
                }
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                this._pressedKey = this.KeyAt(e.Location);
                this.Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            string hot = this.KeyAt(e.Location);
            if (hot != this._hotKey)
            {
                this._hotKey = hot;
                this.Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this._hotKey = null;
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            string pressed = this._pressedKey;
            this._pressedKey = null;
            this.Invalidate();
            if (e.Button == MouseButtons.Left && pressed != null && pressed == this.KeyAt(e.Location))
            {
                this.PerformKey(pressed);
            }
        }

        private static KeyGroups GroupOf(string keyName)
        {
            switch (keyName)
            {
                case CalculatorKeyNames.MemoryClear:
                case CalculatorKeyNames.MemoryLoad:
                case CalculatorKeyNames.MemorySave:
                case CalculatorKeyNames.MemoryPlus:
                    return KeyGroups.MemoryKeys;
                case CalculatorKeyNames.Add:
                case CalculatorKeyNames.Minus:
                case CalculatorKeyNames.Multiply:
                case CalculatorKeyNames.Divide:
                case CalculatorKeyNames.SQRT:
                case CalculatorKeyNames.Percent:
                case CalculatorKeyNames.Reciprocal:
                case CalculatorKeyNames.Equal:
                    return KeyGroups.MathKeys;
                case CalculatorKeyNames.Delete:
                case CalculatorKeyNames.DeleteAll:
                    return KeyGroups.ResetKeys;
                case CalculatorKeyNames.BackSpace:
                    return KeyGroups.EditKeys;
                default:
                    return KeyGroups.NumKeys;
            }
        }

        protected override void OnPaintControl(PaintEventArgs e)
        {
            Graphics g = e.Context.GdiplusGraphics;
            if (this._keyBounds.Count == 0)
            {
                this.LayoutKeys();
            }
            using (SolidBrush back = new SolidBrush(this.BackColor))
            {
                g.FillRectangle(back, this.ClientRectangle);
            }
            Font font = this.Font ?? System.Windows.Forms.Control.DefaultFont;
            if (this._showOutput)
            {
                CalculatorButtonStyle output = this._styles[KeyGroups.Output];
                using (SolidBrush brush = new SolidBrush(output.BackColor))
                {
                    g.FillRectangle(brush, this._outputBounds);
                }
                ControlPaint.DrawBorder3D(g, this._outputBounds, Border3DStyle.SunkenOuter);
                Rectangle textBounds = Rectangle.Inflate(this._outputBounds, -4, -2);
                TextRenderer.DrawText(g, this.Text, font, textBounds, output.ForeColor, ToFlags(this._textAlign));
            }
            CalculatorButtonStyle indicator = this._styles[KeyGroups.Indicator];
            ControlPaint.DrawBorder3D(g, this._indicatorBounds, Border3DStyle.SunkenOuter);
            if (this._engine.HasMemory)
            {
                TextRenderer.DrawText(g, IndicatorKey, font, this._indicatorBounds, indicator.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            }
            foreach (KeyValuePair<string, Rectangle> key in this._keyBounds)
            {
                this.PaintKey(g, font, key.Key, key.Value);
            }
        }

        private void PaintKey(Graphics g, Font font, string keyName, Rectangle bounds)
        {
            CalculatorButtonStyle style = this._styles[GroupOf(keyName)];
            bool pressed = keyName == this._pressedKey && keyName == this._hotKey;
            bool enabled = this.Enabled;
            if (this.FlatStyle == FlatStyle.Flat || this.FlatStyle == FlatStyle.Popup)
            {
                Color back = pressed ? ControlPaint.Dark(style.BackColor) : keyName == this._hotKey ? ControlPaint.Light(style.BackColor) : style.BackColor;
                using (SolidBrush brush = new SolidBrush(back))
                {
                    g.FillRectangle(brush, bounds);
                }
                ControlPaint.DrawBorder(g, bounds, ControlPaint.Dark(style.BackColor), ButtonBorderStyle.Solid);
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(style.BackColor))
                {
                    g.FillRectangle(brush, bounds);
                }
                ControlPaint.DrawBorder3D(g, bounds, pressed ? Border3DStyle.Sunken : Border3DStyle.Raised);
            }
            string text = this._buttonTexts.GetText(keyName);
            Rectangle textBounds = bounds;
            if (pressed)
            {
                textBounds.Offset(1, 1);
            }
            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
            if (!enabled)
            {
                TextRenderer.DrawText(g, text, font, textBounds, SystemColors.GrayText, flags);
                return;
            }
            switch (style.TextEffect)
            {
                case TextEffect.Raised:
                    TextRenderer.DrawText(g, text, font, new Rectangle(textBounds.X - 1, textBounds.Y - 1, textBounds.Width, textBounds.Height), SystemColors.ControlLightLight, flags);
                    break;
                case TextEffect.Inset:
                    TextRenderer.DrawText(g, text, font, new Rectangle(textBounds.X + 1, textBounds.Y + 1, textBounds.Width, textBounds.Height), SystemColors.ControlLightLight, flags);
                    break;
            }
            TextRenderer.DrawText(g, text, font, textBounds, style.ForeColor, flags);
        }

        private static TextFormatFlags ToFlags(ContentAlignment alignment)
        {
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
            switch (alignment)
            {
                case ContentAlignment.TopLeft: return flags | TextFormatFlags.Top | TextFormatFlags.Left;
                case ContentAlignment.TopCenter: return flags | TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.TopRight: return flags | TextFormatFlags.Top | TextFormatFlags.Right;
                case ContentAlignment.MiddleLeft: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
                case ContentAlignment.MiddleCenter: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.MiddleRight: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                case ContentAlignment.BottomLeft: return flags | TextFormatFlags.Bottom | TextFormatFlags.Left;
                case ContentAlignment.BottomCenter: return flags | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                default: return flags | TextFormatFlags.Bottom | TextFormatFlags.Right;
            }
        }
    }

    /// <summary>The calculator of GcCalculator; its key styles live in a CalculatorStyle.</summary>
    internal class CalculatorView : CalculatorBase
    {
        private CalculatorStyle _calculatorStyle;

        public CalculatorView()
        {
            this._calculatorStyle = new CalculatorStyle(this);
        }

        public CalculatorStyle CalculatorStyle
        {
            get { return this._calculatorStyle; }
            set
            {
                this._calculatorStyle = value ?? new CalculatorStyle(this);
                CalculatorButtonStyle[] groups = this._calculatorStyle.ButtonGroups;
                KeyGroups[] order = { KeyGroups.NumKeys, KeyGroups.MemoryKeys, KeyGroups.MathKeys, KeyGroups.ResetKeys, KeyGroups.EditKeys, KeyGroups.Output, KeyGroups.Indicator };
                for (int i = 0; i < order.Length && i < groups.Length; i++)
                {
                    this.SetButtonStyle(order[i], groups[i]);
                }
            }
        }
    }

    /// <summary>The calculator in a number editor's drop-down: "=" (and Enter) report OKClick.</summary>
    internal class DropDownCalculatorView : CalculatorView
    {
        /// <summary>Raised after "=" is pressed.</summary>
        public event EventHandler OKClick;

        public DropDownCalculatorView()
        {
            this.SetStyle(ControlStyles.Selectable, true);
        }

        protected override void OnKeyPerformed(string keyName)
        {
            base.OnKeyPerformed(keyName);
            if (keyName == CalculatorKeyNames.Equal)
            {
                this.OKClick?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
