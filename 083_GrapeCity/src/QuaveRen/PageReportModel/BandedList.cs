/*
 * Describes a banded list report item made of header, footer and detail bands plus a list of
 * groups, with page-break, orphan-control and section flags.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using GrapeCity.QuaveRen.Extensibility.Definition.Components;

	internal sealed class BandedList : ReportItem
	{
		/// <summary>
		/// Groups and CustomProperties are created here and cannot be replaced from outside. The
		/// bands, CustomData, sizes and OverflowName stay at their defaults until they are set.
		/// </summary>
		public BandedList()
		{
			Groups = new List<BandedListGroup>();
			CustomProperties = new CustomPropertyDefinitionCollection();
		}

		public CustomData CustomData { get; set; }
		public CustomPropertyDefinitionCollection CustomProperties { get; private set; }
		public bool PageBreakAtStart { get; set; }
		public bool PageBreakAtEnd { get; set; }
		public bool PreventOrphanedHeader { get; set; }
		public bool PreventOrphanedFooter { get; set; }
		public bool NewSection { get; set; }

		public Length FixedWidth { get; set; }
		public Length FixedHeight { get; set; }
		public string OverflowName { get; set; }
		public Band Header { get; set; }
		public Band Footer { get; set; }
		public Band Details { get; set; }
		public List<BandedListGroup> Groups { get; private set; }
	}
}
