/*
 * Abstract display for an element container. Subclasses supply Invalidate, Validate, Update and
 * Scroll, and the three-argument Scroll passes the same rectangle for both areas. The static
 * helpers convert points and rectangles between an element's coordinates and its container's by
 * adding or subtracting the summed visual locations of the element and its ancestors.
 */
using System.Drawing;
using GrapeCity.Framework.Drawing;

namespace GrapeCity.Framework.Views
{
	internal abstract class DisplayDevice : DeviceBase
	{
		#region 抽象メソッド
		/// <summary>
		/// 指定した範囲の表示を無効にする。
		/// </summary>
		/// <param name="a">無効にする表示の範囲。</param>
		public abstract void Invalidate(Rectangle a);

		/// <summary>
		/// 指定した範囲の表示を有効にする。
		/// </summary>
		/// <param name="a">有効にする表示の範囲。</param>
		public abstract void Validate(Rectangle a);

		public abstract void Update();
		public abstract void Scroll(int a, int b, Rectangle c, Rectangle d);
		#endregion

		public DisplayDevice(IElementContainer a)
			: base(a)
		{

		}

		#region メソッド

		protected internal virtual void OnPaint(GraphicsContext a, Rectangle b)
		{
			VisualElement.PaintElement(Owner, a, b);
		}

		public void Scroll(int a, int b, Rectangle c)
		{
			Scroll(a, b, c, c);
		}

		/// <summary>
		/// Walks up the parents until it reaches a container or the top, adding each IVisual
		/// location. A visual returned by consecutive elements is counted only once. Example:
		/// locations (10,5) and (3,2) on an element and its parent give an offset of (13,7).
		/// </summary>
		private static Point OffsetFromElement(IElement a)
		{
			Point b = Point.Empty;
			IVisual c = null;
			for (; a != null && !(a is IElementContainer); a = a.Parent)
			{
				IVisual d = ((IChaos)a).Query<IVisual>();
				if (d != null)
				{
					if (c != d)
						b.Offset(d.Location.X, d.Location.Y);
					c = d;
				}
			}
			return b;
		}
		public static Point PointElementToContainer(IElement a, Point b)
		{
			Point c = DisplayDevice.OffsetFromElement(a);
			b.Offset(c.X, c.Y);
			return b;
		}
		public static Point PointContainerToElement(IElement a, Point b)
		{
			Point c = DisplayDevice.OffsetFromElement(a);
			b.Offset(-c.X, -c.Y);
			return b;
		}
		public static Rectangle RectangleElementToContainer(IElement a, Rectangle b)
		{
			Point c = DisplayDevice.OffsetFromElement(a);
			b.Offset(c.X, c.Y);
			return b;
		}
		public static Rectangle RectangleContainerToElement(IElement a, Rectangle b)
		{
			Point c = DisplayDevice.OffsetFromElement(a);
			b.Offset(-c.X, -c.Y);
			return b;
		}
		#endregion
	}
}
