/*
 * Models a banded list report item: optional header, footer and details bands, an ordered list of
 * group levels, paging flags, fixed sizes, an overflow name and custom data. The constructor
 * creates empty Groups and CustomProperties collections. Their setters are private, so callers add
 * to these collections rather than replace them. CustomData, the bands and OverflowName start
 * unset and may be null.
 */
using System.Collections.Generic;

using GrapeCity.QuaveRen.Serializer.Internal;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class BandedList : GrapeCity.QuaveRen.PageReportModel.ReportItem
	{
		public BandedList()
		{
			Groups = new List<BandedGroup>();
			CustomProperties = new GrapeCity.QuaveRen.PageReportModel.CustomPropertyDefinitionCollection();
		}

		public GrapeCity.QuaveRen.PageReportModel.CustomData CustomData { get; set; }

		public GrapeCity.QuaveRen.PageReportModel.CustomPropertyDefinitionCollection CustomProperties
		{
			get;
			private set;
		}

		public bool PageBreakAtStart { get; set; }

		public bool PageBreakAtEnd { get; set; }

		public bool PreventOrphanedHeader { get; set; }

		public bool PreventOrphanedFooter { get; set; }

		public bool NewSection { get; set; }

		public GrapeCity.QuaveRen.PageReportModel.Length FixedWidth { get; set; }

		public GrapeCity.QuaveRen.PageReportModel.Length FixedHeight { get; set; }

		public string OverflowName { get; set; }

		public ReportBand Header { get; set; }

		public ReportBand Footer { get; set; }

		public ReportBand Details { get; set; }

		public List<BandedGroup> Groups { get; private set; }
	}
}
