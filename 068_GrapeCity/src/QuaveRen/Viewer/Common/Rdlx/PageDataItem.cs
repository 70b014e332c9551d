using GrapeCity.QuaveRen.Extensibility.Layout;
using System;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	/// <summary>
	/// Defines one item of a rendered page.
	/// </summary>
	internal class PageDataItem : IPageDataItem
	{
		/// <summary>
		/// Gets the bounding rectangle of the item. Point.Empty is the page's top-left corner.
		/// </summary>
		public System.Drawing.RectangleF Bounds { get; }

		/// <summary>
		/// Gets the layout area inside the report page.
		/// </summary>
		public ILayoutArea Area { get; }

		/// <summary>
		/// Only one of text or area is set: text items carry a null area and image items carry null
		/// text.
		/// </summary>
		private PageDataItem(PageDataItemTypes type, System.Drawing.RectangleF rect, string text, ILayoutArea area)
		{
			Type = type;
			this._text = text;
			Area = area;
			Bounds = rect;
		}

		/// <summary>
		/// Creates a <see cref="PageDataItem"/> that contains text.
		/// </summary>
		/// <param name="area">Page area containing the text.</param>
		/// <param name="text">Text to be added to the item (there can be only one per item).</param>
		/// <returns>PageDataItem containing one area of text.</returns>
		public static IPageDataItem CreateText(System.Drawing.RectangleF area, string text)
		{
			return new PageDataItem(PageDataItemTypes.Text, area, text, null);
		}

		/// <summary>
		/// Creates a <see cref="PageDataItem"/> that represents a page area containing an image.
		/// </summary>
		/// <param name="bounds">Area containing the image.</param>
		/// <param name="area">Layout area holding the image.</param>
		/// <returns>PageDataItem containing one area of image.</returns>
		public static IPageDataItem CreateImage(System.Drawing.RectangleF bounds, ILayoutArea area)
		{
			return new PageDataItem(PageDataItemTypes.Image, bounds, null, area);
		}

		/// <summary>
		/// Gets the type of the elements contained in the item.
		/// </summary>
		public PageDataItemTypes Type { get; }

		private string _text;

		/// <summary>
		/// Gets the text contained in the item.
		/// </summary>
		/// <returns>String with item's content.</returns>
		/// <exception cref="InvalidOperationException">If item does not contain text data.</exception>
		public string GetText()
		{
			// Image items store no text, so asking them for text throws instead of returning null.
			if (Type != PageDataItemTypes.Text)
				throw new InvalidOperationException();
			return _text;
		}

		/// <summary>
		/// Never assigned or read in this class.
		/// </summary>
		private Func<float, float, IDisposable> _img;
	}
}
