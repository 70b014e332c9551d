using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace GrapeCity.QuaveRen.Data
{
  #region FieldTreeBuilder public XmlFieldTreeBuilder class
  /// <summary>
  /// Flat tree of fields built from XML nodes, keyed by full slash-separated path so a node that
  /// appears more than once in the document maps to a single field.
  /// </summary>
  internal class XmlFieldTreeBuilder
  {
    private readonly List<XmlField> _fieldList = new List<XmlField>();
    private readonly Dictionary<string, XmlField> _nameLookup = new Dictionary<string, XmlField>();
    internal class XmlField
    {
      public string Name;
      public XmlField Parent;
      public bool IsAttribute;
      public bool IsIterator;
      public bool IsDefaultIterator;
      private string _fullPath;
      internal bool Mark;

      public XmlField(string name, XmlField parent)
      {
        Name = name;
        Parent = parent;
        _fullPath = null;
        IsAttribute = false;
        IsIterator = false;
        IsDefaultIterator = false;
      }

      /// <summary>
      /// Path is computed once and cached, so Name and Parent must not change after the first call.
      /// For example, field "Name" under "Order" under "Root" gives "Root/Order/Name".
      /// </summary>
      public string GetFullPath()
      {
        if (_fullPath == null)
        {
          if (Parent == null)
          {
            _fullPath = Name;
          }
          else
          {
            var parentFullPath = Parent.GetFullPath();
            _fullPath = parentFullPath + "/" + Name;

          }
        }
        return _fullPath;
      }
    }
    /// <summary>
    /// The default iterator, meaning the repeating node that relative paths are measured from. At
    /// most one field has IsDefaultIterator set at a time.
    /// </summary>
    private XmlField _iterNode;
    
    #region Public properties
    public int Count
    {
      get { return _fieldList.Count; }
    }

    public void AddHierField(XmlField field)
    {
      //the following check for exists is required if this filed is already added to the tree
      //and the user calls the add field function again
      //This may happen because of calling the BuildFullTree(XmlNodeList _nodeList) and selecting nodes from
      //the iterator dropdown
      if (_nameLookup.ContainsKey(field.GetFullPath())) return;

      _fieldList.Add(field);
      _nameLookup[field.GetFullPath()] = field;
    }

    public IEnumerable<XmlField> Items
    {
      get { return _fieldList; }
    }

    /// <summary>
    /// Returns full name field if it exists in the tree or null if it does not
    /// </summary>
    public XmlField HierFieldExists(string fullPath)
    {
      if (!_nameLookup.ContainsKey(fullPath)) return null;
      return _nameLookup[fullPath];
    }

    /// <summary>
    /// set the default iterator node
    /// </summary>
    private void SetDefaultIterator(XmlField newNode)
    {
      // Clears the flag on the previous iterator first, so the one-default rule holds even when
      // passed null.
      if (_iterNode != null) _iterNode.IsDefaultIterator = false;

      _iterNode = newNode;
      if (_iterNode != null) _iterNode.IsDefaultIterator = true;
    }

    /// <summary>
    /// returns the list of ancestors of a specified node
    /// </summary>
    private IEnumerable<XmlField> GetAncestors(XmlField field)
    {
      var currentNode = field.Parent;
      while (currentNode != null)
      {
        yield return currentNode;
        currentNode = currentNode.Parent;
      }
    }

    /// <summary>
    /// returns the list of ancestors of an specified node inclusive of itself
    /// </summary>
    private IEnumerable<XmlField> GetAncestorsAndSelf(XmlField field)
    {
      XmlField currentNode = field;
      while (currentNode != null)
      {
        yield return currentNode;
        currentNode = currentNode.Parent;
      }

    }

    /// <summary>
    /// returns the relative xpath expression for the input Field.
    /// </summary>
    public string GetRelativePath(XmlField toNode)
    {
      // no default iterator (first node)
      if (_iterNode == null) return null;
      //target is the current iterator node
      if (_iterNode == toNode) return ".";

      //easy check - is target a descendant of the current iterator?
      bool isDescendant = GetAncestors(toNode).FirstOrDefault(f => f == _iterNode) != null;
      
      // Builds the path by walking up from the target and prepending each ancestor's name until
      // the iterator is reached. For example, with iterator "Root/Order" and target
      // "Root/Order/Line/Qty", this gives "Line/Qty".
      if (isDescendant)
      {
        //calc siblings. target -> to iter, excluding target
        return GetAncestors(toNode)
              .TakeWhile(f => f != _iterNode)
              .Aggregate(toNode.Name, (current, fieldItem) => fieldItem.Name + "/" + current);
      }


      //use inclusive list of ancestors to locate a "common ancestor" between the
      //current iterator node and the target
      _fieldList.ForEach(field => { field.Mark = false; } );
      // Marks the iterator and all its ancestors, so the first marked node met while climbing from
      // the target is the nearest common ancestor. Every field is unmarked first, so marks left by
      // an earlier call cannot match.
      GetAncestorsAndSelf(_iterNode).ForEach(f => f.Mark = true);
      string storePath = "";
      XmlField foundField = null;
      foreach (var currentNode in GetAncestorsAndSelf(toNode))
      {
        foundField = currentNode;
        if (currentNode.Mark) break;
        //track path of uncommon ancestors
        if (currentNode.Name != null) storePath = "/" + currentNode.Name + storePath;
      }
      // foundField ends as the root even when no mark is hit. This branch only catches a target
      // with no ancestors-and-self at all.
      if (foundField == null) return null;

      //we use the leveldifference to compute how many levels we have to 
      //travel up to reach the join point
      //this is not 100% robust if wildcards are used
      var levelDifference = GetAncestorsAndSelf(_iterNode)
                            .TakeWhile(f => f != foundField)
                            .Count();
      string returnString = "..";
      // levelDifference counts the steps from the iterator up to the common ancestor. One step is
      // already "..", so the loop adds levelDifference-1 more. For example, iterator "Root/A/B"
      // with target "Root/C" gives difference 2, so the result is "../.." plus "/C".
      for (int levels = 0; levels < levelDifference - 1; levels++)
      {
        returnString = returnString + "/..";
      } //for
      returnString = returnString + storePath;
      return returnString;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// users might choose to copy/paste an xml node into a different place in the file
    /// this is to mark all iterators in the tree basically nodes with the same name.
    /// </summary>
    internal void MarkAllIterators(XmlNodeList nodeList)
    {
      // Resets every flag first, so fields that no longer match a node in nodeList stop being
      // iterators.
      foreach (var item in _fieldList)
      {
        item.IsIterator = false;
        item.IsDefaultIterator = false;
      }
      if (nodeList == null) return;

      bool firstfound = false;
      //iterate all childnodes in the document
      foreach (var item in nodeList
        .Cast<XmlNode>()
        .Select(node => GetFullPathForXMLNode(node))
        .Where(fullPath => fullPath != null)
        .Select(fieldItem => HierFieldExists(fieldItem))
        .Where(fieldItem => fieldItem != null))
      {
        // The first node in nodeList that matches a field becomes the default iterator, and every
        // match is flagged as an iterator.
        if (!firstfound)
        {
          SetDefaultIterator(item);
          firstfound = true;
        }
        item.IsIterator = true;
      }
    }
              
    /// <summary>
    /// a utility function to get the full path
    /// </summary>
    private string GetFullPathForXMLNode(XmlNode pNode)
    {
      var thisName = pNode.Name;
      var parentNode = pNode.ParentNode;


      if (parentNode == null) return thisName;
      // Stops at the document node, so the path starts at the root element and matches the paths
      // built by BuildFieldTree.
      if (parentNode.Name == "#document") return thisName;

      return GetFullPathForXMLNode(parentNode) + "/" + thisName;
    }
    #endregion

    #region Build methods

    /// <summary>
    /// Once the XML document is loaded the caller should call this
    /// </summary>
    internal void BuildFieldTree(XmlElement xmlElement)
    {
      // The root element is added under its Name, like child nodes, which includes any prefix.
      var treeBuilderField = AddFieldTreeItem(null, xmlElement.Name);

      WalkNodes(treeBuilderField, xmlElement.ChildNodes);
    }
    internal void BuildFieldTree(XmlNodeList nodeList)
    {
      WalkNodes(null, nodeList);
    }

    private void WalkNodes(XmlField parentField, XmlNodeList nodeList)
    {
      if (nodeList == null) return;

      foreach (XmlNode item in nodeList)
      {
        //dont add any whitespace encountered
        if (item.LocalName == "" || item.LocalName == "#text") continue;

        var name = item.Name;
        var treeBuilderField = AddFieldTreeItem(parentField, name);

        //process attributes
        var attribs = item.Attributes;
        if (attribs != null)
        {
         // ForEach forces the lazy Select to run, so every attribute is added to the tree as an
         // "@name" child.
         attribs.Cast<XmlAttribute>()
                .Select(attrib => AddFieldTreeItem(treeBuilderField, "@" + attrib.LocalName))
                .ForEach(f => f.IsAttribute = true);
          
        }//if (attribs != null)

        //walk the children.
        XmlNodeList childNodeList = item.ChildNodes;
        if (childNodeList.Count != 0)
        {
          WalkNodes(treeBuilderField, childNodeList);
        }//if (childNodeList.Count > 0)


      }//foreach  
    }//function

    /// <summary>
    /// Returns the field already stored under the same full path, if there is one, so repeated
    /// elements share a single field. The new instance is then discarded.
    /// </summary>
    private XmlField AddFieldTreeItem(XmlField parentField, string baseName)
    {

      var treeBuilderField = new XmlField(baseName, parentField);
      var hierFullName = treeBuilderField.GetFullPath();
      //its just possible a   node might already exist if users cut/paste an xml node into a different position
      //in the document
      if (hierFullName != null)
      {
        XmlField temp = HierFieldExists(hierFullName);
        if (temp == null)
        {
          AddHierField(treeBuilderField);
        }//if (temp == null)
        else
        {
          treeBuilderField = temp;
        }
      }//if (HierFullName != null)
      else
      {
        AddHierField(treeBuilderField);
      }
      return treeBuilderField;

    }
    #endregion
  }
  #endregion
}
