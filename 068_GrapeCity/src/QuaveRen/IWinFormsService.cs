namespace GrapeCity.QuaveRen
{
  using System.Drawing;
  using SectionReportModel;

  /// <summary>
  /// Exposes Windows Forms rendering and machinery.
  /// </summary>
  public interface IWinFormsService
  {
    /// <summary>
    /// Processes all Windows messages currently in the message queue. 
    /// </summary>
    void DoEvents();

    /// <summary>
    /// Renders the OLE object.
    /// </summary>
    /// <param name="oleObject">OLE object instance.</param>
    /// <param name="renderAction">The render action.</param>
    void RenderOleObject(OleObject oleObject, System.Action renderAction);

    /// <summary>
    /// Creates the control of the specified type with the specified size.
    /// </summary>
    /// <param name="type">The control type.</param>
    /// <param name="size">The control size.</param>
    /// <returns>The control instance.</returns>
    object CreateControl(System.Type type, SizeF size);

    /// <summary>
    /// Renders the control onto specified image.
    /// </summary>
    /// <param name="winControl">The control.</param>
    /// <param name="image">The image.</param>
    /// <param name="bounds">The bounds of the control image.</param>
    void RenderControlOnImage(object winControl, Image image, Rectangle bounds);
  }
}
