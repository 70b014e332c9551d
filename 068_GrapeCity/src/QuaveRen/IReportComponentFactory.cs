using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Abstracts the component creation for report controls.
  /// </summary>
  public interface IReportComponentFactory
  {
    /// <summary>
    /// Create component.
    /// </summary>
    /// <param name="componentType">Component.</param>
    /// <returns>Created component.</returns>
    IComponent CreateComponent(Type componentType);
  }
}
