using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The text of a string as a package's shared string table or an inline string holds it:
	/// plain text, or text with runs of fonts (<see cref="FormattedStringElement"/>).
	/// </summary>
	internal class StringElement
	{
		internal StringElement()
		{
		}

		internal StringElement(string unformattedString)
		{
			this.UnformattedString = unformattedString;
		}

		/// <summary>The text without its formatting; the t elements read are appended to it.</summary>
		internal string UnformattedString { get; set; }

		public override string ToString()
		{
			return this.UnformattedString ?? string.Empty;
		}
	}

	/// <summary>Text with runs of fonts: each run (an r element) formats the characters from its start to the next run's.</summary>
	internal sealed class FormattedStringElement : StringElement
	{
		private readonly List<FormattingRunBase> _formattingRuns = new List<FormattingRunBase>();

		/// <summary>The runs in the order of their first character.</summary>
		internal List<FormattingRunBase> FormattingRuns { get { return _formattingRuns; } }

		internal bool HasFormatting { get { return _formattingRuns.Count > 0; } }
	}

	/// <summary>A run of formatted characters: those from its first character to the next run's first.</summary>
	internal abstract class FormattingRunBase
	{
		protected FormattingRunBase(int firstFormattedCharAbsolute)
		{
			this.FirstFormattedCharAbsolute = firstFormattedCharAbsolute;
		}

		/// <summary>The index in the whole text of the run's first character.</summary>
		internal int FirstFormattedCharAbsolute { get; private set; }
	}

	/// <summary>A run of a <see cref="FormattedStringElement"/> with its font.</summary>
	internal sealed class FormattedStringRun : FormattingRunBase
	{
		private readonly FormattedStringElement _owner;
		private WorkbookFontData _font;

		internal FormattedStringRun(FormattedStringElement owner, int firstFormattedCharAbsolute, WorkbookFontData font = null)
			: base(firstFormattedCharAbsolute)
		{
			_owner = owner;
			_font = font;
		}

		/// <summary>The run's characters: from its first to the next run's first, or to the end of the text.</summary>
		internal string UnformattedString
		{
			get
			{
				string text = _owner.UnformattedString ?? string.Empty;
				int index = _owner.FormattingRuns.IndexOf(this);
				int end = index >= 0 && index + 1 < _owner.FormattingRuns.Count ? _owner.FormattingRuns[index + 1].FirstFormattedCharAbsolute : text.Length;
				int start = System.Math.Min(this.FirstFormattedCharAbsolute, text.Length);
				return text.Substring(start, System.Math.Max(0, System.Math.Min(end, text.Length) - start));
			}
		}

		/// <summary>The run's font; it is made on first use, with every setting at its default.</summary>
		internal WorkbookFontProxy GetFontInternal(Workbook workbook)
		{
			if (_font == null)
				_font = new WorkbookFontData(workbook);

			return new WorkbookFontProxy(_font, null);
		}

		/// <summary>The font the run has; null where it was never given one.</summary>
		internal WorkbookFontData Font { get { return _font; } }
	}
}
