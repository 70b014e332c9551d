/*
 * Edits and paints the fractional digits of a number editor, and spins the editor's whole value in
 * steps of the last shown decimal place. Every read and write goes through the owner's DecimalPart
 * segment. Changes that also move the selection run inside SegmentsActionExecutor.ExecuteAction,
 * so text, value and caret are updated as one action. A recommended tail is built from a stored
 * text, trimmed against the integer-part field's recommended length, and drawn after the typed
 * digits in a muted color. SpinUp and SpinDown pass requests to the owner's PerformSpinByField,
 * while ISpinable.Spin runs ProcessSpin, which computes, clamps and applies the new value.
 */
namespace GrapeCity.Win.Views
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using GrapeCity.Win.Text;
	using GrapeCity.Win.Views.Drawing;
	using GrapeCity.Win.Spread.InputMan.CellType;
	using GrapeCity.Win.Spread.InputMan.CellType.Fields;

	internal class NumberDecimalPartField : NumberField, ISpinable
	{
		#region Constructors

		internal NumberDecimalPartField(NumberEditor owner)
			: base(owner)
		{
		}

		#endregion

		#region Props

		internal DecimalPartSegment DecimalPartSegment
		{
			get { return this.Owner.Segments.DecimalPart; }
		}

		#region Value

		/// <summary>
		/// Reading returns the segment's value directly. Setting does nothing at all when no
		/// SegmentsActionExecutor is attached.
		/// </summary>
		public decimal? Value
		{
			get { return this.DecimalPartSegment.Value; }
			set
			{
				if (this.SegmentsActionExecutor != null)
				{
					this.SegmentsActionExecutor.ExecuteAction(
						delegate(ISegments segments, OperationContext operationContext)
						{
							NumberSegments numberSegments = segments as NumberSegments;

							bool isAssigned;
							#region assign Decimal DecimalPart
							// Clearing the fraction is rejected while the integer part still holds
							// a value. When both are null, the whole value is cleared further
							// down.
							if (!value.HasValue)
							{
								if (numberSegments.IntegerPart.Value != null)
								{
									throw new ArgumentException("Do not allow null value when decimal part is not null.");
								}
							}
							isAssigned = true;
							if (value.HasValue)
							{
								// The new fraction is added to the current integer part to form
								// the whole value. For example, integer part 3 and value 0.25
								// assign 3.25; a null integer part counts as 0.
								isAssigned = numberSegments.AssignValue(value.Value + (numberSegments.IntegerPart.Value != null ? numberSegments.IntegerPart.Value.Value : 0),false);
								if (isAssigned)
								{
									// After a successful assignment, the sign state follows the
									// owner's resulting value: zero or above gives Positive, below
									// zero gives Negative.
									if (this.Owner.Value != null)
									{
										if (this.Owner.Value.Value >= 0)
										{
											numberSegments.AssignSignState(SignState.Positive);
										}
										else
										{
											numberSegments.AssignSignState(SignState.Negative);
										}
									}
								}
								else
								{
									// A rejected assignment clears the sign state and then ends in
									// the "Value is invalid" exception below.
									numberSegments.AssignSignState(SignState.None);
								}
							}
							else
							{
								isAssigned = numberSegments.AssignValue((decimal?)null, false);
							}
							#endregion
							if (isAssigned)
							{
								CharPosition actionOriginStart = operationContext.OriginalSelectionStart ;
								CharPosition actionOriginEnd = operationContext.OriginalSelectionEnd;
								// If the text changed, the selection collapses to one point. If it
								// ended in this field's segment, the caret goes to the field's
								// initial input offset; otherwise it goes to the old selection
								// end.
								if (operationContext.OriginalText != segments.Text)
								{
									if (actionOriginEnd.SegmentIndex == this.SegmentIndex)
									{
										actionOriginEnd = new CharPosition(
											actionOriginEnd.SegmentIndex,
											this.GetFieldInitializeInputOffset());
										actionOriginStart = actionOriginEnd;
									}
									else 
									{ 
										actionOriginStart = actionOriginEnd;
									}
								}
								segments.Select(
									actionOriginStart,
									actionOriginEnd,
									false);
							}
							else
							{
								throw new ArgumentException("Value is invalid.");
							}
						},
						true, true);
				}
			}
		}

		#endregion
		#region MinDigits/MaxDigits

		public int MinDigits
		{
			get
			{
				return this.DecimalPartSegment.MinDigits;
			}
			set
			{
				// Valid range is 0 through the current MaxDigits, so MinDigits can never exceed
				// MaxDigits.
				if (value < 0 || value > this.MaxDigits)
				{
					throw new ArgumentOutOfRangeException(
						"MinDigits",
						SR.GetString(
							"ArgumentOutOfRangeException.InvalidBoundArgument",
							"MinDigits",
							value.ToString(),
							0,
							this.MaxDigits));
				}
				// Only the minimum changes; the segment's configured maximum is passed back
				// unchanged.
				this.LimitMinMaxDigits(value, this.DecimalPartSegment.InnerMaxDigitsSetting);
				this.OnPropertyChanged(new PropertyChangedEventArgs("MinDigits"));
			}
		}
		/// <summary>
		/// Stays true until LimitMinMaxDigits receives a maximum different from the current one.
		/// UseDefaultMaxDigits sets it back to true.
		/// </summary>
		internal bool IsUseDefaultMaxDigits
		{
			get
			{
				return _isUseDefaultMaxDigits;
			}
		}

		public int MaxDigits
		{
			get
			{
				return this.DecimalPartSegment.MaxDigits;
			}
			set
			{
				// Valid range is the current MinDigits through NumberSegments.DecimalMaxLength.
				if (value < this.MinDigits || value > NumberSegments.DecimalMaxLength)
				{
					throw new ArgumentOutOfRangeException(
						"MaxDigits",
						SR.GetString(
							"ArgumentOutOfRangeException.InvalidBoundArgument",
							"MaxDigits",
							value.ToString(),
							this.MinDigits,
							NumberSegments.DecimalMaxLength));
				}
				// Only the maximum changes; the segment's configured minimum is passed back
				// unchanged.
				this.LimitMinMaxDigits(this.DecimalPartSegment.InnerMinDigitsSetting, value);
				this.OnPropertyChanged(new PropertyChangedEventArgs("MaxDigits"));
			}
		}

		#endregion

		internal override ISegment Segment
		{
			get { return this.Owner.Segments.DecimalPart; }
		}

		internal override bool IsInputable
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// When a recommended tail is shown, the whole recommended text is measured, so the field
		/// is laid out wide enough to hold it.
		/// </summary>
		protected override Size GetPreferredInnerRectangleSize()
		{
			if (this.ShowRecommendedValue)
			{
				var sizeCache = new MeasuredTextSizeCache(this.RecommendedText, this.Font);
				return sizeCache.Size;
			}

			return base.GetPreferredInnerRectangleSize();
		}

		#region RecommendedValue

		/// <summary>
		/// True only when the owner allows recommended values, the recommended text is non-empty,
		/// and that text differs from what the field already displays.
		/// </summary>
		public bool ShowRecommendedValue
		{
			get
			{
				if (this.Owner.CanShowRecommendedValue)
				{
					string recommendedText = this.RecommendedText;
					if (string.IsNullOrEmpty(recommendedText))
					{
						return false;
					}
					string text = this.DisplayText;
					if (recommendedText == text)
					{
						return false;
					}
					return true;
				}
				return false;
			}
		}

		public decimal RecommendedValue
		{
			get { return _recommendedValue; }
			set { _recommendedValue = value; }
		}

		/// <summary>
		/// Keeps the typed text as the prefix and fills in the rest from the stored recommended
		/// text.
		/// </summary>
		internal string RecommendedText
		{
			get
			{
				var recommendedTextInner = this._recommendedText ?? string.Empty;
				var text = this.Text ?? string.Empty;
				// If the stored text is longer, its remaining characters are appended. For
				// example, typed "12" with stored "3456" gives "12" + "56" = "1256".
				if (recommendedTextInner.Length > text.Length)
				{
					text += recommendedTextInner.Substring(text.Length);
					// Without an owner, or with fewer than two fields, no length trimming is
					// possible, so the combined text is returned as is.
					if (this.Owner == null || this.Owner.Fields.Count < 2)
					{
						return text;
					}
					NumberIntegerPartField integerPart
						= this.Owner.Fields[1] as NumberIntegerPartField;
					if (integerPart == null)
					{
						return text;
					}

					// The decimal text and the integer field's recommended length together may not
					// exceed NumberSegments.DecimalMaxLength; any excess is cut from the end of
					// the decimal text.
					if (text.Length + integerPart.RecommendedTextLength > NumberSegments.DecimalMaxLength)
					{
						text = text.Substring(0, NumberSegments.DecimalMaxLength - integerPart.RecommendedTextLength);
					}
					return text;
				}
				return text;
			}
			set
			{
				_recommendedText = value;
			}
		}

		/// <summary>
		/// The longer of the stored recommended text and the current text.
		/// </summary>
		internal int RecommendedTextLength
		{
			get
			{
				var recommendedTextInner = this._recommendedText ?? string.Empty;
				var text = this.Text ?? string.Empty;
				return Math.Max(recommendedTextInner.Length, text.Length);
			}
		}

		#endregion

		/// <summary>
		/// The order matters here. Setting MaxDigits goes through LimitMinMaxDigits, which may
		/// clear the default flag, so the flag is set to true only afterwards.
		/// </summary>
		internal void UseDefaultMaxDigits()
		{
			this.MaxDigits = NumberSegments.DecimalMaxLength;
			_isUseDefaultMaxDigits = true;
		}

		public void LimitMinMaxDigits(int minDigits, int maxDigits)
		{
			// This comparison is taken before the limits change, because afterwards MaxDigits
			// would already equal maxDigits.
			bool isNotDefaultMaxDigitsAssigned = maxDigits != this.MaxDigits;
			if(this.SegmentsActionExecutor != null)
			{
				this.SegmentsActionExecutor.ExecuteAction(
					delegate(ISegments segments, OperationContext operationContext)
					{
						// Inside an action, the default selection is reset within the same step as
						// the limit change. Without an executor, only the segment is updated.
						this.DecimalPartSegment.LimitMinMaxDigits(minDigits, maxDigits);
						((Segments)segments).ResetDefaultSelection();
						return;
					});
			}
			else
			{
				this.DecimalPartSegment.LimitMinMaxDigits(minDigits, maxDigits);
			}

			if (isNotDefaultMaxDigitsAssigned)
			{
				_isUseDefaultMaxDigits = false;
			}
			// Digit limits affect the recommended text, so the owner is asked to recompute its
			// recommended value.
			if (this.Owner != null)
			{
				this.Owner.UpdateRecommendedValue();
			}
		}

		protected virtual Color GetRenderedRecommendedValueForeColor()
		{
			return DrawingHelper.GetRenderedRecommendedValueForeColor(this.GetRenderedForeColor());
		}

		/// <summary>
		/// Draws the typed text with its selection highlight, then draws the rest of the
		/// recommended text to its right. The device context's background mode and font are
		/// restored before returning.
		/// </summary>
		protected override void DrawText(
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintContext paintContext,
				Rectangle bounds,
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment textHAlign,
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment textVAlign,
				Color foreColor)
		{
			string text = this.DisplayText ?? string.Empty;
			var size = this.MeasuredTextSize;
			int selectionStart = this.SelectionStart;
			int selectionLength = this.SelectionLength;
			// A negative selection start would index before the text, so it is clamped to 0.
			if (selectionStart < 0)
			{
				selectionStart = 0;
			}

            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext graphics = paintContext.GdiGraphics.DeviceContext;
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode backgroundMode = graphics.SetBackgroundMode(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode.Transparent);
			var safeFontHandle = new SafeFontHandle(this.Font);
			// The font is selected into the device context for both draws. The previous object is
			// kept, so it can be restored before the handle is disposed.
			var resultHandle = graphics.SelectObject(safeFontHandle.Handle);
			{
				if (!string.IsNullOrEmpty(text))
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

				if (this.ShowRecommendedValue)
				{
					string restOfRecommendedValue = this.RecommendedText ?? string.Empty;
					// Only the part of the recommended text beyond the typed text is drawn. A
					// recommended text that is not longer than the typed text draws nothing.
					restOfRecommendedValue = restOfRecommendedValue.Length > text.Length ? restOfRecommendedValue.Substring(text.Length) : string.Empty;
					if (!string.IsNullOrEmpty(restOfRecommendedValue))
					{
						// The tail starts at the measured width of the typed text, so it continues
						// right after the last typed character.
						int xOffset = size.Width;
						int actionOriginStartIndex = 0;
						int exceptEditingResultOriginStartIndex = 0;
						// The owner's selection may run backwards; these two lines order it so
						// start is never after end.
						CharPosition selectionStart2 = this.DecimalPartSegment.Owner.SelectionStart <= this.DecimalPartSegment.Owner.SelectionEnd ? this.DecimalPartSegment.Owner.SelectionStart : this.DecimalPartSegment.Owner.SelectionEnd;
						CharPosition selectionEnd2 = this.DecimalPartSegment.Owner.SelectionStart <= this.DecimalPartSegment.Owner.SelectionEnd ? this.DecimalPartSegment.Owner.SelectionEnd : this.DecimalPartSegment.Owner.SelectionStart;
						// The tail is fully highlighted only when a non-empty selection starts at
						// or before segment index 3 and ends past it. Index 3 is the same index
						// ProcessSpin uses for this segment's caret.
						if (selectionStart2 != selectionEnd2 && selectionStart2.SegmentIndex <= 3 && selectionEnd2.SegmentIndex > 3)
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
			}
            // The old font is selected back in before the font handle is disposed, and then the
            // background mode is restored.
            graphics.SelectObject(resultHandle);
            safeFontHandle.Dispose();
            graphics.SetBackgroundMode(backgroundMode);
        }

		#region SpinIncrement

		public int SpinIncrement
		{
			get
			{
				// An explicitly set increment wins. Otherwise the owner's Spin.Increment is used,
				// and 1 when there is no owner.
				if (this._spinIncrement != null)
				{
					return (int)this._spinIncrement;
				}

				return this.Owner != null
					? this.Owner.Spin.Increment
					: 1;
			}
			set
			{
				// Allowed values range from -32768 to 32767.
				if (value < short.MinValue || value > short.MaxValue)
				{
					throw new ArgumentOutOfRangeException(
						"SpinIncrement",
						SR.GetString(
							"ArgumentOutOfRangeException.InvalidBoundArgument",
							"SpinIncrement",
							value.ToString(),
							short.MinValue,
							short.MaxValue));
				}
				this._spinIncrement = value;
			}
		}

		public void SpinDown()
		{
			this.SpinDown(this.SpinIncrement);
		}

		/// <summary>
		/// Does nothing without an owner, when the owner is read-only, or when the increment is 0.
		/// Without an executor, it also does nothing.
		/// </summary>
		public void SpinDown(int increment)
		{
			if(this.Owner == null || this.Owner.ReadOnly || increment == 0)
			{
				return;
			}

			if(this.SegmentsActionExecutor != null)
			{
				this.SegmentsActionExecutor.ExecuteAction(
					delegate(ISegments segments, OperationContext operationContext)
					{
						this.Owner.PerformSpinByField(this, increment, false);
					});
			}
		}

		public void SpinUp()
		{
			this.SpinUp(this.SpinIncrement);
		}

		public void SpinUp(int increment)
		{
			if(this.Owner == null || this.Owner.ReadOnly || increment == 0)
			{
				return;
			}

			if(this.SegmentsActionExecutor != null)
			{
				this.SegmentsActionExecutor.ExecuteAction(
					delegate(ISegments segments, OperationContext operationContext)
					{
						this.Owner.PerformSpinByField(this, increment, true);
					});
			}
		}

		#region ISpinable Members

		void ISpinable.Spin(int increment, bool wrap)
		{
			if(this.Owner != null)
			{
				this.ProcessSpin(increment, wrap);
			}
		}

		#endregion ISpinable Members


		/// <summary>
		/// The step is increment divided by 10 to the power of the shown decimal length, with the
		/// length being at least 1. Spinning stops early if the separator is hidden, no decimal
		/// digits are allowed, or MinValue is greater than MaxValue.
		/// </summary>
		protected virtual void ProcessSpin(int increment, bool wrap)
		{
			if (increment == 0 || !this.Owner.Segments.DecimalSeparetor.ShowDecimalSeparator)
			{
				return;
			}
			if (this.DecimalPartSegment.MaxDigits <= 0)
			{
				return;
			}
            // For example, a segment showing 2 digits and increment 1 give a step of 1/100, so
            // 1.25 becomes 1.26. An empty segment still counts as one digit.
            int decimalLength = Math.Max(1, this.Segment.Length);
			decimal integerValue = 0;
			// The owner's whole value is stepped here, not just the fraction.
			var currentValue = this.Owner.Value;
			var max = this.Owner.MaxValue;
			var min = this.Owner.MinValue;
			if (min > max)
			{
				return;
			}
			if (currentValue != null)
			{
				integerValue = (decimal)currentValue;
				if (increment > 0)
				{
					// Spinning up from exactly MaxValue either wraps to MinValue or stops,
					// depending on wrap. A value already outside the range snaps to MinValue.
					if (integerValue == max)
					{
						if (wrap)
						{
							integerValue = min;
						}
						else
						{
							return;
						}
					}
					else if (integerValue > max || integerValue < min)
					{
						integerValue = min;
					}
					else
					{
						try
						{
							// After adding the step, the result is clamped into [MinValue,
							// MaxValue].
							integerValue += (decimal)increment / (decimal)Math.Pow(10, decimalLength);
							if (integerValue > max)
							{
								integerValue = max;
							}
							else if (integerValue < min)
							{
								integerValue = min;
							}
						}
						catch (OverflowException)
						{
							// If the arithmetic overflows while spinning up, the value is pinned
							// to MaxValue.
							integerValue = max;
						}
					}
				}
				else
				{
					// Spinning down mirrors spinning up. At exactly MinValue it wraps to MaxValue
					// or stops, and an out-of-range value snaps to MaxValue. The step is added as
					// given, so a negative increment lowers the value.
					if (integerValue == min)
					{
						if (wrap)
						{
							integerValue = max;
						}
						else
						{
							return;
						}
					}
					else if (integerValue < min || integerValue > max)
					{
						integerValue = max;
					}
					else
					{
						try
						{
							integerValue
								+= (decimal)increment / (decimal)Math.Pow(10, decimalLength);
							if (integerValue < min)
							{
								integerValue = min;
							}
							else if (integerValue > max)
							{
								integerValue = max;
							}
						}
						catch (OverflowException)
						{
							// If the arithmetic overflows while spinning down, the value is pinned
							// to MinValue.
							integerValue = min;
						}
					}
				}
			}
			else
			{
				// An empty editor starts at MinValue for a zero or positive increment, and at
				// MaxValue for a negative one.
				if (increment >= 0)
				{
					integerValue = min;
				}
				else
				{
					integerValue = max;
				}
			}
			// The caret offset is saved before SetValue changes the text. It is then clamped to
			// the new segment length, so it stays inside segment 3.
			int decimalOldSelectionEnd = this.Segment.SelectionEnd;
			this.Owner.Segments.SetValue((decimal)integerValue, true);
			CharPosition decimalOldCharPosition = new CharPosition(
				3,
				Math.Min(this.Segment.Length, decimalOldSelectionEnd));
			this.Owner.Segments.Select(decimalOldCharPosition, decimalOldCharPosition);
		}

		/// <summary>
		/// Only an explicitly set increment is serialized. ResetSpinIncrement clears it so the
		/// owner's increment applies again.
		/// </summary>
		internal bool ShouldSerializeSpinIncrement()
		{
			return _spinIncrement != null;
		}

		internal void ResetSpinIncrement()
		{
			this._spinIncrement = null;
		}
		#endregion SpinIncrement

		#region Private members
		private string _recommendedText = System.String.Empty;
		private decimal _recommendedValue;

		private bool _isUseDefaultMaxDigits = true;

		int? _spinIncrement = null;
		#endregion
		#endregion

	}
}
