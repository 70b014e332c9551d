namespace GrapeCity.QuaveRen.Chart.Designer.PropertyEditors
{
  /// <summary>
  /// Provides access to the displayed object.
  /// </summary>
  internal interface IPropertyEditor
  {
    /// <summary>
    /// Gets the object currently displayed by the editor.
    /// </summary>
    object DisplayedObject { get; set; }
  }
}
