/*
 * Represents the decimal separator between the integer and fractional parts of a number editor;
 * the user cannot type into it. The separator character is stored in the owner's DecimalSeparetor
 * segment. When that segment hides the separator, the field can still show the separator as a
 * muted recommended character, but only while the decimal part field (Fields[3]) is showing its
 * own recommended digits. Both layout size and painting use the same ShowRecommendedValue and
 * RecommendedText pair, so the reserved width matches what gets drawn.
 */
namespace GrapeCity.Win.Views
{
	using System.Drawing;
	using GrapeCity.Win.Text;
	using GrapeCity.Win.Views.Drawing;

	internal class NumberDecimalSeparatorField : NumberField
	{
		#region Constructors

		internal NumberDecimalSeparatorField(NumberEditor owner)
			: base(owner)
		{
		}

		#endregion

		#region Propertis

		internal DecimalSeparatorSegment DecimalSeparatorSegment
		{
			get { return this.Owner.Segments.DecimalSeparetor; }
		}

		internal override ISegment Segment
		{
			get { return this.Owner.Segments.DecimalSeparetor; }
		}

		public char DecimalSeparator
		{
			get
			{
				return this.DecimalSeparatorSegment.DecimalSeparator;
			}
			set
			{
				// Setting the same character again is ignored. A real change runs inside an action
				// when an executor exists, so the default selection is reset together with it.
				if (value != this.DecimalSeparator)
				{
					if (this.SegmentsActionExecutor != null)
					{
						this.SegmentsActionExecutor.ExecuteAction(
							delegate(ISegments segments, OperationContext operationContext)
							{
								this.DecimalSeparatorSegment.DecimalSeparator = value;

								this.Owner.Segments.ResetDefaultSelection();
							});
					}
					else
					{
						this.DecimalSeparatorSegment.DecimalSeparator = value;
					}
				}
			}
		}

		internal override bool IsInputable
		{
			get
			{
				return false;
			}
		}

		public string RecommendedValue
		{
			get
			{
				return this.DecimalSeparator.ToString();
			}
		}

		/// <summary>
		/// True only when the owner allows recommended values, the real separator is hidden, the
		/// decimal part may hold digits, and the decimal part field is showing a recommended value.
		/// </summary>
		public bool ShowRecommendedValue
		{
			get
			{
				if (this.Owner.CanShowRecommendedValue)
				{
					if (this.DecimalSeparatorSegment.ShowDecimalSeparator)
					{
						return false;
					}

					if (this.DecimalSeparatorSegment.Owner.DecimalPart.MaxDigits <= 0)
					{
						return false;
					}

					// Fields[3] is cast to NumberDecimalPartField and used without a null check.
					NumberDecimalPartField decimalPartField
						= this.Owner.Fields[3] as NumberDecimalPartField;
					if (decimalPartField.ShowRecommendedValue)
					{
						return true;
					}

					return false;
				}
				return false;
			}
		}

		internal string RecommendedText
		{
			get
			{
				// Returns the separator character if it is shown or if the decimal part has
				// recommended text. Otherwise it returns empty, so nothing is reserved for it.
				if (this.DecimalSeparatorSegment.ShowDecimalSeparator)
				{
					return this.DecimalSeparator.ToString();
				}

                NumberDecimalPartField decimalPartField
                    = this.Owner.Fields[3] as NumberDecimalPartField;
				string decimalPartFromFloatValue = decimalPartField.RecommendedText;
				if (!string.IsNullOrEmpty(decimalPartFromFloatValue))
				{
					return this.DecimalSeparator.ToString();
				}
				else
				{
					return string.Empty;
				}
			}
		}

		#endregion

		#region Methods

		protected override Size GetPreferredInnerRectangleSize()
		{
			if (this.ShowRecommendedValue)
			{
				var size = new MeasuredTextSizeCache(this.RecommendedText, this.Font).Size;
				return size;
			}
            return base.GetPreferredInnerRectangleSize();
		}

		protected virtual Color GetRenderedRecommendedValueForeColor()
		{
			return DrawingHelper.GetRenderedRecommendedValueForeColor(this.GetRenderedForeColor());
		}

