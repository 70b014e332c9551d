/*
 * Read-only holder for a layout's string arrays and measured size, set once through the
 * constructor.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document
{
	public struct TextLayoutResult
	{
		private string[] _strings;

		private string[] _logicalStrings;

		private SizeF _size;

		public string[] Strings
		{
			get
			{
				return _strings;
			}
			private set
			{
				_strings = value;
			}
		}

		public string[] LogicalStrings
		{
			get
			{
				return _logicalStrings;
			}
			private set
			{
				_logicalStrings = value;
			}
		}

		public SizeF Size
		{
			get
			{
				return _size;
			}
			private set
			{
				_size = value;
			}
		}

		/// <summary>
		/// logicalStrings is optional and stays null when omitted, so callers must allow for a null
		/// LogicalStrings.
		/// </summary>
		public TextLayoutResult(string[] strings, SizeF size, string[] logicalStrings = null)
		{
			Strings = strings;
			Size = size;
			LogicalStrings = logicalStrings;
		}
	}
}
