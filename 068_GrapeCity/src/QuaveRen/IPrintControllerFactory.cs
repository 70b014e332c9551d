using System.Drawing.Printing;

namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Interface for abstracting print controller creation.
  /// </summary>
  public interface IPrintControllerFactory
  {
    /// <summary>
    /// Create print controller.
    /// </summary>
    /// <returns>Print controller.</returns>
    PrintController CreatesPrintController();
  }
}
