/*
 * Presents a report's embedded images as a bindable list for a grid-style editor.
 * DesignEmbeddedImageCollection keeps one DesignEmbeddedImage wrapper per EmbeddedImage, in the
 * same order as the model collection. It mirrors adds, removes and moves into the model inside
 * ComponentUpdate scopes and raises ListChanged for each. Each wrapper writes property edits
 * through to its EmbeddedImage and reports them to its collection by index. Row editing follows
 * IEditableObject: BeginEdit snapshots the three values, EndEdit drops a row missing a name, image
 * data or MIME type, and CancelEdit also drops rows that were never committed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
  internal sealed class DesignEmbeddedImage : IEditableObject
  {
    /// <summary>
    /// The model image that every property reads and writes; it stays the blank instance from the
    /// parameterless constructor unless one is passed in.
    /// </summary>
    private EmbeddedImage _realEmbeddedImage;
    /// <summary>
    /// True when the wrapper was built without a model image; EndEdit clears it, and CancelEdit
    /// removes a row while it is still set.
    /// </summary>
    private bool isNew = false;
    private bool _isReadonly = false;
    private readonly DesignEmbeddedImageCollection owner;
    public const string NameProperty = "Name";
    public const string ImageDataProperty = "ImageData";
    public const string MIMETypeProperty = "MIMEType";
    /// <summary>
    /// Guards BeginEdit so the snapshot below is taken once per edit session.
    /// </summary>
    private bool editing;
    private string oldName;
    private string oldImageData;
    private string oldMIMEType;

    public DesignEmbeddedImage() { _realEmbeddedImage = new EmbeddedImage(); }

    public DesignEmbeddedImage(DesignEmbeddedImageCollection owner)
      : this(owner, null, false)
    { }

    /// <summary>
    /// A null embeddedImage keeps the blank EmbeddedImage created by this() and marks the row as
    /// new.
    /// </summary>
    public DesignEmbeddedImage(DesignEmbeddedImageCollection owner, EmbeddedImage embeddedImage, bool isReadonly)
      : this()
    {
      if (owner == null)
        throw new ArgumentNullException(nameof(owner));
      this.owner = owner;
      _isReadonly = isReadonly;
      if (embeddedImage != null)
      {
        isNew = false;
        _realEmbeddedImage = embeddedImage;
      }
      else
        isNew = true;
    }

    public bool IsNew => isNew;

    public bool IsReadonly => _isReadonly;

    public static string NameColumnHeaderText => ReportSmartPanel.EmbbeddedImageNameColumnHeaderText;

    public static string ImageDataColumnHeaderText => ReportSmartPanel.EmbeddedImageImageDataColumnHeaderText;

    public static string MIMETypeColumnHeaderText => ReportSmartPanel.EmbeddedImageMIMETypeColumnHeaderText;

    public string Name
    {
      get => _realEmbeddedImage.Name;
      set
      {
        // An unchanged value returns early, so no update scope is opened and no ItemChanged is
        // raised.
        if (_realEmbeddedImage.Name == value)
          return;
        using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
        {
          // The equal-name case has already returned, so this image cannot match itself; a real
          // duplicate leaves the name unchanged and raises no event, and the using block still
          // disposes the scope.
          if (owner._realCollection.Any(image => image.Name == value))
          {
            System.Windows.Forms.MessageBox.Show(string.Format(CommonResources.ErrorDublicateImageName, value), CommonResources.ErrorString, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            return;
          }
          _realEmbeddedImage.Name = value;
        }
        RaiseItemChanged();
      }
    }

    public string ImageData
    {
      get => _realEmbeddedImage.ImageData;
      set
      {
        if (_realEmbeddedImage.ImageData == value)
          return;
        using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
          _realEmbeddedImage.ImageData = value;
        RaiseItemChanged();
      }
    }

    public string MIMEType
    {
      get => _realEmbeddedImage.MIMEType;
      set
      {
        if (_realEmbeddedImage.MIMEType == value)
          return;
        using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
          _realEmbeddedImage.MIMEType = value;
        RaiseItemChanged();
      }
    }

    /// <summary>
    /// The owner check covers wrappers made with the parameterless constructor.
    /// </summary>
    private void RaiseItemChanged()
    {
      if (owner == null)
        return;
      owner.NotifyListItemChanged(this);
    }

    /// <summary>
    /// Returns the wrapped model instance itself, which is how the collection places a wrapper's
    /// image into the model list.
    /// </summary>
    public static explicit operator EmbeddedImage(DesignEmbeddedImage designEmbeddedImage) => designEmbeddedImage._realEmbeddedImage;

    /// <summary>
    /// Commits the row, then removes it if it is still incomplete, so a row left without, for
    /// example, a MIME type is dropped from both lists.
    /// </summary>
    public void EndEdit()
    {
      editing = false;
      isNew = false;
      if (!IsRealEmbeddedImageEmpty(_realEmbeddedImage))
        return;
      owner.Remove(this);
    }

    /// <summary>
    /// New rows are removed outright; existing rows are removed if incomplete, or otherwise
    /// restored from the BeginEdit snapshot.
    /// </summary>
    public void CancelEdit()
    {
      editing = false;
      if (isNew)
      {
        owner.Remove(this);
        return;
      }
      if (IsRealEmbeddedImageEmpty(_realEmbeddedImage))
        owner.Remove(this);
      else
      {
        // The restore writes the model directly, so it skips the duplicate-name check, the
        // ComponentUpdate scope and the ItemChanged event.
        _realEmbeddedImage.Name = oldName;
        _realEmbeddedImage.ImageData = oldImageData;
        _realEmbeddedImage.MIMEType = oldMIMEType;
      }
    }

    /// <summary>
    /// True if any one field is null or empty: Name "Logo" with ImageData set and MIMEType ""
    /// counts as empty.
    /// </summary>
    private static bool IsRealEmbeddedImageEmpty(EmbeddedImage embeddedImage) => string.IsNullOrEmpty(embeddedImage.Name) || string.IsNullOrEmpty(embeddedImage.ImageData) || string.IsNullOrEmpty(embeddedImage.MIMEType);

    /// <summary>
    /// A second call during the same session keeps the first snapshot, so CancelEdit restores the
    /// values from before the edit began.
    /// </summary>
    public void BeginEdit()
    {
      if (editing)
        return;
      editing = true;
      oldName = _realEmbeddedImage.Name;
      oldImageData = _realEmbeddedImage.ImageData;
      oldMIMEType = _realEmbeddedImage.MIMEType;
    }
  }

  internal sealed class DesignEmbeddedImageCollection : CollectionBase, IBindingList, ICollection, IEnumerable, System.Collections.IList
  {
    /// <summary>
    /// Position i holds the image of the wrapper at InnerList position i; OnRemove and
    /// UpdateRealCollection depend on this alignment.
    /// </summary>
    public EmbeddedImageCollection _realCollection;
    private readonly Report _report;
    private readonly PropertyDescriptor _descriptor;
    private ListChangedEventHandler listChanged;

    public static string MappingName => "DesignEmbeddedImageCollection";

    public Report Report => _report;

    internal PropertyDescriptor PropertyDescriptor => _descriptor;

    public DesignEmbeddedImageCollection(Report report, PropertyDescriptor descriptor, EmbeddedImageCollection embeddedImages, IMasterContentService masterContentService)
    {
      if (report == null)
        throw new ArgumentNullException(nameof(report));
      if (descriptor == null)
        throw new ArgumentNullException(nameof(descriptor));
      if (masterContentService == null)
        throw new ArgumentNullException(nameof(masterContentService));
      _descriptor = descriptor;
      _report = report;
      _realCollection = embeddedImages;
      if (embeddedImages == null)
        return;
      foreach (EmbeddedImage realObject in embeddedImages)
      {
        // An image is read-only when the report owns it and the current content is not the master.
        bool isReadonly = masterContentService.GetOwner(realObject) == ItemOwners.ReportOwner && !masterContentService.IsMaster;
        // Adding to InnerList skips the CollectionBase hooks, so loading raises no ListChanged and
        // does not re-add images to the model.
        InnerList.Add((object) CreateDesignWrapper(realObject, isReadonly));
      }
    }

    /// <summary>
    /// Rebuilds the model list from the wrappers in their current order; the move methods use it
    /// after reordering InnerList.
    /// </summary>
    private void UpdateRealCollection()
    {
      using (new ComponentUpdate(_report, _descriptor))
      {
        _realCollection.Clear();
        for (int index = 0; index < List.Count; ++index)
          _realCollection.Add((EmbeddedImage) this[index]);
      }
    }

    private DesignEmbeddedImage CreateDesignWrapper(EmbeddedImage realObject, bool isReadonly) => new DesignEmbeddedImage(this, realObject, isReadonly);

    public int Add(DesignEmbeddedImage embeddedImage)
    {
      // The model is updated first; List.Add then reaches OnInsertComplete, which raises
      // ItemAdded, and returns the new index.
      using (new ComponentUpdate(_report, _descriptor))
        _realCollection.Add((EmbeddedImage) embeddedImage);
      return List.Add((object) embeddedImage);
    }

    /// <summary>
    /// Going through List runs OnRemove, which removes the model image at the same index, and then
    /// OnRemoveComplete raises ItemDeleted.
    /// </summary>
    public void Remove(DesignEmbeddedImage embeddedImage) => List.Remove((object) embeddedImage);

    /// <summary>
    /// Valid indexes are 1 to Count-1; index 2 moves to 1 and raises ItemMoved with new index 1 and
    /// old index 2.
    /// </summary>
    public void MoveUp(int index)
    {
      if (index <= 0 || index >= Count)
        throw new ArgumentOutOfRangeException(nameof (index));
      object innerList = InnerList[index];
      if (innerList == null)
        return;
      // InnerList.RemoveAt and InnerList.Insert skip the remove and insert hooks, so
      // UpdateRealCollection rebuilds the model order from the wrappers.
      InnerList.RemoveAt(index);
      InnerList.Insert(index - 1, innerList);
      UpdateRealCollection();
      listChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
    }

    public void MoveDown(int index)
    {
      // Valid indexes are 0 to Count-2: with three rows, index 1 moves to 2, and index 2 throws.
      if (index < 0 || index >= Count - 1)
        throw new ArgumentOutOfRangeException(nameof (index));
      object innerList = InnerList[index];
      if (innerList == null)
        return;
      InnerList.RemoveAt(index);
      InnerList.Insert(index + 1, innerList);
      UpdateRealCollection();
      listChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
    }

    /// <summary>
    /// The as cast yields null for any entry that is not a DesignEmbeddedImage.
    /// </summary>
    public DesignEmbeddedImage this[int index] => List[index] as DesignEmbeddedImage;

    protected override void OnClear()
    {
      // Empties the model before the wrapper list is cleared.
      using (new ComponentUpdate(_report, _descriptor))
        _realCollection.Clear();
      base.OnClear();
    }

    protected override void OnRemove(int index, object value)
    {
      // Removes by position rather than by reference, relying on the two lists staying aligned.
      using (new ComponentUpdate(_report, _descriptor))
        _realCollection.RemoveAt(index);
      base.OnRemove(index, value);
    }

    internal void NotifyListItemChanged(DesignEmbeddedImage embeddedImage)
    {
      // IndexOf matches the wrapper by reference; a wrapper already removed returns -1 and raises
      // nothing.
      int index = InnerList.IndexOf((object) embeddedImage);
      if (index < 0)
        return;
      OnListChanged(ListChangedType.ItemChanged, index, -1);
    }

    private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
    {
      listChanged?.Invoke(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
    }

    /// <summary>
    /// Sorting, searching and indexes are unsupported: their flags report false and their members
    /// throw NotSupportedException.
    /// </summary>
    void IBindingList.AddIndex(PropertyDescriptor property) => throw new NotSupportedException();

    bool IBindingList.AllowNew => true;

    void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) => throw new NotSupportedException();

    PropertyDescriptor IBindingList.SortProperty => throw new NotSupportedException();

    int IBindingList.Find(PropertyDescriptor property, object key) => throw new NotSupportedException();

    bool IBindingList.SupportsSorting => false;

    bool IBindingList.IsSorted => false;

    bool IBindingList.AllowRemove => true;

    bool IBindingList.SupportsSearching => false;

    ListSortDirection IBindingList.SortDirection => throw new NotSupportedException();

    public event ListChangedEventHandler ListChanged
    {
      add => listChanged += value;
      remove => listChanged -= value;
    }

    bool IBindingList.SupportsChangeNotification => true;

    void IBindingList.RemoveSort() => throw new NotSupportedException();

    object IBindingList.AddNew() => AddNew();

    /// <summary>
    /// Appends a blank, editable image to both lists. It stays until CancelEdit drops it, or EndEdit
    /// drops it as incomplete.
    /// </summary>
    public DesignEmbeddedImage AddNew()
    {
      // The one-argument constructor passes a null image, so the row starts blank with IsNew true.
      DesignEmbeddedImage designEmbeddedImage = new DesignEmbeddedImage(this);
      using (new ComponentUpdate(_report, _descriptor))
        _realCollection.Add((EmbeddedImage) designEmbeddedImage);
      List.Add((object) designEmbeddedImage);
      return designEmbeddedImage;
    }

    bool IBindingList.AllowEdit => true;

    void IBindingList.RemoveIndex(PropertyDescriptor property) => throw new NotSupportedException();

    /// <summary>
    /// A replaced slot is reported as ItemChanged at that index.
    /// </summary>
    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
      base.OnSetComplete(index, oldValue, newValue);
      OnListChanged(ListChangedType.ItemChanged, index, -1);
    }

    protected override void OnInsertComplete(int index, object value)
    {
      base.OnInsertComplete(index, value);
      // Raised after the base hook so listeners see the item already in the list.
      OnListChanged(ListChangedType.ItemAdded, index, -1);
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      base.OnRemoveComplete(index, value);
      // Carries the index the item occupied before removal.
      OnListChanged(ListChangedType.ItemDeleted, index, -1);
    }
  }
}
