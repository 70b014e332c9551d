/*
 * Pairs one matched template cell with its chart reference; ChartRangeUpdater keeps these for
 * bubble sizes.
 */
namespace GrapeCity.Documents.Excel
{
	internal struct SeriesEntry
	{
		private TemplateCell region;

		private CellReference point;

		public TemplateCell Region
		{
			get
			{
				return this.region;
			}
			set
			{
				this.region = value;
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

		public SeriesEntry(TemplateCell region, CellReference point)
		{
			// Assigns this first, since a struct constructor can't call the setters before then.
			this = new SeriesEntry();
			this.Region = region;
			this.Point = point;
		}
	}
}
