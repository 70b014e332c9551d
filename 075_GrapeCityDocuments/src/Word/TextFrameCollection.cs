/*
 * Collection of text frames belonging to a range. Insert creates a new frame in the range's body,
 * places it at loc through Insert4, then appends the styled text to the frame's range. TryInsert
 * places an empty frame and reports the outcome through its bool result and exception.
 */
using GrapeCity.Documents.Core;
using System;
using WP = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a collection of <see cref="TextFrame"/> objects.
	/// </summary>
	public class TextFrameCollection : ContentObjectCollection<TextFrame>
	{
		internal TextFrameCollection(RangeBase range)
			: base(range)
		{
		}

		internal TextFrameCollection(RangeBase range, Func<ContentSource<TextFrame>> func)
			: base(range, func)
		{
		}

		internal TextFrame Insert( string text, Style style, InsertLocation loc)
		{
			var tf = Insert4(new TextFrame(Range.OwnerBody), loc);
			Text.InsertAtEnd(tf.GetRange(), text, style);
			return tf;
		}

		internal bool TryInsert(InsertLocation loc, out Exception ex)
		{
			return TryInsert( new TextFrame(Range.OwnerBody),loc, out ex);
		}
	}
}
