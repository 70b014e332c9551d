/*
 * Builds one rendered group of a banded list from its group definition and one data member, with
 * optional header and footer bands around either nested group sections or detail bands. The
 * constructor recurses: when the data grouping's first child grouping has group expressions, each
 * child data member becomes a GroupSection2 for the next group definition; otherwise each member
 * becomes a DetailBand. One of SubGroups and Details is filled and the other is set to an empty
 * collection. Layout flags are read from the definition on each access.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	// implement IBandedListGroup
	// may render a group header / footer
	// reflects a data collections
	internal sealed class GroupSection2 : RenderComponentBase, IBandedListGroup, ISectionRegion
	{
		private readonly GrapeCity.QuaveRen.Rendering.Components.BandedList.BandedList _owner;
		private readonly DataGrouping _dataGrouping;

		public GroupSection2(GrapeCity.QuaveRen.Rendering.Components.BandedList.BandedList list, PageReportModel.BandedListGroup definition, TablixMemberScope dataMember, DataGrouping dataGrouping)
		{
			// All four arguments are required because later steps dereference each one, so a null
			// fails here with the argument's name rather than deeper in construction.
			if (list == null)
				throw new ArgumentNullException("list");
			if (definition == null)
				throw new ArgumentNullException("definition");
			if (dataMember == null)
				throw new ArgumentNullException("dataMember");
			if (dataGrouping == null)
				throw new ArgumentNullException("dataGrouping");
			_owner = list;
			_dataGrouping = dataGrouping;
			Definition = definition;

			if (definition.Header != null)
			{
				this.GroupHeader = new HeaderBand(list, definition.Header, dataMember);
				if (this.GroupHeader.RepeatOnNewPage && this.GroupHeader.PageBreakAtEnd)
					throw new InvalidOperationException(string.Format("HeaderBand of '{0}' cannot force a page break at end and repeat on each page.", ((HeaderBand)this.GroupHeader).DataScope.Name));
			}
			if (definition.Footer != null)
			{
				this.GroupFooter = new FooterBand(list, definition.Footer, dataMember);
				// A footer that repeats on every page cannot also demand a page break before
				// itself, so such a definition is rejected while the section is built.
				if (this.GroupFooter.RepeatOnNewPage && this.GroupFooter.PageBreakAtStart)
					throw new InvalidOperationException(string.Format("FooterBand of '{0}' cannot force a page break at start and repeat on each page.", ((FooterBand)this.GroupFooter).DataScope.Name));
			}
			// A lone member marked as a collection acts as a wrapper, so its children are used
			// instead. For example, one collection member holding three members yields three
			// sub-sections or three detail bands.
			var memberCollection = dataMember.Members.Count == 1 && dataMember.Members[0].IsCollection ? dataMember.Members[0].Members : dataMember.Members;
			var subGroup = dataGrouping.DataGroupings.FirstOrDefault();
			if (subGroup != null && subGroup.Grouping != null && subGroup.Grouping.GroupExpressions.Any())
			{
				// Nested sections use the group definition that follows this one in the list's
				// group order, pairing the child data grouping with the next definition level.
				var idx = list.Definition.Groups.IndexOf(definition);
				var nextGroup = list.Definition.Groups[idx + 1];
				SubGroups = memberCollection.Select(m => new GroupSection2(list, nextGroup, m, subGroup)).Cast<IBandedListGroup>().ToItemCollection();
				Details = ItemCollectionExtensions.Empty<IBand>();
			}
			else
			{
				SubGroups = ItemCollectionExtensions.Empty<IBandedListGroup>();
				Details = memberCollection.Select(m => new GrapeCity.QuaveRen.Rendering.Components.BandedList.DetailBand(_owner, m)).Cast<IBand>().ToItemCollection();
			}
		}

		public PageReportModel.BandedListGroup Definition { get; private set; }
		public string Name => Definition.Name;
		public IHeaderBand GroupHeader { get; private set; }
		public IFooterBand GroupFooter { get; private set; }
		public bool PageBreakAtStart => Definition.PageBreakAtStart;
		public bool PageBreakAtEnd => Definition.PageBreakAtEnd;
		public bool NewSection => Definition.NewSection;
		public bool Hidden => false;
		public bool KeepTogether => Definition.KeepTogether;
		public bool PreventOrphanedHeader => Definition.PreventOrphanedHeader;
		public bool PreventOrphanedFooter => Definition.PreventOrphanedFooter;
		public IItemCollection<IBandedListGroup> SubGroups { get; private set; }
		public IItemCollection<IBand> Details { get; private set; }
		/// <summary>
		/// Falls back to the element name plus "_Collection". With no names set and a group Name of
		/// "G1", this gives "G1_Collection".
		/// </summary>
		public string DataCollectionName => !string.IsNullOrEmpty(_dataGrouping.Grouping.DataCollectionName) ? _dataGrouping.Grouping.DataCollectionName : DataElementName + "_Collection";
		public string DataElementName => !string.IsNullOrEmpty(_dataGrouping.Grouping.DataElementName) ? _dataGrouping.Grouping.DataElementName : this.Name;
		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput DataElementOutput => GrapeCity.QuaveRen.Rendering.Components.RenderTools.ConvertRdlDataElementOutput(_dataGrouping.Grouping.DataElementOutput, _owner.ReportItemDefinition);

	}
}