		/// <summary>
		/// Draws either the recommended separator in the muted color or the real display text,
		/// never both. The font and background mode are restored before returning.
		/// </summary>
		protected override void DrawText(
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintContext paintContext,
			Rectangle bounds,
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment textHAlign,
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment textVAlign,
			Color foreColor)
		{
			string text = this.DisplayText ?? string.Empty;
			Size size = this.MeasuredTextSize;
			int selectionStart = this.SelectionStart;
			int selectionLength = this.SelectionLength;
			if (selectionStart < 0)
			{
				selectionStart = 0;
			}

            var graphics = paintContext.GdiGraphics.DeviceContext;

            var backgroundMode = graphics.SetBackgroundMode(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode.Transparent);
			var safeFontHandle = new SafeFontHandle(this.Font);
			var resultHandle = graphics.SelectObject(safeFontHandle.Handle);
			{
				if (this.ShowRecommendedValue)
				{
					string restOfRecommendedValue = this.RecommendedText ?? string.Empty;
					// Only the characters beyond the display text are drawn. With a one-character
					// separator, this means the displayed text must be empty for anything to be
					// drawn.
					restOfRecommendedValue = restOfRecommendedValue.Length > text.Length ? restOfRecommendedValue.Substring(text.Length) : string.Empty;
					if (!string.IsNullOrEmpty(restOfRecommendedValue))
					{
						int xOffset = size.Width;
						int actionOriginStartIndex = 0;
						int exceptEditingResultOriginStartIndex = 0;
						CharPosition selectionStart2 = this.DecimalSeparatorSegment.Owner.SelectionStart <= this.DecimalSeparatorSegment.Owner.SelectionEnd ? this.DecimalSeparatorSegment.Owner.SelectionStart : this.DecimalSeparatorSegment.Owner.SelectionEnd;
						CharPosition selectionEnd2 = this.DecimalSeparatorSegment.Owner.SelectionStart <= this.DecimalSeparatorSegment.Owner.SelectionEnd ? this.DecimalSeparatorSegment.Owner.SelectionEnd : this.DecimalSeparatorSegment.Owner.SelectionStart;
						// The recommended separator is highlighted only when a non-empty selection
						// starts at or before segment index 2 and ends past it.
						if (selectionStart2 != selectionEnd2 && selectionStart2.SegmentIndex <= 2 && selectionEnd2.SegmentIndex > 2)
						{
							exceptEditingResultOriginStartIndex = restOfRecommendedValue.Length;
						}

                        Color oldForeColor = graphics.SetForegroundColor(GetRenderedRecommendedValueForeColor());
                        TextRenderHelper.DrawStringSingleLine(
							restOfRecommendedValue,
							graphics,
							new Point(bounds.Left + xOffset, bounds.Top),
							actionOriginStartIndex,
							exceptEditingResultOriginStartIndex - actionOriginStartIndex,
							!this.IsHideSelection,
							disbled: true,
							tabSizeInPixel: new TabSizeInPixelCache(this.Font).TabSizeInPixel,
							preferredFontHeight: size.Height);
                        graphics.SetForegroundColor(oldForeColor);
                    }
				}
				else if (!string.IsNullOrEmpty(text))
				{
					int xOffset = 0;
					int actionOriginStartIndex = selectionStart;
					int exceptEditingResultOriginStartIndex = selectionStart + selectionLength;
                    Color oldForeColor = graphics.SetForegroundColor(foreColor);
                    TextRenderHelper.DrawStringSingleLine(
						text,
						graphics,
						new Point(bounds.Left + xOffset, bounds.Top),
						actionOriginStartIndex,
						exceptEditingResultOriginStartIndex - actionOriginStartIndex,
						!this.IsHideSelection,
						!this.Enabled,
						tabSizeInPixel: new TabSizeInPixelCache(this.Font).TabSizeInPixel,
						preferredFontHeight: size.Height);
                    graphics.SetForegroundColor(oldForeColor);
                }
			}
            // The old font is selected back in before the handle is disposed, and then the
            // background mode is restored.
            graphics.SelectObject(resultHandle);
            safeFontHandle.Dispose();
            graphics.SetBackgroundMode(backgroundMode);
        }
		#endregion
	}
}
