/*
 * Holds a decimal number segment. SetText, Insert and Replace build candidate strings and keep or
 * trim them with CheckInput, which accepts only text that parses under the current culture to a
 * value from 0 to MaxValue within MaximumLength characters. The digits live in _innerText; each
 * edit rebuilds it, moves the selection and removes the consumed characters from the caller's
 * text. PerformSpin steps the parsed value with optional wrap-around, and Snap and Revert copy the
 * fields to and from a snapshot package.
 */
#region Using Directives

using GrapeCity.Win.Text.Filters;
using System;
using System.Text;
using System.Windows.Forms;
using System.Globalization;

using Math = System.Math;
#endregion

namespace GrapeCity.Win.Text
{
	/// <summary>
	/// 数値、ハイフン入力用のフィルタ セグメントを操作するためのクラスです。
	/// </summary>
	/// <remarks>
	/// フィルタ処理を行う文字入力セグメントです。
	/// </remarks>
	internal class NumberFilterSegment : AbstractSegment
	{
		private StringBuilder _innerText;
		private int _maxLength;
		private int _maxValue;
		private CharacterFilter _filter;

		private int MinValue
		{
			get
			{
				return 0;
			}
		}

		public int MaxValue { get { return _maxValue; } }
		protected CharacterFilter Filter
		{
			get
			{
				return _filter;
			}
		}

		#region provider
		public override bool AutoConvert
		{
			get
			{
				// Stored on the filter itself, not in this segment.
				return _filter.AutoConvert;
			}
			set
			{
				_filter.AutoConvert = value;
			}
		}
		#endregion

		internal void PerformSpin(int increment, bool wrap)
		{
			if (increment == 0)
			{
				return;
			}

			StringBuilder current = new StringBuilder(_innerText.ToString());
			int length = current.Length;
			int currentValue = 0;
			int tempSelestionStart = this.SelectionStart;
			int tempSelectionEnd = this.SelectionEnd;
			int index = 0;

			if (current.Length != 0)
			{
				currentValue = int.Parse(current.ToString(), provider: CultureInfo.CurrentCulture);
				index = int.Parse(current.ToString(), provider: CultureInfo.CurrentCulture);

				// index keeps the value before the step. With wrap, an overshoot first clamps to
				// the bound and only moves to the other bound when the value already sat on it:
				// with MaxValue 59, 05 minus 10 gives 00, then 00 minus 1 gives 59.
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
				// An empty segment starts at 0 for a positive step and at MaxValue for a negative
				// one.
				if (increment > 0)
				{
					currentValue = MinValue;
				}
				else
				{
					currentValue = MaxValue;
				}
			}
			// The value is zero-padded to the old length, so 5 stays 05 in a two-digit text; the
			// old selection is kept, clipped to the new length.
			current = new StringBuilder(currentValue.ToString());
			while (current.Length < length)
			{
				current.Insert(0, "0");
			}

			_innerText = new StringBuilder(current.ToString());
			if (tempSelestionStart > this.Text.Length)
			{
				tempSelestionStart = this.Text.Length;
			}
			if (tempSelectionEnd > this.Text.Length)
			{
				tempSelectionEnd = this.Text.Length;
			}
			Select(tempSelestionStart, tempSelectionEnd);
		}

		/// <summary>
		/// NumberFilterSegmentクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="maxValue">最大値。</param>
		/// <param name="maxLength">最大フィールド長。</param>
		/// <param name="filter">フィルタ。</param>
		/// <exception cref="ArgumentException">maxValue or maxLength is 0 or less. </exception>
		/// <exception cref="ArgumentNullException">filter is null. </exception>
		public NumberFilterSegment(int maxValue, int maxLength, CharacterFilter filter)
		{
			// maxLength and maxValue must be above zero and filter must be non-null; the text
			// starts empty.
			if (maxLength <= 0)
			{
				throw new ArgumentException("maxLength",
				  SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
					"maxLength", maxLength.ToString(), 0));
			}
			if (maxValue <= 0)
			{
				throw new ArgumentException("maxValue",
				  SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
					"maxValue", maxValue.ToString(), 0));
			}
			if (filter == null)
			{
				throw new ArgumentNullException("filter");
			}

