using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
	internal class SimpleContentRange : ContentRange
	{
		private readonly IReportItem _item;

	    public SimpleContentRange(IReportItem item)
		{
			_item = item;
		}

		public override IReportItem Owner => _item;

		public override string ToString()
		{
			return _item != null ? $"SimpleContentRange({_item})" : "SimpleContentRange(null)";
		}

		public static readonly IContentRange Null = new SimpleContentRange(null);
	}

	internal sealed class TextContentRange : ContentRange, ITextContentRange
	{
		public TextContentRange(ITextItem textItem, int width, int height, int offset,
								int startPosition, int endPosition = -1,
								bool isSingleLine = false, float scaleX = 1.0f)
		{
			if (textItem == null)
			{
				throw new System.ArgumentNullException(nameof(textItem));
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

		public TextContentRange(ITextContentRange other, int offset,
            int startPosition, int endPosition = -1, bool isSingleLine = false,  float scaleX = 1.0f)
			: this((ITextItem) other.Owner, other.Width, other.Height, offset,
				startPosition, endPosition, isSingleLine, scaleX)
		{ }

		public override IReportItem Owner => Item;

		public ITextItem Item { get; private set; }

		public int StartPosition { get; private set; }

		public int EndPosition { get; private set; }

	    public bool IsSingleLine { get; private set; }

		public float ScaleX { get; private set; }

		public string Text => GetText(this);

		public static string GetText(ITextContentRange range)
		{
			if (!(range.Owner is ITextItem item))
			{
				return string.Empty;
			}

			string itemValue = item.ContentValue ?? string.Empty;
			int startPosition = range.StartPosition;
			int endPosition = range.EndPosition;
			if (startPosition == endPosition)
			{
				return string.Empty;
			}
			if (startPosition > 0 || endPosition > 0)
			{
				if (startPosition >= itemValue.Length)
				{
					return string.Empty;
				}
				if (endPosition > 0 && endPosition <= itemValue.Length)
				{
					endPosition -= startPosition;
				}
				else
				{
					endPosition = (itemValue.Length - startPosition);
				}
				return itemValue.Substring(startPosition, endPosition);
			}
			return itemValue;
		}

		public int HorizontalOffset { get; private set; }

		public int Width { get; private set; }
		public int Height { get; private set; }

		public override string ToString()
		{
			int offset = HorizontalOffset;
			string offsetPart = "";
			if (offset != 0)
				offsetPart = string.Format(CultureInfo.InvariantCulture, " left:{0}", offset);
			return $"{{text:\"{Text}\", start:{StartPosition}, end:{EndPosition}{offsetPart}}}";
		}
	}

	internal sealed class CompleteTextRange : ContentRange, ITextContentRange
	{
		public CompleteTextRange(ITextItem item, int width, int height, bool isSingleLine = false, float scaleX = 1.0f)
		{
			Item = item;
			Width = width;
			Height = height;
			IsSingleLine = isSingleLine;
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

		public ITextItem Item { get; private set; }

		public override IReportItem Owner => Item;

		public int StartPosition => 0;

		public int EndPosition => -1;

		public string Text => Item.ContentValue;

		public int HorizontalOffset => 0;

		public int Width { get; private set; }
		public int Height { get; private set; }

		public bool IsSingleLine { get; private set; }

	    public float ScaleX { get; private set; }

	}

	internal static class TextRangeExt
	{
		public static ITextContentRange AsSingleLine(this ITextContentRange source)
		{
			if (source is CompleteTextRange)
				return new CompleteTextRange((ITextItem)source.Owner, source.Width, source.Height, true, source.ScaleX);

			return new TextContentRange(source, 0, source.StartPosition, source.EndPosition, true, source.ScaleX);
		}

		public static ITextContentRange Scale(this ITextContentRange source, float scaleX)
		{
			if (source is CompleteTextRange)
				return new CompleteTextRange((ITextItem)source.Owner, source.Width, source.Height, source.IsSingleLine, scaleX);

			return new TextContentRange(source, 0, source.StartPosition, source.EndPosition, source.IsSingleLine, scaleX);
		}

	}
}
