/*
 * Represents layout pieces of a report item's content: a plain range that only names its owner, a
 * text range for a slice of a text item's value, and a text range for the whole value.
 * TextContentRange does not store its text. GetText cuts the slice out of the owner's current
 * ContentValue on each read, using the start and end positions. The extension methods return a
 * copy flagged as single-line or rescaled. A CompleteTextRange stays whole, and any other range
 * becomes a TextContentRange with a zero horizontal offset.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using L2 = GrapeCity.QuaveRen.Extensibility.Layout.Implementation;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Layout.Engine;
using GrapeCity.QuaveRen.Document.Elements;
using GrapeCity.QuaveRen.Layout.GridStructs;
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Model;

namespace GrapeCity.QuaveRen.Layout
{
	internal class SimpleContentRange : ContentRange
	{
		private readonly IReportItem _item;

		public override IReportItem Owner => _item;

		public SimpleContentRange(IReportItem item)
		{
			_item = item;
		}

		/// <summary>
		/// A shared instance whose Owner is null.
		/// </summary>
		public static readonly IContentRange Null = new SimpleContentRange(null);
	}

	internal sealed class TextContentRange : ContentRange, ITextContentRange
	{
		public ITextItem Item
		{
			get;
			private set;
		}

		public override IReportItem Owner => Item;

		public int StartPosition
		{
			get;
			private set;
		}

		/// <summary>
		/// GetText treats an end of zero or less, like the default -1, as the end of the text
		/// whenever the start is positive.
		/// </summary>
		public int EndPosition
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets whether the text line is single-line or not
		/// </summary>
		public bool IsSingleLine
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets a horizontal scale of the text
		/// </summary>
		public float ScaleX
		{
			get;
			private set;
		}

		/// <summary>
		/// This is recomputed from the owner's ContentValue on every read, so it follows later
		/// changes to that value.
		/// </summary>
		public string Text => GetText(this);

		public int HorizontalOffset
		{
			get;
			private set;
		}

		public int Width
		{
			get;
			private set;
		}

		public int Height
		{
			get;
			private set;
		}

		public TextContentRange(ITextItem textItem, int width, int height, int offset, int startPosition, int endPosition = -1, bool isSingleLine = false, float scaleX = 1f)
		{
			if (textItem == null)
			{
				throw new ArgumentNullException("textItem");
			}
			Item = textItem;
			Width = width;
			Height = height;
			HorizontalOffset = offset;
			StartPosition = startPosition;
			EndPosition = endPosition;
			IsSingleLine = isSingleLine;
			ScaleX = scaleX;
		}

		/// <summary>
		/// Width and height come from other. The cast throws if the owner is not an ITextItem, and
		/// a null owner reaches the main constructor's null check.
		/// </summary>
		public TextContentRange(ITextContentRange other, int offset, int startPosition, int endPosition = -1, bool isSingleLine = false, float scaleX = 1f)
			: this((ITextItem)other.Owner, other.Width, other.Height, offset, startPosition, endPosition, isSingleLine, scaleX)
		{
		}

		public static string GetText(ITextContentRange range)
		{
			// A null or non-text owner gives an empty string rather than an exception.
			if (!(range.Owner is ITextItem textItem))
			{
				return string.Empty;
			}
			string text = textItem.ContentValue ?? string.Empty;
			int num = range.StartPosition;
			int num2 = range.EndPosition;
			// Equal positions give an empty string, even when both are -1.
			if (num == num2)
			{
				return string.Empty;
			}
			// When neither position is positive, as with start 0 and end -1, the whole text is
			// returned.
			if (num > 0 || num2 > 0)
			{
				if (num >= text.Length)
				{
					return string.Empty;
				}
				// With the text "Hello world", start 6 and end -1 give length 11-6=5, which is
				// "world". Start 0 and end 5 give "Hello". An end past the length is cut back to
				// the end of the text.
				num2 = ((num2 <= 0 || num2 > text.Length) ? (text.Length - num) : (num2 - num));
				return text.Substring(num, num2);
			}
			return text;
		}

		public override string ToString()
		{
			int horizontalOffset = HorizontalOffset;
			string empty = string.Empty;
			// The offset is shown only when it is nonzero.
			if (horizontalOffset != 0)
			{
				empty = string.Format(CultureInfo.InvariantCulture, " left:{0}", new object[1] { horizontalOffset });
			}
			return string.Format("{{text:\"{0}\", start:{1}, end:{2}{3}}}", new object[4] { Text, StartPosition, EndPosition, empty });
		}
	}
	/// <summary>
	/// Covers the whole text. The positions are fixed at 0 and -1, so GetText returns the full
	/// content and the offset is always 0.
	/// </summary>
	internal sealed class CompleteTextRange : ContentRange, ITextContentRange
	{
		public ITextItem Item
		{
			get;
			private set;
		}

		public override IReportItem Owner => Item;

		public int StartPosition => 0;

		public int EndPosition => -1;

		/// <summary>
		/// This reads ContentValue directly, so it can be null, whereas GetText substitutes an
		/// empty string.
		/// </summary>
		public string Text => Item.ContentValue;

		public int HorizontalOffset => 0;

		public int Width
		{
			get;
			private set;
		}

		public int Height
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets whether the text line is single-line or not
		/// </summary>
		public bool IsSingleLine
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets a horizontal scale of the text
		/// </summary>
		public float ScaleX
		{
			get;
			private set;
		}

		public CompleteTextRange(ITextItem item, int width, int height, bool isSingleLine = false, float scaleX = 1f)
		{
			Item = item;
			Width = width;
			Height = height;
			IsSingleLine = isSingleLine;
			// The scale is clamped to the range 0.1 to 1: 0.05 becomes 0.1, 1.5 becomes 1, and 0.5
			// is kept.
			if (scaleX < 0.1f)
			{
				ScaleX = 0.1f;
			}
			else if (scaleX > 1f)
			{
				ScaleX = 1f;
			}
			else
			{
				ScaleX = scaleX;
			}
		}
	}
	internal static class TextRangeExt
	{
		public static ITextContentRange AsSingleLine(this ITextContentRange source)
		{
			if (source is CompleteTextRange)
			{
				return new CompleteTextRange((ITextItem)source.Owner, source.Width, source.Height, isSingleLine: true, scaleX: source.ScaleX);
			}
			// The copy keeps the positions and scale but resets HorizontalOffset to 0. This path
			// does not clamp the scale.
			return new TextContentRange(source, 0, source.StartPosition, source.EndPosition, isSingleLine: true, scaleX: source.ScaleX);
		}
		/// <summary>
		/// For a CompleteTextRange the new scale is clamped by its constructor; for other ranges it
		/// is stored as given and the offset becomes 0.
		/// </summary>
		public static ITextContentRange Scale(this ITextContentRange source, float scaleX)
		{
			if (source is CompleteTextRange)
			{
				return new CompleteTextRange((ITextItem)source.Owner, source.Width, source.Height, source.IsSingleLine, scaleX);
			}
			return new TextContentRange(source, 0, source.StartPosition, source.EndPosition, source.IsSingleLine, scaleX);
		}
	}
}
