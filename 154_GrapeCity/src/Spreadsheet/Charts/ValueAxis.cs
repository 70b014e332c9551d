/*
 * Implements a chart value axis: scaling bounds, major and minor units, the cross-between mode and
 * optional display units, such as thousands or millions, with an optional label. The display-unit
 * state forms a chain: a null _dispUnits means no unit; otherwise it holds either a custom numeric
 * unit or a built-in unit, and its _dispUnitsLbl holds the label or null. SetDisplayUnit,
 * SetDisplayUnitCustom and ShowDisplayUnitLabel keep that chain in step. The IValueAxis unit-label
 * members expect the label to exist. The base Axis calls ImportNode for each child element and
 * ExportCore when writing, and PaintExtra turns the label into a DisplayUnitShape for drawing.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class ValueAxis : Axis, IValueAxis
    {
        CrossBetween _crossBetween;
        double _majorUnit;
        double _minorUnit;
        /// <summary>
        /// Null when the axis has no display unit; GetDisplayUnit then reports None and
        /// GetDisplayValue returns values unchanged.
        /// </summary>
        internal DisplayUnits _dispUnits;

        /// <summary>
        /// Max and Min live in the shared scaling object of the base axis, not in this class.
        /// </summary>
        public double Max
        {
            get => _scaling._max;
            set => _scaling._max = value;
        }

        public double Min
        {
            get => _scaling._min;
            set => _scaling._min = value;
        }

        public double MajorUnit
        {
            get => _majorUnit;
            set => _majorUnit = value;
        }

        public double MinorUnit
        {
            get => _minorUnit;
            set => _minorUnit = value;
        }

        internal ValueAxis()
        {
            // New axes default to Midpoint, which ExportCore writes as "midCat".
            _crossBetween = CrossBetween.Midpoint;
        }

        private protected override ChartElement ChartElement
        {
            get
            {
                return ChartElement.ValueAxis;
            }
        }

        private protected override string Name
        {
            get
            {
                return "valAx";
            }
        }

        /// <summary>
        /// A custom numeric unit takes precedence over the stored built-in unit, so Custom is
        /// reported whenever HasCustomUnit is true.
        /// </summary>
        internal override DisplayUnit GetDisplayUnit()
        {
            if (_dispUnits != null)
            {
                if (_dispUnits.HasCustomUnit)
                {
                    return DisplayUnit.Custom;
                }
                return _dispUnits._builtInUnit;
            }
            return DisplayUnit.None;
        }

        internal override void SetDisplayUnit(ChartObject chartObject, DisplayUnit value)
        {
            // None removes the label and the display units object. Built-in units clear
            // any custom value to NaN so the built-in unit takes effect.
            if (value != DisplayUnit.Custom)
            {
                if (value == DisplayUnit.None)
                {
                    ShowDisplayUnitLabel(chartObject, false, double.NaN);
                    _dispUnits = null;
                    return;
                }
                if (_dispUnits == null)
                {
                    _dispUnits = new DisplayUnits();
                }
                else
                {
                    // Clearing the custom value to NaN makes HasCustomUnit false, so the built-in
                    // unit set on the next line is the one that applies.
                    _dispUnits._custUnit = double.NaN;
                }
                _dispUnits._builtInUnit = value;
            }
            else
            {
                if (_dispUnits == null)
                {
                    _dispUnits = new DisplayUnits();
                    // A brand-new custom unit starts at 1, meaning values are shown as they are.
                    _dispUnits._custUnit = 1.0;
                }
                else
                {
                    if (_dispUnits.HasCustomUnit)
                    {
                        // Already custom: the value and the label are left untouched.
                        return;
                    }
                    // Switching from built-in to custom keeps the same scale; for example,
                    // Millions becomes a custom unit of 1,000,000.
                    _dispUnits._custUnit = GetCustomUnit(_dispUnits._builtInUnit);
                }
            }
            // Reached by every branch except None and already-custom. _dispUnits is non-null here,
            // which ShowDisplayUnitLabel needs, and it replaces any existing label with a new one
            // at the default axis-title rotation.
            var chart = chartObject.PlotArea.GetChartFromAxis(this);
            this.ShowDisplayUnitLabel(chartObject, true, chart.GetDefaultAxisTitleRotation(chartObject, this));
            _dispUnits.TextDocument = chartObject.MergeAreaTextFormat(_dispUnits.TextDocument, ChartElement.AxisTitle);
        }

        /// <summary>
        /// Maps a built-in unit to its divisor; None, Custom and any other value map to 1.
        /// Trillions is 10^12, which is exact as a double.
        /// </summary>
        internal static double GetCustomUnit(DisplayUnit unit)
        {
            switch (unit)
            {
                case DisplayUnit.Billions: return 1000000000;
                case DisplayUnit.HundredMillions: return 100000000;
                case DisplayUnit.Hundreds: return 100;
                case DisplayUnit.HundredThousands: return 100000;
                case DisplayUnit.Millions: return 1000000;
                case DisplayUnit.TenMillions: return 10000000;
                case DisplayUnit.TenThousands: return 10000;
                case DisplayUnit.Thousands: return 1000;
                case DisplayUnit.Trillions: return 1000000000000;
                default: return 1;
            }
        }

        /// <summary>
        /// Gives the divisor in effect: 1.0 with no units, the stored custom value when set, or
        /// otherwise the built-in unit's divisor, such as 10,000 for TenThousands.
        /// </summary>
        internal override double GetDisplayUnitCustom()
        {
            if (_dispUnits == null)
            {
                return 1.0;
            }
            if (_dispUnits.HasCustomUnit)
            {
                return _dispUnits._custUnit;
            }
            return GetCustomUnit(_dispUnits._builtInUnit);
        }

        /// <summary>
        /// Only a brand-new DisplayUnits gets a label and the chart style here. For an existing
        /// one, only the value changes and a missing label stays missing.
        /// </summary>
        internal override void SetDisplayUnitCustom(ChartObject chartObject, double value)
        {
            if (_dispUnits == null)
            {
                _dispUnits = new DisplayUnits();
                _dispUnits._dispUnitsLbl = new DisplayUnitsLabel();
                _dispUnits.ApplyChartStyle(chartObject);
            }
            _dispUnits._custUnit = value;
        }

        internal override bool HasDisplayUnitLabel()
        {
            return (_dispUnits != null && _dispUnits._dispUnitsLbl != null);
        }

        /// <summary>
        /// Showing always builds a new label, which drops the previous label's text, link and
        /// manual layout. Nothing is shown when there are no display units. Hiding removes only the
        /// label and keeps the units.
        /// </summary>
        internal override void ShowDisplayUnitLabel(ChartObject chartObject, bool value, double rotation)
        {
            if (value)
            {
                if (_dispUnits == null) return;
                var dispUnitsLabel = new DisplayUnitsLabel();
                dispUnitsLabel._spPr = chartObject.GetChartElementSpPr(ChartElement.AxisTitle);
                dispUnitsLabel._spPr?.Immune();
                // The label gets the axis-title text format, and the given rotation is written
                // into that text body's properties; PaintExtra later reads it back from there.
                dispUnitsLabel._txPr = Title.GetText(chartObject.Worksheet.Workbook, chartObject, null, null, null, out _, ChartElement.AxisTitle);
                dispUnitsLabel._txPr.BodyProperties.Rotation = rotation;
                _dispUnits._dispUnitsLbl = dispUnitsLabel;
                return;
            }
            if (_dispUnits != null)
            {
                _dispUnits._dispUnitsLbl = null;
            }
        }

        protected override bool ShouldFormatLabelAsGeneral(Chart chart, bool isCategoryName)
        {
            // A category-name label uses General format only when this value axis is the one the
            // chart uses as its category axis.
            return isCategoryName && _axId == chart.CategoryAxisId;
        }

        /// <summary>
        /// Reads null when there are no units or no label; a value set at that point is dropped.
        /// </summary>
        ManualLayout IValueAxis.DisplayUnitLayout
        {
            get
            {
                var dispUnitsLbl = _dispUnits?._dispUnitsLbl;
                return dispUnitsLbl?._layout;
            }
            set
            {
                var dispUnitsLbl = _dispUnits?._dispUnitsLbl;
                if (dispUnitsLbl != null)
                {
                    dispUnitsLbl._layout = value;
                }
            }
        }

        /// <summary>
        /// Precondition: display units and their label must exist (see HasDisplayUnitLabel),
        /// because both are dereferenced without checks. Explicit text wins; when the text is null,
        /// the automatic unit text is returned only for default text, and null otherwise.
        /// </summary>
        string IValueAxis.GetUnitLabel(Workbook workbook, ChartObject chartObject)
        {
            var dispUnitsLbl = this._dispUnits._dispUnitsLbl;
            var text = dispUnitsLbl.GetTextDocument(workbook, chartObject, out bool isDefaultText);
            var str = text.Text;
            if (str != null)
            {
                return str;
            }
            return isDefaultText ? _dispUnits.GetAutoDisplayUnitText() : null;
        }

        void IValueAxis.SetUnitLabel(string text)
        {
            var dispUnitsLbl = this._dispUnits._dispUnitsLbl;
            var tx = dispUnitsLbl._tx;
            // The text object is passed through a local by ref so SetText can swap in a new
            // instance, which is then stored back on the label.
            ChartText.SetText(ref tx, text, dispUnitsLbl._txPr);
            dispUnitsLbl._tx = tx;
        }

        internal CrossBetween CrossBetween
        {
            get
            {
                return _crossBetween;
            }
            set
            {
                _crossBetween = value;
            }
        }

        /// <summary>
        /// Same precondition as GetUnitLabel: the label must exist.
        /// </summary>
        string IValueAxis.GetUnitLabelFormula(bool isA1)
        {
            return ChartText.GetFormula(this._dispUnits._dispUnitsLbl._tx, isA1);
        }

        void IValueAxis.SetUnitLabelFormula(bool isA1, string formula, ChartObject chartObject)
        {
            var dispUnitsLbl = this._dispUnits._dispUnitsLbl;
            var tx = dispUnitsLbl._tx;
            ChartText.SetFormula(ref tx, isA1, formula, chartObject);
            dispUnitsLbl._tx = tx;
        }

        /// <summary>
        /// Value axes use half the base padding; for example, a base padding of 8 gives 4.
        /// </summary>
        internal override double GetAxisPadding(IDrawingContext context)
        {
            return base.GetAxisPadding(context) / 2.0;
        }

        public override double GetDisplayValue(double value)
        {
            if (_dispUnits != null)
            {
                return _dispUnits.GetDisplayValue(value);
            }
            return value;
        }

        /// <summary>
        /// When the preferred format is General (built-in id 0) and the axis has a value source,
        /// the source's linked number format is used; otherwise the preferred format is kept.
        /// </summary>
        private protected override NumberFormat GetLinkedNumberFormat(ChartObject chartObject, Chart chart)
        {
            var format = chart.GetPreferredValueAxisNumberFormat();
            var isFormatGeneral = format.BuiltInID == 0;
            if (isFormatGeneral)
            {
                var source = chart.GetAxisValueSource(this._axId);
                if (source != null)
                {
                    return source.GetLinkedNumberFormat();
                }
            }
            return format;
        }

        internal override void DetachFromCalcEngine()
        {
            base.DetachFromCalcEngine();
            // The label text can carry a formula, so it is detached and bound along with the rest
            // of the axis.
            this._dispUnits?._dispUnitsLbl?._tx?.DetachFromCalcEngine();
        }

        internal override void LoadFormulaBindings(Workbook workbook, ChartObject chartObj)
        {
            base.LoadFormulaBindings(workbook, chartObj);
            this._dispUnits?._dispUnitsLbl?._tx?.LoadFormulaBindings(workbook, chartObj, true);
        }

        /// <summary>
        /// Returns null when there is nothing to draw: no units, no label, or a 100%-stacked chart
        /// on this axis, which gets no unit label.
        /// </summary>
        private protected override ChartElementShape PaintExtra(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            DisplayUnitShape displayUnitShape = null;
            var dispUnits = this._dispUnits;
            if (dispUnits != null)
            {
                var displayUnitsLabel = dispUnits._dispUnitsLbl;
                if (displayUnitsLabel != null)
                {
                    var plotArea = context.ChartObject.PlotArea;
                    if (!plotArea.ContainStack100Chart(this))
                    {
                        var textDocument = displayUnitsLabel._txPr;
                        var textBodyProperties = textDocument?.BodyProperties;
                        // NaN rotation when the label has no text body properties lets the shape
                        // fall back to the axis's default rotation.
                        displayUnitShape = new DisplayUnitShape(context.ChartObject, this, dispUnits, textBodyProperties == null ? double.NaN : textBodyProperties.Rotation);
                        // The outline is adjusted for the current zoom including DPI, so the
                        // border width follows the display scale.
                        displayUnitShape.ShapeProperties = ShapeProperties.GetLineAdjustedSpPr(displayUnitShape.ShapeProperties, Utils.ZoomScaleIncludeDpi(drawingContext));
                        // The label can be selected, but it cannot be rotated, resized or moved by
                        // the user.
                        displayUnitShape.Selectable = true;
                        displayUnitShape.CanRotate = false;
                        displayUnitShape.CanSize = Sizing.None;
                        displayUnitShape.CanMove = Moving.None;
                        var text = displayUnitShape._txBody;
                        var body = text.BodyProperties;
                        if (body == null)
                        {
                            text.BodyProperties = body = new TextBodyProperties();
                        }
                        // All four insets equal a margin worked out from the label's font size, so
                        // padding grows with the text.
                        body.InsetBottom = body.InsetLeft = body.InsetRight = body.InsetTop = DrawingHelper.GetlMargin(DrawingHelper.GetFontSize(context.Worksheet.Workbook, text));
                    }
                }
            }
            return displayUnitShape;
        }

        /// <summary>
        /// Called by the base axis for each child element it does not handle itself; unknown
        /// children are skipped whole, and a second dispUnits replaces the first.
        /// </summary>
        private protected override void ImportNode(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            switch (reader.LocalName)
            {
                case "crossBetween":
                    _crossBetween = reader.ReadCrossBetween();
                    break;
                case "majorUnit":
                    _majorUnit = reader.ReadValAttributeAsDouble();
                    break;
                case "minorUnit":
                    _minorUnit = reader.ReadValAttributeAsDouble();
                    break;
                case "dispUnits":
                    _dispUnits = new DisplayUnits();
                    _dispUnits.Import(reader, packagePart, context);
                    break;
                default:
                    OpenXmlHelper.IgnoreReadingElement(reader);
                    break;
            }
        }

        private protected override void ExportCore(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GrapeCity.Spreadsheet.Drawing.GraphicFrame parent, ref int rImageId, string prefix)
        {
            // Base elements are written first because the OpenXML value-axis schema expects
            // crossBetween, majorUnit, minorUnit and dispUnits after the shared axis elements, in
            // that order.
            base.ExportCore(writer, packagePart, context, parent, ref rImageId, prefix);
            // Any mode other than Between is written as "midCat".
            OpenXmlHelper.WritePropertyWithVal(writer, "crossBetween", this._crossBetween == CrossBetween.Between ? "between" : "midCat", prefix);
            // A unit of zero counts as unset and is left out, so the element is omitted for
            // automatic units.
            if (_majorUnit != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "majorUnit", _majorUnit, prefix);
            }
            if (_minorUnit != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "minorUnit", _minorUnit, prefix);
            }
            _dispUnits?.Export(writer, packagePart, context, parent, ref rImageId, prefix);
        }

        internal override ChartAxisLayout CalculateAutomaticAxis(ChartObject chartObject)
        {
            var plot = chartObject.PlotArea;
            var chart = plot.GetChartFromAxis(this);
            // No drawing context, and an empty rectangle, are passed; the data range comes from
            // the plot area's GetAxisDataMinMax callback.
            return plot.CalculateAutomaticAxis(null, null, chartObject, Rectangle.Empty, chart, this, plot.GetAxisDataMinMax);
        }

        /// <summary>
        /// Gives the base axis code a new ValueAxis to work with.
        /// </summary>
        private protected override Axis CreateInstance()
        {
            return new ValueAxis();
        }

        public override Axis Clone()
        {
            var axis = (ValueAxis)base.Clone();
            axis._crossBetween = this._crossBetween;
            axis._majorUnit = this._majorUnit;
            axis._minorUnit = this._minorUnit;
            // The display units are cloned so that changing the copy's units or label leaves this
            // axis alone.
            axis._dispUnits = (this._dispUnits == null) ? null : this._dispUnits.Clone();
            return axis;
        }

        public override TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            var style = chartObject.Style;
            var defaultFormat = style.GetDefaultTextFormat(ChartElement.ValueAxis, chartObject.Worksheet.Workbook, chartObject, false);
            chartObject.PrepareAutoTextDocument(defaultFormat);
            return defaultFormat;
        }

        internal override void UpdateAreaTextFormat(ChartObject chartObject, TextFormat defaultFormat)
        {
            // The axis text and the unit label are merged separately: the label uses the
            // axis-title defaults, not the value-axis defaults.
            this.TextDocument = chartObject.MergeAreaTextFormat(this.TextDocument, defaultFormat, ChartElement.ValueAxis);
            {
                var displayUnitsLabel = this._dispUnits?._dispUnitsLbl;
                if (displayUnitsLabel != null)
                {
                    displayUnitsLabel.TextDocument = chartObject.MergeAreaTextFormat(displayUnitsLabel.TextDocument, defaultFormat, ChartElement.AxisTitle);
                }
            }
            base.UpdateAreaTextFormat(chartObject, defaultFormat);
        }

        internal override void ApplyChartStyle(ChartObject chartObject, ChartElement element)
        {
            base.ApplyChartStyle(chartObject, element);
            _dispUnits?.ApplyChartStyle(chartObject);
        }

        /// <summary>
        /// A full reset also restores the label's rotation to the default axis-title rotation;
        /// keeping custom settings leaves that rotation alone.
        /// </summary>
        internal override void ClearToMatchStyle(ChartObject chartObject, ChartElement chartElementAxis, bool keepCustomSettingsOnly)
        {
            base.ClearToMatchStyle(chartObject, chartElementAxis, keepCustomSettingsOnly);
            _dispUnits?.ClearToMatchStyle(chartObject, keepCustomSettingsOnly);
            if (!keepCustomSettingsOnly)
            {
                var chart = chartObject.PlotArea.GetChartFromAxis(this);
                var rotation = chart.GetDefaultAxisTitleRotation(chartObject, this);
                _dispUnits?._dispUnitsLbl?.SetRotation(rotation);
            }
        }
    }
}
