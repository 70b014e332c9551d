/*
 * Tracks the current clip as the running intersection of the rectangles applied since the last
 * restore, where null means no clip. It saves and restores that clip around nested regions.
 * IsRectOutside reports whether a rectangle lies wholly beyond the current clip.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
	public sealed class ClippingStack
	{
		private readonly Stack<RectangleF> clipStack = new Stack<RectangleF>();

		private RectangleF? currentClip;

		internal ClippingStack()
		{
		}

		public void PushClipRect()
		{
			// With no clip set, nothing is saved, so the matching pop restores an older entry or
			// falls back to no clip.
			if (currentClip.HasValue)
			{
				clipStack.Push(currentClip.Value);
			}
		}

		public void PopClipRect()
		{
			if (clipStack.Count > 0)
			{
				currentClip = clipStack.Pop();
			}
			else
			{
				currentClip = null;
			}
		}

		public void IntersectClipRect(RectangleF intersectClip)
		{
			if (currentClip.HasValue)
			{
				RectangleF value = currentClip.Value;
				value.Intersect(intersectClip);
				currentClip = value;
			}
			else
			{
				currentClip = intersectClip;
			}
		}

		public void IntersectClipRect(float x, float y, float width, float height)
		{
			IntersectClipRect(new RectangleF(x, y, width, height));
		}

		private static bool IsOutside(RectangleF clip, float x, float y, float width, float height)
		{
			// Rectangles with negative width or height never count as outside, and edges that only
			// touch the clip count as inside.
			if (width < 0f || height < 0f)
			{
				return false;
			}
			if (x + width >= clip.Left && x <= clip.Right && y + height >= clip.Top && y <= clip.Bottom)
			{
				return false;
			}
			return true;
		}

		public bool IsRectOutside(float x, float y, float width, float height)
		{
			if (!currentClip.HasValue)
			{
				return false;
			}
			return IsOutside(currentClip.Value, x, y, width, height);
		}

		public bool IsRectOutside(RectangleF rect)
		{
			return IsRectOutside(rect.X, rect.Y, rect.Width, rect.Height);
		}
	}
}
