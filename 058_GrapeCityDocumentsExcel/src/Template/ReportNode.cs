/*
 * Holds the in-memory model a template report is laid out with. ReportNode objects form a tree
 * through Parent and Children, each with a start cell, row and column spans and an Area.
 * ComputeBounds walks that tree bottom-up to give each node the range enclosing itself and all
 * descendants. RangeTree nests nodes by Area and rejects any two whose areas partly overlap.
 * PageBreakController wraps a RunList<int> of break values, and the many small Command subclasses
 * at the end each carry a single setting value.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Template
{
  /// <summary>
  /// Each public method passes its arguments straight to one operation of the RunList&lt;int&gt;
  /// held in breaks, except the two Add*Range methods, which combine several.
  /// </summary>
  internal class PageBreakController
  {
    /// <summary>
    /// Starts as an empty list, but SetBreaks can later replace it with any reference, including
    /// null.
    /// </summary>
    private RunList<int> breaks = new RunList<int>();
    public void SetTopBreak(int index, int count)
    {
      this.breaks.ShiftPayloads(index, count);
    }
    public void SetBottomBreak(int index, int count)
    {
      this.breaks.InsertSpaceAt(index, count);
    }
    public void SetLeftBreak(int index, int count)
    {
      this.breaks.SplitAndOffset(index, count);
    }
    public void SetRightBreak(int index, int count)
    {
      this.breaks.DeleteRange(index, count);
    }
    /// <summary>
    /// Builds the overlay on the result of Clone, so breaks is left alone until Overlay merges the
    /// shifted result back in.
    /// </summary>
    public void AddRowRange(int sourceRow, int targetRow, int rowCount)
    {
      var copy = this.breaks.Clone();
      // Passes a band of rowCount rows starting at sourceRow that spans all 16384 worksheet
      // columns, so no column limit applies to the row copy.
      copy.RemoveRegion(new CellRange4(sourceRow, 0, rowCount, 16384));
      // The row offset is the signed distance between the two positions. For example, sourceRow 10
      // and targetRow 4 give -6, and 0 is passed for columns.
      copy.OffsetRows(targetRow - sourceRow, 0);
      this.breaks.Overlay(copy);
    }
    public void AddColumnRange(int sourceColumn, int targetColumn, int columnCount)
    {
      var copy = this.breaks.Clone();
      // Mirrors AddRowRange with a band of columnCount columns that spans all 1048576 worksheet
      // rows.
      copy.RemoveRegion(new CellRange4(0, sourceColumn, 1048576, columnCount));
      // Here the column distance goes in as the second argument and the row offset is 0.
      copy.OffsetRows(0, targetColumn - sourceColumn);
      this.breaks.Overlay(copy);
    }
    /// <summary>
    /// Hands back the result of Clone rather than the held list, or null when SetBreaks stored
    /// null.
    /// </summary>
    public RunList<int> GetBreaks()
    {
      if (this.breaks != null)
      {
        return this.breaks.Clone();
      }
      return null;
    }
    /// <summary>
    /// Stores the given reference as-is, with no Clone, so later changes the caller makes to value
    /// are seen here.
    /// </summary>
    public void SetBreaks(RunList<int> value)
    {
      this.breaks = value;
    }
    public int CountBreaks(int row, int column)
    {
      return this.breaks.GetValue(row, column);
    }
    public void SetBreakSpan(int row, int column, int value)
    {
      this.breaks.SetCell(row, column, value);
    }
  }

  /// <summary>
  /// One node of the report tree. It has a position (StartRow, StartColumn, RowSpan, ColumnSpan),
  /// links to its parent and children, a NodeKind, and many layout and binding settings filled in
  /// by other code.
  /// </summary>
  internal class ReportNode
  {
    public List<ReportNode> Siblings = new List<ReportNode>();
    /// <summary>
    /// Spans default to 1, so a new node covers one cell. RightEdge and BottomEdge are then one
    /// past StartColumn and StartRow.
    /// </summary>
    public int RowSpan = 1;
    public int ColumnSpan = 1;
    public List<ReportNode> Groups = new List<ReportNode>();
    public CellRange4 EmptyBounds = new CellRange4(0, 0, 0, 0);
    public Direction2 Flags = Direction2.None;

    /// <summary>
    /// Created on first use by the Children getter. HasChildren reads this field directly so that
    /// it does not allocate a list.
    /// </summary>
    private List<ReportNode> children;

    private ReportNode parent;

    private ReportNode nextSibling;

    public FormulaNodeKind Owner;

    public string Key;

    public string Code;

    public bool IsFrozen;

    public bool IsCollapsed;

    public Expr PageSetup;

    public ReportIndex Index;

    public ReportIndex SecondaryIndex;

    public bool IsDirty;

    public ICellResolver Template;

    public List<RichTextRun> Items;

    public bool IsRepeated;

    public bool HasContent;

    public string Title;

    public string Description;

    public bool IsEmpty;

    public bool IsVisible;

    public bool IsPrinted;

    public bool IsSelected;

    public ScaleFactors Scale;

    public ElementStyle Format;

    public int StartRow;

    public int StartColumn;

    public CellRange4 Area;

    public FillMode Header;

    public List<ReportNode> ChildList;

    public ColumnBuckets RowLists;

    public RowBuckets ColumnLists;

    public int Level;

    private LayoutOptions style;

    private IBindingTarget rowSizes;

    private IBindingTarget columnSizes;

    public CellRange4 Bounds;

    public object Source;

    public object Target;
    public int Order;

    private List<GrapeCity.Documents.Excel.Drawing.ShapeBase> shapes;

    private int shapeCount;

    public System.Nullable<SortOrder3> Mode;

    public List<ValueTuple<List<ReportNode>, SortOrder3, object[]>> Tuples;

    public DataRegionType Alignment;

    public PasteMode Orientation;

    public PasteMode Direction;

    public CellRange4 Viewport;

    public NodeKind NodeKind;

    public RepeatType Position;
    public NoRepeatAction Dimension;

    public ReportNode Anchor;

    public bool IsMerged;

    public KeepTogetherMode SizeMode;

    public ReportNode Root;

    private bool isLinked;

    private Worksheet4 comment;

    private bool isProtected;

    /// <summary>
    /// True for the same two kinds that ComputeBounds never promotes to PageDetailParent and that
    /// ToString names by a fixed string.
    /// </summary>
    public bool IsWorkbookLevel
    {
      get
      {
        return NodeKind == NodeKind.Workbook || NodeKind == NodeKind.Worksheet;
      }
    }

    public LayoutOptions Style
    {
      get
      {
        return style;
      }
      set
      {
        this.style = value;
      }
    }

    public IBindingTarget RowSizes
    {
      get
      {
        return this.rowSizes;
      }
      set
      {
        this.rowSizes = value;
      }
    }

    public IBindingTarget ColumnSizes
    {
      get
      {
        return this.columnSizes;
      }
      set
      {
        this.columnSizes = value;
      }
    }

    public int LeftEdge
    {
      get
      {
        return StartColumn;
      }
    }

    /// <summary>
    /// Exclusive end column. StartColumn 3 with ColumnSpan 2 covers columns 3 and 4 and gives 5.
    /// </summary>
    public int RightEdge
    {
      get
      {
        return StartColumn + this.ColumnSpan;
      }
    }
    public int TopEdge
    {
      get
      {
        return StartRow;
      }
    }

    /// <summary>
    /// Exclusive end row, built like RightEdge from StartRow and RowSpan.
    /// </summary>
    public int BottomEdge
    {
      get
      {
        return StartRow + this.RowSpan;
      }
    }

    /// <summary>
    /// The setter keeps both sides of the link in step. It removes this node from the old parent's
    /// Children and adds it to the new parent's Children, so assigning Parent is the way to attach
    /// or detach a node.
    /// </summary>
    public ReportNode Parent
    {
      get
      {
        return parent;
      }
      set
      {
        // Without this equality check, setting the same parent twice would add the node to its
        // Children a second time.
        if (this.parent != value)
        {
          if (this.parent != null)
          {
            this.parent.Children.Remove(this);
          }
          this.parent = value;
          if (this.parent != null)
          {
            this.parent.Children.Add(this);
          }
        }
      }
    }

    public ReportNode NextSibling
    {
      get
      {
        return nextSibling;
      }
      set
      {
        if (this.nextSibling != value)
        {
          if (this.nextSibling != null)
          {
            this.nextSibling.Children.Remove(this);
          }
          this.nextSibling = value;
          if (this.nextSibling != null)
          {
            this.nextSibling.Children.Add(this);
          }
        }
      }
    }

    public List<GrapeCity.Documents.Excel.Drawing.ShapeBase> Shapes
    {
      get
      {
        return this.shapes;
      }
      set
      {
        this.shapes = value;
      }
    }

    public int ShapeCount
    {
      get
      {
        return shapeCount;
      }
      set
      {
        this.shapeCount = value;
      }
    }

    /// <summary>
    /// A node counts as having children whenever it spans more than one row or column, or has a
    /// Source while HasContent is false. Only a single-cell node with content, or with no Source,
    /// depends on the real child count. For example, RowSpan 2 gives true even with no children.
    /// </summary>
    public bool HasChildren
    {
      get
      {
        if ((this.HasContent || this.Source == null) && this.RowSpan <= 1 && this.ColumnSpan <= 1)
        {
          return children != null && children.Count > 0;
        }
        return true;
      }
    }

    /// <summary>
    /// Never returns null. The first read creates an empty list and stores it in the children
    /// field.
    /// </summary>
    public IList<ReportNode> Children
    {
      get
      {
        if (children == null)
        {
          children = new List<ReportNode>();
        }
        return children;
      }
    }

    public bool IsLinked
    {
      get
      {
        return this.isLinked;
      }
      set
      {
        this.isLinked = value;
      }
    }

    public Worksheet4 Comment
    {
      get
      {
        return this.comment;
      }
      set
      {
        this.comment = value;
      }
    }

    public bool IsProtected
    {
      get
      {
        return this.isProtected;
      }
      set
      {
        this.isProtected = value;
      }
    }

    /// <summary>
    /// Workbook and Worksheet nodes get a fixed label. Any other node returns Title, which may be
    /// null.
    /// </summary>
    public override string ToString()
    {
      if (NodeKind == NodeKind.Workbook)
      {
        return "Workbook";
      }
      if (NodeKind == NodeKind.Worksheet)
      {
        return "Worksheet";
      }
      return Title;
    }


    /// <summary>
    /// Recursive, with children done before the parent. Each child's Bounds, and its NodeKind
    /// promotion, are settled before they are merged into this node, so a PageDetail deep in the
    /// tree lifts every non-workbook-level ancestor to PageDetailParent in a single call on the
    /// root.
    /// </summary>
    public void ComputeBounds()
    {
      var bounds = CellRange4.Empty;
      // A negative StartRow or StartColumn, such as the -1 set by RangeEntry, means the node has
      // no position of its own. It then adds nothing, and its bounds come only from Area and its
      // children.
      if (StartRow >= 0 && StartColumn >= 0)
      {
        bounds = new CellRange4(StartRow, StartColumn, RowSpan, ColumnSpan);
      }
      if (!this.Area.IsEmpty)
      {
        bounds = MergeBounds(bounds, this.Area);
      }

      // Reading Children here creates an empty list on leaf nodes, so the loop simply does nothing
      // for them.
      foreach (var child in this.Children)
      {
        child.ComputeBounds();
        bounds = MergeBounds(bounds, child.Bounds);
        // The promotion only ever moves a node to PageDetailParent. A node whose children are all
        // other kinds keeps its NodeKind unchanged.
        if (child.NodeKind == NodeKind.PageDetail || child.NodeKind == NodeKind.PageDetailParent)
        {
          if (this.NodeKind != NodeKind.Workbook && this.NodeKind != NodeKind.Worksheet)
          {
            this.NodeKind = NodeKind.PageDetailParent;
          }
        }
      }

      this.Bounds = bounds;
    }

    /// <summary>
    /// Returns the smallest range holding both inputs, taking the smaller first row and column and
    /// the larger end row and column. An empty input is ignored, and if both are empty the second,
    /// empty, range is returned.
    /// </summary>
    private static CellRange4 MergeBounds(CellRange4 first, CellRange4 second)
    {
      if (first.IsEmpty)
      {
        return second;
      }
      if (second.IsEmpty)
      {
        return first;
      }
      int left = Math.Min(first.FirstColumn, second.FirstColumn);
      int right = Math.Max(first.EndColumn, second.EndColumn);
      int top = Math.Min(first.FirstRow, second.FirstRow);
      int bottom = Math.Max(first.EndRow, second.EndRow);
      return new CellRange4(top, left, bottom - top, right - left);
    }


    /// <summary>
    /// Makes a shallow copy of the settings. Lists and objects such as Groups, Tuples, ChildList,
    /// Shapes, Source and Target are shared with the original. Parent, Children, Area, Anchor,
    /// Root, ShapeCount, HasContent and the sibling links are not carried over, so the clone starts
    /// detached with no children. Because HasContent is left false, a clone that has a Source
    /// reports HasChildren as true.
    /// </summary>
    public ReportNode Clone()
    {
      return new ReportNode {
        StartRow = StartRow,
        StartColumn = StartColumn,
        RowSpan = RowSpan,
        ColumnSpan = ColumnSpan,
        Title = Title,
        Flags=this.Flags,
        Mode = this.Mode,
        Tuples = this.Tuples,
        Source =this.Source,
        Order =this.Order,
        Target =this.Target,
        Groups = this.Groups,
        Bounds = this.Bounds,
        Owner = Owner,
        Level = Level,
        Key = Key,
        Code = Code,
        Viewport = this.Viewport,
        PageSetup = PageSetup,
        IsFrozen = IsFrozen,
        IsCollapsed = IsCollapsed,
        Index = Index,
        SecondaryIndex = SecondaryIndex,
        Template = Template,
        Alignment = this.Alignment,
        Orientation = this.Orientation,
        Direction = this.Direction,
        ChildList = this.ChildList,
        NodeKind = this.NodeKind,
        Description = Description,
        IsEmpty = IsEmpty,
        IsVisible = IsVisible,
        Scale = Scale,
        Format = Format,
        Shapes = this.Shapes,
        Style =this.Style,
        IsLinked = this.IsLinked,
        IsProtected =this.IsProtected,
        IsRepeated =this.IsRepeated,
        RowSizes = this.RowSizes,
        ColumnSizes = this.ColumnSizes,
      };
    }

    /// <summary>
    /// Appends the current ShapeCount to the name. For example, "Sales" with ShapeCount 3 gives
    /// "Sales_Report_3".
    /// </summary>
    public string ComposeReportName(string name)
    {
      return name + "_Report_" + this.ShapeCount.ToString();
    }

  }

  /// <summary>
  /// Lookup maps a string key to the nodes stored under it. IsValid starts true.
  /// </summary>
  internal class ReportIndex
  {
    public ArrayFormulaAnalyzer Workbook;
    public Dictionary<string, List<ReportNode>> Lookup = new Dictionary<string, List<ReportNode>>();
    public bool IsValid = true;
    /// <summary>
    /// Starts with -1 in all four parts rather than the all-zero range used by EmptyBounds.
    /// </summary>
    public CellRange4 Extent = new CellRange4(-1, -1, -1, -1);
  }

  internal class ScaleFactors
  {
    public double Width;
    public double Height;
    public bool IsFixed;
  }

  /// <summary>
  /// A ReportNode that adds page-level flags and row and column index maps. The Clone it inherits
  /// returns a plain ReportNode, not a PageNode.
  /// </summary>
  internal class PageNode : ReportNode
  {
    public bool IsActive
    {
      get
      {
        return this.isActive;
      }
      set
      {
        this.isActive = value;
      }
    }
    /// <summary>
    /// New pages start active unless IsActive is set to false.
    /// </summary>
    private bool isActive = true;
    public Worksheet4 Note;
    public bool IsSummary;
    public bool IsDetail;
    public RangeMap<int> RowIndex;
    public RangeMap<int> ColumnIndex;
  }

  internal class RangeList
  {
    public List<RangeEntry> Entries = new List<RangeEntry>();
  }

  /// <summary>
  /// The Cell setter is private, so the node created by the constructor is the only one an entry
  /// ever holds, although its fields can still be changed.
  /// </summary>
  internal class RangeEntry
  {
    private ReportNode cell;
    public Worksheet4 Annotation;
    public ReportNode Cell
    {
      get
      {
        return this.cell;
      }
      private set
      {
        this.cell = value;
      }
    }
    /// <summary>
    /// Marks the new cell as unplaced with -1 coordinates, which ComputeBounds treats as having no
    /// own position.
    /// </summary>
    public RangeEntry()
    {
      this.Cell = new ReportNode();
      this.Cell.StartRow = -1;
      this.Cell.StartColumn = -1;
    }
  }

  /// <summary>
  /// A plain holder of named settings, with no logic in its accessors.
  /// </summary>
  internal class ItemDescriptor
  {
    public string Name;
    public string Label;

    private Expr layout;

    private ArrayFormulaAnalyzer database;

    private int count;

    private IList<Command> items;
    public Expr Layout
    {
      get
      {
        return this.layout;
      }
      set
      {
        this.layout = value;
      }
    }

    public ArrayFormulaAnalyzer Database
    {
      get
      {
        return this.database;
      }
      set
      {
        this.database = value;
      }
    }
    public int Count
    {
      get
      {
        return this.count;
      }
      set
      {
        this.count = value;
      }
    }

    public IList<Command> Items
    {
      get
      {
        return this.items;
      }
      set
      {
        this.items = value;
      }
    }
  }

  /// <summary>
  /// This and the following Command subclasses are plain data carriers, each holding one value
  /// behind a get/set pair with no checks.
  /// </summary>
  internal class PairItem : Command
  {
    public object First;
    public object Second;
  }

  internal class TargetItem : Command
  {
    
    private CellReference target;
    public CellReference Target
    {
      get
      {
        return this.target;
      }
      set
      {
        this.target = value;
      }
    }
  }

  internal class FillItem : Command
  {
    
    private Direction2 kind;
    public Direction2 Kind
    {
      get
      {
        return this.kind;
      }
      set
      {
        this.kind = value;
      }
    }
  }

  internal class AlignmentItem : Command
  {
    
    private DataRegionType alignment;
    public DataRegionType Alignment
    {
      get
      {
        return this.alignment;
      }
      set
      {
        this.alignment = value;
      }
    }
  }

  internal class ItemListValue : Command
  {
    
    private SortOrder3 scope;

    /// <summary>
    /// Each binding pairs a cell reference with a sort order and an argument array. It is null
    /// until it is assigned.
    /// </summary>
    private List<ValueTuple<CellReference, SortOrder3, object[]>> bindings;
    public SortOrder3 Scope
    {
      get
      {
        return this.scope;
      }
      set
      {
        this.scope = value;
      }
    }
    public List<ValueTuple<CellReference, SortOrder3, object[]>> Bindings
    {
      get
      {
        return this.bindings;
      }
      set
      {
        this.bindings = value;
      }
    }
  }

  internal class OrientationItem : Command
  {
    
    private PasteMode orientation;
    public PasteMode Orientation
    {
      get
      {
        return this.orientation;
      }
      set
      {
        this.orientation = value;
      }
    }
  }

  internal class SourceItem : Command
  {
    
    private CellReference source;
    public CellReference Source
    {
      get
      {
        return this.source;
      }
      set
      {
        this.source = value;
      }
    }
  }

  internal class ValueItem : Command
  {
    
    private object value;
    public object Value
    {
      get
      {
        return this.value;
      }
      set
      {
        this.value = value;
      }
    }
  }

  internal class IndexItem : Command
  {
    
    private int index;
    public int Index
    {
      get
      {
        return this.index;
      }
      set
      {
        this.index = value;
      }
    }
  }
  internal class PositionItem : Command
  {
    
    private RepeatType position;
    public RepeatType Position
    {
      get
      {
        return this.position;
      }
      set
      {
        this.position = value;
      }
    }
  }

  internal class DimensionItem : Command
  {
    
    private NoRepeatAction dimension;
    public NoRepeatAction Dimension
    {
      get
      {
        return this.dimension;
      }
      set
      {
        this.dimension = value;
      }
    }
  }

  internal class OwnerItem : Command
  {
    
    private CellReference owner;
    public CellReference Owner
    {
      get
      {
        return this.owner;
      }
      set
      {
        this.owner = value;
      }
    }
  }
  internal class EnabledItem : Command
  {
    
    private bool isEnabled;
    public bool IsEnabled
    {
      get
      {
        return this.isEnabled;
      }
      set
      {
        this.isEnabled = value;
      }
    }
  }

  internal class SizeModeItem : Command
  {
    
    private KeepTogetherMode mode;
    public KeepTogetherMode Mode
    {
      get
      {
        return this.mode;
      }
      set
      {
        this.mode = value;
      }
    }
  }

  internal class ParentItem : Command
  {
    
    private CellReference parent;
    public CellReference Parent
    {
      get
      {
        return this.parent;
      }
      set
      {
        this.parent = value;
      }
    }
  }

  internal class LockedItem : Command
  {
    
    private bool isLocked;
    public bool IsLocked
    {
      get
      {
        return this.isLocked;
      }
      set
      {
        this.isLocked = value;
      }
    }
  }

  /// <summary>
  /// Carries no value of its own. Only its type distinguishes it from other commands.
  /// </summary>
  internal class EmptyItem : Command
  {

  }

  internal class WidthItem : Command
  {
    
    private double width;
    public double Width
    {
      get
      {
        return this.width;
      }
      set
      {
        this.width = value;
      }
    }
  }

  internal class HeightItem : Command
  {
    
    private double height;
    public double Height
    {
      get
      {
        return this.height;
      }
      set
      {
        this.height = value;
      }
    }
  }
  internal class SelectedItem : Command
  {
    
    private bool isSelected;
    public bool IsSelected
    {
      get
      {
        return this.isSelected;
      }
      set
      {
        this.isSelected = value;
      }
    }
  }

  internal class TextItem : Command
  {
    
    private string text;
    public string Text
    {
      get
      {
        return this.text;
      }
      set
      {
        this.text = value;
      }
    }
  }

  internal class RangePairItem : Command
  {
    
    private IBindingTarget start;

    private IBindingTarget end;
    public IBindingTarget Start
    {
      get
      {
        return this.start;
      }
      set
      {
        this.start = value;
      }
    }
    public IBindingTarget End
    {
      get
      {
        return this.end;
      }
      set
      {
        this.end = value;
      }
    }
  }

  /// <summary>
  /// A tree entry wrapping one report node, or null for the root. Children is created on first
  /// read, like ReportNode.Children.
  /// </summary>
  internal class RangeTreeNode
  {
    private List<RangeTreeNode> children;
    public ReportNode Cell;
    public IList<RangeTreeNode> Children
    {
      get
      {
        if (this.children == null)
        {
          this.children = new List<RangeTreeNode>();
        }
        return this.children;
      }
    }
    public RangeTreeNode(ReportNode cell)
    {
      this.Cell = cell;
    }
  }

  /// <summary>
  /// Arranges report nodes so that each one sits under the innermost node whose Area contains it.
  /// The root is a sentinel with a null Cell.
  /// </summary>
  internal class RangeTree
  {
    public RangeTreeNode root = new RangeTreeNode(null);
    /// <summary>
    /// Insert needs node.Area set, and the Areas of nodes already in the tree. It fails when the
    /// new range partly overlaps an existing one and allows full nesting in either direction.
    /// </summary>
    public void Insert(ReportNode node)
    {
      var overlap = this.FindOverlap(this.root, node);
      if (overlap != null)
      {
        // The message gives the two nodes' start cells as addresses, the existing node's first.
        throw new System.ArgumentException("Range of cell " + AddressHelper.ToAddress(overlap.Cell.StartRow, overlap.Cell.StartColumn) + " is intersect with range of cell " + AddressHelper.ToAddress(node.StartRow, node.StartColumn));
      }
      var newNode = new RangeTreeNode(node);
      // The container is the deepest node whose Area holds the new node's start cell. When none
      // does, the new node goes directly under the root.
      var container = this.FindContainer(this.root, node);
      if (container == null)
      {
        container = this.root;
      }
      // Existing siblings that fit wholly inside the new node become its children. For example,
      // with A1:D10 holding B2:B3, inserting B2:C5 finds A1:D10 as container and moves B2:B3 under
      // B2:C5.
      foreach (var child in container.Children)
      {
        if (node.Area.Contains(child.Cell.Area))
        {
          newNode.Children.Add(child);
        }
      }
      // Done in a second pass because removing from container.Children while the first loop
      // enumerates it would throw.
      foreach (var moved in newNode.Children)
      {
        container.Children.Remove(moved);
      }
      container.Children.Add(newNode);
    }
    /// <summary>
    /// Returns the Cell of the innermost tree node whose Area holds node's start cell, not counting
    /// node's own entry. It returns null when there is none.
    /// </summary>
    public ReportNode GetCell(ReportNode node)
    {
      var container = this.FindContainer(this.root, node);
      if (container != null)
      {
        return container.Cell;
      }
      return null;
    }
    /// <summary>
    /// Searches depth-first and checks children before the node itself, so the deepest match wins.
    /// </summary>
    private RangeTreeNode FindContainer(RangeTreeNode treeNode, ReportNode node)
    {
      // Reaching the queried node's own entry ends this branch. This stops a node from being its
      // own container and skips its subtree.
      if (treeNode.Cell == node)
      {
        return null;
      }
      foreach (var child in treeNode.Children)
      {
        var found = this.FindContainer(child, node);
        if (found != null)
        {
          return found;
        }
      }
      // ContainsCell takes the column before the row. The root, whose Cell is null, is never
      // returned.
      if (treeNode.Cell != null && treeNode.Cell.Area.ContainsCell(node.StartColumn, node.StartRow))
      {
        return treeNode;
      }
      return null;
    }
    /// <summary>
    /// Post-order search that returns the first tree node whose Area partly overlaps node.Area.
    /// </summary>
    private RangeTreeNode FindOverlap(RangeTreeNode treeNode, ReportNode node)
    {
      foreach (var child in treeNode.Children)
      {
        var found = this.FindOverlap(child, node);
        if (found != null)
        {
          return found;
        }
      }
      // Counts as a conflict only when the areas intersect and neither contains the other. Equal
      // areas contain each other, so they never conflict.
      if (treeNode.Cell != null && treeNode.Cell.Area.Intersects(node.Area) && !treeNode.Cell.Area.Contains(node.Area) && !node.Area.Contains(treeNode.Cell.Area))
      {
        return treeNode;
      }
      return null;
    }

  }

  /// <summary>
  /// ColumnBuckets and RowBuckets only group four node lists each. Every list is null until
  /// assigned.
  /// </summary>
  internal class ColumnBuckets
  {
    public List<ReportNode> RowCells;
    public List<ReportNode> ColumnCells;
    public List<ReportNode> MergedCells;
    public List<ReportNode> HiddenCells;
  }
  internal class RowBuckets
  {
    public List<ReportNode> RowSpans;
    public List<ReportNode> ColumnSpans;
    public List<ReportNode> MergedSpans;
    public List<ReportNode> HiddenSpans;
  }
}
