using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Interface for UI services required by designer
  /// </summary>
  public interface IUiService
  {
    /// <summary>
    /// Prompt user for the values of parameters.
    /// </summary>
    /// <param name="parameters"></param>
    /// <returns>true if user clicked OK button, false if user clicked Cancel button</returns>
    bool PromptParameters(ParameterCollection parameters);
  }
}
