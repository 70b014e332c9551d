/*
 * Sizes the truncated variant. Its width is 96 modules, or 101 when a composite type is set, and
 * its minimum height is 13 module heights, or 14.
 */
using System;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	class InnerRSS14Truncated : InnerRSS14
	{
		private double GetElementCount()
		{
			return (int)this.GS1CompositeType == 0 ? 96 : 101;
		}

		protected override void CalculateAutoModuleSize()
		{
			double elementCount = GetElementCount();
			int i = (int)this.GS1CompositeType == 0 ? 0 : 1;

			InnerModuleSize = 250;
			if (DpiX != -1)
				ConvertModuleSize();

			MinHeight = InnerModuleSize * (13 + i);

			double dWidth = ClipSize.Width;
			if (dWidth < 0)
				dWidth = 0;

			// With a clip width the module is width / elementCount, e.g. 48000 / 96 = 500, but
			// never below the minimum module size.
			double xModule = (ClipSize.Width != -1) ? (dWidth * 10 / elementCount) / 10 : InnerModuleSize;
			if (xModule < InnerModuleSize) xModule = InnerModuleSize;
			InnerModuleSize = xModule;
		}

		protected override System.Drawing.SizeF OnCalculateSize()
		{
			double elementCount = GetElementCount();
			int i = (int)this.GS1CompositeType == 0 ? 0 : 1;
			double dHeight, dWidth;

			this.m_DataWidth = elementCount * InnerModuleSize;
			dWidth = this.m_DataWidth;

			this.m_yModule = InnerModuleSize;
			if (DpiX != -1)
				this.m_yModule = this.m_yModule * DpiY / DpiX;

			if (this.m_yModule < 1)
				this.m_yModule = 1;

			double MinHeight = this.m_yModule * (13 + i);
			// -1 means no height was set, and a smaller height is raised to 13 or 14 y-module
			// heights.
			if (this.MinHeight == -1)
				this.MinHeight = MinHeight;
			if (this.MinHeight < MinHeight)
				this.MinHeight = MinHeight;

			dHeight = this.MinHeight;

			return new System.Drawing.SizeF((int)dWidth, (int)dHeight);
		}
	}
}
