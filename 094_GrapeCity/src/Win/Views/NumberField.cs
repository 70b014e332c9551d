/*
 * Builds the editable fields of a number editor from the segments of the owning NumberEditor. A
 * shared base attaches each field to the owner's Children list and picks its foreground color. The
 * sign prefix and suffix fields expose the patterns of a sign literal segment, and the
 * integer-part field wraps the integer segment and adds spinning. Setters run through
 * SegmentsActionExecutor when one exists, so the segments reset their default selection; otherwise
 * they write the segment directly. When the owner allows it and the field's own text does not
 * already show it, a recommended (hint) text is measured and drawn in a derived color.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Threading;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text;
using GrapeCity.Win.Views.Drawing;
using GrapeCity.Win.Spread.InputMan;
namespace GrapeCity.Win.Views{ 
	// GrapeCity.Win.Views.NumberField

	internal abstract class NumberField : Field {

	// Methods
		public NumberField(NumberEditor owner) {
			// An owner is required. It is stored in base.Owner, and the typed Owner property below
			// reads it back.
			if (owner == null) {
				throw new ArgumentNullException("owner");
			}
			base.Owner = owner;
		} // NumberField(NumberEditor)

	// Properties
		internal new NumberEditor Owner {
			get {
				// Yields null when the base owner is not a NumberEditor, which is why the callers
				// below test Owner for null.
				return base.Owner as NumberEditor;
			}
		} // Owner

	// Methods
		protected override void OnOwnerAttach() {
			// Attach adds the field to the owner's Children and detach removes it, so the owner's
			// child list follows the field's attachment.
			if (Owner != null) {
				Owner.Children.Add(this);
			}
		} // OnOwnerAttach()

		protected override void OnOwnerDetach() {
			if (Owner != null) {
				Owner.Children.Remove(this);
			}
		} // OnOwnerDetach()

		/// <summary>
		/// A disabled field always uses DisabledForeColor. Otherwise a ForeColor that
		/// ShouldSerializeForeColor reports as set wins outright. After that come the owner's
		/// negative color, then ActiveForeColor while focused, then ReadOnlyForeColor, and finally
		/// ForeColor; an empty owner color is skipped.
		/// </summary>
		protected override Color GetRenderedForeColor() {
			if (this.Enabled) {
				if (!this.ShouldSerializeForeColor()) {
					NumberEditor owner = this.Owner;
					if (owner != null) {
						// The negative color is checked before focus and read-only, so a negative
						// value keeps it while being edited.
						if (owner.SignState == SignState.Negative) {
							return owner.GetRenderedNegativeColor();
						}
						if (owner.ContainsFocus && owner.ActiveForeColor != Color.Empty) {
							return owner.ActiveForeColor;
						}
						if (owner.ReadOnly && owner.ReadOnlyForeColor != Color.Empty) {
							return owner.ReadOnlyForeColor;
						}
					}
				}
				return this.ForeColor;
			}
			return this.DisabledForeColor;
		} // GetRenderedForeColor()

	} // NumberField


	// GrapeCity.Win.Views.NumberSignPrefixField

	internal class NumberSignPrefixField : NumberField {

	// Fields

		private SignState _recommendedValue = SignState.Positive;

	// Methods

		internal NumberSignPrefixField(NumberEditor owner) : this(owner, string.Empty, Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign) { } // NumberSignPrefixField(NumberEditor)

		/// <summary>
		/// The one-argument constructor passes an empty positive pattern and the current culture's
		/// NegativeSign, for example "-" under en-US. Both patterns must be non-null.
		/// </summary>
		internal NumberSignPrefixField(NumberEditor owner, string positivePattern, string negativePattern) : base(owner) {
			if (positivePattern == null) {
				throw new ArgumentNullException("positivePattern");
			}
			if (negativePattern == null) {
				throw new ArgumentNullException("negativePattern");
			}
			this.PositivePattern = positivePattern;
			this.NegativePattern = negativePattern;
		} // NumberSignPrefixField(NumberEditor, string, string)

		/// <summary>
		/// The prefix field reads the SignPrefix segment; NumberSignSuffixField overrides this to
		/// read SignSuffix, and every pattern accessor follows that choice.
		/// </summary>
		internal override ISegment Segment {
			get {
				return Owner.Segments.SignPrefix;
			}
		} // Segment

		internal SignLiteralSegment SignLiteralSegment {
			get {
				return this.Segment as SignLiteralSegment;
			}
		} // SignLiteralSegment

	// Properties

		public string NegativePattern {
			get {
				return SignLiteralSegment.NegativePattern;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}

				// An unchanged value does nothing, so the selection is not reset needlessly.
				if (value != NegativePattern) {
					// Through the executor the change runs as a segment action and the default
					// selection is reset. Without one the segment is written directly and the
					// selection stays as it was.
					if (SegmentsActionExecutor != null) {
						SegmentsActionExecutor.ExecuteAction((segments, operationContext) => {
							SignLiteralSegment.NegativePattern = value;
							((Segments)segments).ResetDefaultSelection();
						});
					}
					else {
						SignLiteralSegment.NegativePattern = value;
					}
				}
			}
		} // NegativePattern

		public string PositivePattern {
			get {
				return this.SignLiteralSegment.PositivePattern;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}

				// Same flow as NegativePattern: no-op when equal, and the default selection is
				// reset only when the executor path is taken.
				if (value != this.PositivePattern) {
					if (this.SegmentsActionExecutor != null) {
						SegmentsActionExecutor.ExecuteAction((segments, operationContext) => {
							SignLiteralSegment.PositivePattern = value;
							((Segments)segments).ResetDefaultSelection();
						});
					}
					else {
						this.SignLiteralSegment.PositivePattern = value;
					}
				}
			}
		} // PositivePattern
		/// <summary>
		/// Read-only here; the sign lives in the segment and is changed through the segments, as
		/// the integer-part Value setter does.
		/// </summary>
		public SignState SignState {
			get {
				return SignLiteralSegment.SignState;
			}
		} // SignState

		/// <summary>
		/// The user cannot type into a sign field.
		/// </summary>
		internal override bool IsInputable {
			get {
				return false;
			}
		} // IsInputable


		/// <summary>
		/// Chooses which pattern serves as the hint while no sign is present; it starts as
		/// Positive.
		/// </summary>
		public SignState RecommendedValue {
			get {
				return this._recommendedValue;
			}
			set {
				if (this._recommendedValue != value) {
					this._recommendedValue = value;
				}
			}
		} // RecommendedValue

		/// <summary>
		/// The hint shows only when the owner allows it, the segment has no sign, and the chosen
		/// pattern is non-empty. With the default patterns, Positive gives "" and no hint, while
		/// Negative gives "-".
		/// </summary>
		public bool ShowRecommendedValue {
			get {
				if (Owner.CanShowRecommendedValue) {
					if (this.SignState != SignState.None) {
						return false;
					}
					if (string.IsNullOrEmpty(this.RecommendedText)) {
						return false;
					}
					return true;
				}
				return false;
			}
		} // ShowRecommendedValue
		/// <summary>
		/// Returns empty when RecommendedValue is neither Positive nor Negative. Once a sign
		/// exists, it falls back to the real DisplayText.
		/// </summary>
		internal string RecommendedText {
			get {
				if (this.SignState == SignState.None) {
					if (this.RecommendedValue == SignState.Negative) {
						return this.NegativePattern;
					}
					if (this.RecommendedValue == SignState.Positive) {
						return this.PositivePattern;
					}
					return string.Empty;
				}
				return this.DisplayText;
			}
		} // RecommendedText

	// Methods
		protected override Size GetPreferredInnerRectangleSize() {
			// Measuring the hint text reserves room for it in layout while the field itself is
			// empty.
			if (this.ShowRecommendedValue) {
				return new MeasuredTextSizeCache(this.RecommendedText, this.Font).Size;
			}
			return base.GetPreferredInnerRectangleSize();
		} // GetPreferredInnerRectangleSize()

		/// <summary>
		/// The hint color is derived by DrawingHelper from the normal rendered color, so it follows
		/// the disabled, negative, focus and read-only choices.
		/// </summary>
		protected virtual Color GetRenderedRecommendedValueForeColor() {
			return DrawingHelper.GetRenderedRecommendedValueForeColor(this.GetRenderedForeColor());
		} // GetRenderedRecommendedValueForeColor()

		/// <summary>
		/// While the hint shows, only the hint is drawn, at the left edge, and the base drawing is
		/// skipped. Start and length are both 0, so no part of it is highlighted.
		/// </summary>
		protected override void DrawText(PaintContext paintContext, Rectangle bounds, HorizontalAlignment textHAlign, VerticalAlignment textVAlign, Color foreColor) {
			if (this.ShowRecommendedValue) {
				string recommendedText = this.RecommendedText;
				Size measuredTextSize = this.MeasuredTextSize;

				DeviceContext deviceContext = paintContext.GdiGraphics.DeviceContext;
				// The background mode, font and color are saved here and restored in reverse order
				// below. The font handle is disposed only after the previous font is selected back
				// into the device context.
				BackgroundMode prevBackgroundMode = deviceContext.SetBackgroundMode(BackgroundMode.Transparent);
				SafeFontHandle fontHandle = new SafeFontHandle(this.Font);
				IntPtr prevObject = deviceContext.SelectObject(fontHandle.Handle);

				int x; int startIndex; int selectLength;
				x = startIndex = selectLength = 0;
				Color prevFgColor = deviceContext.SetForegroundColor(GetRenderedRecommendedValueForeColor());
				TextRenderHelper.DrawStringSingleLine(recommendedText, deviceContext,
					new Point(bounds.Left + x, bounds.Top), startIndex, selectLength - startIndex, !IsHideSelection, true,
					new TabSizeInPixelCache(this.Font).TabSizeInPixel, measuredTextSize.Height);
				deviceContext.SetForegroundColor(prevFgColor);

				deviceContext.SelectObject(prevObject);
				fontHandle.Dispose();
				deviceContext.SetBackgroundMode(prevBackgroundMode);
				return;
			}
			base.DrawText(paintContext, bounds, textHAlign, textVAlign, foreColor);
		} // DrawText()

		/// <summary>
		/// The value counts as default when it equals the current culture's NegativeSign, so a
		/// culture change alters what gets serialized. ResetNegativePattern assigns it back through
		/// the setter.
		/// </summary>
		internal virtual bool ShouldSerializeNegativePattern() {
			return NegativePattern != Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;
		} // ShouldSerializeNegativePattern()
		internal virtual void ResetNegativePattern() {
			NegativePattern = Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;
		} // ResetNegativePattern()


	} // NumberSignPrefixField


	// GrapeCity.Win.Views.NumberSignSuffixField

	internal class NumberSignSuffixField : NumberSignPrefixField {

	// Methods
		internal NumberSignSuffixField(NumberEditor owner) : base(owner, string.Empty, string.Empty) { } // NumberSignSuffixField(NumberEditor)

		/// <summary>
		/// The suffix field binds to the SignSuffix segment instead of SignPrefix; all inherited
		/// pattern and hint logic then works on that segment.
		/// </summary>
		internal override ISegment Segment {
			get {
				return Owner.Segments.SignSuffix;
			}
		} // Segment

		/// <summary>
		/// A suffix's default negative pattern is empty, matching its constructor, so any non-empty
		/// pattern is serialized.
		/// </summary>
		internal override bool ShouldSerializeNegativePattern() {
			return NegativePattern != "";
		} // ShouldSerializeNegativePattern()
		internal override void ResetNegativePattern() {
			NegativePattern = "";
		} // ResetNegativePattern()

	} // NumberSignSuffixField


	// GrapeCity.Win.Views.NumberIntegerPartField

	internal class NumberIntegerPartField : NumberField, ISpinable {

	// Fields

		private decimal _recommendedValue;

		/// <summary>
		/// Null means no own increment; SpinIncrement then falls back to the owner's
		/// Spin.Increment.
		/// </summary>
		private int? _spinIncrement;

		/// <summary>
		/// Kept with group separators in it. OnPropertyChanged regroups it when the separator or
		/// group sizes change.
		/// </summary>
		private string _recommendedText = string.Empty;
		/// <summary>
		/// Stays true until LimitMinMaxDigits changes the maximum. UseDefaultMaxDigits sets it
		/// back.
		/// </summary>
		private bool _isUseDefaultMaxDigits = true;

	// Methods

		internal NumberIntegerPartField(NumberEditor owner) : base(owner) { } // NumberIntegerPartField(NumberEditor)

		internal IntegerPartSegment IntegerPartSegment {
			get {
				return Owner.Segments.IntegerPart;
			}
		} // IntegerPartSegment

	// Properties
		public char GroupSeparator {
			get {
				return IntegerPartSegment.GroupSeparator;
			}
			set {
				// Only a real change is applied. The PropertyChanged call also makes
				// OnPropertyChanged regroup the stored hint text.
				if (value != GroupSeparator) {
					if (SegmentsActionExecutor != null) {
						SegmentsActionExecutor.ExecuteAction((segments, operationContext) => {
							IntegerPartSegment.GroupSeparator = value;
							Owner.Segments.ResetDefaultSelection();
						});
					}
					else {
						IntegerPartSegment.GroupSeparator = value;
					}
					OnPropertyChanged(new PropertyChangedEventArgs("GroupSeparator"));
				}
			}
		} // GroupSeparator
		public int[] GroupSizes {
			get {
				return IntegerPartSegment.GroupSizes;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}

				// Unlike GroupSeparator, there is no equality check, so every assignment resets
				// the selection and raises PropertyChanged.
				if (SegmentsActionExecutor != null) {
					SegmentsActionExecutor.ExecuteAction((segments, operationContext) => {
						IntegerPartSegment.GroupSizes = value;
						((Segments)segments).ResetDefaultSelection();
					});
				}
				else {
					IntegerPartSegment.GroupSizes = value;
				}
				OnPropertyChanged(new PropertyChangedEventArgs("GroupSizes"));
			}
		} // GroupSizes

		public decimal? Value {
			get {
				return IntegerPartSegment.Value;
			}
			set {
				// With no SegmentsActionExecutor, this setter changes nothing.
				if (this.SegmentsActionExecutor != null) {
					SegmentsActionExecutor.ExecuteAction((segments, operationContext) => {
						NumberSegments numberSegments = segments as NumberSegments;
						bool result = true;
						// A null integer part cannot be combined with an existing decimal part.
						if (value == null && numberSegments.DecimalPart.Value != null) {
							throw new ArgumentException("Do not allow null value when decimal part is not null.");
						}
						if (value != null) {
							// The new integer part is added to the current decimal part, treating
							// null as 0. For example, 12 with DecimalPart.Value 0.5 assigns 12.5.
							result = numberSegments.AssignValue(value + (numberSegments.DecimalPart.Value == null ? 0 : numberSegments.DecimalPart.Value), false);

							if (result) {
								// On success the sign state follows the owner's resulting Value,
								// with zero counting as positive. A failed assignment clears the
								// sign to None and then throws below.
								if (Owner.Value != null) {
									if (Owner.Value >= 0) {
										numberSegments.AssignSignState(SignState.Positive);
									} else {
										numberSegments.AssignSignState(SignState.Negative);
									}
								}
							}
							else {
								numberSegments.AssignSignState(SignState.None);
							}
						}
						else {
							result = numberSegments.AssignValue(null as decimal?, false);
						}

						// If the text changed and the selection ended in this field, the caret
						// collapses to this field's initial input offset. If the text changed and
						// the selection ended elsewhere, it collapses onto the original end.
						// Otherwise the original selection is restored.
						if (result) {
							CharPosition originalStartPosition = operationContext.OriginalSelectionStart;
							CharPosition originalEndPosition = operationContext.OriginalSelectionEnd;
							// cursor move to the last position when text changed
							if (operationContext.OriginalText != segments.Text) {
								if (originalEndPosition.SegmentIndex == this.SegmentIndex) {
									originalEndPosition = new CharPosition(originalEndPosition.SegmentIndex, this.GetFieldInitializeInputOffset());
									originalStartPosition = originalEndPosition;
								} else {
									originalStartPosition = originalEndPosition;
								}
							}
							segments.Select(originalStartPosition, originalEndPosition, false);
						}
						else {
							throw new ArgumentException("Value is invalid.");
						}
					}, true, true);
				}
			}
		} // Value
		/// <summary>
		/// The minimum must lie in 0..MaxDigits. It is paired with the segment's
		/// InnerMaxDigitsSetting rather than with MaxDigits.
		/// </summary>
		public int MinDigits {
			get {
				return this.IntegerPartSegment.MinDigits;
			}
			set {
				if (value < 0 || value > this.MaxDigits) {
					throw new ArgumentOutOfRangeException("MinDigits", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinDigits", value.ToString(), 0, this.MaxDigits));
				}
				this.LimitMinMaxDigits(value, IntegerPartSegment.InnerMaxDigitsSetting);
				this.OnPropertyChanged(new PropertyChangedEventArgs("MinDigits"));
			}
		} // MinDigits

		internal bool IsUseDefaultMaxDigits {
			get {
				return this._isUseDefaultMaxDigits;
			}
		} // IsUseDefaultMaxDigits

		/// <summary>
		/// Only the lower bound MinDigits is checked here. Setting the value goes through
		/// LimitMinMaxDigits, which clears the default-max flag when the value differs.
		/// </summary>
		public int MaxDigits {
			get {
				return this.IntegerPartSegment.MaxDigits;
			}
			set {
				if (value < this.MinDigits) {
					throw new ArgumentOutOfRangeException("MaxDigits", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MaxDigits", value, this.MinDigits));
				}
				this.LimitMinMaxDigits(IntegerPartSegment.InnerMinDigitsSetting, value);
				this.OnPropertyChanged(new PropertyChangedEventArgs("MaxDigits"));
			}
		} // MaxDigits 
		internal override ISegment Segment {
			get {
				return Owner.Segments.IntegerPart;
			}
		} // Segment

		internal override bool IsInputable {
			get {
				return true;
			}
		} // IsInputable

		/// <summary>
		/// The hint shows only when the owner allows it, the hint text is non-empty, and the hint
		/// differs from what is already displayed.
		/// </summary>
		public bool ShowRecommendedValue {
			get {
				if (Owner.CanShowRecommendedValue) {
					string newText = this.RecommendedText;
					if (string.IsNullOrEmpty(newText)) {
						return false;
					}
					string s = this.DisplayText;
					if (newText == s) {
						return false;
					}
					return true;
				}
				return false;
			}
		} // ShowRecommendedValue
		public decimal RecommendedValue {
			get {
				return this._recommendedValue;
			}
			set {
				this._recommendedValue = value;
			}
		} // RecommendedValue

		/// <summary>
		/// The typed text replaces the tail of the stored hint. With hint "1,234,567" and text
		/// "89", the result is "1,234,5" + "89" = "1,234,589". The trimming below applies only when
		/// the owner has a NumberDecimalPartField at index 3.
		/// </summary>
		internal string RecommendedText {
			get {
				string newText = this._recommendedText ?? string.Empty;
				string s = base.Text ?? string.Empty;

				if (newText.Length > s.Length) {
					s = newText.Substring(0, newText.Length - s.Length) + s;
					if (Owner == null || Owner.Fields.Count < 4) {
						return s;
					}
					NumberDecimalPartField decimalField = Owner.Fields[3] as NumberDecimalPartField;
					if (decimalField == null) {
						return s;
					}
					var temptext = s.Replace(this.GroupSeparator.ToString(), "");
					// If the hint's digits plus the decimal field's hint digits exceed
					// NumberSegments.DecimalMaxLength, that many leading digits are dropped.
					if (temptext.Length + decimalField.RecommendedTextLength > NumberSegments.DecimalMaxLength) {
						int cutLength = temptext.Length + decimalField.RecommendedTextLength - NumberSegments.DecimalMaxLength;
						int index = -1;
						// The loop stops at the first digit that is kept. For "1,234,589" with an
						// excess of 2, "1" and "2" are counted off and the index stops on "3".
						while (++index < s.Length) {
							char tempchar = s[index];
							if (tempchar != this.GroupSeparator) {
								--cutLength;
							}

							if (cutLength < 0) {
								break;
							}
						}
						// Leading zeros and separators left after the cut are skipped, so "34,589"
						// stays as it is but a cut landing on "0,5" would yield "5".
						while (index < s.Length) {
							char tempchar = s[index];
							if (tempchar == this.GroupSeparator || tempchar == '0') {
								index++;
							} else {
								break;
							}
						}
						return s.Substring(index).TrimStart(this.GroupSeparator);
					}
				}
				return s;
			}
			set {
				this._recommendedText = value;
			}
		} // RecommendedText
		/// <summary>
		/// Counts the hint's characters other than the group separator; it pairs with the decimal
		/// field's RecommendedTextLength used above.
		/// </summary>
		internal int RecommendedTextLength {
			get {
				return RecommendedText.Replace(this.GroupSeparator.ToString(), string.Empty).Length;
			}
		} // RecommendedTextLength


	// Methods
		internal void UseDefaultMaxDigits() {
			// The flag is set after the setter, because the setter's LimitMinMaxDigits call may
			// have just cleared it.
			MaxDigits = NumberSegments.DecimalMaxLength;
			this._isUseDefaultMaxDigits = true;
		} // UseDefaultMaxDigits()
		public void LimitMinMaxDigits(int minDigits, int maxDigits) {
			// The old maximum must be compared before the segment is changed.
			bool setIsIntegerPart = maxDigits != MaxDigits;
			if (SegmentsActionExecutor != null) {
				SegmentsActionExecutor.ExecuteAction((segments, operationContext) => {
					IntegerPartSegment.LimitMinMaxDigits(minDigits, maxDigits);
					((Segments)segments).ResetDefaultSelection();
				});
			}
			else {
				IntegerPartSegment.LimitMinMaxDigits(minDigits, maxDigits);
			}
			if (setIsIntegerPart) {
				this._isUseDefaultMaxDigits = false;
			}
			// The owner recomputes its recommended value, since the digit limits change what the
			// hint may hold.
			if (Owner != null) {
				Owner.UpdateRecommendedValue();
			}
		} // LimitMinMaxDigits()

		protected override HorizontalAlignment TextHAlign { // +Overridden
			get {
				// Right alignment keeps the typed digits at the right end while the uncovered part
				// of the hint fills in on the left.
				if (ShowRecommendedValue) {
					return HorizontalAlignment.Right;
				}
				return base.TextHAlign;
			}
		} // TextHAlign

		protected override Size GetPreferredInnerRectangleSize() { // +Overridden
			if (this.ShowRecommendedValue) {
				return new MeasuredTextSizeCache(RecommendedText, this.Font).Size;
			}
			return base.GetPreferredInnerRectangleSize();
		} // GetPreferredInnerRectangleSize()

		/// <summary>
		/// Drawing takes two passes: first the uncovered hint prefix at the left in the hint color,
		/// then the real text. While the hint shows, the real text is offset to the right edge.
		/// </summary>
		protected override void DrawText(PaintContext paintContext, Rectangle bounds, HorizontalAlignment textHAlign, VerticalAlignment textVAlign, Color foreColor) {
			string s = this.DisplayText ?? string.Empty;
			Size measuredTextSize = this.MeasuredTextSize;

			int selectionStart = SelectionStart;
			int selectionLength = SelectionLength;
			// A negative selection start is clamped to 0 before it is used as a character index.
			if (selectionStart < 0) {
				selectionStart = 0;
			}

			DeviceContext deviceContext = paintContext.GdiGraphics.DeviceContext;
			BackgroundMode prevBackgroundMode = deviceContext.SetBackgroundMode(BackgroundMode.Transparent);
			SafeFontHandle fontHandle = new SafeFontHandle(this.Font);
			IntPtr prevObject = deviceContext.SelectObject(fontHandle.Handle);

			if (this.ShowRecommendedValue) {
				string tempRecommendedText = RecommendedText ?? string.Empty;
				// Only the part of the hint not covered by the typed text is drawn. Hint
				// "1,234,589" with display "89" draws "1,234,5".
				tempRecommendedText = tempRecommendedText.Length > s.Length ? tempRecommendedText.Substring(0, tempRecommendedText.Length - s.Length) : string.Empty;
				if (!string.IsNullOrEmpty(tempRecommendedText)) {
					int x; int startIndex; int selectLength;
					x = startIndex = selectLength = 0;

					var startpos = this.IntegerPartSegment.Owner.SelectionStart <= this.IntegerPartSegment.Owner.SelectionEnd ? this.IntegerPartSegment.Owner.SelectionStart : this.IntegerPartSegment.Owner.SelectionEnd;
					var endpos = this.IntegerPartSegment.Owner.SelectionStart <= this.IntegerPartSegment.Owner.SelectionEnd ? this.IntegerPartSegment.Owner.SelectionEnd : this.IntegerPartSegment.Owner.SelectionStart;
					// The whole hint prefix is highlighted when the editor's selection, taken in
					// order, starts before segment 1 and ends at or after it.
					if (startpos != endpos && startpos.SegmentIndex < 1 && endpos.SegmentIndex >= 1) {
						selectLength = tempRecommendedText.Length;
					}

					Color prevFgColor = deviceContext.SetForegroundColor(GetRenderedRecommendedValueForeColor());
					TextRenderHelper.DrawStringSingleLine(tempRecommendedText, deviceContext,
						new Point(bounds.Left + x, bounds.Top), startIndex, selectLength - startIndex, !IsHideSelection, true,
						new TabSizeInPixelCache(this.Font).TabSizeInPixel, measuredTextSize.Height);
					deviceContext.SetForegroundColor(prevFgColor);
				}
			}
			if (!string.IsNullOrEmpty(s)) {
				// Width minus measured text width right-aligns the real text. Without a hint it
				// starts at the left edge.
				int x = this.ShowRecommendedValue ? bounds.Width - measuredTextSize.Width : 0;

				int startIndex = selectionStart;
				// This holds an end index, and the call below subtracts startIndex again to get
				// back the length.
				int selectLength = selectionStart + selectionLength;
				Color prevFgColor = deviceContext.SetForegroundColor(foreColor);
				TextRenderHelper.DrawStringSingleLine(s, deviceContext,
					new Point(bounds.Left + x, bounds.Top), startIndex, selectLength - startIndex, !IsHideSelection, !this.Enabled,
					new TabSizeInPixelCache(this.Font).TabSizeInPixel, measuredTextSize.Height);
				deviceContext.SetForegroundColor(prevFgColor);
			}
			// Restored in reverse order of setup, as in the sign field's DrawText.
			deviceContext.SelectObject(prevObject);
			fontHandle.Dispose();
			deviceContext.SetBackgroundMode(prevBackgroundMode);
		} // DrawText()

		protected virtual Color GetRenderedRecommendedValueForeColor() {
			return DrawingHelper.GetRenderedRecommendedValueForeColor(this.GetRenderedForeColor());
		} // GetRenderedRecommendedValueForeColor()

		protected override void OnPropertyChanged(PropertyChangedEventArgs args) { // +Overridden
			string propertyName = args.PropertyName;
			// Only a separator or group-size change needs the stored hint text regrouped.
			if ((propertyName == "GroupSeparator") || (propertyName == "GroupSizes")) {
				// The RecommendedText which changed due to the GroupSeparator and GroupSizes need to be recalculated.
				if (this._recommendedText != null) {
					StringBuilder text = new StringBuilder();
					string tempText = this._recommendedText;
					// Every non-digit, including the old separators, is dropped. The remaining
					// digits are regrouped by FillingGroupSeparator with the current GroupSizes
					// and GroupSeparator.
					for (int i = 0; i < tempText.Length; i++) {
						char c = tempText[i];
						if (char.IsDigit(c)) {
							text.Append(c);
						}
					}

					this._recommendedText = NumberSegments.FillingGroupSeparator(text.ToString(), this.GroupSizes, this.GroupSeparator);
				}
			}
			base.OnPropertyChanged(args);
		} // OnPropertyChanged()
	// Properties
		public int SpinIncrement {
			// The increment comes from the field's own value first, then the owner's
			// Spin.Increment, and finally 1 when there is no owner.
			get {
				if (_spinIncrement.HasValue) {
					return _spinIncrement.Value;
				}
				if (Owner != null) {
					return Owner.Spin.Increment;
				}
				return 1;
			}
			set {
				// The increment is limited to the Int16 range; the check runs on set, not when the
				// owner value is used.
				if (value < Int16.MinValue || value > Int16.MaxValue) {
					throw new ArgumentOutOfRangeException("SpinIncrement", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "SpinIncrement", value.ToString(), Int16.MinValue, Int16.MaxValue));
				}
				_spinIncrement = value;
			}
		} // SpinIncrement
		public void SpinDown() {
			this.SpinDown(this.SpinIncrement);
		} // SpinDown()
		public void SpinDown(int increment) {
			// Nothing happens without an owner, while read-only, or for a zero increment. The
			// direction goes to PerformSpinByField as false here.
			if (this.Owner == null || this.Owner.ReadOnly || increment == 0) {
				return;
			}

			if (this.SegmentsActionExecutor != null) {
				SegmentsActionExecutor.ExecuteAction((segments, operationContext) => this.Owner.PerformSpinByField(this, increment, false), false, true, true);
			}
		} // SpinDown()

		public void SpinUp() {
			this.SpinUp(this.SpinIncrement);
		} // SpinUp()
		public void SpinUp(int increment) {
			if (this.Owner == null || this.Owner.ReadOnly || increment == 0) {
				return;
			}

			// Mirrors SpinDown but passes true for the direction to PerformSpinByField.
			if (this.SegmentsActionExecutor != null) {
				SegmentsActionExecutor.ExecuteAction((segments, operationContext) => this.Owner.PerformSpinByField(this, increment, true), false, true, true);
			}
		} // SpinUp()

		void ISpinable.Spin(int increment, bool wrap) { // +InterfaceMethod
			if (Owner != null) {
				// Forwards to ProcessSpin only when an owner exists, since ProcessSpin reads the
				// owner's value and bounds.
				this.ProcessSpin(increment, wrap);
			}
		} // ISpinable.Spin()

		protected virtual void ProcessSpin(int increment, bool wrap) {
			// Nothing changes for a zero increment, when MaxDigits is 0 or less, or when the
			// owner's MinValue exceeds MaxValue.
			if (increment == 0) {
				return;
			}
			if (this.IntegerPartSegment.MaxDigits <= 0) {
				return;
			}
			decimal _tempValue;
			_tempValue = default(decimal);
			decimal? value = Owner.Value;
			decimal maximumValue = this.Owner.MaxValue;
			decimal minimumValue = this.Owner.MinValue;
			if (minimumValue > maximumValue) {
				return;
			}
			if (value.HasValue) {
				_tempValue = value.Value;
				// Spinning up from the maximum wraps to the minimum or stops. A value outside the
				// range snaps to the minimum. Otherwise the result is clamped, and overflow gives
				// the maximum. For example, with range 0..100, 99.5 plus 5 gives 104.5, which is
				// clamped to 100.
				if (increment > 0) {
					if (_tempValue == maximumValue) {
						if (wrap) {
							_tempValue = minimumValue;
						}
						else {
							return;
						}
					}
					else if ((_tempValue > maximumValue) || (_tempValue < minimumValue)) {
						_tempValue = minimumValue;
					}
					else {
						try {
							_tempValue = this.IntegerPartAdd(_tempValue, increment);
							if (_tempValue > maximumValue) {
								_tempValue = maximumValue;
							}
							else if (_tempValue < minimumValue) {
								_tempValue = minimumValue;
							}
						}
						catch (OverflowException) {
							_tempValue = maximumValue;
						}
					}
				}
				else if (_tempValue == minimumValue) {
					if (wrap) {
						_tempValue = maximumValue;
					}
					else {
						return;
					}
				}
				else if ((_tempValue < minimumValue) || (_tempValue > maximumValue)) {
					_tempValue = maximumValue;
				}
				else {
					try {
						_tempValue = this.IntegerPartAdd(_tempValue, increment);
						if (_tempValue < minimumValue) {
							_tempValue = minimumValue;
						}
						else if (_tempValue > maximumValue) {
							_tempValue = maximumValue;
						}
					}
					catch (OverflowException) {
						_tempValue = minimumValue;
					}
				}
			}
			else if (increment >= 0) {
				_tempValue = minimumValue;
			}
			else {
				_tempValue = maximumValue;
			}
			// Records the caret's distance from the segment end, so the caret keeps its place
			// counted from the right edge after the length changes.
			int num = Segment.Length - Segment.SelectionEnd;
			// A boundary value is assigned whole through SetValue. Any other value updates the
			// sign and writes only the truncated absolute integer into the segment text, leaving
			// the decimal part as it was.
			if ((_tempValue == minimumValue) || (_tempValue == maximumValue)) {
				Owner.Segments.SetValue(_tempValue, true);
			}
			else {
				if (_tempValue >= 0) {
					Owner.Segments.AssignSignState(SignState.Positive);
				}
				else {
					Owner.Segments.AssignSignState(SignState.Negative);
				}
				_tempValue = Math.Abs(Decimal.Truncate(_tempValue));
				string str = _tempValue.ToString(CultureInfo.CurrentCulture);
				this.IntegerPartSegment.SetText(ref str);
			}
			// The caret goes into segment 1 at the same distance from the end, floored at 0. With
			// a length of 4 and the caret at 4, a new length of 5 puts it at 5.
			CharPosition position = new CharPosition(1, Math.Max(0, Segment.Length - num));
			Owner.Segments.Select(position, position);
		} // ProcessSpin()

		/// <summary>
		/// The increment is added to the integer part, and the fraction's magnitude is then put on
		/// the side of the new integer's sign. For example, 0.5 with -1 gives integer -1 and a
		/// result of -1.5, not -0.5. Decimal addition can throw OverflowException, which
		/// ProcessSpin catches.
		/// </summary>
		private Decimal IntegerPartAdd(Decimal value, int increment) {
			decimal _integerValue = Decimal.Truncate(value);
			decimal _decimalValue = value - _integerValue;
			_integerValue += increment;
			if (_integerValue >= 0) {
				return Math.Abs(_integerValue) + Math.Abs(_decimalValue);
			}
			return Decimal.Negate(Math.Abs(_integerValue) + Math.Abs(_decimalValue));
		}

		/// <summary>
		/// Only an own increment is serialized. Resetting returns the field to the owner's
		/// Spin.Increment.
		/// </summary>
		internal bool ShouldSerializeSpinIncrement() {
			return _spinIncrement.HasValue;
		} // ShouldSerializeSpinIncrement()
		internal void ResetSpinIncrement() {
			this._spinIncrement = null;
		} // ResetSpinIncrement()

	} // NumberIntegerPartField

}
