/*
 * Two command types carry a selection range: TextInputSelectionCommand passes text changings to
 * its base along with the range, and SelectionCommand holds only the range. Constructors that take
 * a single position set start and end to the same value, giving a collapsed caret. The others take
 * both ends. KeepInPreviousLine and SelectionChanged are public flags that these constructors
 * either set from an argument or leave false.
 */
#nullable disable
using System.Diagnostics;

namespace GrapeCity.Win.Views.Documents
{
	internal class TextInputSelectionCommand : TextInputCommand
	{
		/// <summary>
		/// 表示选择开始的字符位置
		/// </summary>
		public int SelectionStart;
		/// <summary>
		/// 表示选择结束的字符位置
		/// </summary>
		public int SelectionEnd;
		/// <summary>
		/// Only the constructor that takes keepInPreviousLine sets this; every other constructor
		/// leaves it false.
		/// </summary>
		public bool KeepInPreviousLine;
		/// <summary>
		/// No constructor here assigns this, so it stays false until other code sets it.
		/// </summary>
		public bool SelectionChanged;

		public TextInputSelectionCommand(int inputPosition, params TextChanging[] changings)
			: base(changings)
		{
			// With one position, start and end both take it, so the selection is empty. For
			// example, inputPosition 5 gives the range 5..5.
			SelectionStart = inputPosition;
			SelectionEnd = inputPosition;
		}

		public TextInputSelectionCommand(bool canBeCanceled, int inputPosition, params TextChanging[] changings)
			: base(canBeCanceled, changings)
		{
			SelectionStart = inputPosition;
			SelectionEnd = inputPosition;
		}

		/// <summary>
		/// Internal overload that also forwards causeByCode to the base.
		/// </summary>
		internal TextInputSelectionCommand(bool causeByCode, bool canBeCanceled, int inputPosition, params TextChanging[] changings)
			: base(causeByCode, canBeCanceled, changings)
		{
			SelectionStart = inputPosition;
			SelectionEnd = inputPosition;
		}

		public TextInputSelectionCommand(int selectionStart, int selectionEnd, params TextChanging[] changings)
			: base(changings)
		{
			SelectionStart = selectionStart;
			SelectionEnd = selectionEnd;
		}

		public TextInputSelectionCommand(bool canBeCanceled, int selectionStart, int selectionEnd, params TextChanging[] changings)
			: base(canBeCanceled, changings)
		{
			SelectionStart = selectionStart;
			SelectionEnd = selectionEnd;
		}

		public TextInputSelectionCommand(bool canBeCanceled, int selectionStart, int selectionEnd, bool keepInPreviousLine, params TextChanging[] changings)
			: base(canBeCanceled, changings)
		{
			SelectionStart = selectionStart;
			SelectionEnd = selectionEnd;
			KeepInPreviousLine = keepInPreviousLine;
		}

		internal TextInputSelectionCommand(bool causeByCode, bool canBeCanceled, int selectionStart, int selectionEnd, params TextChanging[] changings)
			: base(causeByCode, canBeCanceled, changings)
		{
			SelectionStart = selectionStart;
			SelectionEnd = selectionEnd;
		}

	}

	[DebuggerDisplay("SelectionStart={SelectionStart}, SelectionEnd={SelectionEnd}, KeepInPreviousLine={KeepInPreviousLine}, SelectionChanged={SelectionChanged}")]
	internal class SelectionCommand : TextDocumentCommand
	{
		/// <summary>
		/// 表示选择开始的字符位置
		/// </summary>
		public int SelectionStart;
		/// <summary>
		/// 表示选择结束的字符位置
		/// </summary>
		public int SelectionEnd;
		public bool SelectionChanged;
		/// <summary>
		/// Only the two constructors that take keepInPreviousLine set this; otherwise it stays
		/// false.
		/// </summary>
		public bool KeepInPreviousLine;

		public SelectionCommand(int inputPosition)
		{
			SelectionStart = inputPosition;
			SelectionEnd = inputPosition;
		}

		public SelectionCommand(int inputPosition, bool keepInPreviousLine)
		{
			SelectionStart = inputPosition;
			SelectionEnd = inputPosition;
			KeepInPreviousLine = keepInPreviousLine;
		}

		public SelectionCommand(int selectionStart, int selectionEnd)
		{
			// No ordering is enforced, so start may exceed end. For example, (8, 3) is stored as
			// given.
			SelectionStart = selectionStart;
			SelectionEnd = selectionEnd;
		}

		public SelectionCommand(int selectionStart, int selectionEnd, bool keepInPreviousLine)
		{
			SelectionStart = selectionStart;
			SelectionEnd = selectionEnd;
			KeepInPreviousLine = keepInPreviousLine;
		}
	}
}
