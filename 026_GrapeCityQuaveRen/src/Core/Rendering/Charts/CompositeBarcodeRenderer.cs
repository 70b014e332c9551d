/*
 * Draws a stacked barcode built from 21-element segments, each 49 modules wide, split across
 * several rows, with separator patterns between rows and an optional composite strip above.
 * GetRowModuleCount picks the segments per row and may lower RowCount. ComputeModules and
 * ComputeBarcodeSize both call it before sizing, and DrawBarcode relies on the RowCount it leaves
 * behind. When the layout cannot be stacked, each of these steps defers to the base renderer.
 */
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Stacked GS1 DataBar with optional composite component.
	/// </summary>
	internal class CompositeBarcodeRenderer : BarcodeRendererBase
	{
		/// <summary>
		/// Number of rows.
		/// </summary>
		public int RowCount = 2;

		/// <summary>
		/// Width of one row in modules.
		/// </summary>
		private double GetRowModuleCount()
		{
			int segmentLength = 21;
			int segments = this.ElementWidths.Length / segmentLength;
			var n = this.GS1CompositeType;
			if (n == GS1CompositeType.None)
			{
				if (this.RowCount > segments)
					this.RowCount = segments;
			}

			// Segments per row, rounded up: 5 segments over 2 rows gives 3.
			var rowHeight = segments / this.RowCount;
			rowHeight += segments % this.RowCount == 0 ? 0 : 1;
			if (n != GS1CompositeType.None)
			{
				// Returning 0 tells callers to fall back to the base renderer, because a composite
				// stack needs at least two rows of at least two segments.
				if (this.RowCount == 1 || segments <= 2)
					return 0;
				rowHeight = rowHeight > 2 ? rowHeight : 2;
				if (this.RowCount > segments)
					this.RowCount = segments;
			}

			// Drops rows left empty by the rounding: 4 segments over 3 rows gives 2 per row, and
			// 3*2-4 = 2 >= 2 lowers RowCount to 2.
			while (this.RowCount * rowHeight - segments >= rowHeight)
				this.RowCount--;

			// Row width in modules is 49 per segment plus 4 guard modules, so 2 segments per row
			// gives 102.
			return rowHeight * 49 + 4;
		}


		protected override void ComputeModules()
		{
			var mh = this.GetRowModuleCount();
			if (mh == 0)
			{
				base.ComputeModules();
				return;
			}
			// 250 is the floor for the module size, and it is scaled for DPI before the clip size
			// is considered.
			this.InnerModuleSize = 250;
			if (DpiX != -1)
				this.ApplyDpiScaling();
			double moduleSize = this.ClipSize.Width < 0 ? 0 : this.ClipSize.Width;
			double str = this.ClipSize.Height < 0 ? 0 : this.ClipSize.Height;
			// -1 marks an unset clip size; otherwise the clip width is divided over the row's
			// modules.
			moduleSize = ClipSize.Width != -1 ? (moduleSize * 10 / mh / 10) : InnerModuleSize;
			if (this.ClipSize.Height != -1)
			{
				// Each row is 10 module heights tall and each gap between rows is 3, so 2 rows
				// need 23.
				var moduleSize1 = str * 10 / ((this.RowCount - 1) * 3 + 10 * this.RowCount) / 10;
				if (moduleSize1 < moduleSize)
					moduleSize = moduleSize1;
			}

			// The result is never smaller than the DPI-scaled floor, so a small clip size can be
			// exceeded.
			if (moduleSize < this.InnerModuleSize)
				moduleSize = this.InnerModuleSize;
			InnerModuleSize = moduleSize;
		}

		protected override System.Drawing.SizeF ComputeBarcodeSize()
		{
			var size = (GS1CompositeType == GS1CompositeType.None) ? 0 : 1;
			double r = this.GetRowModuleCount();
			if (r == 0)
				return base.ComputeBarcodeSize();
			this.NominalBarWidth = r * InnerModuleSize;
			double wobTmp = this.NominalBarWidth;
			this.BarHeight = this.InnerModuleSize;
			if (DpiX != -1)
				this.BarHeight = (this.BarHeight * this.DpiY) / this.DpiX;
			if (this.BarHeight < 1)
				this.BarHeight = 1;
			double mh = this.BarHeight * 34;
			double smh = this.BarHeight * ((this.GS1CompositeType == GS1CompositeType.None) ? 10 : 34);
			// MinHeight is the height of one row: 34 modules when unset, and at least 10 without a
			// composite or 34 with one.
			if (this.MinHeight == -1)
				this.MinHeight = mh;
			if (this.MinHeight < smh)
				this.MinHeight = smh;
			// Adds the rows, 3 module heights for each gap between rows, and one module height
			// above the stack when there is a composite.
			double hh = this.MinHeight * this.RowCount + (this.RowCount - 1) * 3 * this.BarHeight + (this.BarHeight * size);
			return new System.Drawing.SizeF((int)wobTmp, (int)hh);
		}

		protected override void DrawBarcode(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.IDrawingDevice dc)
		{
			double startX = 0;
			double startY = 0;
			int woaLen = 21;
			// Uses the same rounded-up segments per row as GetRowModuleCount and expects RowCount
			// to have been reduced there already.
			int rowHeight = ((this.ElementWidths.Length / woaLen) / this.RowCount);
			rowHeight += ((this.ElementWidths.Length / woaLen) % this.RowCount) == 0 ? 0 : 1;
			// With a composite, every row is shifted down by one scaled module.
			double extraH = (this.GS1CompositeType == GS1CompositeType.None) ? 0 :
				this.ApplyBarRatio(InnerModuleSize);
			if (this.GS1CompositeType != GS1CompositeType.None)
			{
				// Matches the case where GetRowModuleCount returns 0.
				if (this.RowCount == 1 || this.ElementWidths.Length / woaLen <= 2)
				{
					base.DrawBarcode(dc);
					return;
				}
				rowHeight = rowHeight > 2 ? rowHeight : 2;
			}

			bool flag = false;
			for (int i1 = 0; i1 < RowCount; i1++)
			{
				// The last row takes whatever segments remain.
				int k1 = (i1 + 1 < RowCount) ? rowHeight : ((this.ElementWidths.Length / woaLen) - (i1 * rowHeight));
				// Odd rows with an even segment count run right to left: mv is negative and x
				// starts at the right edge, for example at 102 modules for 2 segments.
				var rev = i1 % 2 == 1 && k1 % 2 == 0;

				int startRow = (i1 * woaLen * rowHeight);
				int lastRow = (startRow + (k1 * woaLen));

				double mv = rev ? -InnerModuleSize : InnerModuleSize;
				double x = rev ? ((k1 * 49) + 4) * InnerModuleSize : 0;
				double y = InnerModuleSize * 4;
				double rx = InnerModuleSize * (k1 * 49);

				// flag alternates between bar and space for each element, and only bars are drawn;
				// the two single-module guard elements come first.
				if (flag)
				{
					DrawBar(dc, startX + x, startY + extraH,
						startX + x + ApplyBarRatio(mv), startY + MinHeight + extraH);
				}
				flag = !flag;
				x += mv;
				if (flag)
				{
					DrawBar(dc, startX + x, startY + extraH,
						startX + x + ApplyBarRatio(mv), startY + MinHeight + extraH);
				}
				flag = !flag;
				x += mv;
				for (int i = startRow; i < lastRow; i++)
				{
					var xv = 0;
					xv = this.ElementWidths[i];
					if (flag)
					{
						DrawBar(dc, startX + x, startY + extraH,
							startX + x + ApplyBarRatio(mv * xv), startY + MinHeight + extraH);
					}
					else
					{
						var i2 = i % woaLen;
						double ny1 = 0;
						double ty1 = 0;
						// Elements 8 to 12 of a segment get a checkered separator of one-module
						// bars every two modules; ny1 stays 0, so the solid fill below is skipped.
						if (i2 >= 8 && i2 < 13)
						{
							var x3 = x;
							for (int k2 = 0; k2 < xv; k2 += 2)
							{
								if (i1 + 1 < RowCount)
								{
									DrawBar(dc, startX + x3, startY + MinHeight + extraH,
										startX + x3 + mv, startY + MinHeight + (this.BarHeight) + extraH);
									if (this.GS1CompositeType != GS1CompositeType.None)
										DrawBar(dc, startX + x3, startY + extraH - this.ApplyBarRatio(InnerModuleSize),
											startX + x3 + mv, startY + extraH);
								}
								if (i1 > 0)
								{
									DrawBar(dc, startX + x3, startY + (this.BarHeight * -1) + extraH,
										startX + x3 + mv, startY + extraH);
								}
								x3 += mv * 2;
							}
						}
						else
						{
							// Other spaces get a separator fill over the same span, ordered left
							// to right even in reversed rows.
							ny1 = x;
							ty1 = (x + (mv * xv));
							if (ty1 < ny1)
							{
								double t4 = ny1;
								ny1 = ty1;
								ty1 = t4;
							}
						}

						// The fill is clipped between 4 modules and the row's data width, drawn
						// below the row unless it is the last and above it unless it is the first.
						if (ny1 != 0)
						{
							if (ny1 < y)
								ny1 = y;
							if (ty1 > rx)
								ty1 = rx;
							if (ty1 > ny1)
							{
								if (i1 + 1 < RowCount)
								{
									DrawBar(dc, startX + ny1, startY + MinHeight + extraH,
										startX + ty1, startY + MinHeight + (this.BarHeight) + extraH);
									if (this.GS1CompositeType != GS1CompositeType.None)
										DrawBar(dc, startX + ny1, startY - this.ApplyBarRatio(InnerModuleSize) + extraH,
											startX + ty1, startY + extraH);
								}
								if (i1 > 0)
								{
									DrawBar(dc, startX + ny1, startY + (this.BarHeight * -1) + extraH,
										startX + ty1, startY + extraH);
								}
							}
						}
					}
					x += mv * xv;
					flag = !flag;
				}
				// When the next state is a space, one module is skipped before the closing guard
				// bar.
				if (!flag)
					x += mv;
				DrawBar(dc, startX + x, startY + extraH,
					startX + x + ApplyBarRatio(mv), startY + MinHeight + extraH);

				// Moves past the row and its lower separator line.
				startY += MinHeight + this.BarHeight;
				if (i1 + 1 < RowCount)
				{
					x = y + InnerModuleSize;
					while (true)
					{
						// Fills the middle separator line with alternating one-module bars from 5
						// modules to the data width; rounding to 3 decimals keeps float drift from
						// adding or dropping the last bar.
						if (System.Math.Round(x, 3) < System.Math.Round(rx, 3))
						{
							DrawBar(dc, startX + x, startY + extraH,
								startX + x + InnerModuleSize, startY + this.BarHeight + extraH);
							x += InnerModuleSize * 2;
							continue;
						}
						break;
					}
				}
				// Skips the middle line and the line above the next row, giving the 3 module
				// heights per gap that ComputeBarcodeSize reserves.
				startY += 2 * this.BarHeight;
			}
		}
	}
}
