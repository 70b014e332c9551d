namespace GrapeCity.DataVisualization.Options
{
  using System.Collections.Generic;

  /// <summary>
  /// PictorialBar  Plot arguments option interface
  /// </summary>
  public interface IPictorialBarPluginArgumentsOption : IOption
  {
    /// <summary>
    /// Gets the symbolShape property
    /// </summary>
    string symbolShape { get; set; }

    /// <summary>
    /// Gets the symbolSize property
    /// </summary>
    List<IValueOption> symbolSize { get; set; }


    /// <summary>
    /// Gets the symbolRepeat property
    /// </summary>
    bool symbolRepeat { get; set; }

    /// <summary>
    /// Gets the symbolMargin property
    /// </summary>
    double? symbolMargin { get; set; }

    /// <summary>
    /// Gets the symbolRotate property
    /// </summary>
    double? symbolRotate { get; set; }
  }
}
