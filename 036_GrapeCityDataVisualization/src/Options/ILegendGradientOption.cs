/*
 * Gradient legend settings: an on/off flag, optional min, max and unit, and a palette of color
 * strings.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System;
    using System.Collections.Generic;

    public interface ILegendGradientOption
        :IOption
    {
        bool enabled { get; set; }
        double? min { get; set; }
        double? max { get; set; }
        double? unit { get; set; }
        List<String> palette { get; set; }
    }
}
