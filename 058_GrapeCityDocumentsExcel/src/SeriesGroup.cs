/*
 * Holds the template cells matched by one chart reference, together with that reference, so x
 * values and values can be re-split per dependent.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal struct SeriesGroup
	{
		private List<TemplateCell> series;

		private CellReference point;

		public List<TemplateCell> Series
		{
			get
			{
				return this.series;
			}
			set
			{
				this.series = value;
			}
		}

		public CellReference Point
		{
			get
			{
				return this.point;
			}
			set
			{
				this.point = value;
			}
		}

		public SeriesGroup(List<TemplateCell> series, CellReference point)
		{
			// Assigns this first so the property setters may be called.
			this = new SeriesGroup();
			this.Series = series;
			this.Point = point;
		}
	}
}
