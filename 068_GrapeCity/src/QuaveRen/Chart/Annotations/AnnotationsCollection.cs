using GrapeCity.QuaveRen.Chart.Rendering;
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;

namespace GrapeCity.QuaveRen.Chart.Annotations
{
  /// <summary>
  /// Represents a collection of annotations.
  /// </summary>
  [Serializable]
  [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.AnnotationEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  [TypeConverter(typeof(InternalC.StdCollectionTypeConverter))]
  public sealed class AnnotationsCollection : CollectionBase, IGraphItem, ICloneable,
    IGraphXmlSerializable, IDisposable
  {
    /// <summary>
    /// Copies all of the annotations from this collection to a new collection.
    /// </summary>
    /// <returns>A new collection with the same annotations.</returns>
    public object Clone()
    {
      AnnotationsCollection col = new AnnotationsCollection();

      foreach (Annotation ann in this)
        col.Add((Annotation) ann.Clone());

      return col;
    }

    #region IGraphItem implementation

    [NonSerialized]
    internal IGraphItem owner;

    bool _isAttachable = true;

    bool IGraphItem.IsAttachable
    {
      get { return (_isAttachable); }
      set { _isAttachable = value; }
    }

    void IGraphItem.AttachParent(IGraphItem parent)
    {
      // When IsAttachable is false the owner stays unchanged and no change is signaled.
      if (!_isAttachable)
        return;

      owner = parent;
      ((IGraphItem) this).IsDirty = true;
    }

    IGraphItem IGraphItem.Parent
    {
      get { return (owner); }
    }

    /// <summary>
    /// The getter always returns true, so every check of IsDirty in GetRenderItems rebuilds the
    /// renderer and setting it to false has no lasting effect.
    /// </summary>
    bool IGraphItem.IsDirty
    {
      // changing this always invalidates the parent object
      get { return (true); }

      // set always raise parent object's invalidate method
      set
      {
        // Only true is propagated: the owner is marked dirty and Change is raised; false is
        // ignored.
        if (value)
        {
          // invalidate parent
          if (owner != null)
            owner.IsDirty = true;

          // invalidate local
          if (Change != null)
            Change(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Occurs when the collection changes.
    /// </summary>
    public event EventHandler Change;

    #endregion

    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="GrapeCity.QuaveRen.Chart.Annotations.AnnotationsCollection"/> class.
    /// </summary>
    public AnnotationsCollection()
    { }


    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="GrapeCity.QuaveRen.Chart.Annotations.AnnotationsCollection"/> class
    /// based on an array of annotations.
    /// </summary>
    /// <param name="annArray">
    /// An 
    /// <see cref="GrapeCity.QuaveRen.Chart.Annotations.Annotation"/> array 
    /// with annotations.
    /// </param>
    public AnnotationsCollection(Annotation[] annArray)
    {
      AddRange(annArray);
    }


    /// <summary>
    /// Gets the number of annotations currently in 
    /// the collection.
    /// </summary>
    [Browsable(false)]
    public int Count
    {
      get { return base.Count; }
    }


    /// <summary>
    /// Gets or sets the capacity of the collection.
    /// </summary>
    [Browsable(false)]
    public int Capacity
    {
      get { return base.Capacity; }
      set { base.Capacity = value; }
    }


    /// <summary>
    /// Gets the annotation at a specified index.
    /// </summary>
    public Annotation this[int index]
    {
      get { return ((Annotation) List[index]); }
      // List[index] assignment already runs OnSetComplete, which attaches the parent; the call
      // below attaches it a second time.
      set
      {
        List[index] = value;
        ((IGraphItem) value).AttachParent(this);
      }
    }


    /// <summary>
    /// Gets an annotation in the collection using the annotation name.
    /// </summary>
    public Annotation this[string annotationName]
    {
      get
      {
        foreach (Annotation ann in this.List)
        {
          if (ann.Name == annotationName)
            return ann;
        }
        return null;
      }
    }


    /// <summary>
    /// Adds an annotation to the collection.
    /// </summary>
    public int Add(Annotation value)
    {
      return (List.Add(value));
    }


    /// <summary>
    /// Adds the specified array of annotations to the collection.
    /// </summary>
    public void AddRange(Annotation[] value)
    {
      if (value == null)
        return;

      if (value.Length > 0)
        for (int i = 0; i < value.Length; ++i)
          Add(value[i]);
    }


    /// <summary>
    /// Determines whether the specified annotation is in the collection.
    /// </summary>
    public bool Contains(Annotation value)
    {
      return (List.Contains(value));
    }


    /// <summary>
    /// Copies the elements of the collection into 
    /// the specified array starting at the given index.
    /// </summary>
    public void CopyTo(Annotation[] array, int index)
    {
      List.CopyTo(array, index);
    }


    /// <summary>
    /// Returns the index of the specified annotation in the collection.
    /// </summary>
    public int IndexOf(Annotation value)
    {
      return (List.IndexOf(value));
    }


    /// <summary>
    /// Inserts an annotation to the collection at the given index position.
    /// </summary>
    public void Insert(int index, Annotation value)
    {
      List.Insert(index, value);
    }


    /// <summary>
    /// Removes an annotation from the collection.
    /// </summary>
    public void Remove(Annotation value)
    {
      // The annotation is detached even if it was not in the list.
      List.Remove(value);
      ((IGraphItem) value).AttachParent(null);
    }


    /// <summary>
    /// Copies the elements of a collection to a new array.
    /// </summary>
    public Annotation[] ToArray()
    {
      Annotation[] annArray = new Annotation[List.Count];
      List.CopyTo(annArray, 0);
      return (annArray);
    }

    #region CollectionBase overrides

    /// <summary>
    /// Performs additional custom processes after inserting an element into the collection.
    /// </summary>
    protected override void OnInsertComplete(int index, object value)
    {
      // AnnotationTextBar cannot contain a null or empty name
      Annotation ann = (Annotation) value;
      AnnotationTextBar tb = ann as AnnotationTextBar;
      if (tb != null)
        EnsureNameIsValid(tb);

      // notify on add
      ((IGraphItem) ann).AttachParent(this);
    }


    /// <summary>
    /// Performs additional custom processes when setting a value in the collection.
    /// </summary>
    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
      // AnnotationTextBar cannot contain a null or empty name
      Annotation ann = (Annotation) newValue;
      AnnotationTextBar tb = ann as AnnotationTextBar;
      if (tb != null)
        EnsureNameIsValid(tb);

      // notify on add
      ((IGraphItem) ann).AttachParent(this);
    }


    /// <summary>
    /// Performs additional custom processes when clearing the contents of the collection.
    /// </summary>
    protected override void OnClearComplete()
    {
      ((IGraphItem) this).IsDirty = true;
      base.OnClearComplete();
    }


    /// <summary>
    /// Performs additional custom processes after removing an element from the collection.
    /// </summary>
    protected override void OnRemoveComplete(int index, object value)
    {
      ((IGraphItem) this).IsDirty = true;
      base.OnRemoveComplete(index, value);
    }

    #endregion

    #region Layouter internals

    [NonSerialized]
    ElementRenderer _taggedAnn;

    [NonSerialized]
    int _tagKey;

    /// <summary>
    /// Returns null for an empty collection; otherwise returns the cached renderer unless the
    /// collection is dirty, nothing is cached yet, or a nonzero key differs from the cached key. A
    /// key of 0 never forces a rebuild by itself.
    /// </summary>
    internal ElementRenderer GetRenderItems(int key)
    {
      if (Count == 0)
        return (null);

      // this setup invalidates tag if collection got dirty
      if (((IGraphItem) this).IsDirty ||
        (_taggedAnn == null) ||
        ((key != 0) && (key != _tagKey)))
      {
        // Anchored elements are added in a first pass so that every text bar has its tag before
        // lines register their end points with it.
        _taggedAnn = new ElementRenderer();

        // create all anchored annotation tags
        foreach (Annotation ann in this)
        {
          // Each call to LayouterTag here uses the same key as the line pass below, so a line's
          // connection resolves to the same anchored element that was added here.
          AnnotationBase element = ((AnnotationBase) ann.Draw(key));
          if (element is AnchoredAnnotation)
            _taggedAnn.Elements.Add(element);
        }

        // create and mark-up connecting lines
        foreach (Annotation ann in this)
        {
          if (ann is AnnotationLine)
          {
            AnnotationLine aline = (AnnotationLine) ann;
            TwoAnchorShape cout = (TwoAnchorShape) aline.Draw(key);
            _taggedAnn.Elements.Add(cout);

            AnchoredAnnotation anchor1 = (aline.StartConnection != null) ?
              (AnchoredAnnotation) aline.StartConnection.Draw(key) : null;
            AnchoredAnnotation anchor2 = (aline.EndConnection != null) ?
              (AnchoredAnnotation) aline.EndConnection.Draw(key) : null;

            // auto connect is by a index
            if (anchor1 != null)
              anchor1.Register(cout.Start, aline.StartConnectionIndex);
            if (anchor2 != null)
              anchor2.Register(cout.End, aline.EndConnectionIndex);
          }
        }
        ((IGraphItem) this).IsDirty = false;
        _tagKey = key;
      }

      return (_taggedAnn);
    }

    #endregion

    /// <summary>Remove all annotations in the collection.</summary>
    public void Clear()
    {
      base.Clear();
      ((IGraphItem) this).IsDirty = true;
    }


    /// <summary>Remove the annotation at the specified index from the collection.</summary>
    public void RemoveAt(int index)
    {
      // Goes through Remove so the removed annotation is also detached from this collection.
      Remove(this[index]);
    }


    #region IDispose implementation

    /// <summary>
    /// Peforms application-defined tasks associated with freeing, releasing, 
    /// or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      foreach (Annotation ann in this)
        ann.Dispose();

      GC.SuppressFinalize(this);
    }

    #endregion // IDispose implementation

    #region IGraphXmlSerializable implementation

    void IGraphXmlSerializable.FromXml(XmlNode node, GraphXmlSerializationContext context)
    {
      // Loading replaces the whole contents; child elements whose name does not match a type in
      // the annotation namespace, ignoring case, are skipped.
      Clear();
      foreach (XmlNode childNode in node.ChildNodes)
      {
        Type type = Type.GetType(typeof(Annotation).Namespace + "." + childNode.Name, false, true);
        if (type != null)
        {
          object ann = null;
          ChartSerializer.DeserializeFromXml(ref ann, childNode, type, context);
          Add((Annotation) ann);
        }
      }
    }


    XmlNode IGraphXmlSerializable.ToXml(string nodeName, GraphXmlSerializationContext context)
    {
      XmlElement ele = context.Doc.CreateElement(nodeName);
      foreach (Annotation ann in this)
      {
        // The element name is the runtime type name, which is what FromXml resolves back to a
        // type.
        XmlNode node = ChartSerializer.SerializeToXml(ann, ann.GetType().Name, context);
        ele.AppendChild(node);
      }
      return (ele);
    }

    #endregion

    #region private methods

    void EnsureNameIsValid(AnnotationTextBar tb)
    {
      // don't change anything if the user specified a valid string
      string name = tb.Name;
      // A name that is only whitespace counts as missing and is replaced.
      if (name != null && name.Trim().Length > 0)
        return;

      int count = 1; // one based
      const int MAX_NAME_COUNT = 1000;
      // Tries TextBar1 up to TextBar999 and takes the first one not already used by any
      // annotation; if all are taken the count reaches 1000 and an exception follows.
      while (count < MAX_NAME_COUNT)
      {
        string candidate = "TextBar" + count.ToString();
        if (this[candidate] == null)
        {
          tb.Name = candidate;
          break;
        }
        count++;
      }

      if (count == MAX_NAME_COUNT)
        throw new ArgumentException(
          "Cannot set automatic name to AnnotationTextBar", "Name");
    }

    #endregion

    #region AnnotationsCollection internals

    /// <summary>
    /// Throws on the first text bar name seen twice; names given by EnsureNameIsValid are unique
    /// only at the time they are assigned, so later renames can still collide.
    /// </summary>
    internal void ValidateUniqueNames()
    {
      ArrayList names = new ArrayList();
      foreach (Annotation ann in this)
      {
        // AnnotationTextBar is the only ann that has a name
        AnnotationTextBar tb = ann as AnnotationTextBar;
        if (tb == null)
          continue;

        string name = tb.Name;
        if (names.Contains(name))
          throw new ArgumentException(
            string.Format("Duplicated AnnotationTextBar name {0}", name), "Name");
        names.Add(name);
      }
    }


    #endregion
  }
}
