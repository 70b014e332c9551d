/*
 * Resolves dotted binding paths such as "Orders.Items.Price" against an object graph by wrapping
 * each value it reaches in a ContextNode and caching the wrappers in that node's NodeBindings
 * provider. ResolveValue filters list levels by index conditions: it walks segments through
 * ResolveWithConditions and fans out over lists with ResolveEach. GetTemplateValue walks segments
 * through ResolvePath and picks one list item by index. Each wrapped list item carries
 * KeyCountPair tags of (path, index) for itself and its ancestors, and conditions are matched
 * against those tags. The root list is wrapped once, on first use, and both entry points share it
 * through rootItems and root.Provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
  internal class DataSourceAdapter : TemplateSourceBase, IDataSource
  {
    /// <summary>
    /// The object as passed in; GetTemplateInfo describes this object, not the materialized list
    /// built by the constructor.
    /// </summary>
    private readonly object dataSource;
    private readonly ContextNode root;
    /// <summary>
    /// Wrapped root items, filled together with root.Provider by the first call that finds a
    /// non-empty root list; a non-null root.Provider is what tells later calls this list exists.
    /// </summary>
    private List<ContextNode> rootItems;
    /// <summary>
    /// DataBinder built on the first GetTemplateInfo call and reused afterwards.
    /// </summary>
    private DataBinder templateInfo;
    public object DataSource
    {
      get
      {
        return this.dataSource;
      }
    }
    public DataSourceAdapter(object dataSource)
    {
      if (dataSource == null)
        throw new ArgumentException("Data source can't be null!");
      this.dataSource = dataSource;
      this.root = new ContextNode();
      // A non-list sequence is copied into a List<object> so later calls can index it and
      // enumerate it again. Strings are excluded, so a string source stays one value rather than a
      // list of characters. Existing IList sources are used as they are.
      if (dataSource is IEnumerable && !(dataSource is IList) && !(dataSource is string))
      {
        List<object> objectList = new List<object>();
        foreach (object obj in dataSource as IEnumerable)
          objectList.Add(obj);
        this.root.Value = (object) objectList;
      }
      else
        this.root.Value = dataSource;
    }
    /// <summary>
    /// Each inner list of conditions is one set of (path, index) pairs; on a list level, the first
    /// pair keyed by that level's path chooses the item at that index. A blank bindName or null
    /// conditions returns null.
    /// </summary>
    public object ResolveValue(string bindName, List<List<KeyCountPair>> conditions)
    {
      if (string.IsNullOrWhiteSpace(bindName) || conditions == null)
        return (object) null;
      // The first segment names the root and becomes the tag key on root items; the remaining
      // segments are walked as properties.
      string[] strArray = bindName.Split('.');
      string table = strArray[0];
      object name = (object) this.root;
      if (this.root.Value is IList)
      {
        IList listStorage;
        if (this.root.Provider != null)
        {
          listStorage = (IList) this.rootItems;
        }
        else
        {
          listStorage = (IList) this.root.Value;
          // An empty root list returns null before Provider is assigned, so a later call builds
          // again instead of reading rootItems as null.
          if (listStorage.Count == 0)
            return (object) null;
          // Root items are tagged with this call's first segment, and later calls reuse them
          // whatever their own first segment is.
          this.root.Provider = new NodeBindings(this.root);
          this.rootItems = new List<ContextNode>();
          for (int index = 0; index < listStorage.Count; ++index)
          {
            ContextNode node = new ContextNode();
            node.Value = listStorage[index];
            node.Children = new List<KeyCountPair>();
            node.Children.Add(new KeyCountPair(table, index));
            this.root.Provider.AddIndexedChild(index, node);
            this.rootItems.Add(node);
          }
          listStorage = (IList) this.rootItems;
        }
        // Collects, for each condition set, the index given by its first pair keyed by the table
        // name. Example: table "Orders" with conditions [[("Orders",2)],[("Customers",0)]] gives
        // [2], so only rootItems[2] is kept. Two matches give a list of both items, and no match
        // keeps the whole list.
        List<int> intList = new List<int>();
        foreach (List<KeyCountPair> list in conditions)
        {
          int? nullable = new int?();
          foreach (KeyCountPair pair in list)
          {
            if (pair.Key == table)
            {
              nullable = new int?(pair.Count);
              break;
            }
          }
          if (nullable.HasValue)
            intList.Add(nullable.Value);
        }
        if (intList.Count == 1)
        {
          name = listStorage[intList[0]];
        }
        else if (intList.Count > 1)
        {
          List<object> objectList = new List<object>();
          for (int index = 0; index < intList.Count; ++index)
            objectList.Add(listStorage[intList[index]]);
          name = (object) objectList;
        }
        else
          name = (object) listStorage;
      }
      // A single-segment name returns the selected node or nodes themselves, not their Value.
      int length = strArray.Length;
      if (length == 1)
        return name;
      string[] strArray1 = new string[length - 1];
      Array.Copy((Array) strArray, 1, (Array) strArray1, 0, strArray1.Length);
      return this.ResolveWithConditions(name, table, strArray1, conditions);
    }
    /// <summary>
    /// Walks the remaining segments from one ContextNode. It uses stgUpdIndex at the first list
    /// level it meets and index 0 after that, and returns the unwrapped Value at the end, or the
    /// wrapped list when the last segment is a list. It returns null for a list store, a node whose
    /// Value is null, or an empty list.
    /// </summary>
    private object ResolvePath(object store, string rngExRef, string[] arrPropName, int stgUpdIndex)
    {
      if (store is IEnumerable && !(store is string))
        return (object) null;
      ContextNode node = (ContextNode) store;
      if (node.Value == null)
        return (object) null;
      if (node.Provider == null)
        node.Provider = new NodeBindings(node);
      // With no segments left, the root name itself is used as the property key.
      string key = arrPropName.Length != 0 ? arrPropName[0] : rngExRef;
      object store1 = node.Provider[key];
      // The tag path equals key when key is the root name and is extended otherwise; e.g. "Orders"
      // and "Items" give "Orders.Items".
      string rngExRef1 = rngExRef == key ? key : rngExRef + "." + key;
      // byte[] is an IList but is treated as a single value.
      if (!(store1 is byte[]) && store1 is IList)
      {
        IList items = (IList) store1;
        if (items.Count == 0)
          return (object) null;
        // Raw items are wrapped once and stored back with AddNamedList, so later lookups already
        // get ContextNodes and skip this step.
        if (!(items[0] is ContextNode))
        {
          List<ContextNode> wrapped = new List<ContextNode>();
          for (int index = 0; index < items.Count; ++index)
          {
            ContextNode child = new ContextNode();
            child.Value = items[index];
            child.Children = new List<KeyCountPair>();
            // Here the item's own tag comes first and the parent's tags follow, the reverse of
            // ResolveWithConditions. Whichever method wraps a list first fixes the order that both
            // see, and ResolveEach steers its search by Children[0].
            child.Children.Add(new KeyCountPair(rngExRef1, index));
            if (node.Children != null)
              child.Children.AddRange((IEnumerable<KeyCountPair>) node.Children);
            wrapped.Add(child);
          }
          node.Provider.AddNamedList(key, wrapped);
          items = (IList) wrapped;
          store1 = (object) wrapped;
        }
        if (arrPropName.Length <= 1)
          return store1;
        // Only the first list level uses the caller's index; deeper list levels take item 0.
        store1 = items[stgUpdIndex];
        stgUpdIndex = 0;
      }
      else if (!(store1 is ContextNode))
        store1 = this.WrapValue(store1, node, key);
      if (arrPropName.Length <= 1)
        return ((ContextNode) store1).Value;
      if (arrPropName.Length > 1)
      {
        string[] strArray = new string[arrPropName.Length - 1];
        Array.Copy((Array) arrPropName, 1, (Array) strArray, 0, strArray.Length);
        return this.ResolvePath(store1, rngExRef1, strArray, stgUpdIndex);
      }
      return (object) null;
    }
    /// <summary>
    /// Wraps a non-list value in a ContextNode that inherits the parent's tags. Only values whose
    /// TypeCode is Object are registered as named children, so a later lookup of the same key
    /// returns the cached wrapper. Numbers, strings, dates and null get a fresh wrapper on every
    /// call.
    /// </summary>
    private object WrapValue(object value, ContextNode parent, string key)
    {
      ContextNode node = new ContextNode();
      node.Value = value;
      if (parent.Children != null)
        node.Children = new List<KeyCountPair>((IEnumerable<KeyCountPair>) parent.Children);
      if (!this.IsSimpleValue(value))
        parent.Provider.AddNamedChild(key, node);
      return (object) node;
    }
    /// <summary>
    /// Walks segments from a node, or fans out over a list through ResolveEach. At each list level
    /// the conditions keyed by the current path pick one item or several, or keep all of them. The
    /// last level is returned as found: a ContextNode, a list of nodes, or the provider's value.
    /// </summary>
    private object ResolveWithConditions(object store, string rngExRef, string[] arrPropName, List<List<KeyCountPair>> conditions)
    {
      if (store is IEnumerable && !(store is string))
        return this.ResolveEach(store, rngExRef, arrPropName, conditions);
      ContextNode node = (ContextNode) store;
      if (node.Value == null)
        return (object) null;
      if (node.Provider == null)
        node.Provider = new NodeBindings(node);
      string index = arrPropName[0];
      object store1 = node.Provider[index];
      // Full path of this level, e.g. "Orders" then "Items" gives "Orders.Items". It serves as the
      // tag key on wrapped items and as the key that conditions are matched by.
      string rngExRef1 = rngExRef + "." + index;
      if (!(store1 is byte[]) && store1 is IList)
      {
        IList items = (IList) store1;
        if (items.Count == 0)
          return (object) null;
        if (!(items[0] is ContextNode))
        {
          List<ContextNode> wrapped = new List<ContextNode>();
          for (int index1 = 0; index1 < items.Count; ++index1)
          {
            ContextNode child = new ContextNode();
            child.Value = items[index1];
            if (node.Children != null)
              child.Children = new List<KeyCountPair>((IEnumerable<KeyCountPair>) node.Children);
            else
              child.Children = new List<KeyCountPair>();
            // Tags hold the parent's pairs first, then this level's (path, index).
            child.Children.Add(new KeyCountPair(rngExRef1, index1));
            wrapped.Add(child);
          }
          node.Provider.AddNamedList(index, wrapped);
          items = (IList) wrapped;
          store1 = (object) wrapped;
        }
        if (conditions != null)
        {
          List<int> intList = new List<int>();
          foreach (List<KeyCountPair> condition in conditions)
          {
            int? nullable = new int?();
            foreach (KeyCountPair pair in condition)
            {
              if (pair.Key == rngExRef1)
              {
                nullable = new int?(pair.Count);
                break;
              }
            }
            if (nullable.HasValue)
              intList.Add(nullable.Value);
          }
          // With no matching condition intList is empty and the whole list is kept.
          if (intList.Count == 1)
          {
            store1 = items[intList[0]];
            // Rewrites the first pair of the first condition set to (path of the next segment, 0).
            // The list the caller passed in is changed.
            if (arrPropName.Length > 1)
              conditions[0][0] = new KeyCountPair(rngExRef1 + "." + arrPropName[1], 0);
          }
          else if (intList.Count > 1)
          {
            List<object> objectList = new List<object>();
            for (int index1 = 0; index1 < intList.Count; ++index1)
              objectList.Add(items[intList[index1]]);
            store1 = (object) objectList;
          }
        }
      }
      else if (!(store1 is ContextNode))
        store1 = this.WrapValue(store1, node, index);
      if (arrPropName.Length <= 1)
        return store1;
      if (arrPropName.Length > 1)
      {
        string[] strArray = new string[arrPropName.Length - 1];
        Array.Copy((Array) arrPropName, 1, (Array) strArray, 0, strArray.Length);
        return this.ResolveWithConditions(store1, rngExRef1, strArray, conditions);
      }
      return (object) null;
    }
    /// <summary>
    /// TypeCode.Object marks a value with no primitive type code, which is treated as complex; null
    /// gives TypeCode.Empty and counts as simple.
    /// </summary>
    private bool IsSimpleValue(object value)
    {
      if (Convert.GetTypeCode(value) == TypeCode.Object)
        return false;
      return true;
    }
    /// <summary>
    /// Resolves the remaining segments for each node of a list and flattens the results. List
    /// results are spread out, and any other result, null included, is added as one entry. One
    /// entry in total returns that entry, and none returns null.
    /// </summary>
    private object ResolveEach(object items, string rngExRef, string[] arrPropName, List<List<KeyCountPair>> conditions)
    {
      object obj1 = items;
      List<object> objectList = new List<object>();
      int num = 0;
      foreach (ContextNode node in (IEnumerable) obj1)
      {
        List<List<KeyCountPair>> list = (List<List<KeyCountPair>>) null;
        // Binary search for a condition set that agrees with the node's tags. It starts from the
        // last match (num), so it relies on nodes and condition sets both ascending by the Count
        // of their first pair.
        int index1 = num;
        int index2 = conditions.Count - 1;
        while (index1 <= index2)
        {
          int index3 = (index1 + index2) / 2;
          List<KeyCountPair> condition = conditions[index3];
          List<KeyCountPair> longer = node.Children;
          List<KeyCountPair> shorter = condition;
          // Only the shorter list's keys are checked: each must appear in the longer list with the
          // same index. Example: tags [("Orders.Items",1),("Orders",0)] match the condition
          // [("Orders",0)].
          if (longer.Count < shorter.Count)
          {
            List<KeyCountPair> swap = longer;
            longer = shorter;
            shorter = swap;
          }
          bool flag = true;
          foreach (KeyCountPair pair in shorter)
          {
            int? nullable = new int?();
            foreach (KeyCountPair other in longer)
            {
              if (other.Key == pair.Key)
              {
                nullable = new int?(other.Count);
                break;
              }
            }
            if (!nullable.HasValue || !(nullable.GetValueOrDefault() == pair.Count & nullable.HasValue))
            {
              flag = false;
              break;
            }
          }
          if (flag)
          {
            if (list == null)
              list = new List<List<KeyCountPair>>();
            list.Add(condition);
            num = index3;
            break;
          }
          // On a mismatch, the search steers by the index in the first pair; equal indexes with no
          // match end the search.
          if (node.Children.Count <= 0 || condition.Count <= 0)
            break;
          // Example: tags [("Orders",2)] against three sets starting with indexes 0, 1 and 2, with
          // num at 1. The midpoint 1 mismatches, 2 > 1 moves low to 2, and set 2 matches.
          int c1 = node.Children[0].Count;
          int num1 = condition[0].Count;
          if (c1 < num1)
            index2 = index3 - 1;
          else if (c1 > num1)
            index1 = index3 + 1;
          else
            break;
        }
        // A match narrows the conditions to that one set; otherwise all sets are passed on.
        object obj2 = this.ResolveWithConditions((object) node, rngExRef, arrPropName, list == null ? conditions : list);
        if (obj2 is IList)
        {
          foreach (object obj3 in (IList) obj2)
            objectList.Add(obj3);
        }
        else
          objectList.Add(obj2);
      }
      if (objectList.Count == 1)
        return objectList[0];
      if (objectList.Count > 1)
        return (object) objectList;
      return (object) null;
    }
    /// <summary>
    /// On a root list, index selects the root item, which must be within the item count, and
    /// ResolvePath receives 0. Otherwise index is passed on and picks an item at the first list
    /// level. Example: "Orders.Items.Price" with index 3 on a non-list root looks up Items on the
    /// root, takes item 3 and returns its Price value.
    /// </summary>
    public override object GetTemplateValue(string bindName, int index)
    {
      if (string.IsNullOrWhiteSpace(bindName))
        return (object) null;
      string[] strArray = bindName.Split('.');
      string rngExRef = strArray[0];
      object store = (object) this.root;
      if (this.root.Value is IList)
      {
        IList listStorage;
        if (this.root.Provider != null)
        {
          listStorage = (IList) this.rootItems;
        }
        else
        {
          listStorage = (IList) this.root.Value;
          // Same lazy wrapping as in ResolveValue; whichever entry point runs first builds
          // rootItems and tags them with its own first segment.
          if (listStorage.Count == 0)
            return (object) null;
          this.root.Provider = new NodeBindings(this.root);
          this.rootItems = new List<ContextNode>();
          for (int index1 = 0; index1 < listStorage.Count; ++index1)
          {
            ContextNode node = new ContextNode();
            node.Value = listStorage[index1];
            node.Children = new List<KeyCountPair>();
            node.Children.Add(new KeyCountPair(rngExRef, index1));
            this.root.Provider.AddIndexedChild(index1, node);
            this.rootItems.Add(node);
          }
          listStorage = (IList) this.rootItems;
        }
        store = listStorage[index];
        index = 0;
      }
      string[] arrPropName = new string[strArray.Length - 1];
      if (strArray.Length > 1)
        Array.Copy((Array) strArray, 1, (Array) arrPropName, 0, arrPropName.Length);
      return this.ResolvePath(store, rngExRef, arrPropName, index);
    }
    public override DataBinder GetTemplateInfo()
    {
      if (this.templateInfo == null)
        this.templateInfo = DataBinder.FromObject(this.dataSource);
      return this.templateInfo;
    }
  }
}
