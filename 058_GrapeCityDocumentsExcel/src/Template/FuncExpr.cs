/*
 * Implements ICellResolver variants that yield IItem lists for a ConditionContext. NameListSource
 * reads named fields through the context's range, with query options taken from the scope.
 * PathSource follows prebuilt step paths from the context's source ResultNode, keeps the nodes
 * every path reaches, calculates them and returns their values. FunctionCallSource normalises a
 * function's result into a list, and LiteralSource returns one fixed item. DirectionStep and
 * NodeStep are the two kinds of path step.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Template
{
  internal class NameListSource : ICellResolver
  {
    private string[] _names;

    public NameListSource(string[] names)
    {
      _names = names;
    }

    /// <summary>
    /// The result tree is built from the source node first. Because &amp;&amp; binds tighter than
    /// ||, reading is skipped and null returned when either existing neighbour is marked empty.
    /// </summary>
    public IReadOnlyList<IItem> ResolveCells(ConditionContext context)
    {
      ResultNode source = context.Source;
      INode node = source.BuildResultTree();
      if (source.LeftChild != null && source.LeftChild.IsEmpty || source.RightChild != null && source.RightChild.IsEmpty)
        return null;

      QueryOptions options = new QueryOptions();
      options.UseDefaultOrder = context.IsEnabled;
      options.Value = context.Scope.Target;
      // Worksheet nodes, and nodes whose Flags are None, take the scope's sort mode; all other
      // nodes are read explicitly unsorted.
      if (source.Node.NodeKind == NodeKind.Worksheet || source.Node.Flags == Direction2.None)
        options.SortOrder = context.Scope.Mode;
      else
        options.SortOrder = new SortOrder3?(SortOrder3.None);
      // Strict contexts use the scope's alignment as the region type; other contexts always read
      // as a List.
      if (context.IsStrict)
        options.Mode = context.Scope.Alignment;
      else
        options.Mode = DataRegionType.List;
      options.RowFilter = context.Scope.RowSizes;
      options.ValueFilter = context.Scope.ColumnSizes;
      options.DataSource = context.Range;
      // This check runs before the read: a row filter on a range that is not a NestedScope throws
      // InvalidTemplateException, and a NestedScope first validates its filter.
      CheckFilter(context, options);
      // Only when a row filter is present is the tree tagged with a workbook, which comes from the
      // first PageNode reachable from the source's report node and may be null.
      if (options.RowFilter != null)
        node.Kind = FindWorkbook(source.Node);
      return context.Range.ReadItems(_names, 0, options, node);
    }

    private void CheckFilter(ConditionContext context, QueryOptions options)
    {
      if (options.RowFilter != null)
      {
        NestedScope scope = context.Range as NestedScope;
        if (scope != null)
        {
          scope.ValidateFilter();
          return;
        }
        throw new InvalidTemplateException("The filter must be used with a single table or multiple table data source.");
      }
    }

    /// <summary>
    /// Depth-first search that tries NextSibling before Parent and returns the workbook of the
    /// first PageNode met, or null if none is reachable.
    /// </summary>
    private Workbook2 FindWorkbook(ReportNode node)
    {
      PageNode page = node as PageNode;
      if (page != null)
        return page.Note.Workbook;
      if (node.NextSibling != null)
      {
        Workbook2 found = FindWorkbook(node.NextSibling);
        if (found != null)
          return found;
      }
      if (node.Parent != null)
      {
        Workbook2 found = FindWorkbook(node.Parent);
        if (found != null)
          return found;
      }
      return null;
    }
  }

  internal class PathSource : ICellResolver
  {
    private List<List<PathStepBase>> _paths;

    public List<List<PathStepBase>> Paths
    {
      get { return _paths; }
    }

    public PathSource(List<List<PathStepBase>> paths)
    {
      _paths = paths;
    }

    /// <summary>
    /// Each path starts at the context's source node. Leading direction steps move it, and Collect
    /// expands the remaining steps. Only nodes reached by every path are kept: {a,b} from one path
    /// and {b,c} from another leave {b}.
    /// </summary>
    public IReadOnlyList<IItem> ResolveCells(ConditionContext context)
    {
      var items = new List<IItem>();
      HashSet<ResultNode> matches = null;
      foreach (List<PathStepBase> path in _paths)
      {
        ResultNode current = context.Source;
        var found = new HashSet<ResultNode>();
        int k = 0;
        for (; k < path.Count; k++)
        {
          DirectionStep step = path[k] as DirectionStep;
          if (step == null)
            break;
          // Left moves to the From end of the node's parent link and Top to its To end. Any other
          // direction descends until a workbook-level node is reached, preferring the From end at
          // each step.
          if (step.Direction == TraversalOrder.Left)
          {
            current = current.LeftChild;
          }
          else if (step.Direction == TraversalOrder.Top)
          {
            current = current.RightChild;
          }
          else
          {
            while (!current.Node.IsWorkbookLevel)
            {
              if (current.LeftChild != null)
                current = current.LeftChild;
              else
                current = current.RightChild;
            }
          }
        }
        Collect(found, current, path, k);
        if (matches == null)
        {
          matches = found;
        }
        else
        {
          var common = new HashSet<ResultNode>();
          foreach (ResultNode n in matches)
          {
            if (found.Contains(n))
              common.Add(n);
          }
          matches = common;
        }
      }
      // Each kept node is calculated non-recursively before its Value is read, so values exist
      // even for nodes not yet calculated; order follows set enumeration.
      foreach (ResultNode n in matches)
      {
        n.Calculate(context.Range, false, context.IsEnabled);
        items.Add(n.Value);
      }
      return items;
    }

    /// <summary>
    /// At the end of the path the node is added to the result. Otherwise the current step is read
    /// as a NodeStep, and the search descends into every item of every link this node holds for
    /// that step's report node; a node without such a link contributes nothing.
    /// </summary>
    private void Collect(HashSet<ResultNode> result, ResultNode node, List<PathStepBase> path, int index)
    {
      if (index == path.Count)
      {
        result.Add(node);
        return;
      }
      NodeStep step = path[index] as NodeStep;
      if (node.Links.ContainsKey(step.Node))
      {
        foreach (ResultLink link in node.Links[step.Node])
        {
          foreach (ResultNode child in link.Items)
            Collect(result, child, path, index + 1);
        }
      }
    }
  }

  internal class FunctionCallSource : ICellResolver
  {
    private IFunction _function;
    private IList<ICellResolver> _arguments;

    public FunctionCallSource(IFunction function, IList<ICellResolver> arguments)
    {
      _function = function;
      _arguments = arguments;
    }

    /// <summary>
    /// A list result is returned as is, a single IItem is wrapped, any other non-null value becomes
    /// a ResultItem, and null stays null.
    /// </summary>
    public IReadOnlyList<IItem> ResolveCells(ConditionContext context)
    {
      object v = _function.Evaluate(context, _arguments);
      IReadOnlyList<IItem> list = v as IReadOnlyList<IItem>;
      if (list != null) return list;
      IItem item = v as IItem;
      if (item != null) return new IItem[] { item };
      if (v != null)
        return new IItem[] { new ResultItem(v) };
      return null;
    }
  }

  /// <summary>
  /// The single item is built once at construction, and every call returns that same list instance.
  /// </summary>
  internal class LiteralSource : ICellResolver
  {
    private IReadOnlyList<IItem> _items;

    public LiteralSource(double value)
    {
      _items = new IItem[] { new ResultItem((object)value) };
    }

    public LiteralSource(string value)
    {
      _items = new IItem[] { new ResultItem(value) };
    }

    public LiteralSource(bool value)
    {
      _items = new IItem[] { new ResultItem((object)value) };
    }

    public LiteralSource(CalcError value)
    {
      _items = new IItem[] { new ResultItem((object)value) };
    }

    public IReadOnlyList<IItem> ResolveCells(ConditionContext context)
    {
      return _items;
    }
  }

  internal class DirectionStep : PathStepBase
  {
    public TraversalOrder Direction;

    public DirectionStep(TraversalOrder direction)
    {
      Direction = direction;
    }
  }

  internal class NodeStep : PathStepBase
  {
    public ReportNode Node;

    public NodeStep(ReportNode node)
    {
      Node = node;
    }
  }
}
