/*
 * Handles a hexadecimal field on top of FilterSegment. Incoming text is upper-cased and passed
 * through the character filter until MaximumLength characters are kept. PerformSpin parses the
 * stored text as base 16, adds the step and writes the result back zero-padded and upper-case.
 * MaxValue follows from MaximumLength, MinValue is fixed at zero, and any non-empty text counts as
 * Full.
 */
using System.Text;
using GrapeCity.Win.Text.Filters;
using System.Globalization;

namespace GrapeCity.Win.Text
{
  /// <summary>
  /// 16進数入力用のフィルタ値定義セグメントを操作するためのクラスです。
  /// </summary>
	internal class HexNumberFilterSegment : FilterSegment
	{
		/// <summary>
		/// Computed as 16 to the power MaximumLength, minus one: a length of 2 gives 256 - 1, so
		/// 255 (FF).
		/// </summary>
		internal int MaxValue
		{
			get
			{
				var result = 1;
				for (int i = 0; i < MaximumLength; i++)
				{
					result = result * 0x10;
				}
				result = result - 1;
				return result;
			}
		}
		internal int MinValue
		{
			get
			{
				return 0;
			}
		}

		public override SegmentStatus Status
		{
			get
			{
				if (Text.Length == 0)
				{
					return SegmentStatus.Empty;
				}
				else
				{
					return SegmentStatus.Full;
				}
			}
		}
		public sealed override char PromptChar
		{
			get
			{
				return '\0';
			}
			set
			{
			}
		}
		public sealed override string Text
		{
			get
			{
				// Trailing placeholders are dropped, and inner ones are shown as PromptChar, which
				// this class fixes to '\0'.
				var result = base.Text.TrimEnd(FilterSegment.Placeholder).Replace(Placeholder, PromptChar);
				return result;
			}
		}


		internal HexNumberFilterSegment(int minLength, int maxLength, CharacterFilter filter) :
			base(minLength, maxLength, filter)
		{
		}

		internal void PerformSpin(int increment, bool wrap)
		{
			if (increment == 0)
			{
				return;
			}

			StringBuilder current = new StringBuilder(base.Text);
			int length = current.Length;
			int currentValue = 0;
			int tempSelestionStart = SelectionStart;
			int tempSelectionEnd = SelectionEnd;
			int index = 0;

			if (!current.ToString().Equals("\0"))
			{
				currentValue = System.Convert.ToInt32(current.ToString(), 16);
				index = System.Convert.ToInt32(current.ToString(), 16);

				// index keeps the value before the step. With wrap, an overshoot first clamps to
				// the bound and only moves to the other bound when the value already sat on it:
				// for length 2, FE plus 5 gives FF, and FF plus 5 gives 00.
				currentValue += increment;
				if (wrap)
				{
					if (currentValue > MaxValue)
					{
						if (index != MaxValue)
						{
							currentValue = MaxValue;
						}
						else
						{
							currentValue = MinValue;
						}
					}
					else
						if (currentValue < MinValue)
					{
						if (index != MinValue)
						{
							currentValue = MinValue;
						}
						else
						{
							currentValue = MaxValue;
						}
					}
				}
				else
				{
					if (currentValue > MaxValue)
					{
						currentValue = MaxValue;
					}
					else
						if (currentValue < MinValue)
					{
						currentValue = MinValue;
					}
				}
			}
			else
			{
				if (increment > 0)
				{
					currentValue = MinValue;
				}
				else
				{
					currentValue = MaxValue;
				}
			}
			// Convert yields lower-case digits without leading zeros, so padding to the old length
			// and upper-casing turn 11 into 0B; the old selection is then clipped to the new text.
			current = new StringBuilder(System.Convert.ToString(currentValue, 16));
			while (current.Length < length)
			{
				current.Insert(0, "0");
			}

			var upperText = current.ToString().ToUpper(CultureInfo.CurrentCulture);
			base.SetText(ref upperText);
			if (tempSelestionStart > Text.Length)
			{
				tempSelestionStart = Text.Length;
			}
			if (tempSelectionEnd > Text.Length)
			{
				tempSelectionEnd = Text.Length;
			}
			Select(tempSelestionStart, tempSelectionEnd);
		}

		#region Protected Method

		protected override string FilterText(ref string text, out int textIndex, out bool hasInvalid)
		{
			var upperString = text.ToUpper(CultureInfo.CurrentCulture);
			return base.FilterText(ref upperString, out textIndex, out hasInvalid);
		}

		#endregion

		#region Public Method

		public override OperationResult SetText(ref string text)
		{
			return NumberFilterSetText(ref text, PromptChar);
		}

		private OperationResult NumberFilterSetText(ref string text, char placeholder)
		{
			if (text == null || text.Length <= 0)
			{
				_innerText = new StringBuilder();
				Select(0, 0);
				return OperationResult.Success;
			}

			var inputIndex = 0;
			var builder = new StringBuilder();

			// Each pass asks the filter for the next accepted text from inputIndex; a piece that
			// would go past MaximumLength stops reading rather than being cut.
			while (inputIndex < text.Length && builder.Length < MaximumLength)
			{
				// フィルタに対して適用され文字取得を試みる
				var filterText = Filter.Check(text.ToUpper(CultureInfo.CurrentCulture), ref inputIndex);
				if (!string.IsNullOrEmpty(filterText))
				{
					if (builder.Length + filterText.Length > MaximumLength)
					{
						//max値を超えた値は入力無視
						break;
					}
					builder.Append(filterText);
				}
				else
				{
					// A rejected character is kept, stored as the placeholder, only if it is
					// PromptChar or the placeholder itself; any other character ends reading.
					if ((text[inputIndex] != placeholder && text[inputIndex] != Placeholder) || builder.Length + 1 > MaximumLength)
					{
						//フィルタの結果フィルタプレースホルダ文字でもない、文字が伸びない場合無視。
						break;
					}
					builder.Append(Placeholder);
					inputIndex++;
				}
			}

			text = text.Remove(0, inputIndex);
			_innerText = new StringBuilder(builder.ToString().TrimEnd(Placeholder));
			Select(_innerText.Length, _innerText.Length);
			return OperationResult.Success;
		}
		#endregion
	}
}
