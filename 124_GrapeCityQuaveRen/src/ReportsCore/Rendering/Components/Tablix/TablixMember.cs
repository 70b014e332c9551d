/*
 * Represents one tablix axis member at render time, built from its definition member, its data
 * member and a set of flags. The constructor works out data element naming and output, page-break,
 * keep and repeat settings once, and may register an empty toggle state. Children come from a
 * callback that runs on first access and is then cached. Hidden combines the member's own
 * visibility, resolved against toggle states in the rendering context, with hiding a member whose
 * children are all hidden. Toggle lookups climb data-scope parents to find the scope whose id keys
 * the state.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Core.Rendering.Data;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
    /// <summary>
    /// A member of a dynamic axis of a tablix. One and only one member corresponds to each tablix data member but some members will 
    /// not generate any rendering constructs; non-rendered members are marked with the property <see cref="RenderMembers"/>.
    /// </summary>
    internal sealed partial class TablixMember : ITablixMember
    {
        /// <summary>
        /// Built by Once from the constructor's callback; calling it creates the children on first
        /// use and returns the same collection afterwards.
        /// </summary>
        readonly Func<IItemCollection<ITablixMember>> _makeMembers;

        #region CollectionProperties

        /// <summary>
        /// The first call runs fn, wraps its sequence as a lazy item collection, caches it and
        /// drops fn so its captured state can be released; later calls return the cached
        /// collection.
        /// </summary>
        private static Func<IItemCollection<T>> Once<T>(Func<IEnumerable<T>> fn)
        {
            IItemCollection<T> result = null;
            return () =>
            {
                if (result == null)
                {
                    result = fn().ToLazyItemCollection();
                    fn = null;
                }
                return result;
            };
        }

        #endregion

        /// <summary>
        /// A grouping name wins over the header report item's DataElementName; with neither, the
        /// result is null.
        /// </summary>
        internal static string GetDefaultDataElementName(GrapeCity.QuaveRen.PageReportModel.TablixMember memberDef)
        {
            if (memberDef.Grouping != null)
            {
                return memberDef.Grouping.Name;
            }
            else if (memberDef.TablixHeader?.CellContents?.ReportItem != null)
            {
                return memberDef.TablixHeader.CellContents.ReportItem.DataElementName;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Auto resolves to Output for a member with a header or grouping and to ContentsOnly
        /// otherwise. Any other setting goes through the shared converter together with the
        /// member's report item.
        /// </summary>
        private static DataElementOutput ConvertRdlDataElementOutput(GrapeCity.QuaveRen.PageReportModel.TablixMember memberDef)
        {
            if (memberDef.DataElementOutput == PageReportModel.DataElementOutput.Auto)
            {
                if (memberDef.TablixHeader != null || memberDef.Grouping != null)
                {
                    return DataElementOutput.Output;
                }
                else
                {
                    return DataElementOutput.ContentsOnly;
                }
            }
            else
            {
                return GrapeCity.QuaveRen.Rendering.Components.RenderTools.ConvertRdlDataElementOutput(memberDef.DataElementOutput, memberDef.GetReportItem());
            }
        }

        public TablixMember(GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext renderingContext,
            GrapeCity.QuaveRen.PageReportModel.TablixMember memberDef, TablixDataMember dataMember, Flags flags, int spanCount, Func<IEnumerable<ITablixMember>> createMembers, bool noRecChild = false)
        {
            this.Context = renderingContext;
            this.Definition = memberDef;
            string dataElementName = Definition.DataElementName;
            var isModified = !string.IsNullOrEmpty(dataElementName);
            // A DataElementName set on the definition counts as modified and replaces the default
            // name.
            string defDataElementName = isModified ? dataElementName : GetDefaultDataElementName(memberDef);

            // This branch reads Definition.Grouping without a null check, so collection members
            // are expected to have a grouping. A group "Region" gives "Region_Collection"; a null
            // default gives just "_Collection".
            if (!isModified && flags.IsCollection)
            {
                defDataElementName += "_Collection";
                this.PrintFooterAtBottom = Definition.Grouping.PrintFooterAtBottom;
            }
            else if (!flags.IsCollection && Definition.Grouping != null)
            {
                if (!string.IsNullOrEmpty(Definition.Grouping.Name))
                {
                    defDataElementName = Definition.Grouping.Name;
                }
                if (!string.IsNullOrEmpty(Definition.Grouping.DataElementName))
                {
                    defDataElementName = Definition.Grouping.DataElementName;
                }
            }
            DataElementName = defDataElementName;
            DataElementOutput = ConvertRdlDataElementOutput(Definition);
            FixedData = memberDef.FixedData;
            // Repeating on new pages and keeping with a group apply only to static members;
            // dynamic members get false and None. The cast relies on both KeepWithGroup enums
            // sharing values.
            RepeatOnNewPage = flags.IsStatic && memberDef.RepeatOnNewPage;
            KeepTogether = memberDef.KeepTogether;
            KeepWithGroup = flags.IsStatic ? (GrapeCity.QuaveRen.Extensibility.Rendering.Components.KeepWithGroup)memberDef.KeepWithGroup : GrapeCity.QuaveRen.Extensibility.Rendering.Components.KeepWithGroup.None;
            HideIfNoRows = memberDef.HideIfNoRows;
            IsColumn = flags.IsColumn;
            IsCollection = flags.IsCollection;

            // The Disabled expression is evaluated in this member's data scope, defaulting to
            // false. A disabled break gives location None and EndSection PageBreak. Without a
            // grouping, PageBreak and EndSection keep their default values.
            if (memberDef.Grouping is GroupingBase grouping)
            {
                var pageBreak = grouping.PageBreak;
                var isDisabled = dataMember.Evaluate(pageBreak.Disabled, false);
                PageBreak = isDisabled ? GrapeCity.QuaveRen.Extensibility.Rendering.Components.PageBreakLocation.None : (GrapeCity.QuaveRen.Extensibility.Rendering.Components.PageBreakLocation)pageBreak.BreakLocation;
                EndSection = isDisabled ? GrapeCity.QuaveRen.Layout.EndSection.PageBreak : pageBreak.NewPage.ToEndSection();
            }

            IsStatic = flags.IsStatic;
            IsTotal = flags.IsTotal;
            RenderMembers = true;

            // A grouped member renders its members only when the grouping's DataElementOutput is
            // explicitly Output.
            if (Definition.Grouping != null)
            {
                RenderMembers = Definition.Grouping.DataElementOutput == PageReportModel.DataElementOutput.Output;
            }
            // Collection members get no header; spanCount is passed through to the header.
            if (!flags.IsCollection && memberDef.TablixHeader != null)
            {
                TablixHeader = new TablixHeader(renderingContext, memberDef.TablixHeader, dataMember.Header, spanCount);
            }
            _makeMembers = Once(createMembers);
            DataMember = dataMember;

            string toggleTag = Definition.Visibility?.ToggleItem;
            // With noRecChild set and a toggle item present, the toggle state for this member's
            // key is marked empty, unless the key resolves to Null.
            if (noRecChild && toggleTag != null)
            {
                var key = DataMember.GetToggleItemKey(Context, Definition, toggleTag);
                if (!key.Equals(GrapeCity.QuaveRen.Rendering.Components.ReportItemKey.Null))
                {
                    Context.Interactivity.ToggleStates.SetEmptyToggle(key);
                }
            }
        }

        public GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext Context { get; private set; }
        public TablixDataMember DataMember { get; private set; }
        public GrapeCity.QuaveRen.PageReportModel.TablixMember Definition { get; private set; }
        public string DataElementName { get; private set; }
        public DataElementOutput DataElementOutput { get; private set; }
        public bool FixedData { get; private set; }
        public bool HideIfNoRows { get; private set; }
        public bool IsColumn { get; private set; }
        public bool RenderMembers { get; private set; }
        public bool IsCollection { get; private set; }
        public bool IsStatic { get; private set; }
        public bool IsTotal { get; private set; }
        public bool KeepTogether { get; private set; }
        public bool RepeatOnNewPage { get; private set; }
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.KeepWithGroup KeepWithGroup { get; private set; }
        public ITablixHeader TablixHeader { get; private set; }

        /// <summary>
        /// Forwards the data member's index.
        /// </summary>
        public int MemberCellIndex => DataMember.Index;

        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.PageBreakLocation PageBreak { get; private set; }

        public GrapeCity.QuaveRen.Layout.EndSection EndSection {get; }

        public bool PrintFooterAtBottom { get; private set; }

        /// <summary>
        /// The first read runs the creation callback; later reads reuse the cached collection.
        /// </summary>
        public IItemCollection<ITablixMember> Children => _makeMembers();

        public bool NewSection => Definition.Grouping != null && Definition.Grouping.NewSection;

        public bool IsExtraTotal => Definition.IsExtraTotal;

        public bool IsZeroSpan => Definition.IsZeroSpan;

        /// <summary>
        /// Empty for collection members or when the grouping has no label; otherwise the label
        /// expression is evaluated in the data member's scope.
        /// </summary>
        public string Label => IsCollection || !(Definition.Grouping?.Label != null) ? string.Empty : DataMember.Evaluate(Definition.Grouping.Label, string.Empty);

        public bool IsAlwaysVisible => false;

        public string ToggleItem => string.Empty;

        public bool Hidden
        {
            get
            {
                // The member's own visibility decides first; reading children happens only when it
                // is not hidden itself.
                if (IsHidden())
                {
                    return true;
                }

                // Reading Hidden creates the children and, through them, asks each child's Hidden
                // in turn. With no children the member is visible. With children [hidden, visible]
                // it is visible, and the loop stops at the first visible child.
                bool allHidden = true;
                bool hasChildren = false;
                foreach (var child in Children)
                {
                    hasChildren = true;
                    if (!child.Hidden)
                    {
                        allHidden = false;
                        break;
                    }
                }
                return hasChildren && allHidden;
            }
        }

        /// <summary>
        /// Role flags passed in by the caller; IsCollection affects naming, header creation and
        /// Label, and IsStatic affects repeat and keep settings.
        /// </summary>
        public struct Flags
        {
            public bool IsColumn;
            public bool IsStatic;
            public bool IsTotal;
            public bool IsCollection;
        }

        /// <summary>
        /// No Visibility definition, or a collection data member, means the member is never hidden
        /// on its own account.
        /// </summary>
        bool IsHidden()
        {
            if (!(this.Definition.Visibility is GrapeCity.QuaveRen.PageReportModel.Visibility visibility) || this.DataMember.IsCollection)
            {
                return false;
            }

            var defaultHidden = this.DataMember.Evaluate<bool>(visibility.Hidden);
            var isRecHierRootWithSelfToggle = this.Definition.IsRecursiveHierarchy() && this.Definition.IsSelfToggled();
            // The level-0 row of a self-toggled recursive hierarchy stays visible even when its
            // Hidden expression is true.
            if (defaultHidden && isRecHierRootWithSelfToggle && this.DataMember.GetRecursiveHierarchyLevel() == 0)
            {
                return false;
            }

            // A changed toggle state flips the default: Hidden=true plus a changed toggle gives
            // visible. Self-toggled recursive members check their ancestors instead.
            if (!string.IsNullOrEmpty(visibility.ToggleItem))
            {
                return isRecHierRootWithSelfToggle
                    ? !ItemVisibleInHierarchy(this.DataMember, visibility.ToggleItem, defaultHidden)
                    : this.IsToggleStateChanged(this.DataMember, Definition, visibility.ToggleItem) ? !defaultHidden : defaultHidden;
            }
            return defaultHidden; 
        }

        /// <summary>
        /// An unresolved scope id (-1) counts as unchanged. The state key combines the scope id,
        /// the toggle item name and the report's internal name.
        /// </summary>
        bool IsToggleStateChanged(IDataScopeInternal dataScope, object itemDef, string toggleItem)
        {
            var toggleItemId = GetToggleItemId(Context, dataScope, itemDef);
            return toggleItemId >= 0
                   && Context.Interactivity.ToggleStates.IsToggleStateChanged(new GrapeCity.QuaveRen.Rendering.Components.ReportItemKey(toggleItemId, toggleItem, Context.ReportInternalName));

        }

        /// <summary>
        /// ToggleMap gives how many scope levels to climb for this definition, and a definition
        /// missing from it returns -1. The post-decrement climbs exactly that many times, so a
        /// value of 2 means two steps. A step that lands on a collection data member climbs once
        /// more, so collection scopes are not counted. Running out of parents yields -1.
        /// </summary>
        static int GetToggleItemId(GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext context, IDataScopeInternal dataScope, object itemDef)
        {
            if (!context.ToggleMap.TryGetValue(itemDef, out int inScopeIndex)) return -1;
            while (dataScope != null && inScopeIndex-- > 0)
            {
                dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
                if (dataScope is TablixDataMember member && member.IsCollection)
                {
                    dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
                }
            }
            return dataScope?.Id ?? -1;
        }

        /// <summary>
        /// The map is read as a chain from each scope id to the next id up. The walk starts at this
        /// scope's parent, so its own toggle is not checked. Every ancestor must resolve to visible
        /// under (changed ? initialHidden : !initialHidden).
        /// </summary>
        bool ItemVisibleInHierarchy(IDataScopeInternal dataScope, string toggleItem, bool initialHiddenState)
        {
            var recursiveHierarchyMap = GetRecursiveHierarchyMap(Context, dataScope, toggleItem);
            if (recursiveHierarchyMap == null)
            {
                // Without a map, visibility is just the inverse of the initial hidden state.
                return !initialHiddenState;
            }

            var id = recursiveHierarchyMap.ContainsKey(dataScope.Id) ? recursiveHierarchyMap[dataScope.Id] : -1;
            // Ids of zero or below, or ids missing from the map, end the walk. With initialHidden
            // true and ancestors 7 and 3, both must be toggled for true, and an untoggled 3 gives
            // false.
            while (id > 0)
            {
                var rk = new GrapeCity.QuaveRen.Rendering.Components.ReportItemKey(id, toggleItem, Context.ReportInternalName);
                if (!(Context.Interactivity.ToggleStates.IsToggleStateChanged(rk) ? initialHiddenState : !initialHiddenState))
                {
                    return false;
                }
                id = recursiveHierarchyMap.ContainsKey(id) ? recursiveHierarchyMap[id] : -1;
            }
            return true;
        }
    }
}
