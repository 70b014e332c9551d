/*
 * Manages a masked string built from child segments. It reads the masked value from the
 * value-carrying children, spreads a new masked value across them, cuts selections, and returns
 * selected text with password segments optionally left out. SetMaskedValue hands the value to
 * SetMaskedValueCore, which fills one value segment and recurses into the next. When the rest
 * cannot be placed, it backtracks by giving the current segment fewer characters. Several methods
 * switch to plain-text handling when IsSimpleMode is set.
 */
#region Using Directives

using System;
using System.Text;
using System.Collections.Generic;



#endregion

namespace GrapeCity.Win.Text
{
	#region Masked String

	/// <summary>
	/// マスク付き文字列の構造を管理するクラスです。
	/// </summary>
	internal class MaskSegments : Segments
	{
		#region Constructors

		/// <summary>
		/// MaskSegmentsクラスのインスタンスを初期化します。
		/// </summary>
		public MaskSegments()
		{
		}

		#endregion

		#region
		/// <summary>
		/// Picks the children that count as value segments; the predicate wraps it for index
		/// searches over Children.
		/// </summary>
		public static ISelector MaskValueSelector = new CombineSelector(new TypeSelector(typeof(LiteralSegment), false), new VisibleSelector(), true);

		public static Predicate<ISegment> MaskValueSelectorPredicate = segment => MaskValueSelector.Select(segment);

		/// <summary>
		/// Cuts the selection. An empty selection succeeds unchanged, and simple mode removes
		/// directly. Otherwise each segment from the start to the end segment index removes its own
		/// selection, unless it is a password filter segment.
		/// </summary>
		internal class CutAction : ISegmentsAction
		{
			public CutAction()
			{
			}

			public void Execute(ISegments segments, OperationContext operationContext)
			{
				var maskedString = segments as MaskSegments;
				if (maskedString != null)
				{
					if (maskedString.SelectionStart == maskedString.SelectionEnd)
					{
						operationContext.OperationResult |= OperationResult.Success;
						return;
					}

					if (maskedString.IsSimpleMode)
					{
						operationContext.OperationResult |= maskedString.Remove();
						return;
					}

					var result = OperationResult.Success;
					var start = maskedString.SelectionStart < maskedString.SelectionEnd ? maskedString.SelectionStart : maskedString.SelectionEnd;
					var end = maskedString.SelectionStart < maskedString.SelectionEnd ? maskedString.SelectionEnd : maskedString.SelectionStart;
					var firstSegmentIndex = -1;
					var isToRemoveChar = false;
					for (int i = start.SegmentIndex; i <= end.SegmentIndex; i++)
					{
						var segment = maskedString.Children[i];
						if (Segments.DefaultSelector.Select(segment))
						{
							if (firstSegmentIndex == -1)
							{
								firstSegmentIndex = i;
							}
							// A segment has something to cut if it holds its own selection, or if
							// it is empty while a minimum length is required.
							if (segment.SelectionStart != segment.SelectionEnd || (segment.Length == 0 && segment.MinimumLength != 0))
							{
								isToRemoveChar = true;
							}
						}

						var filter = segment as FilterSegment;
						if (filter == null || !filter.UsePassword())
						{
							result |= segment.Remove();
						}
					}

					// Fails when no selectable segment was reached or none had anything to cut;
					// otherwise the caret collapses to the lower selection edge of the first
					// selectable segment.
					if (!isToRemoveChar || firstSegmentIndex == -1)
					{
						operationContext.OperationResult |= OperationResult.Fail;
						return;
					}
					else
					{
						var min = Math.Min(maskedString.Children[firstSegmentIndex].SelectionStart, maskedString.Children[firstSegmentIndex].SelectionEnd);
						maskedString.Select(new CharPosition(firstSegmentIndex, min), new CharPosition(firstSegmentIndex, min));
					}
					operationContext.OperationResult |= result;
				}
			}
		}
		#endregion
		#region Properties


