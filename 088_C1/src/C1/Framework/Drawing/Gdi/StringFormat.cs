#region using

using System;
using C1.Framework.Drawing.Gdi;
using C1.Framework.Win;

#endregion // using

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>Encapsulates text layout information (such as alignment, orientation and tab stops) and display manipulations (such as trimming and hot key prefixes).</summary>
	internal sealed class StringFormat : ICloneable
	{
		// fields
		private StringAlignment _alignment;
		private StringAlignment _lineAlignment;
		private StringFormatFlags _formatFlags;
		private HotkeyPrefix _hotKeyPrefix;
		private StringTrimming _trimming;

		private int _firstTabOffset;
		/// <summary>
		/// Starts as an empty array so GetTabStops and the copy constructor can clone it without a
		/// null check.
		/// </summary>
		private int[] _tabStops = new int[] { };
		private TabUnit _tabUnit;

		/// <summary>Initializes a new instance of StringFormat.</summary>
		public StringFormat()
			: this(StringAlignment.Near, StringAlignment.Near, StringFormatFlags.Nothing)
		{
		}

		/// <summary>Initializes a new instance of StringFormat class with the specified StringFormatFlags.</summary>
		public StringFormat(StringFormatFlags formatFlags)
			: this(StringAlignment.Near, StringAlignment.Near, formatFlags)
		{
		}

		/// <summary>Initializes a new instance of the StringFormat class with the specified StringAlignment and StringFormatFlags enumerations.</summary>
		public StringFormat(StringAlignment alignment, StringAlignment lineAlignment, StringFormatFlags formatFlags)
		{
			_alignment = alignment;
			_lineAlignment = lineAlignment;
			_formatFlags = formatFlags;
		}

		/// <summary>Initializes a new StringFormat from the specified existing StringFormat.</summary>
		public StringFormat(StringFormat stringFormat)
		{
			_alignment = stringFormat._alignment;
			_lineAlignment = stringFormat._lineAlignment;
			_formatFlags = stringFormat._formatFlags;
			_hotKeyPrefix = stringFormat._hotKeyPrefix;
			_trimming = stringFormat._trimming;

			_firstTabOffset = stringFormat._firstTabOffset;
			// Tab stops are cloned so the two formats never share one array.
			_tabStops = (int[])stringFormat._tabStops.Clone();
			_tabUnit = stringFormat._tabUnit;
		}

		// properties

		/// <summary>Gets or sets horizontal alignment of the string.</summary>
		/// <value>A StringAlignment that specifies the horizontal alignment of the string.</value>
		public StringAlignment Alignment
		{
			get { return _alignment; }
			set { _alignment = value; }
		}

		/// <summary>Gets or sets the vertical alignment of the string.</summary>
		/// <value>A StringAlignment that specifies the vertical alignment of the string.</value>
		public StringAlignment LineAlignment
		{
			get { return _lineAlignment; }
			set { _lineAlignment = value; }
		}

		/// <summary>Gets or sets the string format flags.</summary>
		/// <value>A StringFormatFlags that contains formatting information.</value>
		public StringFormatFlags FormatFlags
		{
			get { return _formatFlags; }
			set { _formatFlags = value; }
		}

		/// <summary>Gets or sets display modes for hot keys (ampersands).</summary>
		/// <value>A HotkeyPrefix enumeration value that specifies the hot key display mode.</value>
		public HotkeyPrefix HotkeyPrefix
		{
			get { return _hotKeyPrefix; }
			set { _hotKeyPrefix = value; }
		}

		/// <summary>Gets sor sets trimming unit of a text string at the edge of a bounding rectangle.</summary>
		/// <value>A StringTrimming that contains trimming formatting information.</value>
		public StringTrimming Trimming
		{
			get { return _trimming; }
			set { _trimming = value; }
		}

		/// <summary>Gets the tab stops for this StringFormat.</summary>
		/// <param name="firstTabOffset">Receives the distance between the origin of the first tab stop and the position of the text string in the layout rectangle.</param>
		/// <param name="tabUnit">Receives the unit of the tab stop distances.</param>
		/// <returns>A copy of the array of distances between tab stops.</returns>
		public int[] GetTabStops(out int firstTabOffset, out TabUnit tabUnit)
		{
			firstTabOffset = _firstTabOffset;
			tabUnit = _tabUnit;
			// A copy is returned, so changes by the caller do not affect this format.
			return (int[])_tabStops.Clone();
		}

		/// <summary>Sets tab stops for this StringFormat.</summary>
		/// <param name="firstTabOffset">Distance between the origin of the first tab stop and the position of the text string in the layout rectangle.</param>
		/// <param name="tabStops">Array of distances between tab stops for this StringFormat. The array of distances begins with the first tab stop following the tab stop represented by firstTabOffset. The first element of the array specifies the distance between the firstTabOffset tab stop and the next tab stop. The second element specifies the distance between the first and second tab stops, and so on.</param>
		/// <param name="tabUnit">Unit of the tab stop distances.</param>
		public void SetTabStops(int firstTabOffset, int[] tabStops, TabUnit tabUnit)
		{
			_firstTabOffset = firstTabOffset;
			_tabUnit = tabUnit;
			// A null array is stored as an empty array, which keeps _tabStops non-null.
			_tabStops = tabStops == null ? new int[] { } : (int[])tabStops.Clone();
		}

		/// <summary>Creates an exact copy of this StringFormat</summary>
		/// <returns>The StringFormat this method creates, cast as an System.Object.</returns>
		public object Clone()
		{
			return new StringFormat(this);
		}
	}
}
