/*
 * Wraps one tablix row or column member definition with its evaluated data scope and exposes it to
 * the renderer as an ITablixMember. The constructor settles the layout and export properties once,
 * evaluating the page-break expression against the data scope. Child members are built lazily on
 * the first read of Children and then cached. Hidden is computed on each read: the member's own
 * Visibility and toggle state come first, then a member with children is hidden only when every
 * child reports hidden.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
  using GrapeCity.QuaveRen.PageReportModel;
  using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
  using GrapeCity.QuaveRen.Expressions;
  using System.Collections.Generic;
  using System;
  using GrapeCity.Enterprise.Data.DataEngine.Expressions;
  using GrapeCity.Enterprise.Data.DataEngine.Extensions;
  using GrapeCity.QuaveRen.Rendering;
  using GrapeCity.QuaveRen.Rendering.Components;
  using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
  using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
  using System.Linq;
  using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
  using KeepWithGroup = GrapeCity.QuaveRen.Extensibility.Rendering.Components.KeepWithGroup;

  internal sealed partial class TablixMemberNode : ITablixMember, IToggleReceiver, ISectionRegion, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDocumentMapItem
  {
    public struct Flags
    {
      public bool IsColumn;

      /// <summary>
      /// Only static members honour RepeatOnNewPage and KeepWithGroup from the definition; dynamic
      /// members get false and None.
      /// </summary>
      public bool IsStatic;
      public bool IsTotal;
      public bool IsCollection;
    }

    private readonly Func<IItemCollection<ITablixMember>> childrenFactory;
    private GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext context;
    private TablixMemberScope dataMember;
    private TablixMember definition;
    private string dataElementName;
    private DataElementOutput dataElementOutput;
    private bool fixedData;

    private bool hideIfNoRows;

    private bool isColumn;
    private bool renderMembers;
    private bool isCollection;
    private bool isStatic;
    private bool isTotal;
    private bool keepTogether;
    private bool repeatOnNewPage;
    private KeepWithGroup keepWithGroup;
    private ITablixHeader tablixHeader;
    private PageBreakLocation pageBreak;
    private bool printFooterAtBottom;

    public TablixMemberNode(GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext renderingContext, TablixMember memberDef, TablixMemberScope dataMember, Flags flags, int spanCount, Func<IEnumerable<ITablixMember>> createMembers, bool noRecChild = false)
    {
      Context = renderingContext;
      Definition = memberDef;

      string dataElementName = Definition.DataElementName;
      var noDataElementName = string.IsNullOrEmpty(dataElementName);
      // For a non-collection member with a grouping, the grouping's Name and then its
      // DataElementName override this name below, even one set on the member; e.g. member name
      // "Row" with grouping name "G1" and no grouping DataElementName gives "G1".
      string elementName = noDataElementName ? TablixMemberNode.ResolveDataElementName(memberDef) : dataElementName;

      if (noDataElementName && flags.IsCollection)
      {
        elementName += "_Collection";
        PrintFooterAtBottom = Definition.Grouping.PrintFooterAtBottom;
      }
      else if (!flags.IsCollection && Definition.Grouping != null)
      {
        if (!string.IsNullOrEmpty(Definition.Grouping.Name))
        {
          elementName = Definition.Grouping.Name;
        }

        if (!string.IsNullOrEmpty(Definition.Grouping.DataElementName))
        {
          elementName = Definition.Grouping.DataElementName;
        }
      }

      DataElementName = elementName;
      DataElementOutput = GetDataElementOutput(Definition);
      FixedData = memberDef.FixedData;
      RepeatOnNewPage = flags.IsStatic && memberDef.RepeatOnNewPage;
      KeepTogether = memberDef.KeepTogether;
      KeepWithGroup = flags.IsStatic ? (KeepWithGroup)memberDef.KeepWithGroup : KeepWithGroup.None;
      HideIfNoRows = memberDef.HideIfNoRows;
      IsColumn = flags.IsColumn;
      IsCollection = flags.IsCollection;

      if (memberDef.Grouping != null)
      {
        var pageBreak = memberDef.Grouping.PageBreak;
        // Disabled is evaluated in this member's data scope with false as the fallback; when it
        // yields true the break becomes None. Members without a grouping keep the default
        // PageBreak.
        var pageBreakDisabled = dataMember.Evaluate(pageBreak.Disabled, false);
        PageBreak = (PageBreakLocation)(pageBreakDisabled ? BreakLocation.None : pageBreak.BreakLocation);
      }

      IsStatic = flags.IsStatic;
      IsTotal = flags.IsTotal;

      RenderMembers = true;
      if (Definition.Grouping != null)
      {
        // Any grouping output other than Output turns member rendering off; members without a
        // grouping always render.
        RenderMembers = Definition.Grouping.DataElementOutput == PageReportModel.DataElementOutput.Output;
      }

      // Collection members get no header model; the header is built with the header scope of
      // dataMember and the given span count.
      if (!flags.IsCollection && memberDef.TablixHeader != null)
      {
        TablixHeader = new TablixHeaderModel(renderingContext, memberDef.TablixHeader,
          dataMember.Header, spanCount);
      }

      childrenFactory = CreateLazyItemCollection(createMembers);
      DataMember = dataMember;

      var toggleName = Definition.Visibility.IfNotNull(v => v.ToggleItem);
      // When noRecChild is set and the visibility names a toggle item, the resolved key is
      // registered as an empty toggle; a key equal to ReportItemKey.Null is skipped.
      if (noRecChild && toggleName != null)
      {
        var itemKey = ScopeExtensions.GetToggleItemKey(DataMember, Context, Definition, toggleName);
        if (!itemKey.Equals(ReportItemKey.Null))
          Context.Interactivity.ToggleStates.SetEmptyToggle(itemKey);
      }
    }

    /// <summary>
    /// Returns a closure that runs fn on its first call, wraps the sequence with
    /// ToLazyItemCollection, and returns that same collection on every later call.
    /// </summary>
    private static Func<IItemCollection<T>> CreateLazyItemCollection<T>(Func<IEnumerable<T>> fn)
    {
      var result = default(IItemCollection<T>);
      return () =>
      {
        if (result == null)
        {
          result = fn().ToLazyItemCollection();
          // Dropping fn releases the captured member factory once the collection exists.
          fn = null;
        }
        return result;
      };
    }

    /// <summary>
    /// The grouping name takes priority; without a grouping, the DataElementName of the report item
    /// in the header cell is used, or null when any link in that chain is missing.
    /// </summary>
    internal static string ResolveDataElementName(TablixMember memberDef)
      => memberDef.Grouping != null
        ? memberDef.Grouping.Name
        : memberDef.TablixHeader?.CellContents?.ReportItem?.DataElementName;

    public GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext Context
    {
      get => context;
      private set => context = value;
    }

    public TablixMemberScope DataMember
    {
      get => dataMember;
      private set => dataMember = value;
    }


    public TablixMember Definition
    {
      get => definition;
      private set => definition = value;
    }

    public string DataElementName
    {
      get => dataElementName;
      private set => dataElementName = value;
    }

    public DataElementOutput DataElementOutput
    {
      get => dataElementOutput;
      private set => dataElementOutput = value;
    }

    public bool FixedData
    {
      get => fixedData;
      private set => fixedData = value;
    }

    public bool HideIfNoRows
    {
      get => hideIfNoRows;
      private set => hideIfNoRows = value;
    }

    public bool IsColumn
    {
      get => isColumn;
      private set => isColumn = value;
    }

    public bool RenderMembers
    {
      get => renderMembers;
      private set => renderMembers = value;
    }

    public bool IsCollection
    {
      get => isCollection;
      private set => isCollection = value;
    }

    public bool IsStatic
    {
      get => isStatic;
      private set => isStatic = value;
    }

    public bool IsTotal
    {
      get => isTotal;
      private set => isTotal = value;
    }

    public bool KeepTogether
    {
      get => keepTogether;
      private set => keepTogether = value;
    }

    public bool RepeatOnNewPage
    {
      get => repeatOnNewPage;
      private set => repeatOnNewPage = value;
    }

    public KeepWithGroup KeepWithGroup
    {
      get => keepWithGroup;
      private set => keepWithGroup = value;
    }

    public ITablixHeader TablixHeader
    {
      get => tablixHeader;
      private set => tablixHeader = value;
    }

    public int MemberCellIndex => DataMember.Index;

    public PageBreakLocation PageBreak
    {
      get => pageBreak;
      private set => pageBreak = value;
    }

    public bool PrintFooterAtBottom
    {
      get => printFooterAtBottom;
      private set => printFooterAtBottom = value;
    }

    public IItemCollection<ITablixMember> Children => childrenFactory();

    public bool NewSection => Definition.Grouping?.NewSection == true;

    public bool IsExtraTotal => Definition.IsExtraTotal;

    public bool IsZeroSpan => Definition.IsZeroSpan;

    public string Label
    {
      get
      {
        // Collection members and groupings without a Label give an empty label; otherwise the
        // expression is evaluated in this member's data scope with empty as fallback.
        if (!IsCollection && Definition.Grouping?.Label != null)
          return DataMember.Evaluate<string>(Definition.Grouping.Label, string.Empty);

        return string.Empty;
      }
    }

    public bool IsAlwaysVisible => false;

    private static DataElementOutput GetDataElementOutput(TablixMember memberDef)
    {
      // Auto resolves to Output when the member has a header or a grouping, else ContentsOnly;
      // explicit settings are converted with the member's report item.
      if (memberDef.DataElementOutput == PageReportModel.DataElementOutput.Auto)
      {
        if (memberDef.TablixHeader != null ||
          memberDef.Grouping != null)
          return DataElementOutput.Output;
        return DataElementOutput.ContentsOnly;
      }

      return RenderTools.ConvertRdlDataElementOutput(
        memberDef.DataElementOutput, memberDef.GetReportItem());
    }


    public string ToggleItem => string.Empty;

    /// <summary>
    /// A member without children is visible unless its own visibility hides it. Reading this
    /// enumerates Children, building them if needed, and stops at the first visible child.
    /// </summary>
    public bool Hidden
    {
      get
      {
        if (IsHiddenByVisibility())
          return true;
        var hasChildren = false;
        var allChildrenHidden = true;
        foreach (var member in Children)
        {
          hasChildren = true;
          if (!member.Hidden)
          {
            allChildrenHidden = false;
            break;
          }
        }
        return hasChildren & allChildrenHidden;
      }
    }

    /// <summary>
    /// Members without Visibility and collection scopes are never hidden here; otherwise the Hidden
    /// expression is combined with the toggle state.
    /// </summary>
    private bool IsHiddenByVisibility()
    {
      var visibility = Definition.Visibility;
      if (visibility == null)
        return false;
      if (DataMember.IsCollection)
        return false;
      var hidden = DataMember.Evaluate<bool>(visibility.Hidden);
      var recursiveSelfToggle = Definition.IsRecurciveHierarchy() && Definition.IsSelfToggled();
      // A self-toggled recursive hierarchy keeps its level 0 members shown even when Hidden
      // evaluates true; deeper levels go through GetIsToggled below.
      if (hidden && recursiveSelfToggle && TablixLevelExtensions.GetLevel(DataMember) == 0)
        return false;
      var toggleItem = visibility.ToggleItem;
      if (string.IsNullOrEmpty(toggleItem))
        return hidden;
      if (recursiveSelfToggle)
        return !GetIsToggled(DataMember, toggleItem, hidden);
      // For ordinary toggles, a changed toggle state flips the initial value; e.g. Hidden true
      // with the toggle changed shows the member.
      if (GetToggleChanged(DataMember, Definition, toggleItem))
        return !hidden;
      return hidden;
    }


    /// <summary>
    /// Resolves the scope that owns the toggle via GetToggleItemId and asks ToggleStates whether
    /// that toggle changed; an unmapped definition or a walk past the top counts as unchanged.
    /// </summary>
    private bool GetToggleChanged(IDataScopeInternal dataScope, object itemDef, string toggleItem)
    {
      var itemId = GetToggleItemId(Context, dataScope, itemDef);
      if (itemId >= 0)
        return Context.Interactivity.ToggleStates.IsToggleStateChanged(
          new ReportItemKey(itemId, toggleItem, Context.ReportInternalName));
      return false;
    }

    /// <summary>
    /// ToggleMap stores, per item definition, how many parent levels to climb from dataScope. The
    /// id of the scope reached is returned, or -1 when the definition is unmapped or the chain ends
    /// first; levels 0 returns the scope's own id.
    /// </summary>
    private static int GetToggleItemId(GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext context, IDataScopeInternal dataScope, object itemDef)
    {
      if (!context.ToggleMap.TryGetValue(itemDef, out int levels))
        return -1;
      while (dataScope != null)
      {
        if (levels-- <= 0)
          break;
        dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
        // A collection scope does not count as a level: stepping onto one moves one more parent up
        // in the same iteration.
        if (dataScope is TablixMemberScope childLevelMember && childLevelMember.IsCollection)
          dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
      }
      if (dataScope != null)
        return dataScope.Id;
      return -1;
    }

    /// <summary>
    /// Walks the chain of toggled ancestor ids from this scope upward. If any ancestor's toggle is
    /// not in the expanded state, the member is hidden (returns false). An id of 0 or less, or a
    /// missing id, ends the walk. With no parent map, visibility is simply the inverse of the
    /// initial hidden state.
    /// </summary>
    /// <summary>
    /// The member id -> parent member id map of the recursive hierarchy that holds dataScope: the levels of the members of
    /// its collection scope. Null when the scope does not stand in a collection.
    /// </summary>
    private static IDictionary<int, int> GetToggledItemIds(GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext context, IDataScopeInternal dataScope, string toggleItem)
    {
      return dataScope.Parents.FirstOrDefault() is TablixMemberScope collection && collection.IsCollection
        ? collection.BuildLevelMap()
        : null;
    }

    /// <summary>
    /// Only the ancestors from the level map are checked, not this member. An ancestor's toggle
    /// counts as expanded when it changed while initially hidden, or is unchanged while initially
    /// shown.
    /// </summary>
    private bool GetIsToggled(IDataScopeInternal dataScope, string toggleItem, bool initialHiddenState)
    {
      var parentIds = GetToggledItemIds(Context, dataScope, toggleItem);
      // Runs at most once: the body always returns, so this while only acts as a null test on the
      // map.
      while (parentIds != null)
      {
        // Starts from this scope's parent id; a scope absent from the map gives -1, so the inner
        // loop is skipped and true is returned.
        var itemId = parentIds.ContainsKey(dataScope.Id) ? parentIds[dataScope.Id] : -1;
        while (itemId > 0)
        {
          var itemKey = new ReportItemKey(itemId, toggleItem, Context.ReportInternalName);
          // Example with initialHiddenState true: ancestor 5 changed counts as expanded, its
          // parent 2 unchanged does not, so false is returned and the caller hides the member.
          if (!(Context.Interactivity.ToggleStates.IsToggleStateChanged(itemKey) ?
            initialHiddenState : !initialHiddenState))
            return false;
          itemId = parentIds.ContainsKey(itemId) ? parentIds[itemId] : -1;
        }
        return true;
      }
      return !initialHiddenState;
    }

  }
}