		/// <summary>
		/// マスク付きの文字列を取得します。
		/// </summary>
		public string Value
		{
			get
			{
				return FetchMaskedValue();
			}
		}
		/// <summary>
		/// True when the selection reaches a password filter segment that has its own selection or
		/// a caret strictly inside its text, or when the selection is a bare caret in such a
		/// segment.
		/// </summary>
		public bool SelectedPasswordChar
		{
			get
			{
				var start = SelectionStart <= SelectionEnd ? SelectionStart : SelectionEnd;
				var end = SelectionStart <= SelectionEnd ? SelectionEnd : SelectionStart;
				for (int i = start.SegmentIndex; i <= end.SegmentIndex; i++)
				{
					if (i >= 0 && i < Children.Count)
					{
						var filter = Children[i] as FilterSegment;
						if (filter != null && filter.UsePassword())
						{
							//フィルタセグメントの場合はフィルタセグメントを調べる。
							if (filter.SelectionStart != filter.SelectionEnd || (filter.SelectionEnd > 0 && filter.SelectionEnd < filter.Length) || start == end)
							{
								return true;
							}
						}
					}
				}
				return false;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// マスク付き文字列を取得する。
		/// </summary>
		/// <returns>マスク付き文字列を返す。</returns>
		public string FetchMaskedValue()
		{
			if (IsSimpleMode)
			{
				return SimpleText;
			}
			// index is the last value segment that is non-empty; -1 skips the loop and gives an
			// empty string. Only filter and enum segments add text, so literals are left out.
			var index = Children.FindLastIndex<ISegment>(target => MaskValueSelector.Select(target) && target.Status != SegmentStatus.Empty && target.Length > 0);
			const char filling = ' ';
			var builder = new StringBuilder();
			for (int i = 0; i <= index; i++)
			{
				var segment = Children[i];
				if (segment is FilterSegment)
				{
					// Filter segments before the last one are space-padded to MinimumLength, but
					// the last is not: values 12 and 5 with minimum 3 give '12 5'.
					if (i != index)
					{
						builder.Append(((FilterSegment)segment).Value.PadRight(segment.MinimumLength, filling));
					}
					else
					{
						builder.Append(((FilterSegment)segment).Value);
					}
				}
				else if (segment is EnumSegment)
				{
					builder.Append(segment.Status == SegmentStatus.Full ? segment.Text : new string(filling, segment.MinimumLength));
				}
			}


			return builder.ToString();
		}

		/// <summary>
		/// マスク付きの文字列を設定する。
		/// 現在の文字列をすべて置き換える。
		/// </summary>
		/// <param name="value">セットする文字列。</param>
		/// <returns>文字列の設定ができたかどうか。</returns>
		public OperationResult SetMaskedValue(string value)
		{
			if (value == null)
			{
				value = string.Empty;
			}

			if (!HasChildren || string.IsNullOrEmpty(value))
			{
				return SetText(ref value);
			}

			var maskedValue = SetMaskedValueCore(0, ref value);
			// Characters that no segment took add Fail to the result.
			if (value != null && value.Length > 0)
			{
				maskedValue |= OperationResult.Fail;
			}

			ResetDefaultSelection();
			return maskedValue;
		}

		protected virtual OperationResult SetMaskedValueCore(int segmentIndex, ref string text)
		{
			var basicString = text;
			int i = 0;
			int length = 0;
			var segment = Children[segmentIndex];
			// Runs past non-value segments and fails if none is left.
			while (!MaskValueSelector.Select(segment))
			{//retire literalSegment.
				segmentIndex++;
				if (segmentIndex >= Children.Count)
				{
					return OperationResult.Fail;
				}
				segment = Children[segmentIndex];
			}
			var status = OperationResult.Success;

			var iValuedSegment = segment as IValuedSegment;
			if (iValuedSegment != null)
			{
				status = iValuedSegment.SetValue(ref text);
			}
			else
			{
				status = segment.SetText(ref text);
			}

			if (status != OperationResult.Success)
			{
				return OperationResult.Fail;
			}

			// i counts the characters this segment consumed, and length holds its current length;
			// both drive the backtracking below.
			i = basicString.Length - text.Length;
			length = segment.CurrentLength;
			int next = Children.FindIndex(segmentIndex + 1, MaskValueSelectorPredicate); //retire literalSegment.

			// No later value segment means the value is placed; when all input is consumed, later
			// children are cleared instead of recursing.
			if (next == -1 || segmentIndex == Children.Count - 1)
			{
				return OperationResult.Success;
			}

			if (text == string.Empty)
			{
				for (int j = segmentIndex + 1; j < Children.Count; j++)
				{
					Children[j].Clear();
				}
				return OperationResult.Success;
			}

			status = SetMaskedValueCore(segmentIndex + 1, ref text);
			if (status == OperationResult.Success)
			{
				return OperationResult.Success;
			}

			// Backtracking: the segment is refilled with its consumed prefix made j characters
			// shorter, and the cut characters go back before the leftover text. The rest is
			// retried only if the segment length changed, and dropping below MinimumLength fails.
			// If the first segment took 123 of 12345 and the next rejected 45, the first gets 12
			// and the rest gets 345.
			for (int j = 1; j <= i; j++)
			{
				text = basicString.Substring(0, i - j);
				iValuedSegment = (segment as IValuedSegment);
				if (iValuedSegment != null)
				{
					status = iValuedSegment.SetValue(ref text);
				}
				else
				{
					status = segment.SetText(ref text);
				}

				if (segment.CurrentLength < segment.MinimumLength)
				{
					return OperationResult.Fail;
				}
				else
				{
					if (status == OperationResult.Success && length != segment.CurrentLength)
					{
						length = segment.CurrentLength;
						text = text + basicString.Substring(i - j);
						status = SetMaskedValueCore(segmentIndex + 1, ref text);
						if (status == OperationResult.Success)
						{
							return OperationResult.Success;
						}
					}
				}
			}
			return OperationResult.Fail;
		}

		/// <summary>
		/// マスク付きの文字列を設定する。
		/// 現在の文字列の末までしか上書きしない。
		/// </summary>
		/// <param name="value">セットする文字列。</param>
		/// <returns>文字列の設定ができたかどうか。</returns>
		public OperationResult SetMinimumLengthMaskedValue(string value)
		{
			if (value == null)
			{
				value = string.Empty;
			}

			if (!HasChildren || string.IsNullOrEmpty(value))
			{
				return SetText(ref value);
			}

			var maskedValue = SetMinimumLengthMaskedValueCore(ref value);
			ResetDefaultSelection();
			return maskedValue;
		}

		/// <summary>
		/// Each valued segment takes from value in turn; a filter segment has its MaxLength lowered
		/// to MinLength for the call and then restored. A non-filter valued segment is cleared once
		/// input runs out. Any failure, or a value left unchanged, gives Fail.
		/// </summary>
		protected virtual OperationResult SetMinimumLengthMaskedValueCore(ref string value)
		{
			var originalValue = value;
			foreach (ISegment segment in Children)
			{
				var filterSegment = segment as IValuedSegment;
				if (filterSegment != null)
				{
					OperationResult status = OperationResult.Success;
					var inputSegment = filterSegment as FilterSegment;
					if (inputSegment != null)
					{
						var oldMaxLength = inputSegment.MaxLength;
						inputSegment.MaxLength = inputSegment.MinLength;
						status = inputSegment.SetValue(ref value);
						inputSegment.MaxLength = oldMaxLength;
					}
					else
					{
						if (string.IsNullOrEmpty(value))
						{
							segment.Clear();
						}
						else
						{
							status = filterSegment.SetValue(ref value);
						}
					}

					if (status != OperationResult.Success)
					{
						return OperationResult.Fail;
					}
				}
			}

			if (value == originalValue)
			{
				return OperationResult.Fail;
			}
			return OperationResult.Success;
		}

		public override string GetSelectedText(bool excludeLiterals, bool excludePasswordChar)
		{
			if (!excludePasswordChar)
			{
				return base.GetSelectedText(excludeLiterals, false);
			}
			else
			{
				return GetSelectedTextExculudePasswordChar(excludeLiterals);
			}
		}
		/// <summary>
		/// An empty selection gives an empty string, and simple mode falls back to the base result.
		/// Otherwise each segment's selected text is joined, skipping password filter segments.
		/// With excludeLiterals, only segments passing DefaultSelector count, and their prompt
		/// characters are dropped.
		/// </summary>
		protected string GetSelectedTextExculudePasswordChar(bool excludeLiterals)
		{
			if (SelectionStart == SelectionEnd)
			{
				return string.Empty;
			}

			if (IsSimpleMode)
			{
				return base.GetSelectedText(excludeLiterals);
			}

			var sb = new StringBuilder();
			foreach (ISegment segment in Children)
			{
				var filter = segment as FilterSegment;
				if (filter == null || !filter.UsePassword())
				{
					if (excludeLiterals)
					{
						if (DefaultSelector.Select(segment))
						{
							sb.Append((segment).GetSelectedTextExcludePromptChar());
						}
					}
					else
					{
						sb.Append(segment.SelectedText);
					}
				}
			}

			return sb.ToString();
		}

		#endregion
	}

	#endregion
}
