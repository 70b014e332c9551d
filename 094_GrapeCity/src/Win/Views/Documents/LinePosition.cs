/*
 * Holds a document position as a line index plus a character position within that line, with (-1,
 * -1) serving as the empty marker.
 */
#nullable disable
using System;
using System.Diagnostics;

namespace GrapeCity.Win.Views.Documents
{
	[Serializable]
	[DebuggerDisplay("LineIndex={LineIndex}, CharPosition={CharPosition}, IsEmpty={IsEmpty}")]
	internal struct LinePosition
	{
		public int LineIndex;
		public int CharPosition;

		public LinePosition(int lineIndex, int charPosition)
		{
			LineIndex = lineIndex;
			CharPosition = charPosition;
		}

		public bool IsEmpty
		{
			get
			{
				// Empty only when both fields are -1; a position with just one field at -1 is not
				// treated as empty.
				return LineIndex == -1 && CharPosition == -1;
			}
		}

		public static LinePosition Empty
		{
			get
			{
				return new LinePosition(-1, -1);
			}
		}
	}
}
