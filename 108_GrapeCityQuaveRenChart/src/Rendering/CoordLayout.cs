/*
 * Placement record for one entry of an ItemCollection. When Absolute is false, the element is
 * stacked and aligned by StackAlignment. When Absolute is true, it is pinned inside the bounds by
 * AbsoluteAlignment, with MarginX and MarginY kept from the edges.
 */
#region Using Directives

using System;

#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal struct CoordLayout
	{
		// Fields

		public bool Absolute;
		public ItemCollection.Alignment StackAlignment;
        public GrapeCity.QuaveRen.Chart.Core.Objects.Alignment AbsoluteAlignment;
        public int MarginX;
		public int MarginY;

		// Constructors

		public CoordLayout(ItemCollection.Alignment alignment)
		{
			this.Absolute = false;
			this.StackAlignment = alignment;
            this.AbsoluteAlignment = GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Auto;
			this.MarginX = this.MarginY = 0;
		}

		public CoordLayout(GrapeCity.QuaveRen.Chart.Core.Objects.Alignment alignment, int marginX, int marginY)
		{
			this.Absolute = true;
			this.AbsoluteAlignment = alignment;
			// Negative margins are clamped to zero, so -4 becomes 0 and 7 stays 7.
			this.MarginX = System.Math.Max(0, marginX);
			this.MarginY = System.Math.Max(0, marginY);
            this.StackAlignment = ItemCollection.Alignment.Near;
		}
	}
}
