/*
 * Builds the render-time tree for one group of a banded list from its definition, a tablix data
 * member and a data grouping, and exposes the group's layout and data-output settings. The
 * constructor creates optional header and footer bands and throws when a band's page break
 * conflicts with repeating on each page. If the first child data grouping has group expressions,
 * it recurses into a nested group for each member; otherwise it creates one detail band per
 * member. Only the bands and child collections are built once, in the constructor; every other
 * property reads the definition or the grouping on each call.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Data;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;

namespace GrapeCity.QuaveRen.Rendering.Components.BandedList
{
	internal sealed class BandedListGroup : RenderComponent, IBandedListGroup, ISectionRegion
	{
		private readonly BandedList _owner;
		private readonly DataGrouping _dataGrouping;

		public BandedListGroup(BandedList list, PageReportModel.BandedListGroup definition, TablixDataMember dataMember, DataGrouping dataGrouping)
		{
			if (list == null)
				throw new ArgumentNullException(nameof(list));
			if (definition == null)
				throw new ArgumentNullException(nameof(definition));
			if (dataMember == null)
				throw new ArgumentNullException(nameof(dataMember));
			if (dataGrouping == null)
				throw new ArgumentNullException(nameof(dataGrouping));

			_owner = list;
			_dataGrouping = dataGrouping;
			Definition = definition;
			if (definition.Header != null)
			{
				GroupHeader = new HeaderBand(list, definition.Header, dataMember);
				// A repeating header may only break before itself: End or StartAndEnd together
				// with RepeatOnNewPage throws, naming the header's data scope.
				if (GroupHeader.RepeatOnNewPage && (GroupHeader?.PageBreak == PageBreakLocation.End || GroupHeader?.PageBreak == PageBreakLocation.StartAndEnd))
					throw new InvalidOperationException(string.Format("HeaderBand of '{0}' cannot force a page break at end and repeat on each page.",
						((HeaderBand)GroupHeader).DataScope.Name));
			}

			if (definition.Footer != null)
			{
				GroupFooter = new FooterBand(list, definition.Footer, dataMember);
				// Mirrors the header rule: a repeating footer may not break at Start or
				// StartAndEnd.
				if (GroupFooter.RepeatOnNewPage && (GroupFooter?.PageBreak == PageBreakLocation.Start || GroupFooter?.PageBreak == PageBreakLocation.StartAndEnd))
					throw new InvalidOperationException(string.Format("FooterBand of '{0}' cannot force a page break at start and repeat on each page.",
						((FooterBand)GroupFooter).DataScope.Name));
			}

			// When the data member holds a single collection member, that wrapper level is skipped
			// and its children are used as the group instances; otherwise the data member's own
			// members are used directly.
			var members = dataMember.Members.Count == 1 && dataMember.Members[0].IsCollection
				? dataMember.Members[0].Members
				: dataMember.Members;
			// Only the first child grouping is examined, and it counts as a subgroup only if it
			// has a Grouping with at least one group expression; otherwise members become detail
			// bands.
			var subGroup = dataGrouping.DataGroupings.FirstOrDefault();
			if (subGroup != null && subGroup.Grouping != null && subGroup.Grouping.GroupExpressions.Any())
			{
				// there is a subgroup
				var groupIndex = list.Definition.Groups.IndexOf(definition);
				// The nested group's definition is the entry after this one in the list's Groups,
				// so definitions are consumed in nesting order; for example, the group at index 0
				// recurses with Groups[1].
				var nextGroup = list.Definition.Groups[groupIndex + 1];

				// recurse with the members of this data grouping
				SubGroups = members
					.Select(m => new BandedListGroup(list, nextGroup, m, subGroup))
					.Cast<IBandedListGroup>()
					.ToItemCollection();
				// A group has either subgroups or detail bands, never both; the unused collection
				// is set to an empty one rather than null.
				Details = ItemCollectionExtensions.Empty<IBand>();
			}
			else
			{
				// no subgroups
				SubGroups = ItemCollectionExtensions.Empty<IBandedListGroup>();
				Details = members
					.Select(m => new DetailBand(_owner, m))
					.Cast<IBand>()
					.ToItemCollection();
			}
		}

		public PageReportModel.BandedListGroup Definition { get; private set; }

		public string Name
		{
			get { return Definition.Name; }
		}

		public IHeaderBand GroupHeader { get; private set; }

		public IFooterBand GroupFooter { get; private set; }

		public bool PageBreakAtStart
		{
			// PageBreakAtStart and PageBreakAtEnd are both true for StartAndEnd.
			get { return Definition.PageBreak.BreakLocation == BreakLocation.Start || Definition.PageBreak.BreakLocation == BreakLocation.StartAndEnd; }
		}

		public bool PageBreakAtEnd
		{
			get { return Definition.PageBreak.BreakLocation == BreakLocation.End || Definition.PageBreak.BreakLocation == BreakLocation.StartAndEnd; }
		}

		public PageBreakLocation PageBreak
		{
			// The model's BreakLocation is cast by numeric value to PageBreakLocation.
			get { return (PageBreakLocation)Definition.PageBreak.BreakLocation; }
		}

		public EndSection EndSection
		{
			get { return Definition.PageBreak.NewPage.ToEndSection(); }
		}

		public bool NewSection
		{
			get
			{
				return
					Definition.NewSection;
			}
		}

		public bool Hidden
		{
			get { return false; }
		}

		public bool KeepTogether
		{
			get { return Definition.KeepTogether; }
		}

		public bool PreventOrphanedHeader
		{
			get { return Definition.PreventOrphanedHeader; }
		}

		public bool PreventOrphanedFooter
		{
			get { return Definition.PreventOrphanedFooter; }
		}

		public IItemCollection<IBandedListGroup> SubGroups { get; private set; }

		public IItemCollection<IBand> Details { get; private set; }

		public string DataCollectionName
		{
			get
			{
				// Falls back to DataElementName plus "_Collection", and DataElementName itself
				// falls back to the definition's Name; for example, a group named "Region" with
				// neither name set yields "Region_Collection".
				var name = _dataGrouping.Grouping.DataCollectionName;
				return !string.IsNullOrEmpty(name)
					? name
					: DataElementName + "_Collection";
			}
		}

		public string DataElementName
		{
			get
			{
				var name = _dataGrouping.Grouping.DataElementName;
				return !string.IsNullOrEmpty(name) ? name : Name;
			}
		}

		public DataElementOutput DataElementOutput
		{
			// The owning list's report item definition is passed along as context for the
			// output-mode conversion.
			get { return RenderTools.ConvertRdlDataElementOutput(_dataGrouping.Grouping.DataElementOutput, _owner.ReportItemDefinition); }
		}
	}
}
