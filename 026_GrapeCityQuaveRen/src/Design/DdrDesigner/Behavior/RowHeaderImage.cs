using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// An image for a row header, with optional caption text and a corner for it. Empty has a null
	/// image.
	/// </summary>
	internal struct RowHeaderImage
	{
		private static readonly RowHeaderImage empty;

		private readonly Image image;
		private readonly string text;
		private readonly CombineTextPosition textPosition;

		public static RowHeaderImage Empty => empty;

		public RowHeaderImage(Image image, CombineTextPosition textPosition, string combineWithText)
		{
			this.image = image;
			this.textPosition = textPosition;
			this.text = combineWithText;
		}

		/// <summary>
		/// An image-only value. Text is an empty string, not null, and the position is NoText.
		/// </summary>
		public RowHeaderImage(Image image)
		{
			this.image = image;
			this.textPosition = CombineTextPosition.NoText;
			this.text = string.Empty;
		}

		public Image Image => image;

		public string Text => text;

		public CombineTextPosition TextPosition => textPosition;

		public enum CombineTextPosition
		{
			NoText,
			LeftTop,
			LeftBottom,
			RightTop,
			RightBottom,
			// The table designer's names for its group rows' captions (TableDesigner.GridUIAdapter.cs): under or over the group
			// image, or in its top-left corner (LeftTop).
			BelowImage,
			AboveImage,
			TopLeft = LeftTop
		}
	}
}
