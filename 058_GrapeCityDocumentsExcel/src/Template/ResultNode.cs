/*
 * Models one instance of a report template node in an expanded result graph. A node sits in the
 * Items of a parent ResultLink, whose From and To ends are the node's LeftChild and RightChild.
 * Its own Links map holds the links that name it as an end, grouped by report node. Expand, fed
 * from an ExpandContext queue, computes values, clones the node for each extra value and queues
 * children. Calculate fills Value lazily, BuildResultTree assembles an INode tree for queries, and
 * Clone deep-copies the linked structure through a shared copy map.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
  internal class ResultNode
  {
    private ReportNode _node;
    /// <summary>
    /// State is compared by order (&lt;, &gt;=) in Expand and Calculate, so the sequence of
    /// ExpansionState values matters.
    /// </summary>
    private ExpansionState _state;
    private bool _isFixed;
    private int _index;
    private int _depth;
    private IItem _value;
    private ResultLink _parent;
    private bool _isEmpty;
    /// <summary>
    /// Holds each link that has this node as its From or To end, grouped under the link's report
    /// node; the ResultLink setters keep it in step.
    /// </summary>
    private Dictionary<ReportNode, IList<ResultLink>> _links = new Dictionary<ReportNode, IList<ResultLink>>();

    public ReportNode Node
    {
      get { return _node; }
      private set { _node = value; }
    }

    public ExpansionState State
    {
      get { return _state; }
      set { _state = value; }
    }

    public bool IsFixed
    {
      get { return _isFixed; }
      set { _isFixed = value; }
    }

    public int Index
    {
      get { return _index; }
      set { _index = value; }
    }

    /// <summary>
    /// Numbers the layout nodes made for this section: each gets the current value as its Index.
    /// </summary>
    public int NodeCounter;

    public int Depth
    {
      get { return _depth; }
      set { _depth = value; }
    }

    public IItem Value
    {
      get { return _value; }
      set { _value = value; }
    }

    public ResultLink Parent
    {
      get { return _parent; }
      set { _parent = value; }
    }

    public IDictionary<ReportNode, IList<ResultLink>> Links
    {
      get { return _links; }
    }

    /// <summary>
    /// Uses the computed value, or else the report node's Target. For templated nodes with a Key or
    /// Code, the value is formatted with Node.Comment and wrapped: if formatting gives "12", Key
    /// "(" and Code ")" yield "(12)".
    /// </summary>
    public object DisplayValue
    {
      get
      {
        object value = null;
        if (Value != null)
          value = Value.Value;
        else if (Node.Target != null)
          value = Node.Target;
        if (Node.Template != null)
        {
          if (Node.Key != null || Node.Code != null)
          {
            value = RangeDependencies.FormatNumberForCulture(value, Node.Comment);
            value = Node.Key + (value != null ? value.ToString() : null) + Node.Code;
          }
        }
        return value;
      }
    }

    public override string ToString()
    {
      string s = "Template:" + Node.ToString();
      if (Value != null && Value.Value != null)
        s = s + ",Value:" + Value.Value?.ToString();
      if (Parent != null)
      {
        // Index is this node's position in its parent link's Items, or 0 if it is not found there.
        int index = 0;
        for (int i = 0; i < Parent.Items.Count; i++)
        {
          if (Parent.Items[i] == this)
          {
            index = i;
            break;
          }
        }
        s = s + ",Index:" + index.ToString();
      }
      return s;
    }

    public IEnumerable<ResultNode> Children
    {
      get
      {
        foreach (IList<ResultLink> links in Links.Values)
        {
          foreach (ResultLink link in links)
          {
            foreach (ResultNode child in link.Items)
              yield return child;
          }
        }
      }
    }

    /// <summary>
    /// Both neighbours come from the parent link, From for LeftChild and To for RightChild, and
    /// both are null when there is no parent link.
    /// </summary>
    public ResultNode LeftChild
    {
      get { return Parent?.From; }
    }

    public ResultNode RightChild
    {
      get { return Parent?.To; }
    }

    public bool IsEmpty
    {
      get { return _isEmpty; }
      internal set { _isEmpty = value; }
    }

    public ResultNode(ReportNode node)
    {
      Node = node;
    }

    /// <summary>
    /// The link must already name this node as an end. The list for the link's report node is
    /// created on first use.
    /// </summary>
    public void AddLink(ResultLink link)
    {
      if (link.From != this && link.To != this)
        throw new InvalidOperationException();
      IList<ResultLink> list = null;
      if (!_links.TryGetValue(link.Node, out list))
      {
        list = new List<ResultLink>();
        _links.Add(link.Node, list);
      }
      list.Add(link);
    }

    /// <summary>
    /// The ResultLink setters clear their end field before calling this, so the link must no longer
    /// name this node as an end.
    /// </summary>
    public void RemoveLink(ResultLink link)
    {
      if (link.From == this || link.To == this)
        throw new InvalidOperationException();
      IList<ResultLink> list = null;
      if (_links.TryGetValue(link.Node, out list))
        list.Remove(link);
    }

    /// <summary>
    /// Does nothing once Expanding or later. While either neighbour is still short of Expanded, the
    /// node is set back to NotExpanded and left alone.
    /// </summary>
    public void Expand(ExpandContext context)
    {
      if (State >= ExpansionState.Expanding)
        return;
      if (LeftChild != null && LeftChild.State < ExpansionState.Expanded)
      {
        State = ExpansionState.NotExpanded;
        return;
      }
      if (RightChild != null && RightChild.State < ExpansionState.Expanded)
      {
        State = ExpansionState.NotExpanded;
        return;
      }
      // Workbook nodes compute nothing: they only queue their children and are marked Calculated.
      if (Node.NodeKind == NodeKind.Workbook)
      {
        foreach (ResultNode child in Children)
          context.Queue.Enqueue(child);
        State = ExpansionState.Calculated;
        return;
      }
      State = ExpansionState.Expanding;
      if (Node.Owner == FormulaNodeKind.DataField || Node.Owner == default(FormulaNodeKind))
      {
        IReadOnlyList<IItem> values = ComputeValues(context);
        // No values marks the node Calculated and IsEmpty, and no children are queued.
        if (values == null || values.Count == 0)
        {
          State = ExpansionState.Calculated;
          IsEmpty = true;
          return;
        }
        // The first value stays on this node. Each further value goes on a clone added to the same
        // parent link, so three values give this node plus two new siblings. Clone copies State
        // but not Value, which is set next.
        for (int i = 0; i < values.Count; i++)
        {
          ResultNode target = null;
          if (i == 0)
          {
            target = this;
          }
          else
          {
            target = Clone(null);
            Parent.AddItem(target);
          }
          target.Value = values[i];
          target.State = ExpansionState.Calculated;
          foreach (ResultNode child in target.Children)
            context.Queue.Enqueue(child);
        }
        return;
      }
      // Other owner kinds hold no value; they only queue their children and become Expanded.
      foreach (ResultNode child in Children)
        context.Queue.Enqueue(child);
      State = ExpansionState.Expanded;
    }

    /// <summary>
    /// Without a template, one item is built from Source, and a string Source yields Key + Code, or
    /// null when both are empty. With a template, several values under Flags None are merged into
    /// one comma-joined item that skips null values, so 1, null, 3 gives "1,3".
    /// </summary>
    public IReadOnlyList<IItem> ComputeValues(ExpandContext context)
    {
      ReportNode node = Node;
      if (node.Template == null)
      {
        ResultItem item = null;
        if (node.Source is string)
        {
          string text = node.Key + node.Code;
          if (string.IsNullOrEmpty(text))
            text = null;
          item = new ResultItem(text);
        }
        else
        {
          item = new ResultItem(node.Source);
        }
        return new IItem[] { item };
      }

      IReadOnlyList<IItem> values = node.Template.ResolveCells(new ConditionContext(this, context.Data, context.Recursive, true));
      if (values == null || values.Count <= 1 || Node.Flags != Direction2.None)
        return values;

      string joined = string.Empty;
      foreach (IItem v in values)
      {
        if (v.Value != null)
        {
          if (!string.IsNullOrEmpty(joined))
            joined += ",";
          joined += v.Value.ToString();
        }
      }
      ResultItem merged = new ResultItem(joined);
      merged.Node = values[0].Node;
      for (int i = 1; i < values.Count; i++)
        merged.Node.Contains(values[i].Node);
      return new List<IItem>() { merged };
    }

    /// <summary>
    /// Data-field or workbook-level nodes with a Value use that value's Node as the root, returning
    /// null when it is missing; other nodes get a new CompositeNode. The left neighbour's subtree
    /// goes into Right and the right neighbour's into Left, and null subtrees are dropped.
    /// </summary>
    public INode BuildResultTree()
    {
      INode tree;
      if (Node.Owner == FormulaNodeKind.DataField || Node.IsWorkbookLevel)
      {
        if (Value == null)
        {
          tree = new CompositeNode();
        }
        else
        {
          if (Value.Node == null)
            return null;
          tree = Value.Node;
        }
      }
      else
      {
        tree = new CompositeNode();
      }
      if (LeftChild != null)
      {
        INode left = LeftChild.BuildResultTree();
        if (left != null)
          tree.Right = left;
      }
      if (RightChild != null)
      {
        INode right = RightChild.BuildResultTree();
        if (right != null)
          tree.Left = right;
      }
      return tree;
    }

    public void Calculate(IItemReader reader, bool recursive, bool enabled)
    {
      // Only the first call resolves: a templated node that is not dirty takes the first resolved
      // value, or is marked IsEmpty. Later calls only recurse.
      if (State < ExpansionState.Calculated)
      {
        State = ExpansionState.Calculated;
        if (Node.Template != null && !Node.IsDirty)
        {
          IReadOnlyList<IItem> values = Node.Template.ResolveCells(new ConditionContext(this, reader, enabled, false));
          if (values != null && values.Count > 0)
            Value = values[0];
          else
            IsEmpty = true;
        }
      }
      if (recursive && Children != null)
      {
        foreach (ResultNode child in Children)
          child.Calculate(reader, recursive, enabled);
      }
    }

    /// <summary>
    /// The outer call (copies null) creates the shared map that every nested Clone and Copy uses,
    /// so each link is copied once. Copied link ends that pointed at this node are rewired to the
    /// clone.
    /// </summary>
    public ResultNode Clone(Dictionary<ResultLink, ResultLink> copies)
    {
      bool isRoot = false;
      if (copies == null)
      {
        isRoot = true;
        copies = new Dictionary<ResultLink, ResultLink>();
      }
      ResultNode clone = new ResultNode(Node);
      clone.State = State;
      foreach (KeyValuePair<ReportNode, IList<ResultLink>> pair in Links)
      {
        foreach (ResultLink link in pair.Value)
        {
          ResultLink copy = link.Copy(copies);
          if (link.From == this)
            copy.From = clone;
          if (link.To == this)
            copy.To = clone;
        }
      }
      // After all recursion, the outer call fills every still-empty copied link end with the
      // original end, so the copy stays attached to nodes outside the cloned part.
      if (isRoot)
      {
        foreach (KeyValuePair<ResultLink, ResultLink> pair in copies)
        {
          if (pair.Value.From == null && pair.Key.From != null)
            pair.Value.From = pair.Key.From;
          if (pair.Value.To == null && pair.Key.To != null)
            pair.Value.To = pair.Key.To;
        }
      }
      return clone;
    }
  }

  internal class ExtendedResultNode : ResultNode
  {
    public Worksheet4 Payload;

    public ExtendedResultNode(ReportNode node) : base(node)
    {
    }
  }

  /// <summary>
  /// Joins a From node and a To node under one report node and owns the result nodes in Items, each
  /// of which has this link as its Parent.
  /// </summary>
  internal class ResultLink
  {
    private ResultNode _from;
    private ResultNode _to;
    public bool IsPinned;
    private ReportNode _node;
    private List<ResultNode> _items = new List<ResultNode>();

    public ResultNode From
    {
      get { return _from; }
      set
      {
        // The old end is detached first, with the field cleared before RemoveLink because
        // RemoveLink checks it. The new end is then registered through AddLink, which requires the
        // field already set.
        if (_from != value)
        {
          if (_from != null)
          {
            ResultNode old = _from;
            _from = null;
            old.RemoveLink(this);
          }
          _from = value;
          if (_from != null)
            _from.AddLink(this);
        }
      }
    }

    public ResultNode To
    {
      get { return _to; }
      set
      {
        if (_to != value)
        {
          if (_to != null)
          {
            ResultNode old = _to;
            _to = null;
            old.RemoveLink(this);
          }
          _to = value;
          if (_to != null)
            _to.AddLink(this);
        }
      }
    }

    public ReportNode Node
    {
      get { return _node; }
      private set { _node = value; }
    }

    public IList<ResultNode> Items
    {
      get { return _items; }
    }

    /// <summary>
    /// Sets the item's Parent but does not remove the item from any earlier link's Items.
    /// </summary>
    public void AddItem(ResultNode item)
    {
      _items.Add(item);
      item.Parent = this;
    }

    public ResultLink(ReportNode node)
    {
      Node = node;
    }

    public ResultLink Copy(Dictionary<ResultLink, ResultLink> copies)
    {
      ResultLink copy = null;
      // The copy is recorded in the map before its items are cloned, so any later request for this
      // link during that recursion gets the same copy.
      if (!copies.TryGetValue(this, out copy))
      {
        copy = new ResultLink(Node);
        copies.Add(this, copy);
        foreach (ResultNode item in Items)
        {
          ResultNode clone = item.Clone(copies);
          copy.AddItem(clone);
        }
      }
      return copy;
    }
  }

  /// <summary>
  /// Data and Recursive are passed into the ConditionContext built by ComputeValues, and Queue
  /// collects the children that Expand schedules.
  /// </summary>
  internal class ExpandContext
  {
    public IItemReader Data;
    public bool Recursive;
    public ExpandQueue Queue = new ExpandQueue();
  }

  /// <summary>
  /// Plain FIFO wrapper; Dequeue on an empty queue throws InvalidOperationException, as
  /// Queue&lt;T&gt; does.
  /// </summary>
  internal class ExpandQueue
  {
    private Queue<ResultNode> _queue = new Queue<ResultNode>();

    public int Count
    {
      get { return _queue.Count; }
    }

    public ResultNode Dequeue()
    {
      return _queue.Dequeue();
    }

    public void Enqueue(ResultNode node)
    {
      _queue.Enqueue(node);
    }
  }
}
