/*
 * Builds a schema of columns and nested datasets from the XML nodes an XPath iterator selects, or
 * from the result of one XPath query. CollectDescriptors walks the nodes depth-first into a tree
 * of NodeDescription, keyed by element name, with attribute entries added under a prefixed name.
 * Repeated sibling names are merged, and their counts are kept in Occurrences. CreateNodeItems
 * then turns that tree into SchemaItem values: a name seen more than once in its parent becomes a
 * ChildDataSet item, and other nodes are flattened into SingleValue items whose paths are prefixed
 * with their ancestors' names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using GrapeCity.BI.Data.DataProviders.Xml;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
  internal static class XmlNodeSchema
  {
    public static IEnumerable<SchemaItem> CreateNodeItems(XPathNodeIterator iterator, XmlNamespaceManager namespaceManager)
    {
      // The iterator is cloned because walking it with MoveNext would consume the caller's
      // instance.
      List<NodeDescription> descriptions = XmlNodeSchema.GetChildDescriptors(iterator.Clone()).ToList<NodeDescription>();
      // This branch applies only when every selected node shares one name and none of them has
      // child elements or attributes, because attributes are also stored in Children. The schema
      // is then a single string value.
      if (descriptions.Count == 1 && descriptions.First<NodeDescription>().Children.Count == 0)
      {
        return new SchemaItem[]
        {
          new SchemaItem(NodeKind.SingleValue, XPathExpression.Compile(ResourceStrings.GetString(18724)), typeof (string), descriptions.First<NodeDescription>().NodeName, null)
        };
      }
      // Several same-named nodes, such as three <item> elements, are treated as rows. Their
      // children become the columns directly, so a leaf <price> under <item> yields a SingleValue
      // named "price" with no "item" prefix.
      if (descriptions.Count == 1 && descriptions[0].Occurrences > 1)
      {
        NodeDescription root = descriptions[0];
        IEnumerable<SchemaItem> textItems;
        if (!root.HasText)
          textItems = Enumerable.Empty<SchemaItem>();
        else
          textItems = [SchemaItem.ho(ResourceStrings.GetString(18728), null)];
        return textItems.Concat<SchemaItem>(root.Children.Values.SelectMany<NodeDescription, SchemaItem>(child =>
        {
          Func<string, XPathExpression> compile;
          // The namespace manager is used only when it knows the child's namespace; otherwise the
          // path is compiled without a resolver.
          if (namespaceManager != null && namespaceManager.HasNamespace(child.NamespaceUri))
            compile = xpath => XPathExpression.Compile(xpath, (IXmlNamespaceResolver) namespaceManager);
          else
            compile = XPathExpression.Compile;
          return XmlNodeSchema.CreateItems(child, compile, false);
        }));
      }
      // keepPaths is true here, so each top-level node's own name is not added in front of its
      // descendants' paths. For one <order> with a leaf <id>, the result is a SingleValue item
      // with the path "id".
      return descriptions.SelectMany<NodeDescription, SchemaItem>(child =>
      {
        Func<string, XPathExpression> compile;
        if (namespaceManager != null && namespaceManager.HasNamespace(child.NamespaceUri))
          compile = xpath => XPathExpression.Compile(xpath, (IXmlNamespaceResolver) namespaceManager);
        else
          compile = XPathExpression.Compile;
        return XmlNodeSchema.CreateItems(child, compile, true);
      });
    }

    /// <summary>
    /// Results are produced lazily, so compile runs only as the caller enumerates them.
    /// </summary>
    private static IEnumerable<SchemaItem> CreateItems(NodeDescription node, Func<string, XPathExpression> compile, bool keepPaths = false)
    {
      // A node repeated within its parent becomes one ChildDataSet item. Its text and its
      // descendants become that item's nested items, not flattened columns.
      if (node.Occurrences > 1)
      {
        List<SchemaItem> children = new List<SchemaItem>();
        if (node.HasText)
          children.Add(new SchemaItem(NodeKind.SingleValue, compile(ResourceStrings.GetString(18799)), typeof (string), ResourceStrings.GetString(18799), null));
        children.AddRange(node.Children.Values.SelectMany<NodeDescription, SchemaItem>(child => XmlNodeSchema.CreateItems(child, compile, false)));
        yield return new SchemaItem(NodeKind.ChildDataSet, compile(node.NodeName), typeof (IDataReader), node.NodeName, children);
        yield break;
      }
      // A leaf can still have attribute children, so it can yield its own value and also the
      // attribute items below.
      if (node.IsLeaf)
        yield return new SchemaItem(NodeKind.SingleValue, compile(node.NodeName), typeof (string), node.NodeName, null);
      if (node.HasText && !node.IsLeaf)
        yield return SchemaItem.ho(node.NodeName + ResourceStrings.GetString(18800), compile(node.NodeName + ResourceStrings.GetString(18800)));
      // Each descendant item is rebuilt with this node's name and the separator string in front of
      // its expression and name, unless keepPaths is set. Example: a node "a" with a leaf "b"
      // gives a path of "a", the separator, then "b". Nested items are copied into the rebuilt
      // item.
      foreach (SchemaItem item in node.Children.Values.SelectMany<NodeDescription, SchemaItem>(child => XmlNodeSchema.CreateItems(child, compile, false)))
      {
        SchemaItem result = new SchemaItem(item.apw, compile(keepPaths ? item.apx.Expression : node.NodeName + ResourceStrings.GetString(18754) + item.apx.Expression), item.apy, keepPaths ? item.apz : node.NodeName + ResourceStrings.GetString(18754) + item.apz, null);
        foreach (SchemaItem child in item.hn)
          result.hn.Add(child);
        yield return result;
      }
    }

    /// <summary>
    /// Attributes are added before the child elements are collected. An element whose key matches
    /// an attribute entry is therefore merged into that entry instead of being added again.
    /// </summary>
    private static void DescribeNode(NodeDescription description, XPathNavigator navigator, XPathNodeIterator childElements)
    {
      XmlNodeSchema.AddAttributeDescriptors(navigator, description);
      if (!description.IsLeaf)
        XmlNodeSchema.CollectDescriptors(description, childElements);
    }

    /// <summary>
    /// A fresh unnamed root only collects the top-level names; its values are the distinct names in
    /// first-seen order.
    /// </summary>
    public static IEnumerable<NodeDescription> GetChildDescriptors(XPathNodeIterator iterator)
    {
      NodeDescription root = new NodeDescription();
      XmlNodeSchema.CollectDescriptors(root, iterator);
      return (IEnumerable<NodeDescription>) root.Children.Values;
    }

    private static void CollectDescriptors(NodeDescription parent, XPathNodeIterator iterator)
    {
      while (iterator.MoveNext())
      {
        XPathNavigator current = iterator.Current;
        string name = current.Name;
        XPathNodeIterator nodeIterator = current.SelectChildren(XPathNodeType.Element);
        // IsLeaf counts only child elements, not attributes or text.
        NodeDescription description = new NodeDescription() { NodeName = name, IsLeaf = nodeIterator.Count == 0, NamespaceUri = current.NamespaceURI, HasText = current.SelectChildren(XPathNodeType.Text).Count > 0 };
        XmlNodeSchema.DescribeNode(description, current, nodeIterator);
        NodeDescription existing;
        // A repeated sibling name is folded into the first description, so one entry with
        // Occurrences = n describes n siblings.
        if (parent.Children.TryGetValue(name, out existing))
        {
          XmlNodeSchema.MergeDescriptors(description, existing);
          ++existing.Occurrences;
        }
        else
          parent.Children.Add(name, description);
      }
    }

    /// <summary>
    /// Merges the shape of one occurrence of a node into the descriptor kept for that name, so that
    /// it describes the union of every occurrence.
    /// </summary>
    private static void MergeDescriptors(NodeDescription source, NodeDescription target)
    {
      target.HasText = target.HasText || source.HasText;
      // A node stays a leaf only if every occurrence of it was a leaf.
      target.IsLeaf = target.IsLeaf && source.IsLeaf;
      foreach (System.Collections.Generic.KeyValuePair<string, NodeDescription> keyValuePair in source.Children)
      {
        NodeDescription existing;
        if (!target.Children.TryGetValue(keyValuePair.Key, out existing))
        {
          target.Children.Add(keyValuePair.Key, keyValuePair.Value);
        }
        else
        {
          // The count keeps the largest per-parent count, not the sum. If one <a> has 2 <b> and
          // another has 3, b.Occurrences becomes 3.
          existing.Occurrences = Math.Max(keyValuePair.Value.Occurrences, existing.Occurrences);
          XmlNodeSchema.MergeDescriptors(keyValuePair.Value, existing);
        }
      }
    }

    /// <summary>
    /// A name already in Children is not added again, so a second attribute with the same key
    /// leaves the first one in place.
    /// </summary>
    private static void AddAttributeDescriptors(XPathNavigator navigator, NodeDescription parent)
    {
      foreach (NodeDescription description in XmlNodeSchema.GetAttributeDescriptors(navigator))
      {
        if (!parent.Children.ContainsKey(description.NodeName))
          parent.Children.Add(description.NodeName, description);
      }
    }

    /// <summary>
    /// The navigator is moved onto the attributes while yielding. It returns to the element only
    /// after the sequence has been fully enumerated, and AddAttributeDescriptors always enumerates
    /// it fully.
    /// </summary>
    private static IEnumerable<NodeDescription> GetAttributeDescriptors(XPathNavigator navigator)
    {
      if (!navigator.MoveToFirstAttribute())
        yield break;
      do
      {
        yield return new NodeDescription() { NodeName = ResourceStrings.GetString(18965) + navigator.Name, NamespaceUri = navigator.NamespaceURI, IsLeaf = true };
      }
      while (navigator.MoveToNextAttribute());
      // This step is reached only when at least one attribute was visited; otherwise
      // MoveToFirstAttribute leaves the navigator where it was.
      navigator.MoveToParent();
    }

    /// <summary>Evaluates an XPath query and describes its result as a schema item.</summary>
    /// <param name="xPath">An XPath query</param>
    /// <param name="navigator">An XML navigator</param>
    /// <param name="namespaceManager">The namespace manager</param>
    /// <returns>The schema item describing the query result.</returns>
    public static SchemaItem EvaluateNodeItem(
      string xPath,
      XPathNavigator navigator,
      XmlNamespaceManager namespaceManager)
    {
      // The expression is compiled against this navigator, and the namespace context is attached
      // only when a manager is given.
      XPathExpression expression = navigator.Compile(xPath);
      if (namespaceManager != null)
        expression.SetContext(namespaceManager);
      // Evaluate returns either a node set or a scalar (double, string or bool).
      object obj = (object) navigator.Evaluate(expression);
      switch (obj)
      {
        case XPathNodeIterator xpathNodeIterator:
          // An empty node set gives a SingleValue item. The warning is skipped when the query
          // contains the marker string.
          if (xpathNodeIterator.Count == 0)
          {
            if (xPath.IndexOf(ResourceStrings.GetString(18741), StringComparison.Ordinal) == -1)
              Trace.TraceWarning(ResourceStrings.GetString(18747), (object) expression);
            return new SchemaItem(NodeKind.SingleValue, expression, xpathNodeIterator.Current.Value.GetType(), xPath, null);
          }
          xpathNodeIterator.MoveNext();
          // Only the first matched node is checked. If it has no children of its own node type,
          // the result is a single value; otherwise it is a nested dataset.
          return xpathNodeIterator.Current.SelectChildren(xpathNodeIterator.Current.NodeType).Count == 0 ? new SchemaItem(NodeKind.SingleValue, expression, xpathNodeIterator.Current.Value.GetType(), xPath, null) : new SchemaItem(NodeKind.ChildDataSet, expression, typeof (IDataReader), xPath, null);
        default:
          // Scalar results keep their runtime type. For example, count(//x) evaluates to a double,
          // so the item's type is double.
          return new SchemaItem(NodeKind.SingleValue, expression, obj.GetType(), xPath, null);
      }
    }

    /// <summary>
    ///   Describes name and location of some xml node name and its occurence count.
    /// </summary>
    [DebuggerDisplay("NodeDescription: {Path} ({MaxOccurenceCount})")]
    public class NodeDescription
    {
      /// <summary>
      /// The node name
      /// </summary>
      public string NodeName;
      private bool isLeaf;
      private string namespaceUri;
      private bool hasText;
      /// <summary>
      /// The dictionary of child nodes by name
      /// </summary>
      public readonly Dictionary<string, NodeDescription> Children = new Dictionary<string, NodeDescription>();

      /// <summary>Gets or sets the flag telling that the node has no child elements</summary>
      /// <value>Leaf flag</value>
      public bool IsLeaf
      {
        get
        {
          return this.isLeaf;
        }
        set
        {
          this.isLeaf = value;
        }
      }

      /// <summary>Gets or sets the namespace URI</summary>
      /// <value>The namespace URI</value>
      public string NamespaceUri
      {
        get
        {
          return this.namespaceUri;
        }
        set
        {
          this.namespaceUri = value;
        }
      }

      public bool HasText
      {
        get
        {
          return this.hasText;
        }
        set
        {
          this.hasText = value;
        }
      }

      /// <summary>The max occurence count of the node in current scope (in parent node).</summary>
      public int Occurrences = 1;
    }
  }
}