			_maxValue = maxValue;
			_maxLength = maxLength;
			_filter = filter;
			_innerText = new StringBuilder();
		}

		/// <summary>
		/// 最小フィールド長を取得する。
		/// </summary>
		public override int MinimumLength
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// 最大フィールド長を取得する。
		/// </summary>
		public override int MaximumLength
		{
			get
			{
				return _maxLength;
			}
		}

		/// <summary>
		/// 現在のフィールド長を取得する。
		/// </summary>
		public override int CurrentLength
		{
			get
			{
				return _innerText.Length;
			}
		}

		/// <summary>
		/// ステータスを取得する。
		/// </summary>
		public override SegmentStatus Status
		{
			get
			{
				var length = _innerText.Length;
				if (length == 0)
				{
					return SegmentStatus.Empty;
				}
				else
				{
					return SegmentStatus.Full;
				}
			}
		}

		public override bool IsOver
		{
			get
			{
				// Over at MaximumLength, or when a trailing 0, and so any further digit, fails
				// CheckInput: with MaxValue 59, 7 is over because 70 is too big, while 5 is not.
				if (CurrentLength == MaximumLength)
				{
					return true;
				}
				else
				{
					StringBuilder temp = new StringBuilder(_innerText.ToString());
					temp.Append("0");
					if (CheckInput(temp.ToString()))
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
		}

		/// <summary>
		/// 現在の文字列を取得する。
		/// </summary>
		public override string Text
		{
			get
			{
				return _innerText.ToString();
			}
		}

		/// <summary>
		/// 文字列を設定する。
		/// </summary>
		/// <param name="text">設定する文字列。</param>
		/// <returns>文字列の設定ができたかどうか。</returns>
		public override OperationResult SetText(ref string text)
		{
			if (text == null || text.Length <= 0)
			{
				_innerText = new StringBuilder();
				Select(0, 0);
				return OperationResult.Success;
			}

			var inputIndex = 0;
			var builder = new StringBuilder();
			var result = OperationResult.Success;

			// Each pass asks the filter about one position through a copy of the index, and keeps
			// the piece only while the value still passes CheckInput. With a filter passing digits
			// one at a time and MaxValue 12, input 345 keeps 3, stops at 34 and leaves 45 in text.
			for (; inputIndex < text.Length && builder.Length < MaximumLength; inputIndex++)
			{
				var count = inputIndex;
				var filterText = _filter.Check(text, ref count);

				if (filterText == string.Empty)
				{
					//フィルタリングの結果、値が入ってこなかった時
					break;
				}

				var temp = new StringBuilder(builder.ToString());
				temp.Append(filterText);
				if (CheckInput(temp.ToString()) == false)
				{
					break;
				}
				builder.Append(filterText);
			}

			text = text.Remove(0, inputIndex);
			this._innerText = new StringBuilder(builder.ToString());
			Select(_innerText.Length, _innerText.Length);
			return result;
		}

		/// <summary>
		/// 文字列を挿入する。
		/// </summary>
		/// <param name="text">挿入する文字列。</param>
		/// <returns>文字列が挿入できたのかどうかの結果。</returns>
		public override OperationResult Insert(ref string text)
		{
			StringBuilder temp = new StringBuilder(_innerText.ToString());
			temp.Insert(temp.Length, "0");
			// Returns Success with no change when text is empty, when the caret is at or past
			// MaximumLength, or when the caret is at the end and one more digit would exceed
			// MaxValue.
			if (text == null || text.Length <= 0 ||
				this.SelectionEnd >= MaximumLength ||
				(int.Parse(temp.ToString(), provider: CultureInfo.CurrentCulture) > this.MaxValue && this.SelectionEnd == this._innerText.Length))
			{
				return OperationResult.Success;
			}
			var result = OperationResult.Success;
			var inputIndex = 0;
			var builder2 = new StringBuilder(_innerText.ToString());
			var index = SelectionEnd;
			var insertString = new StringBuilder();
			while (inputIndex < text.Length)
			{
				var count = inputIndex;
				var filterText = Filter.Check(text, ref count);

				// A character the filter rejects ends insertion when the caret is at the end of a
				// non-empty text; otherwise it is flagged HasInvalid and skipped.
				if (filterText == string.Empty)
				{
					if ((index == builder2.Length && builder2.Length >= MinimumLength))
					{
						break;
					}
					else
					{
						result |= OperationResult.HasInvalid;
						inputIndex += 1;
					}
					continue;
				}

				var builder3 = new StringBuilder(builder2.ToString());
				builder3.Insert(index, filterText);
				// Digits are cut from the end until CheckInput passes, so digits after the caret
				// can be lost: with MaxValue 59, inserting 6 before 55 tries 655, then 65, and
				// keeps 6. If cutting reaches the caret, the new character does not fit and is
				// skipped as invalid.
				while (builder3.Length > 0 && CheckInput(builder3.ToString()) == false)
				{
					builder3.Remove(builder3.Length - 1, 1);
				}
				if (builder3.Length <= index)
				{
					result |= OperationResult.HasInvalid;
					inputIndex += 1;
					continue;
				}
				insertString.Insert(insertString.Length, filterText);
				builder2 = new StringBuilder(builder3.ToString());
				index++;
				inputIndex++;

				builder3.Insert(builder3.Length, "0");
				// Stops when the segment is full or one more trailing digit would exceed MaxValue,
				// provided the caret is at the end or the segment began empty. With MaxValue 59,
				// an empty segment given 73 digit by digit keeps 7 and leaves 3 in text.
				if ((this._innerText.Length > 0 && (builder2.Length == MaximumLength || int.Parse(builder3.ToString(), provider: CultureInfo.CurrentCulture) > this.MaxValue) && index == builder2.Length)
				  || (this._innerText.Length == 0 && (builder2.Length == MaximumLength || int.Parse(builder3.ToString(), provider: CultureInfo.CurrentCulture) > this.MaxValue)))
				{
					break;
				}

			}
			// Fails if nothing went in; otherwise the caret follows the inserted digits, and all
			// consumed characters, skipped ones included, leave text.
			if (insertString.ToString().Length == 0)
			{
				return OperationResult.Fail;
			}
			this._innerText = new StringBuilder(builder2.ToString());
			Select(index, index);
			text = text.Remove(0, inputIndex);

			return result;
		}

		protected bool CheckInput(string checkString)
		{
			// Any parse error, including an empty string, counts as invalid; the range is 0 to
			// MaxValue inclusive.
			try
			{
				if (int.Parse(checkString, provider: CultureInfo.CurrentCulture) >= MinValue &&
					int.Parse(checkString, provider: CultureInfo.CurrentCulture) <= MaxValue &&
					checkString.Length <= MaximumLength)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 文字列を置き換える。
		/// </summary>
		/// <param name="text">置き換える文字列。</param>
		/// <returns>文字列が置き換えできたかどうかの結果。</returns>
		public override OperationResult Replace(ref string text)
		{
			var result = OperationResult.Success;
			var start = SelectionStart <= SelectionEnd ? SelectionStart : SelectionEnd;

			// The selection is removed first. A failed removal is returned as is, and nothing more
			// happens for empty text or a start at or beyond MaximumLength.
			result |= this.Remove();
			if ((result & OperationResult.Fail) == OperationResult.Fail)
			{
				return result;
			}

			if (text == null || text.Length <= 0 || start >= MaximumLength)
			{
				return result;
			}

			var inputIndex = 0;
			var builder = new StringBuilder(_innerText.ToString());
			var lastLength = builder.Length;
			int index = SelectionStart;

			while (inputIndex < text.Length)
			{
				var textIndex = inputIndex;
				var filterText = Filter.Check(text, ref textIndex);

				if (filterText == string.Empty)
				{
					if ((index == builder.Length && builder.Length >= MinimumLength))
					{
						break;
					}
					else
					{
						result |= OperationResult.HasInvalid;
						inputIndex += 1;
					}
					continue;
				}

				var builder2 = new StringBuilder(builder.ToString());
				builder2.Insert(index, filterText);


				// A character is taken if the whole candidate passes, or if the part up to and
				// including it passes, with the tail trimmed later. With MaxValue 59, replacing
				// the 4 of 45 by 6 tests 65, which fails, then 6, which passes, so the result is
				// 6.
				var checkDirectString = CheckInput(builder2.ToString());
				var check2 = false;

				if (builder2.ToString().Length > index + 1)
				{
					check2 = (index < MaximumLength && CheckInput(builder2.ToString().Remove(index + 1)));
				}

				if (!(checkDirectString | check2))
				{
					break;
				}

				builder.Insert(index, filterText);
				index += 1;
				inputIndex += 1;

			}
			// If nothing was taken, the call succeeds only with the caret at or after the end of a
			// non-empty text, and fails otherwise.
			if (builder.Length == lastLength)//置換後の文字数がおなじだったら
			{
				if (start >= _innerText.Length && _innerText.Length >= MinimumLength)
				{
					text = text.Remove(0, inputIndex);
					return result;
				}
				else
				{
					return OperationResult.Fail;
				}
			}
			// Trailing digits are dropped until the value passes, then the caret is set just after
			// the inserted characters.
			while (builder.ToString().Length > 0 && CheckInput(builder.ToString()) == false)
			{
				if (builder.Length - 1 >= 0)
					builder.Remove(builder.Length - 1, 1);
			}
			text = text.Remove(0, inputIndex);

			_innerText = new StringBuilder(builder.ToString());
			Select(index, index);

			return result;
		}

		/// <summary>
		/// 文字列を削除する。
		/// </summary>
		/// <returns>文字列が削除できたかどうかの結果。</returns>
		public override OperationResult Remove()
		{
			var start = Math.Min(SelectionStart, SelectionEnd);
			var length = Math.Abs(SelectionStart - SelectionEnd);

			// The cut is clipped at the text end, so text 123 with selection 1 to 5 keeps 1; a
			// selection starting past the end removes nothing, and the caret collapses to the
			// start.
			if (length > 0 && start < _innerText.Length)
			{
				_innerText.Remove(start, start + length > _innerText.Length ? _innerText.Length - start : length);
			}
			Select(start, start);
			return OperationResult.Success;
		}

		/// <summary>
		/// 文字列をクリアする。
		/// </summary>
		public override void Clear()
		{
			_innerText = new StringBuilder();
			Select(0, 0);
		}

		/// <summary>
		/// 現在のスナップパッケージを作成する。
		/// </summary>
		/// <returns>現在のスナップパッケージ</returns>
		public override object Snap()
		{
			return new NumberFilterSegmentSnapPackage(this);
		}

		/// <summary>
		/// 現在の状態へスナップパッケージを適応する。
		/// </summary>
		/// <param name="snapPackage">スナップパッケージ</param>
		public override void Revert(object snapPackage)
		{
			// Base state is restored first; these fields change only when the package is a
			// NumberFilterSegmentSnapPackage.
			base.Revert(snapPackage);
			var package = snapPackage as NumberFilterSegmentSnapPackage;
			if (package != null)
			{
				_innerText = new StringBuilder(package._innerText);
				_maxLength = package._maxLength;
				_maxValue = package._maxValue;
				_filter = package._filter;
			}
		}

		#region Inner Class

		/// <summary>
		/// Holds what Snap reads so Revert can put it back; the text is kept as a string, so later
		/// edits to the segment's builder leave it unchanged.
		/// </summary>
		protected class NumberFilterSegmentSnapPackage : AbstractSegmentSnapPackage
		{
			public string _innerText = null;
			public int _maxLength = 0;
			public int _maxValue = 0;
			public CharacterFilter _filter = null;

			public NumberFilterSegmentSnapPackage(NumberFilterSegment segment)
				: base(segment)
			{
				_innerText = segment._innerText.ToString();
				_maxLength = segment._maxLength;
				_maxValue = segment._maxValue;
				_filter = segment._filter;
			}
		}

		#endregion
	}
}
