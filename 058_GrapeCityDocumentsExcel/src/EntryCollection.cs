/*
 * Holds threaded-comment entries and the list that owns them. DrawingObject carries an entry's
 * text, anchor cell, UTC creation time, id, tag, owner and a Format collection created on first
 * read. EntryCollection wraps a List and keeps each item's Owner matched to its membership:
 * adding, inserting or assigning an item sets Owner to the collection's owner, while removing,
 * clearing or replacing an item sets it back to null. RemoveFromOwner detaches an entry through
 * its owner's Threads.
 */
namespace GrapeCity.Documents.Excel
{
  using System.Collections;
  using System.Collections.Generic;

  internal class DrawingObject : Drawing.IThreadedCommentData
  {
    private string text;
    private CellRange4 address;
    private System.DateTime createdTime;
    private ThreadedCommentCollection owner;
    private ThreadedCommentCollection format;
    private string name;
    private string id;
    private string tag;
    private bool isEnabled;
    public string Text {
      get
      {
        return text;
      }
      set
      {
        text = value;
      }
    }

    public CellRange4 Address {
      get {
        return this.address;
      }
      set {
        this.address = value;
      }
    }

    public System.DateTime CreatedTime {
      get {
        return this.createdTime;
      }
      set {
        this.createdTime = value;
      }
    }

    public ThreadedCommentCollection Owner {
      get {
        return this.owner;
      }
      set {
        this.owner = value;
      }
    }

    private ThreadedCommentCollection FormatStore {
      get {
        return format;
      }
      set {
        format = value;
      }
    }

    private string NameStore {
      get {
        return name;
      }
      set {
        name = value;
      }
    }

    public string Id {
      get {
        return id;
      }
      set {
        id = value;
      }
    }

    public string Tag {
      get {
        return tag;
      }
      set {
        tag = value;
      }
    }

    public bool IsEnabled {
      get {
        return isEnabled;
      }
      set {
        isEnabled = value;
      }
    }

    /// <summary>
    /// Stamps the current UTC time and a new GUID string as Id; the parameterless constructor
    /// leaves both at their defaults.
    /// </summary>
    public DrawingObject(string text, CellRange4 address, ThreadedCommentCollection owner, string name)
    {
      this.Text = text;
      this.Address = address;
      this.Owner = owner;
      this.Name = name;
      this.CreatedTime = System.DateTime.UtcNow;
      this.Id = System.Guid.NewGuid().ToString();
    }

    public DrawingObject()
    {
    }

    /// <summary>
    /// The clone keeps the same Owner and Id; reading Format creates one if none exists, so Clone
    /// always has a collection to copy.
    /// </summary>
    public DrawingObject Clone()
    {
      return new DrawingObject() { Text = this.Text, Address = this.Address, Owner = this.Owner, Name = this.Name, CreatedTime = this.CreatedTime, Id = this.Id, Tag = this.Tag, Format = this.Format.Clone() };
    }

    Drawing.IThreadedCommentData Drawing.IThreadedCommentData.cl()
    {
      return this.Clone();
    }

    public CellRange4 Location {
      get
      {
        return this.Address;
      }
    }

    /// <summary>
    /// Created on first read, so callers never receive null from this getter.
    /// </summary>
    public ThreadedCommentCollection Format {
      get {
        if (FormatStore == null)
        {
          FormatStore = new ThreadedCommentCollection();
        }
        return FormatStore;
      }
      set {
        FormatStore = value;
      }
    }

    public string Name {
      get {
        return NameStore;
      }
      set {
        NameStore = value;
      }
    }

    /// <summary>
    /// Shares its storage with Name, so setting either one changes both.
    /// </summary>
    public string DisplayName {
      get {
        return NameStore;
      }
      set {
        NameStore = value;
      }
    }

    /// <summary>
    /// Removal goes through the owner's Threads collection and does nothing when the entry has no
    /// owner.
    /// </summary>
    public void RemoveFromOwner()
    {
      if (Owner != null)
      {
        Owner.Threads.Remove(this);
      }
    }
  }

  internal class EntryCollection : IList<DrawingObject>
  {
    readonly ThreadedCommentCollection owner;
    readonly List<DrawingObject> items = new List<DrawingObject>();

    public EntryCollection(ThreadedCommentCollection owner) 
    {
      this.owner = owner;
    }

    /// <summary>
    /// Assigning the same instance does nothing; otherwise the replaced item loses its owner and
    /// the new item gains this collection's owner.
    /// </summary>
    public DrawingObject this[int index]
    {
      get
      {
        return items[index];
      }
      set
      {
        if (items[index] != value)
        {
          if (items[index] != null)
            items[index].Owner = null;
          if (value != null)
            value.Owner = owner;
          items[index] = value;
        }
      }
    }

    public int Count
    {
      get
      {
        return items.Count;
      }
    }

    public bool IsReadOnly
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Owner is set after the item is added, so every member points back to this collection's
    /// owner.
    /// </summary>
    public void Add(DrawingObject item)
    {
      items.Add(item);
      item.Owner = owner;
    }

    public void Clear()
    {
      // Owners are cleared before the list is emptied, while the entries are still reachable.
      foreach(var entry in items)
        entry.Owner = null;
      items.Clear();
    }

    public bool Contains(DrawingObject item)
    {
      return items.Contains(item);
    }

    public void CopyTo(DrawingObject[] array, int arrayIndex)
    {
      this.items.CopyTo(array, arrayIndex);
    }

    public IEnumerator<DrawingObject> GetEnumerator()
    {
      return items.GetEnumerator();
    }

    public int IndexOf(DrawingObject item)
    {
      return items.IndexOf(item);
    }

    public void Insert(int index, DrawingObject item)
    {
      this.items.Insert(index, item);
      item.Owner = this.owner;
    }

    public bool Remove(DrawingObject item)
    {
      var removed = items.Remove(item);
      if(removed)
        item.Owner = null;
      return removed;
    }

    /// <summary>
    /// The item is read before removal so its Owner can be cleared afterwards; a null slot is
    /// removed without touching an owner.
    /// </summary>
    public void RemoveAt(int index)
    {
      var item = items[index];
      items.RemoveAt(index);
      if (item != null)
        item.Owner = null;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.items.GetEnumerator();
    }
  }
}
