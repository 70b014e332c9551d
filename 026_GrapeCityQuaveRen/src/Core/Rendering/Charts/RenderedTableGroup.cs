/*
 * Represents one instance of a table grouping level for rendering: the table, the index of its
 * grouping in the table definition, and this instance's data scope. Sub-groups, the details scope,
 * header, footer and details are resolved on demand from that scope through the table's factory
 * methods. Only sub-groups and the details scope are cached after the first read. Header and
 * footer become empty row sets when no detail row exists anywhere below the group. Visibility
 * combines the Hidden expression with a toggle state that is looked up on a parent scope.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using CustomPropertyCollection = GrapeCity.QuaveRen.Extensibility.Rendering.CustomPropertyCollection;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class RenderedTableGroup : RenderComponentBase, ITableGroup, IToggleReceiver, IDocumentMapItem, ISectionRegion, IGroup
	{
		/// <summary>
		/// Index into Table.Definition.TableGroups. The next index is the child level, and only the
		/// last index owns the details.
		/// </summary>
		private readonly int _groupIndex;
		private GroupMember _dataScope;
		private GrapeCity.QuaveRen.Rendering.Components.Table.Table _table;
		private IItemCollection<ITableGroup> _subGroups;

		internal RenderedTableGroup(GrapeCity.QuaveRen.Rendering.Components.Table.Table table, int groupIndex, GroupMember data)
		{
			Table = table;
			_groupIndex = groupIndex;
			DataScope = data;
		}

		public GrapeCity.QuaveRen.PageReportModel.TableGroup Definition
		{
			get { return Table.Definition.TableGroups[_groupIndex]; }
		}

		public GroupMember DataScope
		{
			get { return _dataScope; }
			private set { _dataScope = value; }
		}

		ITable ITableGroup.Table
		{
			get { return Table; }
		}

		public GrapeCity.QuaveRen.Rendering.Components.Table.Table Table
		{
			get { return _table; }
			private set { _table = value; }
		}

		public IItemCollection<ITableGroup> SubGroups
		{
			get
			{
				// The loop body returns on its first pass, so only grouping index + 1 is used. For
				// example, with three groupings, group 0 builds its children from grouping 1's
				// region in its own scope. At the last level the loop never runs, and an empty
				// collection is cached.
				if (_subGroups == null)
				{
					int groupIdx = _groupIndex + 1;

					for (int i = groupIdx; i < Table.Definition.TableGroups.Count; ++i)
					{
						var grouping = Table.Definition.TableGroups[i];
						var scope = (GroupDataScope)DataScope.GetRegion(grouping.Grouping.Name);
						_subGroups = Table.CreateGroups(scope, i);
						return _subGroups;
					}

					_subGroups = ItemCollectionExtensions.Empty<ITableGroup>();
				}
				return _subGroups;
			}
		}

		private GroupDataScope _detailsScope;
		/// <summary>
		/// Only the last grouping level resolves a details scope. At other levels the field stays
		/// null and the checks run again on every read. Details without a grouping are looked up
		/// with an empty region name.
		/// </summary>
		private GroupDataScope DetailsScope
		{
			get
			{
				if (_detailsScope == null)
				{
					if (Table.Definition.Details is Details details)
					{
						if (_groupIndex == Table.Definition.TableGroups.Count - 1)
							_detailsScope = (GroupDataScope)DataScope.GetRegion(details.Grouping?.Name ?? string.Empty);
					}
				}

				return _detailsScope;
			}
		}

		public ITableHeaderFooterRows Header
		{
			get
			{
				// With detail rows below, the table builds the real rows from this instance's
				// scope. Otherwise the definition's repeat and bottom flags are kept but no rows
				// are produced.
				if (!NoDetailOnAllGroups)
					return Table.CreateHeaderFooter(Definition.Header, DataScope);
				return new HeaderFooterRows(Definition.Header, Enumerable.Empty<ITableRow>());
			}
		}

		public ITableHeaderFooterRows Footer
		{
			get
			{
				if (!NoDetailOnAllGroups)
					return Table.CreateHeaderFooter(Definition.Footer, DataScope);
				return new HeaderFooterRows(Definition.Footer, Enumerable.Empty<ITableRow>());
			}
		}

		/// <summary>
		/// At the last level this is the details scope's NoRows. Above it, the value is true only
		/// when sub-groups exist and each one is true in turn. Example: for groups A&gt;B where
		/// every B instance has no detail rows, A is true and A's header and footer are emptied. A
		/// level with neither sub-groups nor a details scope counts as having detail.
		/// </summary>
		private bool NoDetailOnAllGroups
			=> DetailsScope != null ? DetailsScope.NoRows : (SubGroups.Any() && SubGroups.Cast<RenderedTableGroup>().All(tg => tg.NoDetailOnAllGroups));

		public IItemCollection<ITableDetail> Details
		{
			get
			{
				if (Table.Definition.Details != null && _groupIndex == Table.Definition.TableGroups.Count - 1)
					return Table.CreateDetails(DetailsScope);
				return ItemCollectionExtensions.Empty<ITableDetail>();
			}
		}

        public DataElementOutput DetailDataElementOutput
		{
			get
			{
				if (Table == null)
					return DataElementOutput.NoOutput;
				return RenderTools.ConvertRdlDataElementOutput(Table.Definition.DetailDataElementOutput,
					Table.Definition);
			}
		}

		public string DetailDataCollectionName
		{
			get
			{
				if (Table == null)
					return null;
				// Fallback order: the table's own name, then the details grouping's name plus
				// "_Collection" when that grouping has group expressions, else
				// "Detail_Collection".
				string name = Table.Definition.DetailDataCollectionName;
				if (string.IsNullOrEmpty(name))
				{
					var details = Table.Definition.Details;
					if (details != null && details.Grouping.GroupExpressions.Count > 0)
						name = details.Grouping.Name + "_Collection";
					else
						name = "Detail_Collection";
				}
				return name;
			}
		}

		public string DetailDataElementName
		{
			get
			{
				if (Table == null)
					return null;
				string name = Table.Definition.DetailDataElementName;
				if (string.IsNullOrEmpty(name))
				{
					var details = Table.Definition.Details;
					if (details != null && details.Grouping.GroupExpressions.Count > 0)
						name = Table.Definition.Details.Grouping.Name;
					else
						name = "Detail";
				}
				return name;
			}
		}


		#region ITableGroup
		public bool KeepTogether
		{
			get { return Definition.KeepTogether; }
		}

		public string DataCollectionName
		{
			get
			{
				string value = Definition.Grouping.DataCollectionName;
				// Example: a grouping named Region with no DataCollectionName gives
				// "Region_Collection".
				if (string.IsNullOrEmpty(value))
					value = Definition.Grouping.Name + "_Collection";
				return value;
			}
		}

		public string DataElementName
		{
			get
			{
				string value = Definition.Grouping.DataElementName;
				if (string.IsNullOrEmpty(value))
					value = Definition.Grouping.Name;
				return value;
			}
		}

		public bool PageBreakAtStart
		{
			// A table group without a grouping never breaks.
			get { return (Definition.Grouping != null) && (Definition.Grouping.PageBreak.BreakLocation is BreakLocation.Start or BreakLocation.StartAndEnd); }
		}

		// The model reads a table grouping's PageBreakAtEnd as Between (a break after each instance but the last one, whose
		// break the table's end takes): the layout breaks after the group for it too.
		public bool PageBreakAtEnd
		{
			get { return (Definition.Grouping != null) && (Definition.Grouping.PageBreak.BreakLocation is BreakLocation.End or BreakLocation.StartAndEnd or BreakLocation.Between); }
		}

		public string Label
		{
			get
			{
				if (Definition.Grouping == null)
					return string.Empty;

				// The label expression is evaluated in this instance's data scope, so each
				// instance gets its own label.
				return DataScope.Evaluate<string>(Definition.Grouping.Label);
			}
		}
		#endregion

		/// <summary>
		/// Yields details first, then header cells, then footer cells. Header and Footer are not
		/// cached, so each enumeration has the table build them again and reruns the no-detail
		/// check.
		/// </summary>
		public override IEnumerable<IRenderComponent> RenderComponents
		{
			get
			{
				foreach (var detail in Details)
				{
					yield return detail;
				}
				foreach (var cell in Header.SelectMany(row => row.Cells))
				{
					yield return cell;
				}
				foreach (var cell in Footer.SelectMany(row => row.Cells))
				{
					yield return cell;
				}
			}
		}
		public bool NewSection => Definition.Grouping != null && Definition.Grouping.NewSection;

        public bool PreventOrphanedFooter
        {
            get
            {
                return Definition.PreventOrphanedFooter;
            }
        }

        #region IGroup Members
        /// <summary>
        /// The IGroup view returns fixed values, unlike the public DataCollectionName, which builds
        /// a name. CustomProperties hands out a new empty collection on every read.
        /// </summary>
        DataElementOutput IGroup.DataElementOutput
        {
            get { return DataElementOutput.ContentsOnly; }
        }

        object IGroup.LabelValue
        {
            get { return this.Label; }
        }

        string IGroup.Custom
        {
            get { return null; }
        }

        string IGroup.Name
        {
            get { return this.Definition.Grouping.Name; }
        }

        string IGroup.DataCollectionName
        {
            get { return null; }
        }

        CustomPropertyCollection IGroup.CustomProperties
        {
            get { return new CustomPropertyCollection(); }
        }
        #endregion

        public bool Hidden
        {
            get
            {
                var visibility = Definition.Visibility;
                if (visibility != null)
                {
                    // When the toggle state of the matching scope has changed, the evaluated value
                    // is inverted: hidden becomes shown and shown becomes hidden. Without a
                    // Visibility the group is always shown.
                    var hidden = DataScope.Evaluate<bool>(visibility.Hidden);

                    if (!string.IsNullOrEmpty(visibility.ToggleItem))
                    {
                        if (ScopeInToggleState(DataScope, Definition, visibility.ToggleItem))
                            return !hidden;

                    }
                    return hidden;
                }
                return false;
            }
        }

        private bool ScopeInToggleState(IDataScopeInternal dataScope, object itemDef, string toggleItem)
        {
            var reportContext = Table.RenderingContext;
            // ToggleMap gives, for this definition, how many parent levels up the toggle state is
            // stored. For example, a depth of 2 checks the grandparent scope. A definition missing
            // from the map counts as not toggled.
            if (!reportContext.ToggleMap.TryGetValue(itemDef, out var depth))
                return false;

            while (dataScope != null && depth-- > 0)
            {
                // Only the first parent is followed at each step. If the walk runs out of parents
                // before the depth is used up, the result is false.
                dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
            }

            if (dataScope != null)
                return reportContext.Interactivity.ToggleStates.IsToggleStateChanged(new ReportItemKey(dataScope.Id, toggleItem, reportContext.ReportInternalName));

            return false;
        }

        public string ToggleItem => Definition.Visibility.IfNotNull(v => v.ToggleItem);
    }
}
