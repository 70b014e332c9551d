/*
 * Declares a read-only cell fill: a foreground color, an OpenXML pattern value and an integer
 * Index.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Cell fill abstraction
    /// </summary>
    internal interface IFill
    {
        System.Drawing.Color ForegroundColor { get; }
        PatternValues Pattern { get; }

        int Index { get; }
    }
}
