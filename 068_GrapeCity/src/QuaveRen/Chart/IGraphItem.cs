namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Every of any GraphItem must support few things, and one of them to be attachable objects/
  /// They all must be able to attach parent - one and only.
  /// </summary>
  public interface IGraphItem : System.ICloneable
  {
    /// <summary>
    /// True, when this item must be serialized (if attachable also).
    /// </summary>
    bool IsDirty { get; set; }

    /// <summary>
    /// This item is able to attach parent.
    /// </summary>
    bool IsAttachable { get; set; }

    /// <summary>
    /// Attach parent.
    /// </summary>
    /// <param name="parent">Parent item.</param>
    void AttachParent(IGraphItem parent);

    /// <summary>
    /// Gets the parent of this graph item.
    /// </summary>
    IGraphItem Parent { get; }
  }
}
