using System;

namespace GrapeCity.QuaveRen.Chart.Annotations
{
  /// <summary>
  /// Annotation base class.
  /// </summary>
  [Serializable]
  public abstract class Annotation : MouseEnabledComponent
  {
    /// <summary>
    /// Gets the class of Annotation.
    /// </summary>
    public abstract string AnnotationClass { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Annotation"/> class.
    /// </summary>
    protected Annotation()
    { }
  }
}
