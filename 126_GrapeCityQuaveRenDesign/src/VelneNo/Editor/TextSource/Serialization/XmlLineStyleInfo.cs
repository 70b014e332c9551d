/*
 * Serializes a line style's position, range and priority, keeping them in fields until an owner
 * line style is attached and then reading them through it. The Range and Priority setters also
 * write to the owner, while the position setters only change the fields.
 */
using VelneNo.Common;
using VelneNo.Syntax;
using VelneNo.Editor.TextSource;

namespace VelneNo.Editor.TextSource.Serialization {
  internal class XmlLineStyleInfo : ISerializationInfo {
    private ILineStyle owner;
    private int line;
    private int pos;
    private int index;
    private Range range;
    private int priority;

    /// <summary>
    /// Position values are pulled from the owner into the fields, whereas the stored range and
    /// priority are pushed into the owner.
    /// </summary>
    public virtual void FixupReferences(object owner) {
      this.owner = (ILineStyle)owner;
      Line  = Line;
      Pos   = Pos;
      Index = Index;
      Range = range;
      Priority  = priority;
    }

    public virtual void Load() {
      if(owner == null) return;
      line  = Line;
      pos   = Pos;
      index = Index;
      range = Range;
      priority = Priority;
    }

    public XmlLineStyleInfo() {
    }

    public XmlLineStyleInfo(ILineStyle owner) : this() {
      this.owner = owner;
    }

    public  int Line   { get { return owner == null ? line : owner.Line; }   set { line = value;   } }
    public  int Pos    { get { return owner == null ? pos : owner.Pos; }     set { pos = value;    } }
    public  int Index  { get { return owner == null ? index : owner.Index; } set { index = value;  } }
    public Range Range  { 
      get { 
        if(owner != null) {
          IRange ownerRange = owner.Range;
          // Returns a new Range built from the owner's start and end points, or null when the
          // owner has no range.
          return ownerRange == null ? null : new Range(ownerRange.StartPoint, ownerRange.EndPoint);
        }
        return range; 
      } 
      set { range = value;  if(owner != null) owner.Range = value; } 
    }
    public int Priority { get { return owner == null ? priority : owner.Priority; }           set { priority = value;   if(owner != null) owner.Priority = value; } }
  }
}
