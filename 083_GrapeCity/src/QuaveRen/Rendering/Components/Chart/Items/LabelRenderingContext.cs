/*
 * Keeps the rectangles of labels already placed on one chart and moves each new label's rectangle
 * so it does not overlap them. Label.Draw calls CalculateLabelAreaAdjustVertically once per label,
 * so placement depends on call order: earlier labels stay put and later ones are pushed. Accepted
 * rectangles are added to one list that only grows for the life of the context.
 */
using System;
using System.Collections;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal sealed class LabelRenderingContext
	{
		/// <summary>
		/// Style for leader lines; when it is null, Label.Draw skips stacking.
		/// </summary>
		private readonly Line axisLine = null;
		private readonly ArrayList labelAreasRendered = new ArrayList();

		internal LabelRenderingContext(Line axisLine)
		{
			this.axisLine = axisLine;
		}

		internal LabelRenderingContext()
		{
			this.axisLine = null;
		}

		internal Line AxisLine
		{
			get
			{
				return axisLine;
			}
		}

		/// <summary>
		/// Pushes area up past conflicts that lie above it, or down past those below; if that
		/// leaves the chart, it tries the other side. Each loop runs at most once per recorded
		/// rectangle, so a conflict can remain. The result is Empty and not recorded when it falls
		/// outside chartArea's vertical range; for rotated input only Top is compared with the
		/// lower edge.
		/// </summary>
		internal RectangleF CalculateLabelAreaAdjustVertically(RectangleF area, RectangleF chartArea, bool isRotated)
		{
			RectangleF conflict = FindConflicts(area);

			if (!conflict.IsEmpty)
				if (conflict.Top > area.Top)
				{
					//last area is higher
					for (int i = 0; !conflict.IsEmpty && i < labelAreasRendered.Count; i++, conflict = FindConflicts(area))
					{
						area = new RectangleF(area.Left, conflict.Top - conflict.Height, area.Width, area.Height);
						if (area.Top - area.Height < chartArea.Top)
						{
							// area came outside the top boundary
							area = new RectangleF(area.Left, conflict.Top + area.Height, area.Width, area.Height);
							conflict = FindConflicts(area); // find new conflict
							for (int j = 0; !conflict.IsEmpty && j < labelAreasRendered.Count; j++, conflict = FindConflicts(area))
								area = new RectangleF(area.Left,
									conflict.Top + area.Height,
									area.Width, area.Height);
							break;
						}
					}
				}
				else
				{
					for (int i = 0; !conflict.IsEmpty && i < labelAreasRendered.Count; i++, conflict = FindConflicts(area))
					{
						area = new RectangleF(area.Left, conflict.Top + area.Height, area.Width, area.Height);
						if (area.Top > chartArea.Top + chartArea.Height)
						{
							// area came outside the bottom boundary
							area = new RectangleF(area.Left,
							conflict.Top - conflict.Height,
							area.Width, area.Height);
							conflict = FindConflicts(area); // find new conflict
							for (int j = 0; !conflict.IsEmpty && j < labelAreasRendered.Count; j++, conflict = FindConflicts(area))
								area = new RectangleF(area.Left,
									conflict.Top - conflict.Height,
									area.Width, area.Height);
							break;
						}
					}
				}

			float bottom = !isRotated ? area.Top + area.Height : area.Top;
			if (bottom > chartArea.Top + chartArea.Height || area.Top < chartArea.Top)
				area = RectangleF.Empty;
			else
				labelAreasRendered.Add(area);
			return area;
		}

		/// <summary>
		/// Same idea on the X axis without a boundary check: the area moves to the left of the
		/// conflict or to its right edge, and is always recorded.
		/// </summary>
		internal RectangleF CalculateLabelAreaAdjustHorizontally(RectangleF area, bool left)
		{
			RectangleF conflict = FindConflicts(area);
			if (!conflict.IsEmpty)
				if (left)
				{
					for (int i = 0; !conflict.IsEmpty && i < labelAreasRendered.Count; i++, conflict = FindConflicts(area))
						area = new RectangleF(conflict.Left - area.Width, area.Top, area.Width, area.Height);
				}
				else
				{
					for (int i = 0; !conflict.IsEmpty && i < labelAreasRendered.Count; i++, conflict = FindConflicts(area))
						area = new RectangleF(conflict.Left + conflict.Width, area.Top, area.Width, area.Height);
				}

			labelAreasRendered.Add(area);
			return area;
		}

		/// <summary>
		/// Returns Empty when nothing intersects. With several hits it returns one box spanning
		/// them, taking the larger Top, the lower of each Top minus Height, and the outer left and
		/// right edges. Example: (0,10,5,4) and (3,12,5,2) merge to (0,12,8,6).
		/// </summary>
		private RectangleF FindConflicts(RectangleF area)
		{
			RectangleF res = RectangleF.Empty;
			foreach (RectangleF r in labelAreasRendered)
				if (r.IntersectsWith(area))
					if (res.IsEmpty)
						res = r;
					else
					{
						float top = Math.Max(res.Top, r.Top);
						float left = Math.Min(res.Left, r.Left);
						float bottom = Math.Min(res.Top - res.Height, r.Top - r.Height);
						float right = Math.Max(res.Left + res.Width, r.Left + r.Width);
						res = new RectangleF(left, top,
							right - left,
							top - bottom);
					}
			return res;
		}
	}
}
