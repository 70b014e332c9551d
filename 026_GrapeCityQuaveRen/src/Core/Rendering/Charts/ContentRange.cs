using System;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class EmptyContentRange : ContentRange
	{
		private readonly IReportItem _owner;
		public EmptyContentRange(IReportItem item) { _owner = item; }
		public override IReportItem Owner => _owner;
		public override string ToString() => _owner != null ? $"SimpleContentRange({_owner})" : "SimpleContentRange(null)";

		public static readonly IContentRange Null = new EmptyContentRange(null);
	}

	internal sealed class OffsetTextRange : ContentRange, ITextContentRange
	{
		private ITextItem _item;
		private int _startPosition;
		private int _endPosition;
		private bool _isSingleLine;
		private float _scaleX;
		private int _horizontalOffset;
		private int _width;
		private int _height;

		public OffsetTextRange(ITextItem textItem, int width, int height, int offset, int startPosition, int endPosition = -1, bool isSingleLine = false, float scaleX = 1f)
		{
			switch (textItem)
			{
				case null:
					throw new ArgumentNullException(nameof(textItem));
				default:
					Item = textItem;
					Width = width;
					Height = height;
					HorizontalOffset = offset;
					StartPosition = startPosition;
					break;
			}

			EndPosition = endPosition;
			IsSingleLine = isSingleLine;
			ScaleX = scaleX;
		}

		public OffsetTextRange(ITextContentRange other, int offset, int startPosition, int endPosition = -1, bool isSingleLine = false, float scaleX = 1f) : this(
			(ITextItem)other.Owner, other.Width, other.Height, offset, startPosition, endPosition, isSingleLine, scaleX)
		{
		}

		public override IReportItem Owner => Item;

		public ITextItem Item
		{
			get => _item;
			private set => _item = value;
		}

		public int StartPosition
		{
			get => _startPosition;
			private set => _startPosition = value;
		}

		public int EndPosition
		{
			get => _endPosition;
			private set => _endPosition = value;
		}

		public bool IsSingleLine
		{
			get => _isSingleLine;
			private set => _isSingleLine = value;
		}

		public float ScaleX
		{
			get => _scaleX;
			private set => _scaleX = value;
		}

		public string Text => GetText(this);

		public static string GetText(ITextContentRange range)
		{
			var item = range.Owner as ITextItem;
			if (item != null)
			{
				var contentValue = item.ContentValue;
				var text = contentValue == null ? string.Empty : contentValue;
				var start = range.StartPosition;
				var end = range.EndPosition;
				if (start == end) return string.Empty;
				if (start > 0 || end > 0)
				{
					if (start >= text.Length) return string.Empty;
					if (end <= 0 || end > text.Length) end = text.Length - start;
					else
						end -= start;

					return text.Substring(start, end);
				}

				return text;
			}

			return string.Empty;
		}

		public int HorizontalOffset
		{
			get => _horizontalOffset;
			private set => _horizontalOffset = value;
		}

		public int Width
		{
			get => _width;
			private set => _width = value;
		}

		public int Height
		{
			get => _height;
			private set => _height = value;
		}

		public override string ToString()
		{
			var left = HorizontalOffset != 0 ? string.Format(CultureInfo.InvariantCulture, " left:{0}", HorizontalOffset) : string.Empty;
			return $"{{text:\"{Text}\", start:{StartPosition}, end:{EndPosition}{left}}}";
		}
	}

	internal sealed class FullTextRange : ContentRange, ITextContentRange
	{
		private ITextItem _item;
		private int _width;
		private int _height;
		private bool _isSingleLine;
		private float _scaleX;

		public FullTextRange(ITextItem item, int width, int height, bool isSingleLine = false, float scaleX = 1f)
		{
			Item = item;
			Width = width;
			Height = height;
			IsSingleLine = isSingleLine;
			ScaleX = scaleX < 0.1f ? 0.1f : (scaleX > 1f ? 1f : scaleX);
		}

		public ITextItem Item
		{
			get => _item;
			private set => _item = value;
		}

		public override IReportItem Owner => Item;
		public int StartPosition => 0;
		public int EndPosition => -1;
		public string Text => Item.ContentValue;
		public int HorizontalOffset => 0;

		public int Width
		{
			get => _width;
			private set => _width = value;
		}

		public int Height
		{
			get => _height;
			private set => _height = value;
		}

		public bool IsSingleLine
		{
			get => _isSingleLine;
			private set => _isSingleLine = value;
		}

		public float ScaleX
		{
			get => _scaleX;
			private set => _scaleX = value;
		}
	}

	internal static class TextContentRangeExtensions
	{
		public static ITextContentRange AsSingleLine(this ITextContentRange source)
		{
			if (source is FullTextRange)
			{
				return new FullTextRange((ITextItem)source.Owner, source.Width, source.Height, true, source.ScaleX);
			}

			return new OffsetTextRange(source, 0, source.StartPosition, source.EndPosition, true, source.ScaleX);
		}

		public static ITextContentRange Scale(this ITextContentRange source, float scaleX)
		{
			if (source is FullTextRange)
			{
				return new FullTextRange((ITextItem)source.Owner, source.Width, source.Height, source.IsSingleLine, scaleX);
			}

			return new OffsetTextRange(source, 0, source.StartPosition, source.EndPosition, source.IsSingleLine, scaleX);
		}
	}
}
