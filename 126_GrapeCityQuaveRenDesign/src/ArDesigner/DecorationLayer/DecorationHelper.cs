using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
	internal static class DecorationHelper
	{
		/// <summary>
		/// Determines which helper lines will be displayed for the given hit test point.
		/// A side is kept only while the object's edge lies within a quarter of the section size (at least 2)
		/// from the matching edge of the section.
		/// </summary>
		/// <param name="hitTestPoints">Object's location</param>
		/// <param name="sectionRect">Section dimensions</param>
		/// <param name="controlRect">Object dimensions</param>
		/// <returns>Location helper type containing info which axes should be displayed</returns>
		public static LocationHelperType GetHelperLinesToShow(HitTestPoints hitTestPoints, RectangleF sectionRect, RectangleF controlRect)
		{
			LocationHelperType result = LocationHelperType.None;

			// Size hints are added only for a resize; a plain move gets location hints alone.
			bool isResize = Behaviors.BehaviorsImpl.IsResize(hitTestPoints);
			if (isResize)
			{
				switch (hitTestPoints)
				{
					case HitTestPoints.HitTop:
					case HitTestPoints.HitBottom:
						result |= LocationHelperType.Height;
						break;
					case HitTestPoints.HitLeft:
						result |= LocationHelperType.Width;
						break;
					case HitTestPoints.HitRight:
						result |= LocationHelperType.Width;
						break;
					// Any other resize handle, such as a corner, affects both dimensions.
					default:
						result |= LocationHelperType.Size;
						break;
				}
			}

			LocationHelperType location = LocationHelperType.None;
			// Only plain left or right handles and the corner handles add a horizontal side; a
			// plain move adds all sides, and the remaining listed cases add none here.
			switch (hitTestPoints)
			{
				case HitTestPoints.HitLeft:
				case HitTestPoints.HitUpperLeft:
				case HitTestPoints.HitLowerLeft:
					location |= LocationHelperType.Left;
					break;

				case HitTestPoints.HitRight:
				case HitTestPoints.HitUpperRight:
				case HitTestPoints.HitLowerRight:
					location |= LocationHelperType.Right;
					break;
				case HitTestPoints.HitTop:
					break;
				case HitTestPoints.HitLeft | HitTestPoints.HitRight:
					break;
				case HitTestPoints.HitLeft | HitTestPoints.HitTop | HitTestPoints.HitRight:
					break;
				case HitTestPoints.HitBottom:
					break;
				case HitTestPoints.HitMove:
					location |= LocationHelperType.Sides;
					break;
			}

			// A separate switch adds the vertical side, so a corner handle gets both a horizontal
			// and a vertical hint, e.g. HitUpperLeft gives Left and Top.
			switch (hitTestPoints)
			{
				case HitTestPoints.HitTop:
				case HitTestPoints.HitUpperLeft:
				case HitTestPoints.HitUpperRight:
					location |= LocationHelperType.Top;
					break;
				case HitTestPoints.HitBottom:
				case HitTestPoints.HitLowerLeft:
				case HitTestPoints.HitLowerRight:
					location |= LocationHelperType.Bottom;
					break;
			}

			// The threshold is a quarter of the section size, but never below 2; e.g. a section
			// 100 wide gives 25, and one 4 wide gives 2 rather than 1.
			float widthSection = Math.Max(sectionRect.Width / 4, 2);
			float heightSection = Math.Max(sectionRect.Height / 4, 2);

			// A side survives only while the object's edge is near the matching section edge; with
			// a section at Left 0 and width 100, a Left hint is dropped once controlRect.Left
			// exceeds 25.
			if ((location & LocationHelperType.Left) != 0 && controlRect.Left > sectionRect.Left + widthSection)
			{
				location &= ~LocationHelperType.Left;
			}

			if ((location & LocationHelperType.Top) != 0 && controlRect.Top > sectionRect.Top + heightSection)
			{
				location &= ~LocationHelperType.Top;
			}

			if ((location & LocationHelperType.Right) != 0 && controlRect.Right < sectionRect.Right - widthSection)
			{
				location &= ~LocationHelperType.Right;
			}

			if ((location & LocationHelperType.Bottom) != 0 && controlRect.Bottom < sectionRect.Bottom - heightSection)
			{
				location &= ~LocationHelperType.Bottom;
			}

			result |= location;
			return result;
		}
	}
}
