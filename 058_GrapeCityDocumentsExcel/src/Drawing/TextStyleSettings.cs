/*
 * Holds the fill, line and font settings of a text style as lazily created format objects, with
 * the option flags of a parentless FlagNode. Apply reads the three parts of a ShapeLayout into
 * these objects and keeps the model; Create writes them back into that model or a copy, or into a
 * new one if none was loaded. Fill and line also carry an integer type, taken from the model's
 * Size and written back as is.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    class TextStyleSettings : FlagNode<TextFlags>, IConverter<ShapeLayout>
    {
        readonly IShapeInfo _shape;
        FillFormat _fillFormat;
        int _fillType;
        LineFormatImpl _lineFormat;
        int _lineType;
        FontFormat _fontFormat;
        readonly int _value;
        ShapeLayout _model;

        public TextStyleSettings(IShapeInfo shape, int fillType = 0, int lineType = 0, int value = 0) : base(null)
        {
            _shape = shape;
            _fillType = fillType;
            _lineType = lineType;
            _value = value;
        }

        public FillFormat FillFormat
        {
            get
            {
                // Reading any of the three format properties creates the object, which from then
                // on takes part in Validate.
                if (_fillFormat == null)
                    _fillFormat = new FillFormat(_shape, null, null, null);
                return _fillFormat;
            }
        }

        public LineFormatImpl LineFormat
        {
            get
            {
                if (_lineFormat == null)
                    _lineFormat = new LineFormatImpl(_shape, null, null);
                return _lineFormat;
            }
        }

        public FontFormat FontFormat
        {
            get
            {
                if (_fontFormat == null)
                    _fontFormat = new FontFormat(_shape, null, null);
                return _fontFormat;
            }
        }

        public int FillType { get { return _fillType; } }

        public int LineType { get { return _lineType; } }

        public bool IsLoaded { get { return _model != null; } }

        public void Apply(ShapeLayout source, WorkbookContext3 w)
        {
            // A null source leaves the previous model and formats unchanged.
            if (source == null) return;
            _model = source;
            LoadFill(source.ExtentBox, w);
            LoadLine(source.Origin, w);
            LoadFont(source.Metrics, w);
        }

        public ShapeLayout Create(WorkbookContext3 w, bool clone = true)
        {
            ShapeLayout model = null;
            if (_model != null)
            {
                // clone true reuses and overwrites the loaded model itself; false works on a copy.
                model = clone ? _model : _model.Clone();
            }
            else
            {
                model = new ShapeLayout();
            }
            model.ExtentBox = SaveFill(w);
            model.Origin = SaveLine(w);
            model.Metrics = SaveFont(w);
            return model;
        }

        void LoadFont(ShapeTextStyle font, WorkbookContext3 w)
        {
            if (font == null) return;
            FontFormat.Apply(font.TextContent, w);
            // Only major and minor map to a theme font; other values leave ThemeFont as it was.
            if (font.BodyProperties == GridlineType.major) FontFormat.ThemeFont = ThemeFont.Major;
            else if (font.BodyProperties == GridlineType.minor) FontFormat.ThemeFont = ThemeFont.Minor;
        }

        ShapeTextStyle SaveFont(WorkbookContext3 w)
        {
            ShapeTextStyle style = new ShapeTextStyle();
            style.TextContent = FontFormat.Create(w, true);
            if (FontFormat.ThemeFont == ThemeFont.Major) style.BodyProperties = GridlineType.major;
            else if (FontFormat.ThemeFont == ThemeFont.Minor) style.BodyProperties = GridlineType.minor;
            return style;
        }

        void LoadLine(ShapeOffset2 line, WorkbookContext3 w)
        {
            if (line == null) return;
            _lineType = (int)line.Size;
            // A line type of zero skips loading the line fill.
            if (_lineType != 0) LineFormat.Fill.Apply(line.Bounds, w);
        }

        ShapeOffset2 SaveLine(WorkbookContext3 w)
        {
            // Reusing the loaded Origin keeps its other properties; only Bounds and Size are
            // replaced.
            ShapeOffset2 line = _model != null && _model.Origin != null ? _model.Origin : new ShapeOffset2();
            // A missing color is written as a ChartFloor with an empty fill model; otherwise the
            // result is kept only if it is a ChartFloor, since "as" yields null for other types.
            if (LineFormat.Color.ColorType == SolidColorType.None)
            {
                line.Bounds = new ChartFloor();
                line.Bounds.Fill = new OoDrawingModel();
            }
            else
                line.Bounds = LineFormat.Fill.Create(w, true) as ChartFloor;
            line.Size = (uint)_lineType;
            return line;
        }

        void LoadFill(ShapeOffset2 fill, WorkbookContext3 w)
        {
            if (fill == null) return;
            _fillType = (int)fill.Size;
            // Types 0 and 1000 skip loading the fill, leaving the FillFormat as it was.
            if (_fillType != 0 && _fillType != 1000) FillFormat.Apply(fill.Bounds, w);
        }

        ShapeOffset2 SaveFill(WorkbookContext3 w)
        {
            ShapeOffset2 fill = _model != null && _model.ExtentBox != null ? _model.ExtentBox : new ShapeOffset2();
            // Bounds is replaced only for solid fills; otherwise a reused ExtentBox keeps its
            // loaded Bounds and a new one keeps whatever it starts with.
            if (FillFormat.Type == GrapeCity.Documents.Excel.Drawing.FillType.Solid)
            {
                if (FillFormat.Color.ColorType == SolidColorType.None)
                {
                    fill.Bounds = new ChartFloor();
                    fill.Bounds.Fill = new OoDrawingModel();
                }
                else
                    fill.Bounds = FillFormat.Create(w, true) as ChartFloor;
            }
            // _fillType is set only by the constructor or LoadFill, so the written Size is the
            // loaded or initial type.
            fill.Size = (uint)_fillType;
            return fill;
        }

        /// <summary>
        /// Whether this options has non-default value.
        /// </summary>
        public override bool Validate(bool clone = false)
        {
            // Formats never created are skipped; the style counts as non-default if any format
            // does or, failing that, if its own flags are set.
            if (_fillFormat != null && _fillFormat.Validate(false)) return true;
            if (_lineFormat != null && _lineFormat.Validate(false)) return true;
            if (_fontFormat != null && _fontFormat.Validate(false)) return true;

            return base.Validate(clone);
        }
    }
}
