/*
 * Turns a parsed expression tree into ICellResolver objects by recursing over its node kinds. Cell
 * references become PathSource objects built from paths between the scope root and the referenced
 * report node, name arrays become NameListSource, and operator calls become FunctionCallSource
 * with a function from a fixed registry. Literals become LiteralSource. BuildPaths and FindPath
 * search the report-node graph by following only Parent and NextSibling links. TextNode3 and
 * ConcatNode are syntax nodes that render themselves as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Template
{
  internal class TextNode3 : SyntaxNode2
  {
    private string _str;

    public TextNode3(int row, int column, string str) : base(row, column)
    {
      _str = str;
    }

    public override string ToString()
    {
      return _str;
    }
  }

  // concatenation
  internal class ConcatNode : SyntaxNode2
  {
    private SyntaxNode2 _left;
    private SyntaxNode2 _right;

    public SyntaxNode2 Left { get => _left; set => _left = value; }
    public SyntaxNode2 Right { get => _right; set => _right = value; }

    public ConcatNode(int row, int column) : base(row, column)
    {
    }

    /// <summary>
    /// Left text is followed by Right text, so "A" and "1" give "A1". A null Left leaves s null,
    /// and C# null-plus-string concatenation still yields the Right text; when both are null the
    /// result is null.
    /// </summary>
    public override string ToString()
    {
      string s = null;
      if (Left != null)
        s = Left.ToString();
      if (Right != null)
        s += Right.ToString();
      return s;
    }
  }

  internal class ExpressionEvaluator
  {
    /// <summary>
    /// Keyed by each function's Name; Evaluate upper-cases the operator name before looking it up
    /// here.
    /// </summary>
    private Dictionary<string, IFunction> _dictExcelFunc = new Dictionary<string, IFunction>();

    public ExpressionEvaluator()
    {
      var funcs = new IFunction[] {
        new AddFunction(),
        new SubtractFunction(),
        new MultiplyFunction(),
        new DivideFunction(),
        new SumFunction(),
        new CountFunction(),
        new AverageFunction(),
        new MaxFunction(),
        new MinFunction(),
        new ProductFunction(),
        new VarianceFunction(),
        new PopulationVarianceFunction(),
        new StdDevFunction(),
        new PopulationStdDevFunction(),
        new ConcatFunction(),
        new PageNumberFunction(),
        new PageCountFunction(),
      };
      // Dictionary.Add throws on a repeated key, so every registered function needs a distinct
      // Name.
      foreach (var f in funcs)
        _dictExcelFunc.Add(f.Name, f);
    }

    /// <summary>
    /// Returns null for a null expression and throws NotSupportedException for any node kind not
    /// handled below.
    /// </summary>
    public ICellResolver Evaluate(EvalScope scope, Expr expr)
    {
      if (expr == null)
        return null;

      CellRefExpr cellRef = expr as CellRefExpr;
      if (cellRef != null)
      {
        ReportNode root = scope.Root;
        // The sheet prefix is the root title up to and including the first "!", so "Sheet1!A1"
        // gives "Sheet1!"; with no "!", IndexOf returns -1 and the prefix is empty.
        int sheetEnd = root.Title.IndexOf("!");
        string sheetPrefix = root.Title.Substring(0, sheetEnd + 1);
        string columnName = CellAddressing.ToColumnName(cellRef.Column);
        // The reference row is shifted by one for the address text, so Row 4 becomes "5"; the
        // Cells indexer throws KeyNotFoundException if the built address is not in the map.
        int row = cellRef.Row + 1;
        string address = string.Concat(sheetPrefix, columnName, row.ToString());
        ReportNode target = scope.Cells[address];
        return new PathSource(BuildPaths(root, target));
      }

      ArrayExpr names = expr as ArrayExpr;
      if (names != null)
        return new NameListSource(names.Names.ToArray());

      OperatorExpression call = expr as OperatorExpression;
      if (call != null)
      {
        var args = new List<ICellResolver>();
        IFunction function;
        // Every argument is evaluated before the function lookup, so errors in nested arguments
        // surface even when the name is unknown and null is returned.
        foreach (Expr arg in call.Children)
          args.Add(Evaluate(scope, arg));
        if (_dictExcelFunc.TryGetValue(call.Name.ToUpperInvariant(), out function))
          return new FunctionCallSource(function, args);
        return null;
      }

      NumberLiteral number = expr as NumberLiteral;
      if (number != null)
        return new LiteralSource(number.Value);

      TextLiteral text = expr as TextLiteral;
      if (text != null)
        return new LiteralSource(text.Value);

      BoolLiteral boolean = expr as BoolLiteral;
      if (boolean != null)
        return new LiteralSource(boolean.Value);

      ErrorLiteral error = expr as ErrorLiteral;
      if (error != null)
        return new LiteralSource(error.Value);

      ParenthesizedExpression paren = expr as ParenthesizedExpression;
      // Parentheses add nothing to resolution: only the first child is evaluated.
      if (paren != null)
        return Evaluate(scope, paren.Children[0]);

      throw new NotSupportedException();
    }

    /// <summary>
    /// Returns one step list for each meeting node found. Leading direction steps climb from the
    /// "from" side, and node steps then descend to "to"; if the two sides never meet, a single
    /// Root-anchored path is returned.
    /// </summary>
    public static List<List<PathStepBase>> BuildPaths(ReportNode from, ReportNode to)
    {
      var paths = new List<List<PathStepBase>>();
      var common = new HashSet<ReportNode>();
      var visited = new HashSet<ReportNode>();
      var queue = new Queue<ReportNode>();

      // The first breadth-first pass marks every node reachable from "from" through Parent and
      // NextSibling, including "from" itself.
      queue.Enqueue(from);
      while (queue.Count > 0)
      {
        ReportNode p = queue.Dequeue();
        visited.Add(p);
        if (p.Parent != null)
          queue.Enqueue(p.Parent);
        if (p.NextSibling != null)
          queue.Enqueue(p.NextSibling);
      }

      // The second pass stops expanding a branch at its first marked node, so common holds only
      // the nearest meeting points on each branch from "to".
      queue.Enqueue(to);
      while (queue.Count > 0)
      {
        ReportNode p = queue.Dequeue();
        if (visited.Contains(p))
        {
          common.Add(p);
        }
        else
        {
          if (p.Parent != null)
            queue.Enqueue(p.Parent);
          if (p.NextSibling != null)
            queue.Enqueue(p.NextSibling);
        }
      }

      if (common.Count > 0)
      {
        foreach (ReportNode ancestor in common)
        {
          List<ReportNode> leftTexts = FindPath(from, ancestor);
          List<ReportNode> rightTexts = FindPath(to, ancestor);
          var exprs = new List<PathStepBase>();
          // Each hop on the "from" side becomes a direction step: moving to the previous node's
          // Parent is Left, and any other hop (a NextSibling) is Top.
          if (leftTexts.Count > 1)
          {
            for (int i = 1; i < leftTexts.Count; i++)
            {
              if (leftTexts[i] == leftTexts[i - 1].Parent)
              {
                exprs.Add(new DirectionStep(TraversalOrder.Left));
              }
              else
              {
                exprs.Add(new DirectionStep(TraversalOrder.Top));
              }
            }
          }
          if (rightTexts.Count > 1)
          {
            // The last entry is the meeting node itself, so it is skipped; the rest are added in
            // reverse. For example, [to, X, meet] yields NodeStep(X), then NodeStep(to).
            for (int i = rightTexts.Count - 2; i >= 0; i--)
            {
              exprs.Add(new NodeStep(rightTexts[i]));
            }
          }
          paths.Add(exprs);
        }
      }
      else
      {
        // With no meeting node, FindPath(to, null) can never match its target and returns the
        // first dead-end chain from "to". The whole chain, end node included, is added in reverse
        // after a Root step: [to, P, R] gives Root, R, P, to.
        var exprs = new List<PathStepBase>();
        exprs.Add(new DirectionStep(TraversalOrder.Root));
        List<ReportNode> rightTexts = FindPath(to, null);
        if (rightTexts.Count > 0)
        {
          for (int i = rightTexts.Count - 1; i >= 0; i--)
          {
            exprs.Add(new NodeStep(rightTexts[i]));
          }
        }
        paths.Add(exprs);
      }
      return paths;
    }

    /// <summary>
    /// Breadth-first search in which each queue entry carries the node list from "from" to that
    /// node. It returns the list ending at "to", or, if "to" is never reached, the first list that
    /// stopped at a node with neither Parent nor NextSibling, or null.
    /// </summary>
    internal static List<ReportNode> FindPath(ReportNode from, ReportNode to)
    {
      List<ReportNode> result = null;
      // When the two nodes are the same, the path is that single node.
      if (to == from)
      {
        result = new List<ReportNode>();
        result.Add(to);
        return result;
      }

      List<ReportNode> firstEnd = null;
      var queue = new Queue<Tuple<ReportNode, List<ReportNode>>>();
      var nodes = new List<ReportNode>();
      nodes.Add(from);
      queue.Enqueue(new Tuple<ReportNode, List<ReportNode>>(from, nodes));
      while (queue.Count > 0)
      {
        Tuple<ReportNode, List<ReportNode>> item = queue.Dequeue();
        ReportNode p = item.Item1;
        if (p == to)
        {
          result = item.Item2;
          break;
        }
        // When both links exist, the sibling branch gets a copy of the list so the two branches do
        // not share entries; with one link, the list is extended in place because only one branch
        // continues.
        if (p.Parent != null && p.NextSibling != null)
        {
          nodes = item.Item2;
          var otherNodes = new List<ReportNode>(nodes);
          nodes.Add(p.Parent);
          otherNodes.Add(p.NextSibling);
          queue.Enqueue(new Tuple<ReportNode, List<ReportNode>>(p.Parent, nodes));
          queue.Enqueue(new Tuple<ReportNode, List<ReportNode>>(p.NextSibling, otherNodes));
        }
        else if (p.Parent != null)
        {
          nodes = item.Item2;
          nodes.Add(p.Parent);
          queue.Enqueue(new Tuple<ReportNode, List<ReportNode>>(p.Parent, nodes));
        }
        else if (p.NextSibling != null)
        {
          nodes = item.Item2;
          nodes.Add(p.NextSibling);
          queue.Enqueue(new Tuple<ReportNode, List<ReportNode>>(p.NextSibling, nodes));
        }
        else if (firstEnd == null)
        {
          firstEnd = item.Item2;
        }
      }
      if (result != null)
        return result;
      return firstEnd;
    }
  }
}
