/*
 * Defines the band renderers of a banded list and the list renderer that assembles them.
 * BandedList loads its model from a custom report item, then builds a list-level header and footer
 * over the whole data scope. It also builds either top-level GroupSection2 objects or one
 * DetailBand per row member. Each Band compiles its program from its definition and data scope,
 * and creates report items and style through the owner's rendering context. Visibility can be
 * inverted by a toggle whose state is read at a scope found by climbing parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.BandedList
{
	internal abstract class Band : ReportItemRendererBase, IBand
	{
		private readonly BandedList _owner;
		private readonly IDataScopeInternal _data;
		
		protected Band(BandedList owner, PageReportModel.Band definition, IDataScopeInternal data) : base(owner.RenderingContext.GetProgram(definition, data), data)
		{
			_owner = owner;
			Definition = definition;
			_data = data;
		}

		internal PageReportModel.Band Definition { get; private set; }

		#region IBand

		public bool CanGrow => Definition.CanGrow;
		public bool CanShrink => Definition.CanShrink;
		public bool KeepTogether => Definition.KeepTogether;
		public bool PageBreakAtStart => Definition.PageBreakAtStart;
		/// <summary>
		/// A header or footer that repeats on new pages reports no page break at its end, whatever
		/// the definition says. Other bands return the definition's value.
		/// </summary>
		public bool PageBreakAtEnd => this is HeaderBand header && header.RepeatOnNewPage || this is FooterBand footer && footer.RepeatOnNewPage ? false : Definition.PageBreakAtEnd;

		public IEnumerable<IReportItem> ReportItems => _owner.RenderingContext.CreateReportItems(Definition.ReportItems, _data);
		public IStyle Style => _owner.RenderingContext.CreateStyle(Definition.Style, _data);

		#endregion

		#region IReportItem

		public override bool Hidden
		{
			get
			{
				// Without a visibility definition the band is shown. With a toggle item, the
				// result of the compiled hidden expression is flipped when the toggle state for
				// the matching scope has changed.
				PageReportModel.Visibility visibility = ReportItemDefinition.Visibility;
				if (visibility != null)
				{
					if (string.IsNullOrEmpty(visibility.ToggleItem))
						return Program.Hidden.Invoke(DataScope);
					else
					{
						if (!IsToggleStateChanged(DataScope, ReportItemDefinition, visibility.ToggleItem))
							return Program.Hidden.Invoke(DataScope);
						else
							return !Program.Hidden.Invoke(DataScope);
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Reads a level count for the item from the toggle map and climbs that many parents,
		/// skipping collection members, which do not count as a level. It then asks the
		/// interactivity toggle states about that scope. For a level of 2, the loop climbs twice
		/// and breaks on the third pass. It returns false when the item has no entry or the climb
		/// runs out of parents.
		/// </summary>
		private bool IsToggleStateChanged(IDataScopeInternal dataScope, object itemDef, string toggleItem)
		{
			var renderingContext = _owner.RenderingContext;
			if (renderingContext.ReportStore.ToggleMap.TryGetValue(itemDef, out var level))
			{
				while (dataScope != null)
				{
					if (level-- <= 0)
						break;
					dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
					if (dataScope is TablixMemberScope member && member.IsCollection)
						dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
				}
				if (dataScope != null)
					return renderingContext.Interactivity.ToggleStates.IsToggleStateChanged(new ReportItemKey(dataScope.Id, toggleItem, renderingContext.ReportInternalName));
			}
			return false;
		}
		#endregion
	}

	internal sealed class HeaderBand : Band, IHeaderBand
	{
		internal HeaderBand(BandedList owner, PageReportModel.Band definition, IDataScopeInternal data) : base(owner, definition, data)
		{ }
		/// <summary>
		/// Only another header band can be equal. The comparison itself is delegated to the base,
		/// and GetHashCode delegates likewise, so the two stay consistent.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is IHeaderBand header)
				return base.Equals(header);
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#region IHeaderBand

		public bool RepeatOnNewPage => Definition.RepeatOnNewPage;

		#endregion
	}

	internal sealed class FooterBand : Band, IFooterBand
	{
		internal FooterBand(BandedList owner, PageReportModel.Band definition, IDataScopeInternal data) : base(owner, definition, data)
		{ }

		public override bool Equals(object obj)

		{
			if (obj is IFooterBand footer)
				return base.Equals(footer);
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region IFooterBand

		public bool RepeatOnNewPage => Definition.RepeatOnNewPage;

		public bool PrintAtBottom => Definition.PrintAtBottom;

		#endregion
	}

	internal sealed class DetailBand : Band
	{
		/// <summary>
		/// Every detail band shares the list's single Details definition; instances differ only by
		/// data scope.
		/// </summary>
		internal DetailBand(BandedList owner, IDataScopeInternal data)
			: base(owner, owner.Definition.Details, data)
		{}
}

	internal sealed class BandedList : ReportItemRendererBase, IBandedList, ISectionRegion
	{
		/// <summary>
		/// The report item must be a custom report item and the scope a tablix data scope, or the
		/// casts throw.
		/// </summary>
		public BandedList(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
			var classic = (CustomReportItem)ReportItemDefinition;
			this.Definition = BandedListLoader.FromCustomReportItem(classic);
			Init(classic, (TablixDataScope)dataScope);
		}

		public PageReportModel.BandedList Definition { get; private set; }

		public sealed override bool KeepTogether => Definition.KeepTogether;

		#region IBandedList implementation

		public IHeaderBand Header { get; private set; }
		public IFooterBand Footer { get; private set; }
		public IItemCollection<IBandedListGroup> Groups { get; private set; }
		public IItemCollection<IBand> Details { get; private set; }

		#endregion

		#region ISectionRegion implementation

		public bool PreventOrphanedHeader => Definition.PreventOrphanedHeader;
		public bool PreventOrphanedFooter => Definition.PreventOrphanedFooter;
		public bool PageBreakAtStart => Definition.PageBreakAtStart;
		public bool PageBreakAtEnd => Definition.PageBreakAtEnd;
		public bool NewSection => Definition.NewSection;

		#endregion

		#region IPageRegion implementation

		public Length FixedWidth => Definition.FixedWidth;
		public Length FixedHeight => Definition.FixedHeight;

		#endregion

		#region IOverflowItem implementation

		public string OverflowName => Definition.OverflowName;

		#endregion
		public bool ConsumeWhiteSpace
		{
			get
			{
				// The parent report's setting takes precedence. Otherwise the list's own
				// ConsumeWhiteSpace custom property must be the text "True", compared ignoring
				// case, and a missing property means false.
				if (this.ParentReport.ConsumeContainerWhitespace)
					return true;
				if (this.Definition.CustomProperties["ConsumeWhiteSpace"] == null)
					return false;
				return this.Definition.CustomProperties["ConsumeWhiteSpace"].Value.ToString().Equals("True", StringComparison.InvariantCultureIgnoreCase);
			}
		}
		private void Init(CustomReportItem item, TablixDataScope data)
		{
			if (Definition.Header != null)
			{
				Header = new HeaderBand(this, Definition.Header, data);
			}
			if (Definition.Footer != null)
			{
				Footer = new FooterBand(this, Definition.Footer, data);
			}
			// With no body data, Groups and Details are both empty, while any header and footer
			// created above remain.
			if (data.Data.Body.Any())
			{
				var list = data.RowMembers.First();
				if ((Definition.Groups.Any()))
				{
					// Top-level groups pair the first row grouping of the custom data with the
					// first group definition. GroupSection2 then builds the deeper levels itself.
					var grouping = item.CustomData.DataRowGroupings[0];
					var def = Definition.Groups.First();
					Groups = list.Members.Select(m => new GroupSection2(this, def, m, grouping)).Cast<IBandedListGroup>().ToItemCollection();
					Details = ItemCollectionExtensions.Empty<IBand>();
				}
				else
				{
					Groups = ItemCollectionExtensions.Empty<IBandedListGroup>();
					Details = list.Members.Select(m => new DetailBand(this, m)).Cast<IBand>().ToLazyItemCollection();
				}
			}
			else
			{
				Groups = ItemCollectionExtensions.Empty<IBandedListGroup>();
				Details = ItemCollectionExtensions.Empty<IBand>();
			}
		}
	}
}
