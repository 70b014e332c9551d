/*
 * Manages an axis's tick-label number format and label text box. It stores a format code together
 * with an auto flag. When auto is on, `ResolveFormatCode` derives the code: a fixed percent code
 * for a pareto secondary value axis, otherwise the format of the first source cell of the first
 * visible series in the axis's group. It falls back to "General". `Apply` replaces the text frame
 * and loads the code and auto flag from a state object. `Create` writes out the resolved code,
 * while `CaptureCachedState` writes the raw stored code.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class AxisNumberFormat : ChartObjectHolder, IConverter<AxisNumberFormatState>
    {
        private readonly ChartAxis axis;
        private ShapeTextFrame frame;
        private string formatCode;
        private bool isAuto;
        /// <summary>
        /// Set when the axis is a secondary value axis at construction, and also set by
        /// `ResolveFormatCode` for a pareto secondary value axis.
        /// </summary>
        private bool isSecondary;
        private int offset;
        public AxisNumberFormat(ChartAxis parent)
        {
            this.isAuto = true;
            this.axis = parent;
            ChartObject doc = this.axis.Owner.Chart;
            this.frame = new ShapeTextFrame(doc.Owner, (object)doc.ChartFormat.Font as FontFormat, null);
            // A new label starts at font size 9 using the chart's font. `ResetTextFrame` builds
            // frames without setting this size.
            this.frame.TextRange.Font.Size = 9;
            if(parent.Type == AxisType.Value && parent.Group == AxisGroup.Secondary)
            {
                this.isSecondary = true;
            }
        }
        public ChartTextBox Extension => frame.TextBody;
        public bool IsSecondary => isSecondary;
        public IFontFormat Font => Extension.TextFormat.Font;
        public string Text
        {
            get
            {
                return this.ResolveFormatCode();
            }
            // Setting any code, including null, turns auto off. The getter then returns that code,
            // or "General" when it is empty.
            set
            {
                formatCode = value;
                this.isAuto = false;
            }
        }
        public bool IsAuto
        {
            get
            {
                return this.isAuto;
            }
            // Turning auto off first resolves the auto code while `isAuto` is still true, and then
            // stores it. The label therefore keeps showing the same code from then on.
            set
            {
                if(value)
                {
                    formatCode = null;
                }
                else
                {
                    formatCode = this.ResolveFormatCode();
                }
                this.isAuto = value;
            }
        }
        public int Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                this.offset = value;
            }
        }
        /// <summary>
        /// Reads and writes the text box's `Angle`.
        /// </summary>
        public int Interval
        {
            get
            {
                return this.Extension.Angle;
            }
            set
            {
                this.Extension.Angle = value;
            }
        }
        public TextDirection Direction
        {
            get
            {
                return this.Extension.Direction;
            }
            set
            {
                this.Extension.Direction = value;
            }
        }
        /// <summary>
        /// True only when the label text box has runs.
        /// </summary>
        public bool IsVisible => Extension.HasRuns;
        public ChartAxis Axis => axis;
        public void Apply(AxisNumberFormatState model, WorkbookContext3 context)
        {
            // The frame is rebuilt before the font settings are applied, so formatting from an
            // earlier load does not carry over.
            this.ResetTextFrame();
            this.Extension.Apply(new GroupedExtension() { Font = model.Settings }, context);
            if(model.NumberFormat != null)
            {
                formatCode = model.NumberFormat.Name;
                // The model's `Visible` flag carries the auto state; with no number format
                // present, the label returns to auto.
                this.isAuto = model.NumberFormat.Visible;
                return;
            }
            formatCode = null;
            this.isAuto = true;
        }
        /// <summary>
        /// The written name is always non-empty, because it is resolved and defaults to "General".
        /// </summary>
        public AxisNumberFormatState Create(WorkbookContext3 context, bool styles = true)
        {
            ShapeContainer settings = this.Extension.Create(context, styles).Font;
            FlaggedText numberFormat = new FlaggedText();
            numberFormat.Name = this.ResolveFormatCode();
            numberFormat.Visible = this.IsAuto;
            AxisNumberFormatState state = new AxisNumberFormatState();
            state.Settings = settings;
            state.NumberFormat = numberFormat;
            return state;
        }
        /// <summary>
        /// Unlike `Create`, this writes the stored code unresolved, so it may be null while auto is
        /// on.
        /// </summary>
        public AxisNumberFormatState CaptureCachedState(WorkbookContext3 context, bool styles = true)
        {
            ShapeContainer settings = this.Extension.Create(context, styles).Font;
            FlaggedText numberFormat = new FlaggedText();
            numberFormat.Name = formatCode;
            numberFormat.Visible = this.isAuto;
            AxisNumberFormatState state = new AxisNumberFormatState();
            state.Settings = settings;
            state.NumberFormat = numberFormat;
            return state;
        }
        /// <summary>
        /// Returns the stored code when auto is off. When auto is on, the code is derived from the
        /// chart and source cells as described above. An empty result becomes "General".
        /// </summary>
        private string ResolveFormatCode()
        {
            string text = formatCode;
            if(this.IsAuto)
            {
                if(this.axis.Chart.ChartKind == ChartType.Pareto && this.axis.Type == AxisType.Value && this.axis.Group == AxisGroup.Secondary)
                {
                    text = "0%";
                    this.isSecondary = true;
                }
                else
                {
                    ChartSeries series = null;
                    if(this.axis.Owner.Chart.SeriesCollection.Count > 0)
                    {
                        if(this.axis.Group == AxisGroup.Primary)
                        {
                            // Takes the first visible series on the axis's own group; this assumes
                            // at least one such series exists when the chart has any series.
                            series = this.axis.Owner.Chart.SeriesCollection.GetVisibleSeries(false, AxisGroup.Primary)[0];
                        }
                        else
                        {
                            series = this.axis.Owner.Chart.SeriesCollection.GetVisibleSeries(false, AxisGroup.Secondary)[0];
                        }
                    }
                    // With no series the method returns the stored code, or "General".
                    if(series == null)
                    {
                        return string.IsNullOrEmpty(text) ? "General" : text;
                    }
                    List<CellReference> list = null;
                    if(this.axis.Type == AxisType.Category)
                    {
                        // For pareto and histogram charts with non-categorical bins, the category
                        // labels come from the value cells.
                        if(this.axis.Chart.ChartKind == ChartType.Pareto || this.axis.Chart.ChartKind == ChartType.Histogram)
                        {
                            if(Axis.Chart.SeriesCollection[0].Bins != BinsType.BinsTypeCategorical)
                            {
                                list = series.ValueReferences;
                            }
                            else
                            {
                                list = series.XValueReferences;
                            }
                        }
                        else
                        {
                            list = series.XValueReferences;
                        }
                    }
                    else if(this.axis.Type == AxisType.Value)
                    {
                        if(this.axis.Chart.ChartKind == ChartType.Pareto || this.axis.Chart.ChartKind == ChartType.Histogram)
                        {
                            // For pareto and histogram charts with non-categorical bins, the value
                            // axis reads no cell, so it keeps the stored code or "General".
                            if(Axis.Chart.SeriesCollection[0].Bins != BinsType.BinsTypeCategorical)
                            {
                                list = null;
                            }
                            else
                            {
                                list = series.ValueReferences;
                            }
                        }
                        else
                        {
                            list = series.ValueReferences;
                        }
                    }
                    if(list != null && list.Count > 0)
                    {
                        // Only the first source cell is consulted. For example, if a line chart's
                        // first X value sits in a cell formatted "m/d/yyyy", the category axis
                        // resolves to "m/d/yyyy".
                        series.FindCellByIndex(list, 0, out DrawingContext sheet, out int row, out int column);
                        if(sheet != null && row != -1 && column != -1)
                        {
                            CellFormat3 cellFormat = sheet.GetCellFormat(row, column);
                            if(cellFormat != null)
                            {
                                text = cellFormat.FormatCode;
                            }
                        }
                    }
                }
            }
            if(!string.IsNullOrEmpty(text))
            {
                return text;
            }
            return "General";
        }
        /// <summary>
        /// Builds a fresh frame from the chart's current font. Before replacing the old frame, it
        /// calls `ReparentChildren(null)` on the old frame's font.
        /// </summary>
        private void ResetTextFrame()
        {
            ChartObject doc = this.axis.Owner.Chart;
            ShapeTextFrame textFrame = new ShapeTextFrame(doc.Owner, (object)doc.ChartFormat.Font as FontFormat, null);
            if(this.frame != null)
            {
                ((FontFormat)this.frame.TextBody.TextFormat.Font).ReparentChildren(null);
            }
            this.frame = textFrame;
        }
    }
}
