/*
 * Edits a fixed-width decimal field digit by digit, keeping the typed prefix able to grow into a
 * number within MinValue..MaxValue. The state is _innerValue plus _currentLength, the count of
 * digits entered; Text pads it with prompt chars on the left in right-to-left mode and on the
 * right otherwise. Insert, Replace and Remove map the selection to a digit index, then run
 * CoreProcess to splice digits and reappend the tail. They then restore the caret and call
 * ValidateValue. Snap and Revert copy the whole state so an edit can be rolled back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Win.Text
{
	internal class IntegerSegment : AbstractSegment, IValueHolder
	{
		#region Static / Const

		/// <summary>
		/// Value reports this when no digit is entered, and InvalidValue when some but not all
		/// digits are.
		/// </summary>
		public static readonly int EmptyValue = -1;

		public static readonly int InvalidValue = -2;

		protected const int BIT_MODE = 10;

		#endregion Static / Const

		#region Non-Public Members

		/// <summary>
		/// Number formed by the digits entered so far; only the first _currentLength of the Digits
		/// positions are filled.
		/// </summary>
		protected int _innerValue = 0;

		private int _digits = int.MaxValue;

		private bool _rightToLeft = false;

		private int _maxValue = int.MaxValue;

		private int _minValue = int.MinValue;

		protected int _currentLength = 0;

		private Action<int> _validateValueActon;

		protected bool IsDigit(char character)
		{
			return '0' <= character && character <= '9';
		}

		protected int CharaterToValue(char charater)
		{
			return charater - '0';
		}

		/// <summary>
		/// Splices input into the digits. It keeps the prefix before the caret, drops the
		/// selection, appends accepted input digits, then reappends the old tail while it fits; a
		/// null buffer just deletes the selection. On success it commits the state, moves the caret
		/// after the inserted digits and leaves unconsumed characters in inputBuffer. It returns
		/// false when a buffer yielded no accepted digit.
		/// </summary>
		protected virtual bool CoreProcess(ref int caretPosition, ref int caretLength, StringBuilder inputBuffer, out bool hasInvalidCharacters)
		{
			int minimum = MinValue;
			int maximum = MaxValue;
			int digits = Digits;
			int value = 0;

			bool hasContent = false;
			hasInvalidCharacters = false;

			// A negative length is a backward selection; normalising it makes position its left
			// end.
			if (caretLength < 0)
			{
				caretPosition += caretLength;
				caretLength = -caretLength;
			}

			int position = caretPosition;
			int selectLength = caretLength;

			if (selectLength == 0 && position >= Digits)
			{
				return true;
			}

			// MinValue written out to the full width, supplying digits for gaps between the typed
			// prefix and the caret.
			string source = digits > 0 ? minimum.ToString("D" + digits.ToString()) : string.Empty;

			string where;
			int source_index;

			string svalue = _currentLength > 0 ? _innerValue.ToString("D" + _currentLength.ToString()) : string.Empty;

			// The caret lies beyond the typed digits, so each gap digit becomes 0, or MinValue's
			// digit there when a zero would leave the prefix below range. With min 30, max 99,
			// nothing typed and the caret at 1, the gap becomes 3.
			if (position > _currentLength)
			{
				if (inputBuffer == null || inputBuffer.Length == 0)
				{
					return true;
				}

				value = _innerValue;
				for (int index = _currentLength; index < position; index++)
				{
					int candidateValue = value * BIT_MODE;
					if (!IsIn(minimum, maximum, candidateValue, digits - index - 1))
					{
						candidateValue += CharaterToValue(source[index]);
					}

					value = candidateValue;
				}
			}
			else
			{
				value = 0;
				for (int index = 0; index < position; index++)
				{
					value = (value * BIT_MODE) + CharaterToValue(svalue[index]);
				}
			}

			// What follows the selection becomes the tail to reappend; past the typed digits there
			// is none.
			if (position <= _currentLength)
			{
				svalue = (position + selectLength < _currentLength) ? svalue.Substring(position + selectLength) : string.Empty;
			}
			else
			{
				svalue = string.Empty;
			}

			where = svalue;
			source_index = 0;

			if (inputBuffer == null)
			{
				hasContent = true;
			}

			if (inputBuffer != null)
			{
				while (position < digits && inputBuffer.Length != 0)
				{
					char character = inputBuffer[0];
					inputBuffer.Remove(0, 1);

					// Non-digits are consumed and skipped; a prompt char sets the flag to false
					// and any other non-digit sets it to true.
					if (!IsDigit(character))
					{
						hasInvalidCharacters = character != PromptChar;
						continue;
					}

					int candidateValue = (value * BIT_MODE) + CharaterToValue(character);
					// The digit would give a prefix that can't reach the range. While the prefix
					// is still zero it is tried further right, as if zeros preceded it. With 2
					// digits and range 1..12, typing 5 fails at index 0 (5 > 1) but fits at index
					// 1, giving 05 and a full segment.
					if (!IsIn(minimum, maximum, candidateValue, digits - position - 1))
					{
						if (value == 0)
						{
							int candidatePosition = position;
							candidateValue = CharaterToValue(character);

							do
							{
								candidatePosition++;
							}
							while (candidatePosition < digits && !IsIn(minimum, maximum, candidateValue, digits - candidatePosition - 1));

							if (candidatePosition < digits)
							{
								value = candidateValue;
								position = candidatePosition + 1;
								hasContent = true;
							}
							else
							{
								hasInvalidCharacters = true;
							}
						}
						else
						{
							hasInvalidCharacters = true;
						}
					}
					else
					{
						value = candidateValue;
						position++;
						hasContent = true;
					}
				}
			}

			// A buffer with no accepted digit leaves the segment unchanged.
			if (!hasContent)
			{
				return false;
			}

			caretPosition = position;
			caretLength = 0;

			// Old digits after the caret are reappended until one would push the prefix out of
			// range; that digit and the rest of the tail are dropped.
			for (; position < digits && source_index < where.Length; position++, source_index++)
			{
				int candidateValue = (value * BIT_MODE) + CharaterToValue(where[source_index]);
				if (!IsIn(minimum, maximum, candidateValue, digits - position - 1))
				{
					break;
				}

				value = candidateValue;
			}

			_innerValue = value;
			_currentLength = position;

			return true;
		}

		/// <summary>
		/// True when value, followed by remainder more digits, can land in range: it is compared
		/// with MinValue and MaxValue each stripped of their last remainder digits. With range
		/// 100..250 and remainder 2, a prefix of 1 or 2 passes and 3 fails.
		/// </summary>
		protected bool IsIn(int minimum, int maximum, int value, int remainder)
		{
			return RightShiftNumber(minimum, remainder) <= value && value <= RightShiftNumber(maximum, remainder);
		}

		/// <summary>
		/// Drops count trailing decimal digits; zero and negative values come back unchanged.
		/// </summary>
		protected int RightShiftNumber(int value, int count)
		{
			for (int index = 0; value > 0 && index < count; value /= BIT_MODE, index++) { };
			return value;
		}

		#region Snap

		protected class IntegerSegmentSnapPackage : AbstractSegmentSnapPackage
		{
			public int _currentLength;

			public int _digits;

			public int _innerValue;

			public int _maxValue;

			public int _minValue;

			public bool _rightToLeft;

			public IntegerSegmentSnapPackage(IntegerSegment segment)
				: base(segment)
			{
				_currentLength = segment._currentLength;
				_digits = segment._digits;
				_innerValue = segment._innerValue;
				_maxValue = segment._maxValue;
				_minValue = segment._minValue;
				_rightToLeft = segment._rightToLeft;
			}
		}

		#endregion Snap

		#endregion Non-Public Members

		#region Public Members

		/// <summary>
		/// Starts full, with 0 pulled into the range, so min 5 with 4 digits starts as 0005.
		/// </summary>
		public IntegerSegment(int digits, int minValue, int maxValue)
		{
			if (digits < 0)
			{
				throw new ArgumentOutOfRangeException("digits", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "digits", digits.ToString(), 0));
			}

			if (minValue > maxValue)
			{
				throw new ArgumentException(SR.GetString("IntegerSegment.Limit"));
			}

			_digits = digits;
			_currentLength = digits;
			_maxValue = maxValue;
			_minValue = minValue;

			if (_innerValue < _minValue)
			{
				_innerValue = _minValue;
			}

			if (_innerValue > _maxValue)
			{
				_innerValue = _maxValue;
			}
		}

		#endregion Public Members

		#region Implements for ISegment

		public int Digits
		{
			get
			{
				return _digits;
			}
		}

		/// <summary>
		/// In right-to-left mode digits fill from the right and prompt chars pad the left.
		/// </summary>
		public virtual bool RightToLeft
		{
			get
			{
				return _rightToLeft;
			}

			set
			{
				if (_rightToLeft != value)
				{
					_rightToLeft = value;
				}
			}
		}

		public override int DefaultSelection
		{
			get
			{
				if (RightToLeft)
				{
					return Length;
				}

				return base.DefaultSelection;
			}
		}

		public override int MinimumLength
		{
			get { return _digits; }
		}

		public override int MaximumLength
		{
			get { return _digits; }
		}

		public override int CurrentLength
		{
			get { return _currentLength; }
		}

		/// <summary>
		/// Insert, Replace and Remove translate between text and digit positions only while a
		/// right-to-left segment isn't Full.
		/// </summary>
		public override SegmentStatus Status
		{
			get
			{
				if (CurrentLength == 0)
				{
					return SegmentStatus.Empty;
				}

				if (CurrentLength < MinimumLength)
				{
					return SegmentStatus.Part;
				}

				return SegmentStatus.Full;
			}
		}

		/// <summary>
		/// With 4 digits, 12 entered and prompt _, right-to-left gives __12 even with
		/// ShowPromptChar off; left-to-right gives 12__, or 12 when prompts are hidden.
		/// </summary>
		public override string Text
		{
			get
			{
				if (RightToLeft)
				{
					if (CurrentLength == 0)
					{
						return ShowPromptChar ? new string(PromptChar, MinimumLength) : string.Empty;
					}

					return _innerValue.ToString("D" + CurrentLength.ToString()).PadLeft(MinimumLength, PromptChar);
				}

				if (CurrentLength == 0)
				{
					return ShowPromptChar ? new string(PromptChar, MinimumLength) : string.Empty;
				}

				return ShowPromptChar ? _innerValue.ToString("D" + CurrentLength.ToString()).PadRight(MinimumLength, PromptChar) : _innerValue.ToString("D" + CurrentLength.ToString());
			}
		}

		/// <summary>
		/// Replaces the value from the front of text, consuming up to Digits characters and
		/// returning the rest through text. Prompt chars are allowed only as padding on the mode's
		/// side, and right-to-left input is shifted left, so __12 is read as 12 with two digits
		/// entered. Any other non-digit, or a prefix that can't reach the range, fails with nothing
		/// changed.
		/// </summary>
		public override OperationResult SetText(ref string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				_innerValue = 0;
				_currentLength = 0;

				if (RightToLeft && Status != SegmentStatus.Full)
				{
					Select(this.Text.Length, this.Text.Length);
				}
				else
				{
					Select(0, 0);
				}

				ValidateValue();

				return OperationResult.Success;
			}

			string target = text.Substring(0, text.Length > Digits ? Digits : text.Length);

			if (RightToLeft)
			{
				string tmp = target.TrimStart(PromptChar);
				if (tmp.IndexOf(PromptChar) != -1)
				{
					return OperationResult.Fail;
				}

				target = tmp.PadRight(target.Length, PromptChar);
			}
			else
			{
				string tmp = target.TrimEnd(PromptChar);
				if (tmp.IndexOf(PromptChar) != -1)
				{
					return OperationResult.Fail;
				}
			}

			int candidateresult = 0;
			int index = 0;

			for (index = 0; index < target.Length; index++)
			{
				if (IsDigit(target[index]))
				{
					candidateresult = (candidateresult * BIT_MODE) + CharaterToValue(target[index]);
				}
				else if (target[index] == PromptChar)
				{
					break;
				}
				else
				{
					return OperationResult.Fail;
				}
			}

			if (IsIn(MinValue, MaxValue, candidateresult, Digits - index))
			{
				_innerValue = candidateresult;
				_currentLength = index;

				text = text.Remove(0, target.Length);

				if (RightToLeft && Status != SegmentStatus.Full)
				{
					Select(this.Text.Length, this.Text.Length);
				}
				else
				{
					Select(0, 0);
				}

				ValidateValue();

				return OperationResult.Success;
			}

			return OperationResult.Fail;
		}

		/// <summary>
		/// Inserts at the selection's left edge without deleting the selection. A right-to-left
		/// partial segment shows prompt chars first, so the caret becomes a digit index through its
		/// distance from the end. In __12 with the caret at 3, that distance is 1 and the digit
		/// index is 1.
		/// </summary>
		public override OperationResult Insert(ref string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return OperationResult.Success;
			}

			int position = Math.Min(SelectionStart, SelectionEnd);

			int tmplength = position;
			int candidateLength = 0;
			bool hasInvalid;

			int texttailoffset = 0;
			if (RightToLeft && Status != SegmentStatus.Full)
			{
				texttailoffset = Math.Min(this.Text.Length - position, CurrentLength);
				tmplength = CurrentLength - texttailoffset;
			}

			StringBuilder inputBuffer = new StringBuilder(text);

			if (!CoreProcess(ref tmplength, ref candidateLength, inputBuffer, out hasInvalid))
			{
				return OperationResult.Fail;
			}

			//Reflect
			text = inputBuffer.ToString();

			// The caret goes back to the same distance from the end of the new text; once Full,
			// CoreProcess's caret is used as is.
			if (RightToLeft && Status != SegmentStatus.Full)
			{
				texttailoffset = Math.Min(texttailoffset, CurrentLength);
				tmplength = this.Text.Length - texttailoffset;
			}

			Select(tmplength, tmplength);

			ValidateValue();

			return hasInvalid ? OperationResult.HasInvalid : OperationResult.Success;
		}

		/// <summary>
		/// Empty text deletes the selection; a failed splice still deletes it but returns Fail.
		/// </summary>
		public override OperationResult Replace(ref string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return Remove();
			}

			int minimum = Math.Min(SelectionStart, SelectionEnd);
			int maximum = Math.Max(SelectionStart, SelectionEnd);

			// Subtracting the leading prompt count, Text.Length minus CurrentLength, turns text
			// positions into digit indexes.
			if (RightToLeft && Status != SegmentStatus.Full)
			{
				minimum = Math.Max(0, minimum - this.Text.Length + CurrentLength);
				maximum = Math.Max(0, maximum - this.Text.Length + CurrentLength);
			}

			int texttailoffset = Math.Max(0, CurrentLength - maximum);

			int tmplength = minimum;
			int candidateLength = maximum - minimum;
			bool hasInvalid;

			StringBuilder inputBuffer = new StringBuilder(text);

			if (!CoreProcess(ref tmplength, ref candidateLength, inputBuffer, out hasInvalid))
			{
				Remove();
				return OperationResult.Fail;
			}

			//Reflect
			text = inputBuffer.ToString();

			if (RightToLeft && Status != SegmentStatus.Full)
			{
				texttailoffset = Math.Min(texttailoffset, CurrentLength);
				tmplength = this.Text.Length - texttailoffset;
			}

			Select(tmplength, tmplength);

			ValidateValue();

			return hasInvalid ? OperationResult.HasInvalid : OperationResult.Success;
		}

		/// <summary>
		/// Deletes the selected digits through CoreProcess with a null buffer, so the tail shifts
		/// left as far as it stays in range.
		/// </summary>
		public override OperationResult Remove()
		{
			int minimum = Math.Min(SelectionStart, SelectionEnd);
			int maximum = Math.Max(SelectionStart, SelectionEnd);

			if (RightToLeft && Status != SegmentStatus.Full)
			{
				minimum = Math.Max(0, minimum - this.Text.Length + CurrentLength);
				maximum = Math.Max(0, maximum - this.Text.Length + CurrentLength);
			}

			int texttailoffset = Math.Max(0, CurrentLength - maximum);

			int tmplength = minimum;
			int candidateLength = maximum - minimum;
			bool hasInvalid;

			if (!CoreProcess(ref tmplength, ref candidateLength, null, out hasInvalid))
			{
				return OperationResult.Fail;
			}

			if (RightToLeft && Status != SegmentStatus.Full)
			{
				texttailoffset = Math.Min(texttailoffset, CurrentLength);
				tmplength = this.Text.Length - texttailoffset;
			}

			Select(tmplength, tmplength);

			ValidateValue();

			return hasInvalid ? OperationResult.HasInvalid : OperationResult.Success;
		}

		/// <summary>
		/// Empties the segment and passes EmptyValue to ValidateValueAction; right-to-left places
		/// the caret after the prompt text.
		/// </summary>
		public override void Clear()
		{
			_innerValue = 0;
			_currentLength = 0;

			if (RightToLeft && Status != SegmentStatus.Full)
			{
				Select(this.Text.Length, this.Text.Length);
			}
			else
			{
				Select(0, 0);
			}

			ValidateValue();
		}

		public override object Snap()
		{
			return new IntegerSegmentSnapPackage(this);
		}

		public override void Revert(object snapPackage)
		{
			base.Revert(snapPackage);
			IntegerSegmentSnapPackage sp = snapPackage as IntegerSegmentSnapPackage;
			if (sp != null)
			{
				_currentLength = sp._currentLength;
				_digits = sp._digits;
				_innerValue = sp._innerValue;
				_maxValue = sp._maxValue;
				_minValue = sp._minValue;
				_rightToLeft = sp._rightToLeft;
			}
		}

		#endregion Implements for ISegment

		#region Spec

		public int MaxValue
		{
			get { return _maxValue; }
		}

		public int MinValue
		{
			get { return _minValue; }
		}

		/// <summary>
		/// Only a full segment reports its number.
		/// </summary>
		public virtual int Value
		{
			get
			{
				if (_currentLength == Digits)
				{
					return _innerValue;
				}

				return _currentLength == 0 ? EmptyValue : InvalidValue;
			}
		}

		public Action<int> ValidateValueAction
		{
			get
			{
				return _validateValueActon;
			}

			set
			{
				_validateValueActon = value;
			}
		}

		/// <summary>
		/// Fills a partial or empty segment to full width. Empty takes |defaultValue|, an
		/// out-of-range value is replaced by it, and the result is then clamped. A partial 1 in a
		/// 2-digit 1..12 segment becomes 01. ValidateValue isn't called, and in right-to-left mode
		/// the caret keeps its distance from the end.
		/// </summary>
		public virtual void Complete(int defaultValue)
		{
			if (_currentLength == Digits)
			{
				return;
			}

			if (_currentLength == 0)
			{
				_innerValue = Math.Abs(defaultValue);
			}

			int preservLength = SelectionEnd;
			int textTailOffset = Math.Max(0, this.Text.Length - SelectionEnd);

			if (_innerValue > MaxValue || _innerValue < MinValue)
			{
				_innerValue = Math.Abs(defaultValue);
			}

			_innerValue = Math.Max(_innerValue, MinValue);
			_innerValue = Math.Min(_innerValue, MaxValue);
			_currentLength = Digits;

			if (RightToLeft)
			{
				textTailOffset = Math.Min(textTailOffset, this.Text.Length);
				preservLength = this.Text.Length - textTailOffset;
			}

			Select(preservLength, preservLength);
		}

		/// <summary>
		/// A full value is clamped into the new range. A partial one is left alone when empty or
		/// when the IsIn check passes. Otherwise it is re-entered through CoreProcess from an empty
		/// state, so digits that no longer fit are shifted or dropped.
		/// </summary>
		public virtual void Limit(int minValue, int maxValue)
		{
			if (minValue > maxValue)
			{
				throw new ArgumentException(SR.GetString("IntegerSegment.Limit"));
			}

			_minValue = minValue;
			_maxValue = maxValue;

			if (_currentLength == Digits)
			{
				if (_innerValue < MinValue)
				{
					_innerValue = MinValue;
				}

				if (_innerValue > MaxValue)
				{
					_innerValue = MaxValue;
				}
			}
			else
			{
				if (_currentLength == 0 || IsIn(MinValue, MaxValue, Value, Digits - _currentLength))
				{
					return;
				}

				StringBuilder inputBuffer = new StringBuilder(_innerValue.ToString("D" + _currentLength.ToString()));
				if (inputBuffer.Length != 0)
				{
					_innerValue = 0;
					_currentLength = 0;
					int temppos = 0;
					int templen = 0;
					bool hasInvalid;
					CoreProcess(ref temppos, ref templen, inputBuffer, out hasInvalid);
				}
			}
		}

		/// <summary>
		/// A segment that isn't full is cleared at the new width. A full one stays full and becomes
		/// empty if its value falls outside the new range.
		/// </summary>
		public virtual void Limit(int digits, int minValue, int maxValue)
		{
			if (digits < 0)
			{
				throw new ArgumentOutOfRangeException("digits", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "digits", digits.ToString(), 0));
			}

			if (minValue > maxValue)
			{
				throw new ArgumentException(SR.GetString("IntegerSegment.Limit"));
			}

			_minValue = minValue;
			_maxValue = maxValue;

			if (Value == EmptyValue || Value == InvalidValue)
			{
				//use Clear
				_digits = digits;
				Clear();
				return;
			}

			// don't call clear, no prompting.
			_digits = digits;
			_currentLength = digits;

			if (Value < MinValue || Value > MaxValue)
			{
				_innerValue = 0;
				_currentLength = 0;
			}

			Select(SelectionStart, SelectionEnd);

			ValidateValue();
		}

		/// <summary>
		/// Sets the value with no range check and no ValidateValue. EmptyValue empties the segment;
		/// anything else marks it full, with negatives stored as 0, so InvalidValue gives a full 0.
		/// </summary>
		public virtual void Update(int value)
		{
			if (value == Value)
			{
				return;
			}

			int preservLength = SelectionEnd;
			int textTailOffset = Math.Max(0, this.Text.Length - SelectionEnd);

			_innerValue = Math.Max(0, value);
			_currentLength = (value == EmptyValue) ? 0 : Digits;

			if (RightToLeft)
			{
				textTailOffset = Math.Min(textTailOffset, this.Text.Length);
				preservLength = this.Text.Length - textTailOffset;
			}

			Select(preservLength, preservLength);
		}

		protected void ValidateValue()
		{
			if (ValidateValueAction != null)
			{
				ValidateValueAction(Value);
			}
		}

		/// <summary>
		/// Falls back to Value when the recommended text doesn't parse, such as when it still holds
		/// prompt chars.
		/// </summary>
		public int GetRecommendedValue(int proposedValue)
		{
			string GetRecommendedText = this.GetRecommendedText(proposedValue);

			int value;
			if (int.TryParse(GetRecommendedText, out value))
			{
				return value;
			}

			return Value;
		}

		/// <summary>
		/// Fills positions not yet typed with the matching digits of proposedValue padded to
		/// Digits. With proposal 3456, 12__ becomes 1256 and right-to-left __12 becomes 3412. Text
		/// comes back unchanged when its length differs from the padded proposal, as when prompts
		/// are hidden.
		/// </summary>
		public string GetRecommendedText(int proposedValue)
		{
			StringBuilder GetRecommendedText = new StringBuilder(Text);
			StringBuilder source = new StringBuilder(proposedValue.ToString("D" + Digits.ToString()));

			if (GetRecommendedText.Length != source.Length)
			{
				return Text;
			}

			if (RightToLeft)
			{
				for (int index = 0; index < GetRecommendedText.Length - _currentLength; index++)
				{
					GetRecommendedText[index] = source[index];
				}
			}
			else
			{
				for (int index = _currentLength; index < GetRecommendedText.Length; index++)
				{
					GetRecommendedText[index] = source[index];
				}
			}

			return GetRecommendedText.ToString();
		}


		#endregion Spec
	}
}
