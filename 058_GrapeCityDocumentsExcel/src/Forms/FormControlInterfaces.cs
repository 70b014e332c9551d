namespace GrapeCity.Documents.Excel.Forms
{
  /// <summary>
  /// Represents a spinner form control (implemented by SpinnerControl).
  /// </summary>
  public interface ISpinner : IControl<ISpinner>, IRangeBase
  {
  }

  /// <summary>
  /// Represents a label form control (implemented by LabelControl).
  /// </summary>
  public interface ILabel : IControl<ILabel>, IContentControl
  {
  }
}
