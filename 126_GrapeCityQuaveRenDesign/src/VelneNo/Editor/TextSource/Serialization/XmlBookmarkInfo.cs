/*
 * Holds a bookmark's position and its name, description and url for serialization. Until an owner
 * bookmark is attached, the values live in this object's own fields; afterwards they are read
 * through the owner. Position values are read from an attached owner but never written to it.
 * Name, description and url are read from and written to an owner only when it is an IBookMarkEx.
 */
using VelneNo.Common;
using VelneNo.Editor.TextSource;

namespace VelneNo.Editor.TextSource.Serialization {
  internal class XmlBookmarkInfo : ISerializationInfo {
    private IBookMark owner;
    private int line;
    private int pos;
    private int index;

    /// <summary>
    /// With the owner now attached, each Line = Line copies the owner's position into the fields,
    /// while Name = name pushes the loaded strings into the owner.
    /// </summary>
    public virtual void FixupReferences(object owner) {
      this.owner = (IBookMark)owner;
      Line = Line;
      Pos = Pos;
      Index = Index;
      Name = name;
      Description = description;
      Url = url;
    }

    public virtual void Load() {
      // Without an owner the fields already hold the values, so there is nothing to copy.
      if(owner == null) return;
      line = Line;
      pos = Pos;
      index = Index;
      name = Name;
      description = Description;
      url = Url;
    }

    private string name = string.Empty;
    private string description = string.Empty;
    private string url = string.Empty;
		
    public XmlBookmarkInfo() {
    }

    public XmlBookmarkInfo(IBookMark owner) : this() {
      this.owner = owner;
    }

    public string Name           { get { return owner is IBookMarkEx ? ((IBookMarkEx)owner).Name : name; } set { name = value; if(owner is IBookMarkEx) ((IBookMarkEx)owner).Name = value; } }
    public string Description    { get { return owner is IBookMarkEx ? ((IBookMarkEx)owner).Description : description; } set { description = value; if(owner is IBookMarkEx) ((IBookMarkEx)owner).Description = value; } }
    public string Url            { get { return owner is IBookMarkEx ? ((IBookMarkEx)owner).Url : url; } set { url = value; if(owner is IBookMarkEx) ((IBookMarkEx)owner).Url = value; } }
    public int    Line           { get { return owner == null ? line : owner.Line; }   set { line = value;  } }
    public int    Pos            { get { return owner == null ? pos : owner.Pos; }     set { pos = value;   } }
    public int    Index          { get { return owner == null ? index : owner.Index; } set { index = value; } }
  }
}
