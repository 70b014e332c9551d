/*
 * Base for an integer time-span field that keeps its digits in an IntegerSegment and converts them
 * to and from ticks through the abstract TicksPerUnit. AssignValue takes the whole units contained
 * in a TimeSpan, stores their count and subtracts them from the ref argument, so the remainder can
 * be handed to a smaller-unit field. CarryField links a field to the next larger unit: it narrows
 * this field's width and range, and it receives the overflow when spinning wraps. Changes made
 * while attached run through the segment action executor, which keeps the text and the selection
 * in step.
 */
using System;
using System.Text;
using GrapeCity.Win.Text;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using DrawingHorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;
using DrawingVerticalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment;
using FontHelper = GrapeCity.Win.Views.Drawing.FontHelper;
using DrawingHelper = GrapeCity.Win.Views.Drawing.DrawingHelper;
using SafeFontHandle = GrapeCity.Win.Views.Drawing.SafeFontHandle;
using TextRenderHelper = GrapeCity.Win.Views.Drawing.TextRenderHelper;
using MeasuredTextSizeCache = GrapeCity.Win.Views.Drawing.MeasuredTextSizeCache;
using TabSizeInPixelCache = GrapeCity.Win.Views.Drawing.TabSizeInPixelCache;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Views
{
	/// <summary>
	/// Represents the input field for TimeSpan.
	/// </summary>
	internal abstract class TimeSpanInputField : TimeSpanField, ISpinable
	{
		// Maximum field digits.
		public static readonly int MaximumDigits = 7;

		// Minimum field digits.
		public static readonly int MinimumDigits = 1;

		/// <summary>
		/// Hint shown in the not-yet-typed part of the field when the owner allows it; see
		/// RecommendedText.
		/// </summary>
		private int _recommendedValue = 0;
		private IntegerSegment _segment;
		/// <summary>
		/// Next larger unit. When it is null, spin overflow resets the whole editor instead of
		/// carrying.
		/// </summary>
		private TimeSpanInputField _carryField = null;

		/// <summary>
		/// Digit count as requested. The segment's real width can be larger so that it fits the
		/// range the carry field needs.
		/// </summary>
		private int _digits = MinimumDigits;
		/// <summary>
		/// Null means no field-specific increment, so SpinIncrement falls back to the owner's spin
		/// setting.
		/// </summary>
		private int? _spinIncrement;

		/// <summary>
		/// Ticks in one unit of this field. Every conversion between the integer value and a
		/// TimeSpan scales by this number.
		/// </summary>
		internal abstract long TicksPerUnit
		{
			get;
		}

		/// <summary>
		/// Defaults to one digit and a range of 0 to int.MaxValue. SyncRealDigits later replaces
		/// this range through Limit.
		/// </summary>
		public TimeSpanInputField()
			: this(1, 0, int.MaxValue)
		{
		}

		public TimeSpanInputField(int digits)
			: this(digits, 0, int.MaxValue)
		{
		}

		/// <summary>
		/// Creates time span input field with specified significant digits length.
		/// </summary>
		/// <param name="digits">Specifies significant digits length.</param>
		/// <param name="minValue">Specifies minimum value of field.</param>
		/// <param name="maxValue">Specifies maximum value of field.</param>
		public TimeSpanInputField(int digits, int minValue, int maxValue)
		{
			// Digits must be 1 to 7, and the range must be non-negative and ordered, because the
			// segment holds only magnitudes.
			if (digits < MinimumDigits || digits > MaximumDigits)
			{
				throw new ArgumentOutOfRangeException("digit", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
					"digits", digits.ToString(), MinimumDigits, MaximumDigits));
			}
			if (minValue < 0 || maxValue < 0 || minValue > maxValue)
			{
				throw new ArgumentOutOfRangeException();
			}
			_digits = digits;
			_segment = new IntegerSegment(digits, minValue, maxValue);
		}

		internal TimeSpanEditor Owner
		{
			get
			{
				return base.Owner as TimeSpanEditor;
			}

			set
			{
				base.Owner = value;
			}
		}

		internal override ISegment Segment
		{
			get
			{
				return _segment;
			}
		}
		internal IntegerSegment IntegerSegment
		{
			get
			{
				return _segment;
			}
		}

		internal virtual TimeSpanInputField CarryField
		{
			get
			{
				return _carryField;
			}

			// A new carry field changes how wide the largest valid value is, so the segment is
			// limited again right away.
			set
			{
				_carryField = value;

				int realDigits = GetRealDigits(Digits);
				SyncRealDigits(realDigits);
			}
		}

		internal override bool IsInputable
		{
			get
			{
				return true;
			}
		}

		internal ValidateMode ValidateMode
		{
			get
			{
				if (Owner != null)
					return Owner.ValidateMode;

				return ValidateMode.ValidateNone;
			}
		}

		internal int? Value
		{
			get
			{
				int v = _segment.Value;
				// Empty and invalid segment states both read as null.
				if (v == IntegerSegment.EmptyValue ||
					v == IntegerSegment.InvalidValue)
				{
					return null;
				}

				return v;
			}
			set
			{
				if (value != Value)
				{
					// A null or out-of-range value clears the field instead of throwing.
					if (value != null && value >= MinValue && value <= MaxValue)
					{
						_segment.Update(Math.Abs((int)value));
					}
					else
					{
						_segment.Update(IntegerSegment.EmptyValue);
					}
				}
			}
		}

		/// <summary>
		/// Unlike the Value setter, this runs as one executor action, throws on out-of-range input
		/// and places the selection afterwards. Without an executor it does nothing.
		/// </summary>
		internal void SetValue(int? value)
		{
			if (SegmentsActionExecutor != null)
			{
				SegmentsActionExecutor.ExecuteAction(
					delegate(ISegments segments, OperationContext operationContext)
					{
						// Clearing an invalid entry only resets it to empty and leaves the
						// selection untouched.
						if (value == null && _segment.Value == IntegerSegment.InvalidValue)
						{
							_segment.Update(IntegerSegment.EmptyValue);
							return;
						}

						// Null maps to the empty marker, which skips the range check.
						int v = (value != null) ? (int)value : IntegerSegment.EmptyValue;
						if (v == IntegerSegment.EmptyValue || (v <= _segment.MaxValue && v >= _segment.MinValue))
						{
							_segment.Update(v);
						}
						else
						{
							throw new ArgumentException("Argument is invalid.");
						}

						CharPosition start = operationContext.OriginalSelectionStart;
						CharPosition end = operationContext.OriginalSelectionEnd;
						// If the text changed, the selection collapses: to this field's initial
						// input offset when the old selection ended in this field, otherwise to
						// the old end.
						if (operationContext.OriginalText != segments.Text)
						{
							if (end.SegmentIndex == SegmentIndex)
							{
								end = new CharPosition(end.SegmentIndex, GetFieldInitializeInputOffset());
								start = end;
							}
							else
							{
								start = end;
							}
						}
						segments.Select(start, end, false);
					}, true, true);
			}
		}

		/// <summary>
		/// Value in this field's units as a double; null when the field is empty, invalid or out of
		/// range.
		/// </summary>
		internal virtual double? InnerValue
		{
			get
			{
				return ToInnerValue(Value);
			}
		}

		/// <summary>
		/// Example: an hour field holding 5 gives 5 * 36,000,000,000 = 180,000,000,000 ticks, which
		/// is 5 hours.
		/// </summary>
		internal virtual TimeSpan? TimeSpan
		{
			get
			{
				double? innerValue = InnerValue;
				if (innerValue != null)
					return ToTimeSpan(((double)innerValue));

				return null;
			}
		}

		/// <summary>
		/// Gets or sets the digit length of the time span field.
		/// </summary>
		public int Digits
		{
			get
			{
				return _digits;
			}
			set
			{
				if (value < MinimumDigits || value > MaximumDigits)
				{
					throw new ArgumentOutOfRangeException("Digits", SR.GetString(
						"ArgumentOutOfRangeException.InvalidBoundArgument",
						"Digits", value.ToString(), MinimumDigits, MaximumDigits));
				}
				// Changing the digits limits the segment again and refreshes the owner's min and
				// max. When attached, this and the selection reset happen as one executor action.
				if (value != _digits)
				{
					_digits = value;

					int realDigits = GetRealDigits(value);
					if (SegmentsActionExecutor != null)
					{
						SegmentsActionExecutor.ExecuteAction(
							delegate(ISegments segments, OperationContext context)
							{
								SyncRealDigits(realDigits);
								Owner.RefreshMaxMinValue();
								((Segments)segments).ResetDefaultSelection();
							}, false, true, false);
					}
					else
					{
						SyncRealDigits(realDigits);
					}
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Digits"));
				}
			}
		}

		/// <summary>
		/// Width the segment actually enforces. It is never narrower than the carry field requires.
		/// </summary>
		public int RealDigits
		{
			get
			{
				return _segment.Digits;
			}
		}

		internal virtual int MaxValue
		{
			get
			{
				return _segment.MaxValue;
			}
		}

		internal virtual int MinValue
		{
			get
			{
				return _segment.MinValue;
			}
		}

		/// <summary>
		/// Gets or sets the rendered text. For datetime field, property overrides the property for display.
		/// </summary>
		public override string DisplayText
		{
			get
			{
				if (ShowRecommendedValue)
					return RecommendedText;

				return base.DisplayText;
			}
		}

		/// <summary>
		/// Sets or gets a suggestion value of field.
		/// </summary>
		public int RecommendedValue
		{
			get
			{
				return _recommendedValue;
			}
			set
			{
				if (_recommendedValue != value)
				{
					_recommendedValue = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating if it is shown.
		/// </summary>
		public bool ShowRecommendedValue
		{
			get
			{
				TimeSpanEditor editor = Owner;
				if (editor != null && editor.CanShowRecommendedValue)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Lays the hint over the display text from the typed length onward, so typed characters
		/// stay. Example: with RealDigits 2 and hint 7 the hint text is "07"; after one typed
		/// character, the first character stays and the second becomes "7".
		/// </summary>
		internal string RecommendedText
		{
			get
			{
				StringBuilder displayString = new StringBuilder(base.DisplayText);
				StringBuilder suggestionString;

				int suggestion = RecommendedValue;
				string suggestionText = suggestion.ToString("D" + RealDigits.ToString(System.Globalization.CultureInfo.CurrentCulture),
					System.Globalization.CultureInfo.CurrentCulture);

				suggestionString = new StringBuilder(suggestionText);

				// If the lengths differ, for example because the hint has more digits than
				// RealDigits, the plain display text is used.
				if (displayString.Length != suggestionString.Length)
					return base.DisplayText;

				for (int i = Segment.CurrentLength; i < displayString.Length; i++)
				{
					displayString[i] = suggestionString[i];
				}

				return displayString.ToString();
			}
		}

		#region Control

		/// <summary>
		/// The real digits depend on the owner's validate mode. They are computed once an owner
		/// exists and recomputed through Owner_PropertyChanged when ValidateMode changes.
		/// </summary>
		protected override void OnOwnerAttach()
		{
			base.OnOwnerAttach();
			if (Owner != null)
			{
				// calculate the real digits.
				int realDigits = GetRealDigits(Digits);
				SyncRealDigits(realDigits);

				Owner.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Owner_PropertyChanged);
			}
		}

		/// <summary>
		/// Removes the handler added at attach. A new delegate over the same method and instance
		/// compares equal, so the removal matches.
		/// </summary>
		protected override void OnOwnerDetach()
		{
			if (Owner != null)
				Owner.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Owner_PropertyChanged);
			base.OnOwnerDetach();
		}

		#endregion

		#region Misc

		/// <summary>
		/// Multiplies in decimal to avoid double rounding on large tick counts, and truncates
		/// fractional ticks. Example: on a day field 1.5 gives 1,296,000,000,000 ticks.
		/// </summary>
		internal TimeSpan ToTimeSpan(double value)
		{
			return System.TimeSpan.FromTicks((long)((decimal)TicksPerUnit * (decimal)value));
		}

		/// <summary>
		/// Keeps fractional units. For example, 90 minutes on an hour field gives 1.5.
		/// </summary>
		internal virtual double ToValue(TimeSpan timeSpan)
		{
			return (double)timeSpan.Ticks / (double)TicksPerUnit;
		}

		/// <summary>
		/// An out-of-range value is treated as missing, not clamped.
		/// </summary>
		internal virtual double? ToInnerValue(int? value)
		{
			if (value != null)
			{
				if (value >= MinValue &&
					 value <= MaxValue)
				{
					return (double)(int)value;
				}
			}

			return null;
		}

		/// <summary>
		/// Assigns the specified value to the value of the TimeSpan.
		/// </summary>
		/// <param name="value">Specifies the value in which TimeSpan value is assigned.</param>
		internal virtual void AssignValue(ref TimeSpan? value)
		{
			// Example: an hour field given 2 h 30 min computes 2.5 and keeps 2. It subtracts 2
			// hours, so the ref value becomes 30 min, and it stores 2. For -2 h 30 min, the cast
			// truncates toward zero to -2, which leaves -30 min and stores 2.
			if (value != null)
			{
				var nativeValue = (double)ToValue((TimeSpan)value);

				// The time span may be as big as TimeSpan.MaxValue And be a negative number.
				// If each field value is calculated using the double type, then the accuracy is affected, so read strictly segment by segment.
				int decimalPart = (int)nativeValue;
				if (decimalPart != 0)
				{
					value = ((TimeSpan)value).Add(-ToTimeSpan(decimalPart));
				}

				// The check runs after the ref value has already been reduced.
				if (Math.Abs(decimalPart) >= MinValue && Math.Abs(decimalPart) <= MaxValue)
					_segment.Update(Math.Abs(decimalPart));
				else
					throw new ArgumentOutOfRangeException();
			}
			else
			{
				_segment.Update(IntegerSegment.EmptyValue);
			}
		}

		/// <summary>
		/// When validating with a carry field, the maximum is one less than the number of this unit
		/// in one carry unit; a minute field under an hour field gets 60 - 1 = 59. Otherwise it is
		/// the largest number with the given digits, for example 999 for 3.
		/// </summary>
		internal virtual int GetMaxValue(ValidateMode validateMode, int digits)
		{
			if (CarryField != null && validateMode == ValidateMode.Validate)
			{
				// Only use at dayofyear field and method of Validate.
				return (int)ToValue(CarryField.ToTimeSpan(1)) - 1;
			}

			int maxValue = (int)(Math.Pow(10, digits)) - 1;

			return maxValue;
		}

		internal virtual int GetMinValue(ValidateMode validateMode, int digits)
		{
			return 0;
		}

		/// <summary>
		/// Gets effective real digits for validation.
		/// </summary>
		/// <param name="proposedDigits">Specifies the digit of field.</param>
		/// <returns>returns effective digits.</returns>
		internal virtual int GetRealDigits(int proposedDigits)
		{
			// Widens the digits to fit the carry limit, whatever the validate mode. An hour field
			// under a day field needs 24 - 1 = 23, that is 2 digits, so a request for 1 becomes 2.
			int minLength = MinimumDigits;
			if (CarryField != null)
			{
				minLength = ((int)(ToValue(CarryField.ToTimeSpan(1)) - 1)).ToString().Length;
			}

			if (proposedDigits <= minLength)
				return minLength;

			return proposedDigits;
		}

		/// <summary>
		/// Synchronizes field length.
		/// </summary>
		internal virtual void SyncRealDigits(int realDigits)
		{
			// Sets the width and the range together. In this class it is called after each change
			// to the digits, the carry field or the validate mode.
			_segment.Limit(realDigits, GetMinValue(ValidateMode, realDigits), GetMaxValue(ValidateMode, realDigits));
		}

		#endregion

		#region Drawing

		protected virtual System.Drawing.Color GetRenderedRecommendedValueForeColor()
		{
			return Views.Drawing.DrawingHelper.GetRenderedRecommendedValueForeColor(GetRenderedForeColor());
		}

		/// <summary>
		/// Aligns the text inside bounds. When a hint is shown, the typed part uses the normal
		/// color and the hint part is drawn right after it, underlined, in the recommended-value
		/// color. The selection is split between the two parts.
		/// </summary>
		protected override void DrawText(
			PaintContext paintContext,
			System.Drawing.Rectangle bounds,
			DrawingHorizontalAlignment textHAlign,
			DrawingVerticalAlignment textVAlign,
			System.Drawing.Color foreColor)
		{
			string s = DisplayText;
			if (string.IsNullOrEmpty(s))
				return;

			int selStart = SelectionStart;
			int selLength = SelectionLength;
			// If nothing is selected, the selection range is (0, -1);
			// a negative start would give a wrong left edge.
			if (selStart < 0)
				selStart = 0;

			System.Drawing.Size size = MeasuredTextSize;
			int leftEdge = 0;
			int topEdge = 0;
			// Alignment offsets apply only when bounds are larger than the measured text;
			// otherwise drawing starts at the top-left corner.
			if (bounds.Width > size.Width)
			{
				switch (textHAlign)
				{
					case DrawingHorizontalAlignment.Left:
						break;
					case DrawingHorizontalAlignment.Center:
						leftEdge = (bounds.Width - size.Width) / 2;
						break;
					case DrawingHorizontalAlignment.Right:
						leftEdge = bounds.Width - size.Width;
						break;
				}
			}

			if (bounds.Height > size.Height)
			{
				switch (textVAlign)
				{
					case DrawingVerticalAlignment.Top:
						break;
					case DrawingVerticalAlignment.Bottom:
						topEdge = bounds.Height - size.Height;
						break;
					case DrawingVerticalAlignment.Middle:
						topEdge = (bounds.Height - size.Height) / 2;
						break;
				}
			}

			var dc = paintContext.GdiGraphics.DeviceContext;
			// Transparent background while drawing; the original mode is restored at the end.
			BackgroundMode originBgMode = dc.SetBackgroundMode(BackgroundMode.Transparent);


			if (ShowRecommendedValue)
			{
				int displayIndex = Math.Max(0, Segment.CurrentLength);
				string d = s.Substring(0, displayIndex);
				string p = s.Substring(displayIndex);

				if (!string.IsNullOrEmpty(d))
				{
					// Clamps the selection into the typed part. Example: selStart 1, length 3 and
					// typed length 2 give the range 1 to 2.
					int dStart = Math.Min(selStart, d.Length);
					int dEnd = Math.Min(selStart + selLength, d.Length);
					int x = 0;
					using (SafeFontHandle fontInDisplayValue = new SafeFontHandle(Font))
					{
						IntPtr savedDCObjhandle = dc.SelectObject(fontInDisplayValue.Handle);

						System.Drawing.Color savedTextColor = dc.SetForegroundColor(foreColor);
						TextRenderHelper.DrawStringSingleLine(d, dc,
							new System.Drawing.Point(bounds.Left + leftEdge + x, bounds.Top + topEdge), dStart, dEnd - dStart, !IsHideSelection,
							!Enabled, new TabSizeInPixelCache(Font).TabSizeInPixel, size.Height);
						dc.SetForegroundColor(savedTextColor);
						dc.SelectObject(savedDCObjhandle);
					}
				}

				if (!string.IsNullOrEmpty(p))
				{
					// Shifts the selection into hint coordinates. With the example above, pStart
					// is 0 and pEnd is 2.
					int pStart = Math.Max(0, selStart - d.Length);
					int pEnd = Math.Max(0, selStart + selLength - d.Length);
					// The hint starts where the measured typed text ends.
					int sw = string.IsNullOrEmpty(d) ? 0 : new MeasuredTextSizeCache(d, Font).Size.Width;

					using System.Drawing.Font createdFont = Font.Underline ? null
						: FontHelper.CreateFont(Font, Font.Style | System.Drawing.FontStyle.Underline);
					// createdFont is null when the field font is already underlined. In that case
					// the field font is used as is, and only a newly created font is disposed.
					System.Drawing.Font newFont = createdFont ?? Font;

					using (SafeFontHandle fontInDisplayValue = new SafeFontHandle(newFont))
					{
						IntPtr savedDCObjhandle = dc.SelectObject(fontInDisplayValue.Handle);

						System.Drawing.Color savedTextColor = dc.SetForegroundColor(GetRenderedRecommendedValueForeColor());
						TextRenderHelper.DrawStringSingleLine(p, dc,
							new System.Drawing.Point(bounds.Left + leftEdge + sw, bounds.Top + topEdge), pStart, pEnd - pStart, !IsHideSelection,
							true, new TabSizeInPixelCache(Font).TabSizeInPixel, size.Height);
						dc.SetForegroundColor(savedTextColor);
						dc.SelectObject(savedDCObjhandle);
					}
				}
			}
			else
			{
				using (SafeFontHandle fontInDisplayValue = new SafeFontHandle(Font))
				{
					IntPtr savedDCObjhandle = dc.SelectObject(fontInDisplayValue.Handle);

					System.Drawing.Color savedTextColor = dc.SetForegroundColor(foreColor);
					TextRenderHelper.DrawStringSingleLine(s, dc,
						new System.Drawing.Point(bounds.Left + leftEdge, bounds.Top + topEdge), selStart, selLength, !IsHideSelection,
						!Enabled, new TabSizeInPixelCache(Font).TabSizeInPixel, size.Height);
					dc.SetForegroundColor(savedTextColor);
					dc.SelectObject(savedDCObjhandle);
				}
			}

			// Restores the background mode saved before drawing.
			dc.SetBackgroundMode(originBgMode);
		}

		protected virtual void Owner_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ValidateMode")
			{
				int realDigits = GetRealDigits(Digits);
				SyncRealDigits(realDigits);
			}
		}

		#endregion

		#region ISpinable Members

		/// <summary>
		/// Field-specific value first, then the owner's spin increment, then 1.
		/// </summary>
		public int SpinIncrement
		{
			get
			{
				if (_spinIncrement != null)
					return (int)_spinIncrement;

				if (Owner != null)
					return Owner.Spin.Increment;

				return 1;
			}
			set
			{
				// Limited to the Int16 range.
				if (value < Int16.MinValue || value > Int16.MaxValue)
				{
					throw new ArgumentOutOfRangeException("SpinIncrement", SR.GetString(
						"ArgumentOutOfRangeException.InvalidBoundArgument", "SpinIncrement",
						value.ToString(), Int16.MinValue, Int16.MaxValue));
				}

				_spinIncrement = value;
			}
		}

		public void SpinDown()
		{
			SpinDown(SpinIncrement);
		}

		/// <summary>
		/// Ignored when detached, read-only or zero. The owner performs the actual spin inside an
		/// executor action, so nothing happens without an executor.
		/// </summary>
		public void SpinDown(int increment)
		{
			if (Owner == null || Owner.ReadOnly || increment == 0)
				return;

			if (SegmentsActionExecutor != null)
			{
				SegmentsActionExecutor.ExecuteAction(
					delegate(ISegments segments, OperationContext operationContext)
					{
						Owner.PerformSpinByField(this, increment, false);
					}, false, true, true);
			}
		}

		public void SpinUp()
		{
			SpinUp(SpinIncrement);
		}

		public void SpinUp(int increment)
		{
			if (Owner == null || Owner.ReadOnly || increment == 0)
				return;

			if (SegmentsActionExecutor != null)
			{
				SegmentsActionExecutor.ExecuteAction(
					delegate(ISegments segments, OperationContext operationContext)
					{
						Owner.PerformSpinByField(this, increment, true);
					}, false, true, true);
			}
		}

		void ISpinable.Spin(int increment, bool wrap)
		{
			// Make sure that the value be non-null.
			if (Owner != null)
				ProcessSpin(increment, wrap);
		}

		/// <summary>
		/// Spinning an empty or invalid field first fills it, which counts as one step: up starts
		/// at MinValue and down at MaxValue. Example: an empty field with range 0 to 23 spun up by
		/// 3 becomes 0, then spins 2 more and ends at 2.
		/// </summary>
		protected virtual void ProcessSpin(int increment, bool wrap)
		{
			if (increment == 0)
				return;

			// Make sure that the value be non-null.
			if (_segment.Value == IntegerSegment.InvalidValue || _segment.Value == IntegerSegment.EmptyValue)
			{
				// If Value == null, equals an empty, uses the Min Value (up) and Max Value (down) for a start value.
				if (increment > 0)
				{
					_segment.Complete(MinValue);
					increment--;
				}
				else
				{
					_segment.Complete(MaxValue);
					increment++;
				}
			}

			// Process the remaining spin.
			if (increment != 0)
				InnerProcessSpin(increment, wrap);
		}

		/// <summary>
		/// Wraps within MinValue to MaxValue and passes the number of wraps to the carry field.
		/// Example for range 0 to 59: value 58 with +5 gives (58 + 5) / 60 = 1 carry and 63 % 60 =
		/// 3. Value 2 with -5 gives (2 - 59 - 5) / 60 = -1 carry and -62 % 60 + 59 = 57.
		/// </summary>
		internal virtual bool InnerProcessSpin(int increment, bool wrap)
		{
			int incrementInMinute = 0;
			long cycle = (long)MaxValue - (long)MinValue + 1;
			// Retrieve the new value.
			long newValue = (int)Value;

			if (increment < 0)
			{
				incrementInMinute = checked((int)((newValue - MaxValue + increment) / cycle));
				newValue = checked((newValue - MaxValue + increment) % cycle + MaxValue);
			}
			else
			{
				incrementInMinute = checked((int)((newValue - MinValue + increment) / cycle));
				newValue = checked((newValue - MinValue + increment) % cycle + MinValue);
			}

			// Carry into the next field.
			if (incrementInMinute != 0)
			{
				if (CarryField != null)
				{
					// The value must not be null to execute a spin.
					if (CarryField.Value != null)
					{
						// A failed carry returns false before this field is updated, so it keeps
						// its old value.
						bool result = CarryField.InnerProcessSpin(incrementInMinute, wrap);
						if (!result)
							return result;
					}
				}
				else
				{
					// Overflow past the largest field resets the editor and leaves this field
					// unchanged: up goes to the maximum, or to the minimum when the sign is
					// negative, and down goes to positive zero.
					if (incrementInMinute > 0)
					{
						// up
						if (Owner.SignState == SignState.Negative)
							Owner.ResetToMinValue(Owner.ValidateMode);
						else
							Owner.ResetToMaxValue(Owner.ValidateMode);
					}
					else
					{
						if (Owner.SignState != SignState.Positive)
							Owner.ResetToZeroValue(Owner.ValidateMode, SignState.Positive);
						else
							Owner.ResetToZeroValue(Owner.ValidateMode, SignState.Positive);
					}
					return false;
				}
			}

			// Stores the magnitude and reports success.
			_segment.Update(Math.Abs((int)newValue));
			return true;
		}

		/// <summary>
		/// ShouldSerialize and Reset pair in the component-model naming style. It keys on whether a
		/// field-specific increment was set.
		/// </summary>
		internal virtual bool ShouldSerializeSpinIncrement()
		{
			return _spinIncrement != null;
		}

		internal virtual void ResetSpinIncrement()
		{
			_spinIncrement = null;
		}

		#endregion
	}
}
