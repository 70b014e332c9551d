/*
 * Turns chart and page-setup data into values a UI dialog can show: a chart's combined data range
 * as one reference string, a paper size in pixels at a given resolution, and a default width and
 * height for an auto shape. GetChartDataRange walks every chart in a chart object's plot area. It
 * merges their category, value and series references through SpreadsheetHelper.CombineReferences,
 * then formats the result in the calc engine's current reference style. The two size methods are
 * plain lookups over enum values with fixed fallbacks, and none of the methods keep state between
 * calls.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Provides an interface to work with some UI helpers.
    /// They are internal and bound to change without notice.
    /// Consider avoiding using this API.
    /// </summary>
    public static partial class UIHelper
    {

        #region Class Methods
        /// <summary>
        /// Returns the string representation of chart's data range that can be displayed in UI dialog box.
        /// </summary>
        /// <param name="chart">The chart.</param>
        /// <returns></returns>
        public static string GetChartDataRange(Charts.IChart chart)
        {
            // The cast throws InvalidCastException if the IChart passed in is some other
            // implementation. The plot area supplies the individual charts whose ranges are merged
            // below.
            Charts.ChartObject c = (Charts.ChartObject)chart;
            Charts.PlotArea pa = c.PlotArea;
            // dir is passed by ref to every GetDataRange and CombineReferences call, so those
            // calls read and update it. It starts at 0, meaning no orientation yet, and is reset
            // to 0 before each combination after the loop so the orientation left over from the
            // loop does not constrain it.
            Direction dir = 0;

            // first, check if all the charts contain the same series-range reference
            // if so, then obtain categories ranges
            WorksheetReference ref3 = WorksheetReference.Empty;
            // ref2 accumulates the value ranges of all charts and ref1 their category ranges,
            // while ref3 holds the one series range that every chart must share.
            WorksheetReference ref2 = WorksheetReference.Empty;
            WorksheetReference ref1 = WorksheetReference.Empty;
            // Each chart yields a triple of category (refx), value (refv) and series (refs)
            // references. Any chart that cannot be merged makes the whole method return null
            // rather than a partial range.
            for (int i = 0, n = pa.ChartCount; i < n; i++)
            {
                (WorksheetReference refx, WorksheetReference refv, WorksheetReference refs) = pa.GetChart(i).GetDataRange(ref dir);
                // Up or Left reported by a single chart's own GetDataRange ends the method with
                // null. The switch further down only sees Up and Left as produced by combining the
                // merged values with the merged categories.
                if (dir == Direction.Up || dir == Direction.Left)
                    return null; // may be unable to be represented
                // Every chart must have a value range; one chart without it makes the whole result
                // unrepresentable.
                if (refv.IsEmpty)
                    return null; // unable to be represented
                // The first series reference seen fixes ref3, and each later chart's series
                // reference must equal it, so two charts with different series ranges give null.
                // While ref3 is still empty, the next chart's series reference simply replaces it.
                if (ref3.IsEmpty)
                    ref3 = refs;
                else if (!ref3.Equals(refs))
                    return null; // currently unable to be represented
                // The value range is joined to the running one, using and updating dir. An empty
                // result is treated as a failure to join and ends the method.
                ref2 = SpreadsheetHelper.CombineReferences(ref2, refv, ref dir);
                if (ref2.IsEmpty)
                    return null; // unable to be represented
                // Category ranges are optional.
                ref1 = SpreadsheetHelper.CombineReferences(ref1, refx, ref dir);
                // An empty combined category range is only a failure when this chart actually had
                // a category range to add; charts without categories leave ref1 as it was.
                if (ref1.IsEmpty && !refx.IsEmpty)
                    return null; // unable to be represented
            }
            // After the loop three layouts are handled in turn: no series range at all, a series
            // range without categories, or both a series range and categories.
            if (ref3.IsEmpty)
            {
                // no series-range exists
                dir = 0;
                // With no series range, the categories are folded into the value range. dir was
                // zeroed just before so the combine chooses its own orientation.
                ref2 = SpreadsheetHelper.CombineReferences(ref2, ref1, ref dir); // ref2 becomes chart's data range
            }
            else if (ref1.IsEmpty)
            {
                // no category-range found
                // ref2 becomes chart's data range, including ref3
                dir = 0;
                // With a series range but no categories, the series range itself is merged into
                // the data range and then cleared, so only one reference is output.
                ref2 = SpreadsheetHelper.CombineReferences(ref2, ref3, ref dir);
                ref3 = WorksheetReference.Empty;
            }
            else
            {
                // series-range and categories range exist
                // they should have the same orientation: dir
                // ref2 becomes chart's data range
                // ref3 remains - series range
                dir = 0;
                // found keeps the value-only range from before categories are added. The header
                // tests below compare the series range against the values, not against the widened
                // range.
                WorksheetReference found = ref2;
                ref2 = SpreadsheetHelper.CombineReferences(ref2, ref1, ref dir);
                // The series range must lie on the same worksheet as the combined data; otherwise
                // the result is null.
                if (ref2.IsEmpty || ref2.WorksheetInternal != ref3.WorksheetInternal)
                    return null; // it's impossible for a chart to contain series and categories from different sheets
                // dir now holds the orientation CombineReferences chose when joining values and
                // categories. Only Left and Up are handled, and any other orientation returns
                // null.
                switch (dir)
                {
                    // Left case: the series must cover exactly the value columns. Example: values
                    // B3:D10 and series B2:D2 give Row2 2, and 2 + 1 = 3 = found.Row, so the
                    // series is unioned into ref2. If the series were B1:D1 instead, its Column is
                    // moved to ref2.Column. So if categories widened ref2 to start at column A,
                    // the series becomes A1:D1.
                    case Direction.Left:
                        // series orientation is left
                        if (ref3.Column == found.Column && ref3.Column2 == found.Column2)
                        {
                            // categories ref could contain header column
                            if (ref3.Row2 + 1 == found.Row)
                            {
                                // series ref and categories ref are adjacent
                                // update ref2 ( categories ref ) to include ref3 ( series ref )
                                ref2._range.Union(ref3._range); // include series-ref into categories-ref
                                // Clearing ref3 makes the method return only the merged range.
                                ref3 = WorksheetReference.Empty; // chart has no header column
                            }
                            else
                                ref3._range.Column = ref2.Column; // update series ref to include header column
                        }
                        else
                            return null; // series range protrudes into categories range
                        break;
                    // Up case mirrors Left with rows and columns swapped. The series must span
                    // exactly the value rows, and counts as adjacent when its last column sits
                    // directly left of the first value column.
                    case Direction.Up:
                        // series orientation is up
                        if (ref3.Row == found.Row && ref3.Row2 == found.Row2)
                        {
                            // Example: values C2:F5 and series B2:B5 give Column2 2, and 2 + 1 =
                            // 3, the index of column C, so the series is absorbed into the data
                            // range. Otherwise the series start row is moved to ref2.Row.
                            if (ref3.Column2 + 1 == found.Column)
                            {
                                // series ref and categories ref are adjacent
                                // update ref2 ( categories ref ) to include ref3 ( series ref )
                                ref2._range.Union(ref3._range); // include series-ref into categories-ref
                                ref3 = WorksheetReference.Empty; // chart has no header row
                            }
                            else
                                ref3._range.Row = ref2.Row; // update series ref to include header row
                        }
                        else
                            return null; // series range protrudes into categories range
                        break;
                    default:
                        // Any orientation other than Left or Up cannot be expressed as a series
                        // range plus a data range.
                        return null;
                }
            }
            // Final guard: an empty data range, whichever branch produced it, yields null.
            if (ref2.IsEmpty)
                return null;
            Spreadsheet.Worksheet ws = c.Worksheet;
            // The reference style comes from the workbook set's calc engine, so the same chart
            // produces A1 or R1C1 text depending on that setting.
            bool a1style = ws._workbookSet._calcEngine.IsA1Reference;
            // The data range is unparsed together with its worksheet, and the series range below
            // is handled the same way.
            string result = a1style ?
                GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference((GrapeCity.CalcEngine.RangeReference)ref2.Range, ref2.WorksheetInternal, null) :
                GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference((GrapeCity.CalcEngine.RangeReference)ref2.Range, ref2.WorksheetInternal, null);
            // With no separate series range, the string is just the data range.
            if (ref3.IsEmpty)
                return result;
            string ssr = a1style ?
                GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference((GrapeCity.CalcEngine.RangeReference)ref3.Range, ref3.WorksheetInternal, null) :
                GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference((GrapeCity.CalcEngine.RangeReference)ref3.Range, ref3.WorksheetInternal, null);
            // Otherwise the series range comes first, joined to the data range by the list
            // separator of the workbook's formula engine rather than a fixed character.
            return ssr + ws._workbook._formulaEngine._listSeparator + result;
        }

        /// <summary>
        /// Returns the size (in pixels) of a specified paper size.
        /// </summary>
        /// <param name="paperSize">Size of paper.</param>
        /// <param name="dpi">Resolution.</param>
        /// <returns></returns>
        public static GrapeCity.Drawing.Size GetPaperSize(Printing.PaperSize paperSize, int dpi = 96)
        {
            // Each known paper size maps to a width and height, in inches for US-style sizes and
            // in millimetres for ISO-style ones, converted to pixels at dpi. At the default 96
            // dpi, Letter's 8.5 by 11 inches is 816 by 1056 pixels. A4's 210 by 297 mm is about
            // 794 by 1123 pixels, depending on how the converter rounds.
            switch (paperSize)
            {
                // The first Size argument is the width and the second the height, so most entries
                // here come out portrait.
                case Printing.PaperSize.Paper10x14: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(10, dpi), IO.OpenXml.UnitConverter.InchesToPixels(14, dpi));
                case Printing.PaperSize.Paper11x17: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(11, dpi), IO.OpenXml.UnitConverter.InchesToPixels(17, dpi));
                case Printing.PaperSize.PaperA3: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(297, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(420, dpi));
                case Printing.PaperSize.PaperA4: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(210, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(297, dpi));
                // A4Small returns the same dimensions as A4, just as LetterSmall and Note below
                // repeat Letter.
                case Printing.PaperSize.PaperA4Small: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(210, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(297, dpi));
                case Printing.PaperSize.PaperA5: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(148, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(210, dpi));
                case Printing.PaperSize.PaperB4: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(250, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(354, dpi));
                case Printing.PaperSize.PaperB5: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(176, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(250, dpi));
                case Printing.PaperSize.PaperCsheet: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(17, dpi), IO.OpenXml.UnitConverter.InchesToPixels(22, dpi));
                case Printing.PaperSize.PaperDsheet: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(22, dpi), IO.OpenXml.UnitConverter.InchesToPixels(34, dpi));
                case Printing.PaperSize.PaperEnvelope10: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(4.125, dpi), IO.OpenXml.UnitConverter.InchesToPixels(9.5, dpi));
                case Printing.PaperSize.PaperEnvelope11: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(4.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(10.375, dpi));
                case Printing.PaperSize.PaperEnvelope12: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(4.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(11, dpi));
                case Printing.PaperSize.PaperEnvelope14: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(11.5, dpi));
                case Printing.PaperSize.PaperEnvelope9: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(3.875, dpi), IO.OpenXml.UnitConverter.InchesToPixels(8.875, dpi));
                case Printing.PaperSize.PaperEnvelopeB4: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(250, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(353, dpi));
                case Printing.PaperSize.PaperEnvelopeB5: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(176, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(250, dpi));
                // EnvelopeB6 lists the larger side first (176 by 125 mm), so it comes out
                // landscape, unlike the other envelopes here.
                case Printing.PaperSize.PaperEnvelopeB6: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(176, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(125, dpi));
                case Printing.PaperSize.PaperEnvelopeC3: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(324, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(458, dpi));
                case Printing.PaperSize.PaperEnvelopeC4: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(229, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(324, dpi));
                case Printing.PaperSize.PaperEnvelopeC5: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(162, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(229, dpi));
                case Printing.PaperSize.PaperEnvelopeC6: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(114, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(162, dpi));
                case Printing.PaperSize.PaperEnvelopeC65: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(114, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(229, dpi));
                case Printing.PaperSize.PaperEnvelopeDL: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(110, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(220, dpi));
                case Printing.PaperSize.PaperEnvelopeItaly: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(110, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(230, dpi));
                case Printing.PaperSize.PaperEnvelopeMonarch: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(3.875, dpi), IO.OpenXml.UnitConverter.InchesToPixels(7.5, dpi));
                case Printing.PaperSize.PaperEnvelopePersonal: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(3.625, dpi), IO.OpenXml.UnitConverter.InchesToPixels(6.5, dpi));
                case Printing.PaperSize.PaperEsheet: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(34, dpi), IO.OpenXml.UnitConverter.InchesToPixels(44, dpi));
                case Printing.PaperSize.PaperExecutive: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(7.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(10.5, dpi));
                // Both German fanfold entries and Folio share 8.5 by 13 inches.
                case Printing.PaperSize.PaperFanfoldLegalGerman: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(8.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(13, dpi));
                case Printing.PaperSize.PaperFanfoldStdGerman: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(8.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(13, dpi));
                // FanfoldUS, like Ledger below, puts the longer side first and so gives a
                // landscape size. Ledger is Tabloid's 11 by 17 turned sideways.
                case Printing.PaperSize.PaperFanfoldUS: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(14.875, dpi), IO.OpenXml.UnitConverter.InchesToPixels(11, dpi));
                case Printing.PaperSize.PaperFolio: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(8.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(13, dpi));
                case Printing.PaperSize.PaperLedger: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(17, dpi), IO.OpenXml.UnitConverter.InchesToPixels(11, dpi));
                case Printing.PaperSize.PaperLegal: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(8.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(14, dpi));
                case Printing.PaperSize.PaperLetter: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(8.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(11, dpi));
                case Printing.PaperSize.PaperLetterSmall: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(8.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(11, dpi));
                case Printing.PaperSize.PaperNote: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(8.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(11, dpi));
                case Printing.PaperSize.PaperQuarto: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.MillimetersToPixels(215, dpi), IO.OpenXml.UnitConverter.MillimetersToPixels(275, dpi));
                case Printing.PaperSize.PaperStatement: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(5.5, dpi), IO.OpenXml.UnitConverter.InchesToPixels(8.5, dpi));
                case Printing.PaperSize.PaperTabloid: return new GrapeCity.Drawing.Size(IO.OpenXml.UnitConverter.InchesToPixels(11, dpi), IO.OpenXml.UnitConverter.InchesToPixels(17, dpi));
                // PaperUser has no fixed dimensions. It falls through, together with any value not
                // listed, to a 0 by 0 size, so a zero width signals that no size is known.
                case Printing.PaperSize.PaperUser:
                default: return new GrapeCity.Drawing.Size(0, 0);
            }
        }

        /// <summary>
        /// Returns the size (in points) of a specified shape.
        /// </summary>
        /// <param name="shapeType">Type of the shape.</param>
        /// <returns></returns>
        public static GrapeCity.Drawing.Size GetDefaultSize(Drawing.AutoShapeType shapeType)
        {
            // Every case assigns both width and height, and the default branch covers any shape
            // not listed, so each shape type yields a size.
            double width, height;
            switch (shapeType)
            {
                // Cases are grouped by shared size; Triangle and Hexagon, for example, both get
                // 111 by 96.
                case Drawing.AutoShapeType.Triangle:
                case Drawing.AutoShapeType.Hexagon:
                    width = 111;
                    height = 96;
                    break;
                case Drawing.AutoShapeType.Parallelogram:
                    width = 128;
                    height = 96;
                    break;
                case Drawing.AutoShapeType.Trapezoid:
                case Drawing.AutoShapeType.Can:
                    width = 96;
                    height = 128;
                    break;
                // These three shapes get a square 128 by 128.
                case Drawing.AutoShapeType.QuadArrow:
                case Drawing.AutoShapeType.QuadArrowCallout:
                case Drawing.AutoShapeType.Cube:
                    width = 128;
                    height = 128;
                    break;
                case Drawing.AutoShapeType.Pentagon:
                    width = 101;
                    height = 96;
                    break;
                case Drawing.AutoShapeType.Bevel:
                    width = 109;
                    height = 109;
                    break;
                // Moon and the two flow shapes are half as wide as tall, 48 by 96.
                case Drawing.AutoShapeType.Moon:
                case Drawing.AutoShapeType.CollateFlow:
                case Drawing.AutoShapeType.SortFlow:
                    width = 48;
                    height = 96;
                    break;
                case Drawing.AutoShapeType.BracePair:
                    width = 112;
                    height = 96;
                    break;
                // Brackets and braces keep the common 96 height but are narrow: 7 wide for
                // brackets and 16 for braces.
                case Drawing.AutoShapeType.LeftBracket:
                case Drawing.AutoShapeType.RightBracket:
                    width = 7;
                    height = 96;
                    break;
                case Drawing.AutoShapeType.LeftBrace:
                case Drawing.AutoShapeType.RightBrace:
                    width = 16;
                    height = 96;
                    break;
                // Horizontal arrows get 103 by 51 and the vertical ones below swap the same
                // numbers. LeftRightArrow and UpDownArrow likewise swap 128 and 51.
                case Drawing.AutoShapeType.HomePlate:
                case Drawing.AutoShapeType.RightArrow:
                case Drawing.AutoShapeType.LeftArrow:
                case Drawing.AutoShapeType.StripedRightArrow:
                case Drawing.AutoShapeType.NotchedRightArrow:
                    width = 103;
                    height = 51;
                    break;
                case Drawing.AutoShapeType.UpArrow:
                case Drawing.AutoShapeType.DownArrow:
                    width = 51;
                    height = 103;
                    break;
                case Drawing.AutoShapeType.LeftRightArrow:
                    width = 128;
                    height = 51;
                    break;
                case Drawing.AutoShapeType.UpDownArrow:
                    width = 51;
                    height = 128;
                    break;
                case Drawing.AutoShapeType.LeftRightUpArrow:
                    width = 128;
                    height = 89;
                    break;
                case Drawing.AutoShapeType.BentArrow:
                    width = 85;
                    height = 91;
                    break;
                case Drawing.AutoShapeType.UTurnArrow:
                    width = 93;
                    height = 92;
                    break;
                case Drawing.AutoShapeType.LeftUpArrow:
                    width = 89;
                    height = 89;
                    break;
                case Drawing.AutoShapeType.BentUpArrow:
                    width = 89;
                    height = 77;
                    break;
                // The curved arrows swap 77 and 128 between the left/right and the up/down pairs.
                case Drawing.AutoShapeType.CurvedRightArrow:
                case Drawing.AutoShapeType.CurvedLeftArrow:
                    width = 77;
                    height = 128;
                    break;
                case Drawing.AutoShapeType.CurvedUpArrow:
                case Drawing.AutoShapeType.CurvedDownArrow:
                    width = 128;
                    height = 77;
                    break;
                case Drawing.AutoShapeType.Chevron:
                    width = 51;
                    height = 51;
                    break;
                case Drawing.AutoShapeType.LeftRightArrowCallout:
                    width = 128;
                    height = 61;
                    break;
                case Drawing.AutoShapeType.CircularArrow:
                    width = 103;
                    height = 103;
                    break;
                // All callouts and the common flowchart boxes share 96 by 64, a 3:2 ratio.
                case Drawing.AutoShapeType.Callout1:
                case Drawing.AutoShapeType.Callout2:
                case Drawing.AutoShapeType.Callout3:
                case Drawing.AutoShapeType.Callout1Accent:
                case Drawing.AutoShapeType.Callout2Accent:
                case Drawing.AutoShapeType.Callout3Accent:
                case Drawing.AutoShapeType.Callout1Border:
                case Drawing.AutoShapeType.Callout2Border:
                case Drawing.AutoShapeType.Callout3Border:
                case Drawing.AutoShapeType.Callout1BorderAccent:
                case Drawing.AutoShapeType.Callout2BorderAccent:
                case Drawing.AutoShapeType.Callout3BorderAccent:
                case Drawing.AutoShapeType.WedgeRectangleCallout:
                case Drawing.AutoShapeType.WedgeRoundRectangleCallout:
                case Drawing.AutoShapeType.CalloutCloud:
                case Drawing.AutoShapeType.ProcessFlow:
                case Drawing.AutoShapeType.DecisionFlow:
                case Drawing.AutoShapeType.InputOutputFlow:
                case Drawing.AutoShapeType.PredefinedProcessFlow:
                case Drawing.AutoShapeType.DocumentFlow:
                case Drawing.AutoShapeType.ManualOperationFlow:
                case Drawing.AutoShapeType.OnlineStorageFlow:
                case Drawing.AutoShapeType.MagneticDiskFlow:
                case Drawing.AutoShapeType.AlternateProcessFlow:
                    width = 96;
                    height = 64;
                    break;
                // These flow symbols are square at 64 by 64.
                case Drawing.AutoShapeType.InternalStorageFlow:
                case Drawing.AutoShapeType.SummingJunctionFlow:
                case Drawing.AutoShapeType.OrFlow:
                case Drawing.AutoShapeType.MagneticTapeFlow:
                case Drawing.AutoShapeType.DisplayFlow:
                case Drawing.AutoShapeType.DelayFlow:
                case Drawing.AutoShapeType.OffPageConnectorFlow:
                    width = 64;
                    height = 64;
                    break;
                case Drawing.AutoShapeType.MultiDocumentFlow:
                    width = 111;
                    height = 80;
                    break;
                case Drawing.AutoShapeType.TerminatorFlow:
                    width = 96;
                    height = 32;
                    break;
                case Drawing.AutoShapeType.PreparationFlow:
                    width = 111;
                    height = 64;
                    break;
                case Drawing.AutoShapeType.ManualInputFlow:
                    width = 96;
                    height = 48;
                    break;
                case Drawing.AutoShapeType.ConnectorFlow:
                    width = 48;
                    height = 48;
                    break;
                case Drawing.AutoShapeType.PunchedCardFlow:
                case Drawing.AutoShapeType.PunchedTapeFlow:
                    width = 96;
                    height = 85;
                    break;
                // ExtractFlow and MergeFlow take both sides from MaxFontSize, and MagneticDrumFlow
                // takes its height from it, so changing that member also resizes these shapes.
                case Drawing.AutoShapeType.ExtractFlow:
                case Drawing.AutoShapeType.MergeFlow:
                    width = MaxFontSize;
                    height = MaxFontSize;
                    break;
                case Drawing.AutoShapeType.MagneticDrumFlow:
                    width = 96;
                    height = MaxFontSize;
                    break;
                case Drawing.AutoShapeType.Ribbon:
                case Drawing.AutoShapeType.Ribbon2:
                    width = 128;
                    height = 64;
                    break;
                case Drawing.AutoShapeType.EllipseRibbon:
                case Drawing.AutoShapeType.EllipseRibbon2:
                    width = 128;
                    height = 80;
                    break;
                // The vertical and horizontal scrolls swap 109 and 120.
                case Drawing.AutoShapeType.VerticalScroll:
                    width = 109;
                    height = 120;
                    break;
                case Drawing.AutoShapeType.HorizontalScroll:
                    width = 120;
                    height = 109;
                    break;
                // Every shape not listed, rectangle-like or otherwise, gets a square 96 by 96.
                default:
                    width = 96;
                    height = 96;
                    break;
            }
            // The size is built from the chosen doubles as they are, with no unit conversion,
            // unlike GetPaperSize.
            return new GrapeCity.Drawing.Size(width, height);
        }
        #endregion
    }
}
