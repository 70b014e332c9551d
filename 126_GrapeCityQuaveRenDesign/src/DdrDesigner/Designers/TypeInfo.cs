using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Type information to show in TypeSelector.
	/// </summary>
	internal sealed class TypeInfo
	{
		private RectangleF _textArea;

		private RectangleF _imageArea;

		/// <summary>
		/// Gets type text.
		/// </summary>
		public string Text { get; }

		/// <summary>
		/// Gets text area inside TypeSelector.
		/// </summary>
		public RectangleF TextArea => _textArea;

		/// <summary>
		/// Gets type image.
		/// </summary>
		public Image Image { get; }

		/// <summary>
		/// Gets image area inside TypeSelector.
		/// </summary>
		public RectangleF ImageArea => _imageArea;

		/// <summary>
		/// Gets chart type.
		/// </summary>
		public Enum Type { get; }

		/// <summary>
		/// Gets chart subtype inside tree-like structure.
		/// </summary>
		public Enum Subtype { get; }

		/// <summary>
		/// Initializes a new instance of <see cref="TypeInfo"/>.
		/// </summary>
		/// <param name="text">Type name.</param>
		/// <param name="image">The image for the type.</param>
		/// <param name="type">Type.</param>
		/// <param name="subtype">Subtype to handle tree-like structures.</param>
		public TypeInfo(string text, Image image, Enum type, Enum subtype)
		{
			// The image is read here, so a null image throws.
			_imageArea.Height = image.Height;
			_imageArea.Width = image.Width;
			// Caption width is the image width plus a margin on each side, fixed here; Layout
			// keeps this width and only moves the caption and measures its height.
			_textArea.Width = image.Width + TypeSelectorInfo.RightAndLeftImageMargin * 2f;
			Image = image;
			Text = text;
			Type = type;
			Subtype = subtype;
		}

		/// <summary>
		/// Calculate internal areas of the type info inside its area.
		/// </summary>
		/// <param name="area">Area for the type info.</param>
		/// <param name="graphics">Graphics for calculations.</param>
		public void Layout(RectangleF area, Graphics graphics)
		{
			// Centred horizontally: with area width 100 and image width 48, X is area.X + 26. The
			// size stays as set from the image.
			_imageArea = new RectangleF(
				new PointF(area.X + (area.Width - Image.Width) / 2f, area.Y + TypeSelectorInfo.TopAndBottomMargin),
				_imageArea.Size);
			// Caption top is area.Y plus image height plus the spacing, without adding
			// TopAndBottomMargin. The image starts at area.Y + TopAndBottomMargin, so the caption
			// gap from the image's bottom is SpaceBetweenImageAndText minus that margin.
			_textArea = new RectangleF(
				new PointF(area.X, area.Y + Image.Height + TypeSelectorInfo.SpaceBetweenImageAndText),
				_textArea.Size);
			// Height is calculated by the text.
			_textArea = new RectangleF(_textArea.Left, _textArea.Top, _textArea.Width,
				graphics.MeasureString(Text, TypeSelectorInfo.ChartTypeFont, area.Size).Height);
		}
	}
}
