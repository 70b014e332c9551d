/*
 * A calculator display control that shows the expression history and current input held by an
 * ArithmeticProcessor, which it creates on first use. Key presses become operation names, first
 * through ButtonMappings and then through built-in defaults, and are handed to
 * Processor.ProcessOperation; PerformLayout follows, and OnLayout sets Size to PreferredSize and
 * repaints. Painting runs from OnPaintControl to Draw, which draws the border, then the input row
 * at the bottom and as many history rows above it as Lines allows, newest lowest. Most property
 * setters act only on a change and request layout, a repaint or both, depending on whether the
 * value affects size.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Security.Permissions;
using System.Globalization;

using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
using ControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;

namespace GrapeCity.Win.Views
{
	using TextEffect = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect;
	[Serializable]
	internal class ArithmeticView : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control
	{
		internal const int UNIT_MARGIN = 2;
		/// <summary>
		/// Default for Lines, the number of history rows shown.
		/// </summary>
		internal const int MAX_LINES = 12;
		/// <summary>
		/// Default for ErrorString.
		/// </summary>
		internal const string ERROR_TEXT="E";
		private const String MEMORY_STRING = "M";
		/// <summary>
		/// Created on first read of Processor; every value shown comes from it.
		/// </summary>
		private ArithmeticProcessor _processor;
		private CalculatorButtonMappingCollection _buttonMappings;
		private string _errorString = ERROR_TEXT;
		/// <summary>
		/// Besides the edge style, decides the border thickness subtracted in Draw and added in
		/// PreferredSize: 2 for Fixed3D, 1 for FixedSingle, 0 otherwise.
		/// </summary>
		private BorderStyle _borderStyle = BorderStyle.FixedSingle;
		private int _lines = MAX_LINES;
		private Padding _margins = new Padding(1, 1, 1, 1);
		private Color _singleBorderColor = SystemColors.WindowFrame;
		private HorizontalAlignment _textHAlign = HorizontalAlignment.Right;
		/// <summary>
		/// The width used for layout; it starts at 0, and OnLayout skips resizing while it is not
		/// positive.
		/// </summary>
		private int _width;
		/// <summary>
		/// Kept in step with TextHAlign and used to align operand text; MiddleRight matches the
		/// default Right.
		/// </summary>
		private ContentAlignment _contentAlignment = ContentAlignment.MiddleRight;
		// Methods
		public ArithmeticView()
		{
			// Double buffering avoids flicker from the frequent Refresh calls made by setters and
			// input handling.
			base.SetStyle(ControlStyles.DoubleBuffer, true);
			base.SetStyle(ControlStyles.Selectable, false);
		}

		// Properties
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				// Transparent is rejected, and a repaint happens only when the color actually
				// changes.
				if (value == Color.Transparent)
				{
					throw new ArgumentException(SR.GetString("ArgumentException.ColorException", new object[] { "BackColor" }));
				}
				if (value != base.BackColor)
				{
					base.BackColor = value;
					this.Refresh();
				}
			}
		}

		public virtual Color SingleBorderColor
		{
			get
			{
				// Color.Empty counts as unset and falls back to DefaultSingleBorderColor.
				if (this._singleBorderColor == Color.Empty)
				{
					return this.DefaultSingleBorderColor;
				}
				return this._singleBorderColor;
			}
			set
			{
				if (value == Color.Transparent)
				{
					throw new ArgumentException(SR.GetString("ArgumentException.ColorException", new object[] { "SingleBorderColor" }));
				}
				if (this._singleBorderColor != value)
				{
					this._singleBorderColor = value;
					this.Refresh();
				}
			}
		}

        public virtual Color DefaultSingleBorderColor
        {
            get
            {
                return SystemColors.WindowFrame;
            }
        }

		public BorderStyle BorderStyle
		{
			get
			{
				return this._borderStyle;
			}
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;
					// Layout comes first because border thickness changes PreferredSize; the
					// repaint then draws the new edge.
					PerformLayout();
					Refresh();
				}
			}
		}

		public string ErrorString
		{
			[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
			get
			{
				return _errorString;
			}
			set
			{
				// The empty string is rejected here; any other change repaints.
				if (value == string.Empty)
				{
					throw new ArgumentNullException("value");
				}
				if (_errorString != value)
				{
					_errorString = value;
					Refresh();
				}
			}
		}

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				// The reference check skips reassigning the same object, and the value check
				// limits relayout to a font that really differs, since row height and operator
				// width come from font height.
				if ((object)value != (object)Font)
				{
					bool isDifferent = Font != value;
					base.Font = value;
					if (isDifferent)
					{
                        PerformLayout();
					}
				}
			}
		}

		public int Lines
		{
			get
			{
				return _lines;
			}
			set
			{
				// At least one row must be shown; the count caps history rows in both
				// PreferredSize and DrawExpCollection.
				if (value <= 0)
					throw new ArgumentOutOfRangeException("Lines", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[]{"Lines", value.ToString(CultureInfo.CurrentCulture),1}));
 
				if (_lines != value)
				{
					_lines = value;
					PerformLayout();
					Refresh();
				}
			}
		}

		public Padding Margins
		{
			get
			{
				return _margins;
			}
			set
			{
				if (this._margins != value)
				{
					this._margins = value;
					PerformLayout();
					Refresh();
				}
			}
		}

		public HorizontalAlignment TextHAlign
		{
			get
			{
				return _textHAlign;
			}
			set
			{
				if (_textHAlign != value)
				{
					_textHAlign = value;

                    // コントロール作成時から _contentAlignment を参照されているため、AdjustContainerSizeは不要

					switch (value)
					{
						case HorizontalAlignment.Center:
							_contentAlignment = ContentAlignment.MiddleCenter;
							break;
						case HorizontalAlignment.Left:
							_contentAlignment = ContentAlignment.MiddleLeft;
							break;
						default:
							_contentAlignment = ContentAlignment.MiddleRight;
							break;
					}
					Refresh();
				}
			}
		}
        public CalculatorButtonMappingCollection ButtonMappings
        {
            get
            {
                // Created lazily, so a null assigned through the setter is replaced by an empty
                // collection on the next read; the key handling's null checks therefore always see
                // a collection.
                if (_buttonMappings == null)
                {
                    _buttonMappings = new CalculatorButtonMappingCollection();
                }
                return _buttonMappings;
            }
            set
            {
                _buttonMappings = value;

                // コントロール作成時から参照されるため、AdjustContainerSizeは不要
            }

        }
        public int DecimalDigit
        {
            get
            {
                return Processor.DecimalDigit;
            }
            set
            {
                if (Processor.DecimalDigit != value)
                {
                    Processor.DecimalDigit = value;

                    // The digit count only affects display when fixed decimals are on, so no
                    // repaint otherwise.
                    if (UseDecimalDigit)
                    {
                        Refresh();
                    }
                }
            }
        }

        public bool UseDecimalDigit
        {
            get
            {
                return Processor.UseDecimalDigit;
            }
            set
            {
                if (Processor.UseDecimalDigit != value)
                {
                    Processor.UseDecimalDigit = value;

                    Refresh();
                }
            }
        }

		public override string Text
		{
			// Read-only here: the text is the processor's current input string, which is also what
			// OnCopy puts on the clipboard.
			get
			{
                return Processor.InputingString;
			}
		}

		public decimal InitialValue
		{
            get
            {
                return Processor.GetInputingValue();
            }
            [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "decimal")]
			set
            {
                // Both the history and the input are reset, with the input starting at value and
                // no operator. No layout is requested here; InitialOperation does that.
                Processor.ResetExpression(value);
                Processor.ResetInputingItem(OperatorType.None, value, false);
            }
		}

		public decimal Value
		{
			get
			{
                ExpressionItem item = Processor.ValueItem;
                // Zero when the processor has no value item or its operand is null.
                if (item != null && item.Operand != null)
                {
                    return item.Operand.Value;
                }

                return decimal.Zero;

			}
		}

		public int Width
		{
			get
			{
				return this._width;
			}
			set
			{
				// Zero is allowed and negative throws. Layout follows without a direct repaint,
				// since OnLayout repaints after resizing.
				if (value < 0)
				{
                    throw new ArgumentOutOfRangeException("Width", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[]{"Width", value.ToString(CultureInfo.CurrentCulture),0}));
				}
				if (_width != value)
				{
					_width = value;
					PerformLayout();
				}
			}
		}

        public Color DefaultForeColor
        {
            get
            {
                return SystemColors.WindowText;
            }
        }

        public Color DefaultBackColor
        {
            get
            {
                return SystemColors.Window;
            }
        }

		public bool CanPaste
		{
			get
			{
                // Only Unicode text counts; OnPaste checks this before reading the clipboard.
                return Clipboard.ContainsData(DataFormats.UnicodeText);
			}
		}

        public Size PreferredSize
        {
            get
            {
                // One row per history item up to Lines, plus one for the input row. Example: a 12
                // px font gives 16 px rows, so 3 items with FixedSingle and 1 px margins give 16 ×
                // 4 + 2 × 1 + 1 + 1 = 68.
                int rowCount = (Processor.Expression.Count > Lines) ? Lines : Processor.Expression.Count;
                int height = PreferredRowHeight * (rowCount + 1);

                int w = (BorderStyle == BorderStyle.Fixed3D) ? 2 : ((BorderStyle == BorderStyle.FixedSingle) ? 1 : 0);

                height += 2 * w;
                height += this.Margins.Top + this.Margins.Bottom;

                // 最大幅は、コントローラで指定された幅(ない場合は自然幅)とする
                int width = GetRealWidth();

                return new Size(width, height);
            }
        }

        public int PreferredRowHeight
        {
            get
            {
                // Font pixel height plus 4; a new FontHeightCache is built on every read.
                int height = new FontHeightCache(Font).FontHeightInPixel + 4;

                return height;
            }
        }

        public int PreferredOperatorWidth
        {
            get
            {
                // The operator column is as wide as the font is tall, giving a roughly square cell
                // per symbol.
                int height = new FontHeightCache(Font).FontHeightInPixel;

                return height;
            }
        }

		public int MemoryWidth
		{
			get
			{
                // Zero while memory holds zero, which hides the memory sign and gives its space to
                // the operand.
                int width = (Processor.MemoryValue == decimal.Zero) ? 0 : new FontHeightCache(Font).FontHeightInPixel;

				return width;
			}
		}

        public virtual string MemoryString
        {
            get
            {
                return MEMORY_STRING;
            }
        }

		public ArithmeticProcessor Processor
		{
			get
			{
				// Lazily created; InitialValue, Value and the drawing code all reach the processor
				// through here.
				if (_processor == null)
				{
					_processor = new ArithmeticProcessor();
				}
				return _processor;
			}
		}

		// メソッド

		public static string GetFormatedNumberString(decimal displayValue, int decimalDigit) 
        {
            // Builds a fixed-point format such as "f2", so 3.14159 with 2 digits shows as 3.14,
            // using the current culture's decimal separator.
            var format = "f" + decimalDigit.ToString(CultureInfo.CurrentCulture);

            return displayValue.ToString(format, CultureInfo.CurrentCulture);
        }

        public virtual void InitialOperation(object initialValue)
        {
            // History is cleared and input restarts from initialValue with no operator.
            Processor.ResetExpression();
            Processor.ResetInputingItem(OperatorType.None, initialValue, false);

            // AdjustContainerSize is called below as well, because OnLayout skips resizing while
            // Width or Height is not positive.
            PerformLayout();

            // レイアウトをうごかすかな。
            // たぶん、AdjustContainerSizeで対応。

            AdjustContainerSize();
        }



		private void DrawEdges(Graphics graphics, Rectangle rectangle, BorderStyle borderStyle, Color color)
		{
            if (borderStyle == BorderStyle.FixedSingle)
            {
                using (Pen pen = new Pen(color))
                {
                    // One is subtracted from width and height because DrawRectangle covers one
                    // pixel beyond the given size on the right and bottom, which would fall
                    // outside rectangle.
                    graphics.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
                }
            }
            else if (borderStyle == BorderStyle.Fixed3D)
            {
                // The themed border is drawn in the Disabled state when the control is disabled;
                // any style other than FixedSingle or Fixed3D draws no edge.
                Theme theme = UITheme.CreateTheme(this);
                BorderRender border = new BorderRender(theme, (this.Enabled ? ComponentState.Normal : ComponentState.Disabled));
                border.Draw(graphics, rectangle);
            }

		}

        public void Draw(Graphics graphics, Rectangle rectangle)
		{
			// Rectangle.Empty draws nothing, not even the border.
			if (rectangle == Rectangle.Empty)
			{
				return;
			}

			// 窓枠
			this.DrawEdges(graphics, rectangle, this.BorderStyle, this.SingleBorderColor);

			// 電卓本体
			int borderWidth = (BorderStyle == BorderStyle.Fixed3D) ? 2 : ((BorderStyle == BorderStyle.FixedSingle) ? 1 : 0);
			// The thickness matches DrawEdges, and margins are then taken inside the border only.
			// Example: 100 × 68 with FixedSingle and 1 px margins leaves 96 × 64 for content.
			rectangle.Inflate(-borderWidth, -borderWidth);

			// マージンは電卓本体にだけ影響するのが正しいとおもう。
            Rectangle adjustedRectangle = new Rectangle(rectangle.X + Margins.Left, rectangle.Y + Margins.Top,
							rectangle.Width - Margins.Left - Margins.Right,
							rectangle.Height - Margins.Top - Margins.Bottom);

			// 入力欄
			Rectangle inputingRect = new Rectangle(adjustedRectangle.X, adjustedRectangle.Bottom - PreferredRowHeight, adjustedRectangle.Width, PreferredRowHeight);
			// The input row takes the bottom PreferredRowHeight pixels and the history gets
			// everything above it.
			DrawInputingItem(graphics, inputingRect, Processor.InputItem);

			// 計算式
			Rectangle expressionCollectionRect = new Rectangle(adjustedRectangle.X, adjustedRectangle.Y,
				adjustedRectangle.Width, adjustedRectangle.Height - inputingRect.Height);
			DrawExpCollection(graphics, expressionCollectionRect, this.Processor.Expression);

		}

        /// <summary>
        /// Runs an operation by name through the same path as a key press, including layout.
        /// </summary>
        public virtual void DoOperationDirectly(String operateName)
        {
            this.ProcessInputOperation(operateName);
        }

        public void Copy()
        {
            OnCopy();
        }

        public void Paste()
        {
            OnPaste();
        }


        #region 描画

        protected virtual void DrawInputingItem(Graphics graphics, Rectangle rectangle, ExpressionItem item)
        {
            // Drawing stops early wherever space runs out: before the operator, after it, and when
            // no room is left for the operand.
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
                return;

            // 演算子記号の描画 ---------------------------
            int operatorWidth = this.PreferredOperatorWidth;

            Rectangle operatorRect = new Rectangle(rectangle.X, rectangle.Y, operatorWidth, rectangle.Height);

            // item supplies only the operator; the operand text comes from
            // Processor.InputingString in DrawOperand.
            string operatorString = GetDisplayOperatorString(item.OperatorType);
            DrawOperator(graphics, operatorRect, operatorString);

            // 次の表示欄へと移動
            rectangle.X += operatorWidth;
            rectangle.Width -= operatorWidth;

            if (rectangle.Width <= 0)
                return;

            // メモリ記号の描画 ---------------------------

            // 計算結果とメモリ記号の間を詰める
            int memoryWidth = this.MemoryWidth;

            Rectangle memoryRect = new Rectangle(rectangle.X, rectangle.Y, memoryWidth, rectangle.Height);

            // ここで メモリ記号(m) の描画。
            // '(m)' は、入力値の左側に表示させる。
            DrawMemorySign(graphics, memoryRect);

            // 次の表示欄へと移動
            Rectangle operandRect = new Rectangle(rectangle.X + memoryWidth, rectangle.Y, rectangle.Width - memoryWidth, rectangle.Height);
            if (operandRect.Width <= 0)
                return;

            // 入力値の描画 ---------------------------
            DrawOperand(graphics, operandRect);

            // アンダーライン ------------
            DrawUnderLine(graphics, rectangle);
        }

        protected void DrawOperand(Graphics graphics, Rectangle operandRect)
        {
            string operandStr = this.Processor.InputingString;
            var format = TextFormat.Default;
            // WordWrap, Multiline and AutoEllipsis are off so the number stays on one line, and
            // HotkeyPrefix.Hide keeps an ampersand from acting as a mnemonic marker.
            format.Effect = TextEffect.Flat;
            format.WordWrap = false;	// これがないと複数行出ます。
            format.Multiline = false;
            format.AutoEllipsis = false;
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            TextRender.Draw(graphics, operandStr, this.Font, operandRect, _contentAlignment, format, this.GetRenderedForeColor());
        }

        protected virtual void DrawOperator(Graphics graphics, Rectangle operatorRect, string operatorString)
        {
            var format = TextFormat.Default;
            format.Effect = TextEffect.Flat;
            format.WordWrap = false;	// これがないと複数行出ます。
            format.Multiline = false;
            format.AutoEllipsis = false;
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            // Operator symbols are always centered in their column, whatever TextHAlign is.
            TextRender.Draw(graphics, operatorString, this.Font, operatorRect, ContentAlignment.MiddleCenter, format, this.GetRenderedForeColor());
        }


        protected virtual void DrawUnderLine(Graphics graphics, Rectangle rectangle)
        {
            // Called with the area right of the operator column, so the line runs under the memory
            // sign and the operand; y = Bottom − 2 keeps it inside the row.
            int startX = rectangle.X;
            int y = rectangle.Bottom - 2;

            using (Pen pen = new Pen(this.GetRenderedForeColor()))
            {
                graphics.DrawLine(pen, startX, y, rectangle.Right, y);
            }

        }

		protected virtual void DrawMemorySign(Graphics graphics, Rectangle rectangle)
		{
            // Nothing is drawn while memory holds zero, matching MemoryWidth being 0.
            if (this.MemoryWidth == 0)
                return;

            var format = TextFormat.Default;
            format.Effect = TextEffect.Flat;
            format.WordWrap = false;	// これがないと複数行出ます。
            format.Multiline = false;
            format.AutoEllipsis = false;
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;

            ContentAlignment memoryAlignment;
            // Same mapping TextHAlign applies to _contentAlignment, so the sign aligns like the
            // operand.
            switch (TextHAlign)
            {
                case HorizontalAlignment.Center:
                    memoryAlignment = ContentAlignment.MiddleCenter;
                    break;
                case HorizontalAlignment.Left:
                    memoryAlignment = ContentAlignment.MiddleLeft;
                    break;
                default:
                    memoryAlignment = ContentAlignment.MiddleRight;
                    break;
            }

            TextRender.Draw(graphics, MemoryString, this.Font, rectangle, memoryAlignment, format, this.GetRenderedForeColor());
		}

		protected virtual void DrawExpCollection(Graphics graphics, Rectangle rectangle, ExpressionCollection expressionCollection)
		{
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
                return;

            // 表示行数の扱い
			int rowCount = (this.Processor.Expression.Count > this.Lines) ? this.Lines : this.Processor.Expression.Count;

            int rowHeight = this.PreferredRowHeight;

            ExpressionItem item = null;
            for (int i = 0; i < rowCount; i++)
            {
                // Stops once a full row no longer fits, so a short control shows only the newest
                // items.
                if (rectangle.Height < rowHeight)
                    return;

                // index は下から。
                Rectangle itemRectangle = new Rectangle(rectangle.X, rectangle.Bottom - rowHeight, rectangle.Width, rowHeight);
                item = this.Processor.Expression[this.Processor.Expression.Count - 1 - i];

                this.DrawExpressionItem(graphics, itemRectangle, item);

                rectangle.Height -= rowHeight;
            }
		}

		protected virtual void DrawExpressionItem(Graphics graphics, Rectangle rectangle, ExpressionItem item)
		{
            // A negative width or height skips the row.
            if (rectangle.Width < 0 | rectangle.Height < 0)
                return;

            // -------------------------------------
            // 左から順にいれていく。
            // -------------------------------------

            int operatorWidth = this.PreferredOperatorWidth;
            Rectangle operatorRect = new Rectangle(rectangle.X, rectangle.Y, operatorWidth, rectangle.Height);
            // Same centered operator column as the input row; the operand then fills the rest with
            // _contentAlignment.
            string operatorString = GetDisplayOperatorString(item.OperatorType);
            var format = TextFormat.Default;
            format.Effect = TextEffect.Flat;
            format.WordWrap = false;	// これがないと複数行出ます。
            format.Multiline = false;
            format.AutoEllipsis = false;
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            TextRender.Draw(graphics, operatorString, this.Font, operatorRect, ContentAlignment.MiddleCenter, format, this.GetRenderedForeColor());

            // 次の表示欄へと移動
            rectangle.X += operatorWidth;
            rectangle.Width -= operatorWidth;

            if (rectangle.Width <= 0)
                return;

            // ------------------------
            // operand

            string operandString = this.GetDisplayOperandString(item.Operand);

            // The operand text comes from GetDisplayOperandString, so history rows follow
            // DecimalDigit and show error messages, whereas the input row shows the processor's
            // raw input string.
            var f = TextFormat.Default;
            f.Effect = TextEffect.Flat;
            f.WordWrap = false;	// これがないと複数行出ます。
            f.Multiline = false;
            f.AutoEllipsis = false;
            f.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            TextRender.Draw(graphics, operandString, this.Font, rectangle, _contentAlignment, f, this.GetRenderedForeColor());

		}

        #endregion

        #region 表示文字の取得

        protected virtual int GetRealWidth()
        {
            // Overridable hook for the width PreferredSize uses; here it is the Width property.
            return this.Width;
        }

        protected virtual string GetDisplayOperatorString(OperatorType operType)
        {
            // OperatorType.None and any unlisted type give an empty string, leaving the operator
            // column blank.
            switch (operType)
            {
                case OperatorType.Plus:
                    return "+";
                case OperatorType.Minus:
                    return "-";
                case OperatorType.Multiply:
                    return "*";
                case OperatorType.Divide:
                    return "/";
                case OperatorType.Equal:
                    return "=";

                default:
                    return string.Empty;
            }
        }

        protected virtual string GetDisplayOperandString(Operand operand)
        {
            // Empty shows nothing, Error shows the operand's message, and Normal shows the value
            // in default decimal form or fixed to DecimalDigit places.
            OperandStatus state = operand.Status;

            switch (state)
            {
                case OperandStatus.Empty:
                    return string.Empty;
                case OperandStatus.Error:
                    return operand.ErrorMessge;
                case OperandStatus.Normal:

                    decimal displayValue = operand.Value;

                    if (this.UseDecimalDigit == false)
                    {
                        return displayValue.ToString(CultureInfo.CurrentCulture);
                    }

                    return GetFormatedNumberString(displayValue, this.DecimalDigit);

                default:
                    return string.Empty;
            }
        }
        #endregion

        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);

            // this.Width is this class's Width property, which starts at 0, so until it is set the
            // control neither resizes nor repaints here.
            if (this.Width <= 0 || this.Height <= 0)
                return;

            // Resizing to PreferredSize first means the repaint sees the final size after rows
            // were added or removed.
            this.AdjustContainerSize();
            this.Refresh(true);
        }

        protected override void OnPaintControl(PaintEventArgs e)
        {
            base.OnPaintControl(e);

            // Draws over the whole client area with the GDI+ graphics from the paint context.
            this.Draw(e.Context.GdiplusGraphics, ClientRectangle);
        }



        protected void AdjustContainerSize()
        {
            // Size follows content: height grows with history rows up to Lines, and width comes
            // from GetRealWidth.
            Size = this.PreferredSize;
        }

        #region KeyEventの処理

		protected override void OnKeyDown(KeyEventArgs e)
		{
            // ModifierKeys is OR'd in so modifiers currently held count even when missing from
            // KeyData. Ctrl+V or Shift+Insert paste and Ctrl+C or Ctrl+Insert copy; only the paste
            // is followed by layout, since it changes the input.
            switch (e.KeyData | System.Windows.Forms.Control.ModifierKeys)
            {
                case Keys.Control | Keys.V:
                case Keys.Shift | Keys.Insert:

                    this.OnPaste();

                    PerformLayout();
                    break;

                case Keys.Control | Keys.C:
                case Keys.Control | Keys.Insert:

                    this.OnCopy();
                    break;

                default:
                    // Every other key is translated to an operation name, and an empty name is
                    // ignored by ProcessInputOperation; the base handler runs only for these keys.
                    string optButtonName = this.GetCorrespondingButtonName(e.KeyData);
                    this.ProcessInputOperation(optButtonName);

                    base.OnKeyDown(e);
                    break;
            }
		}

        private string GetCorrespondingButtonName(Keys keyData)
        {
            if (this.ButtonMappings != null && this.ButtonMappings.Count > 0)
            {
                // The key code, as a decimal string, is looked up in the mappings; a hit returns
                // the collection's entry at that index, ahead of any default.
                int index = this.ButtonMappings.IndexOf(((int)keyData).ToString(CultureInfo.CurrentCulture));
                if (index != -1)
                {
                    return this.ButtonMappings[index];
                }
            }

            System.Windows.Forms.Control parentControl = this.Container as System.Windows.Forms.Control;
            // Default mappings apply only when Container is a WinForms control whose handle
            // exists; otherwise the key maps to nothing.
            if (parentControl == null || !parentControl.IsHandleCreated)
            {
                return string.Empty;
            }

            switch (keyData)
            {
                // Numeric keypad operator keys map to symbols; other keys go to PopUpKeysLogic.
                case Keys.Add:
                    return "+";

                case Keys.Subtract:
                    return "-";

                case Keys.Multiply:
                    return "*";

                case Keys.Divide:
                    return "/";

                default:
                    return PopUpKeysLogic.GetCorrespondingInputName(keyData);
            }

        }

		/// <summary>
		/// Handles a command key only when ButtonMappings maps it, returning true after running the
		/// operation; this path has no default mapping.
		/// </summary>
		protected bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			string operatorName = string.Empty;

			if (this.ButtonMappings != null && this.ButtonMappings.Count > 0)
			{
				int i = this.ButtonMappings.IndexOf(((int)keyData).ToString(CultureInfo.CurrentCulture));
				if (i != -1)
				{
					operatorName = this.ButtonMappings[i];
				}
			}

			if (!string.IsNullOrEmpty(operatorName))
			{
				ProcessInputOperation(operatorName);
				return true;
			}

			return false;
		}

		protected virtual void ProcessInputOperation(string operateName)
		{
			// Empty names are ignored; after the processor runs, PerformLayout leads OnLayout to
			// resize and repaint.
			if (!string.IsNullOrEmpty(operateName))
			{
				this.Processor.ProcessOperation(operateName);

				this.PerformLayout();	// Layoutイベント を 発生させます。
			}
		}

		protected virtual bool OnCopy()
		{
			// Returns false when there is no input text or the control is disabled, and a
			// clipboard exception also yields false instead of propagating.
			if (this.Text.Length == 0 || !Enabled)
			{
				return false;
			}
			try
			{
                Clipboard.SetDataObject(this.Text);
			}
			catch
			{
				return false;
			}
			return true;
		}

		protected virtual void OnPaste()
		{
			// Bails out unless the clipboard holds Unicode text; a clipboard exception also ends
			// the paste quietly.
			if (!this.CanPaste)
			{
				return;
			}

			string s = string.Empty;
			try
			{
                s = Clipboard.GetDataObject().GetData(DataFormats.StringFormat) as string;
			}
			catch
			{
				return;
			}

			if (s == string.Empty)
			{
				return;
			}

            // The pasted text replaces the input string. No layout is requested here; the Ctrl+V
            // path in OnKeyDown requests it itself, while Paste() does not.
            this.Processor.ResetInputingString(s, true, true);
		}

        #endregion
	}
}
