namespace GrapeCity.QuaveRen.Rendering.Components
{
  /// <summary>
  /// An input field with a place in the tab order; the PDF export adds such fields to the page in
  /// that order. Written from its caller (118 PdfDrawingCanvas).
  /// </summary>
  public interface IInputFieldWithTabIndex
  {
    int TabIndex { get; }
  }
}
