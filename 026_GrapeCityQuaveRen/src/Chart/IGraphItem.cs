using System;

namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Interface to be implemented by graph objects.
  /// deprecated - use IGraphXmlSerializable instead
  /// Allows for graph items to be managed by the GraphObjectManager
  /// </summary>
  public interface IGraphItem : ICloneable
  {
    /// <summary>
    /// gets/sets a value indicating whether this object is dirty 
    /// and needs(re-)calculation.
    /// </summary>
    bool IsDirty { get; set; }

    /// <summary>
    /// Indicates whether this object can be attached to a parent or
    /// or is used as a root element.
    /// </summary>
    bool IsAttachable { get; set; }

    /// <summary>
    /// (Re)Attaches this object to the specified parent item.
    /// </summary>
    void AttachParent(IGraphItem parent);

    /// <summary>
    /// Gets the parent of this item.
    /// </summary>
    IGraphItem Parent { get; }
    
  }
}
