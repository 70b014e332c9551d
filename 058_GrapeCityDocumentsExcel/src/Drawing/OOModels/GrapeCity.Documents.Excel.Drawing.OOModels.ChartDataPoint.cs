/*
 * Describes one chart data point as a chart element with extra details, fill, layout and geometry
 * parts. It also has an index and a visibility value, and each of these carries a flag recording
 * whether it was assigned. Clone reuses the base element copy and then replaces each present extra
 * part with its own Clone result.
 */
using System;
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartDataPoint : ChartElement2
	{
		/// <summary>
		/// Visible starts true while visibleSet starts false, so an untouched point reads as
		/// visible but VisibleSet reports that nothing was assigned.
		/// </summary>
		private bool visible = true;

		private ChartFormatting details;

		private EdgeValues fill3;

		private ChartSeriesLayout layout;

		private PlotAreaOptions geometry;

		private uint index;

		private bool indexSet;

		private bool visibleSet;

		public ChartFormatting Details
		{
			get
			{
				return details;
			}
			set
			{
				details = value;
			}
		}

		public EdgeValues Fill3
		{
			get
			{
				return fill3;
			}
			set
			{
				fill3 = value;
			}
		}

		public ChartSeriesLayout Layout
		{
			get
			{
				return layout;
			}
			set
			{
				layout = value;
			}
		}

		public PlotAreaOptions Geometry
		{
			get
			{
				return geometry;
			}
			set
			{
				geometry = value;
			}
		}

		public uint Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
				this.indexSet = true;
			}
		}

		public bool IndexSet
		{
			get
			{
				return this.indexSet;
			}
			set
			{
				this.indexSet = value;
			}
		}

		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
				// Example: on a new point, setting Visible = true leaves the value at true but
				// flips VisibleSet from false to true.
				this.visibleSet = true;
			}
		}

		public bool VisibleSet
		{
			get
			{
				return this.visibleSet;
			}
			set
			{
				this.visibleSet = value;
			}
		}

		public new ChartDataPoint Clone()
		{
			ChartDataPoint clone = (ChartDataPoint)base.Clone();
			if (details != null)
			{
				clone.details = details.Clone();
			}
			if (fill3 != null)
			{
				clone.fill3 = fill3.Clone();
			}
			if (layout != null)
			{
				clone.layout = layout.Clone();
			}
			if (geometry != null)
			{
				clone.geometry = geometry.Clone();
			}
			return clone;
		}
	}
}
