/*
 * One trendline of a series: its Type with Order and Period, Forward and Backward extents,
 * Intercept, and a Name with a NameIsAuto flag. It also has equation and R-squared display flags,
 * its data label and format, and ClearFormats and Delete; Index is read-only.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ITrendline
    {
        int Index { get; }
        double Backward { get; set; }
        bool DisplayEquation { get; set; }
        bool DisplayRSquared { get; set; }
        IChartFormat Format { get; }
        double Forward { get; set; }
        double Intercept { get; set; }
        string Name { get; set; }
        bool NameIsAuto { get; set; }
        int Order { get; set; }
        ISeries Parent { get; }
        int Period { get; set; }
        TrendlineType Type { get; set; }
        IDataLabel DataLabel { get; }
        void ClearFormats();
        void Delete();
    }
}
