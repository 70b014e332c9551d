 /*
  * Abstract base for per-element RDL serializers. Each subclass names its XML element and model
  * type and implements OnRead and OnWrite, while the public Read and Write wrap them with argument
  * checks and bookkeeping. Read returns the manager's context stack to its depth at entry, even
  * when OnRead throws. It also logs an error if the reader's depth afterwards differs from the
  * start, which holds subclasses to stopping on their element's end tag. Helper methods look up
  * other surrogates from the manager by element name and namespace, so nested elements are
  * delegated. A static flag decides whether report items are treated as placed inside table-like
  * containers.
  */
 using System;
 using System.Linq;
 using System.Xml;
 using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
 using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
  internal abstract class SurrogateBase
  {
    private Manager _manager;

    protected Manager Manager
    {
      get { return _manager; }
    }

    public abstract Type ObjectType { get; }
    public abstract string ElementName { get; }

    protected SurrogateBase(Manager manager)
    {
      if (manager == null)
        throw new ArgumentNullException("manager");
      _manager = manager;
    }

    public object Read(ManagedXmlReader reader)
    {
      if (reader == null)
        throw new ArgumentNullException("reader");
      // Example: starting on <Action> at depth 3, a correct OnRead finishes on </Action>, also at
      // depth 3.
      int start = reader.Depth;
      int managerStackDepth = Manager.Context.Count;
      object value = null;
      try
      {
        value = OnRead(reader);
      }
      finally
      {
        // Pops only entries pushed during this read, so a failing nested read does not leave
        // context behind for the next element.
        while (Manager.Context.Count > managerStackDepth)
          Manager.Context.Pop();
      }
      // A depth mismatch is logged, not thrown, and the value read is still returned.
      if (reader.Depth != start)
      {
        Manager.RegisterError("Surrogate reading error '{0}' Start Depth '{1}', End Depth:'{2}' Line:'{3}' Position:'{4}'.", this.GetType().FullName, start, reader.Depth, reader.LineNumber, reader.LinePosition);
      }
      return value;
    }

    protected abstract object OnRead(ManagedXmlReader reader);

    public string NamespaceURI
    {
      get 
      {
        return _manager.NamespaceUri;
      }
    }

    public bool IsRdl2008
    {
      get 
      {
        return _manager.IsRdl2008;
      }
    }

    public bool IsBaseRdl2008
    {
      get
      {
        return _manager.IsBaseRdl2008;
      }
    }

    public void Write(Object reportObject, XmlWriter writer)
    {
      if (reportObject == null )
        throw new ArgumentNullException("reportObject");
      if (writer == null)
        throw new ArgumentNullException("writer");
      OnWrite(reportObject, writer);
    }

    protected abstract void OnWrite(Object reportObject, XmlWriter writer);

    /// <summary>
    /// Static, so it is shared by every surrogate and every manager. While true, IsCellLocated
    /// returns false for every item.
    /// </summary>
    private static bool _skipCellProcessing;
    public static bool SkipCellProcessing
    {
      get { return _skipCellProcessing; }
      set { _skipCellProcessing = value; }
    }
    protected static bool IsCellLocated(ReportItem reportItem)
    {
      if (_skipCellProcessing)
        return false;
      // True when the item's direct parent is any of these cell, group or tablix types; deeper
      // ancestors are not examined.
      return (reportItem.Parent as TableCell != null) // check if inside table cell
             || (reportItem.Parent as MatrixCell != null) // check if inside matrix cell
             || (reportItem.Parent as DynamicColumnsRows != null) // check if inside dynamic rows/columns
             || (reportItem.Parent as Corner != null) // check if inside tablix corner
             || (reportItem.Parent as StaticRowColumn != null) // check if inside Row/Column Group
             || (reportItem.Parent as Subtotal != null) // check if inside totals static row/column
             || (reportItem.Parent as Tablix != null); // check if directly inside tablix
    }
    /// <summary>
    /// Clears position and size by setting all four to Length.Empty.
    /// </summary>
    protected static void ResetLocation(ReportItem reportItem)
    {
      reportItem.Left = Extensibility.Definition.Components.Length.Empty;
      reportItem.Width = Extensibility.Definition.Components.Length.Empty;
      reportItem.Top = Extensibility.Definition.Components.Length.Empty;
      reportItem.Height = Extensibility.Definition.Components.Length.Empty;
    }

    protected T ReadUsingSurrogate<T>(string elementName, ManagedXmlReader reader)
      where T : class
    {

      Manager.RegisterVerbose("Finding {0} Surrogate", elementName);
      SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(elementName, Manager.NamespaceUri);
      // Returns null when no surrogate is registered for the element name in the current
      // namespace; callers must check for it.
      if (surrogate == null)
        return default(T);
      Manager.RegisterVerbose("Returned from {0} surrogate", elementName);
      // The as-cast gives null if the surrogate produces an object of another type.
      return surrogate.Read(reader) as T;
    }

    protected T ReadUsingSurrogate<T>(ManagedXmlReader reader)
      where T:class
    {
      // The element name is the type's simple name; for example ReadUsingSurrogate<CoverFlow>
      // looks up "CoverFlow".
      return this.ReadUsingSurrogate<T>(typeof(T).Name, reader);
    }

    protected void WriteUsingSurrogate(Object reportObject, string elementName, XmlWriter writer)
    {
      Manager.RegisterVerbose("Finding {0} Surrogate", elementName);
      SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(elementName, NamespaceURI);
      if (surrogate == null)
        return;
      Manager.RegisterVerbose("Returned {0} Surrogate", elementName);
      surrogate.Write(reportObject, writer);
    }

    /// <summary>
    /// Advances to the next element that has no namespace or an RDL or extension namespace and
    /// returns true. Returns false at the end tag named endElement or at end of input. The
    /// empty-element check is needed because a self-closing element has no end tag to stop on.
    /// </summary>
    protected bool ReadNextElement(ManagedXmlReader reader, string endElement)
    {
      if (reader.IsEmptyElement && endElement == reader.LocalName)
        return false;
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (string.IsNullOrEmpty(reader.NamespaceURI) ||
            Manager.IsRdlNamespace(reader.NamespaceURI) ||
            Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
            return true;
        }
        else if ( (reader.NodeType == XmlNodeType.EndElement)
          && (endElement == reader.LocalName))
        {
          return false;
        }
      }
      return false;
    }

    protected void Write<T>(XmlWriter writer, T item) where T : class
    {
      // Skips null items and items whose ToString is empty; the element name comes from the type's
      // simple name.
      if (item != null && item.ToString() != String.Empty)
        WriteUsingSurrogate(item, typeof (T).Name, writer);
    }

  }
}
