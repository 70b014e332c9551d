/*
 * Moves one control shape between a JSON stream and the ChartOptions2 held in _control, and
 * declares the JSON key for each property of the entity types it registers. Write parses the
 * stream with DrawingJsonReader3.ReadControlShape and stores the result. Read serializes whatever
 * _control holds with ShapeJsonWriter.WriteShapeInfo, which is the last value parsed by Write or
 * assigned through Control.
 */
using System.IO;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo.FormControls
{
    internal class FormControlsPart : SourceGenerator
    {
        /// <summary>
        /// Shared between the two stream methods: Write replaces it and Read only reads it. It
        /// stays null until Write or the Control setter assigns it.
        /// </summary>
        private ChartOptions2 _control;

        /// <summary>
        /// Control
        /// </summary>
        public ChartOptions2 Control
        {
            get => _control;
            set => _control = value;
        }

        public override string FolderName => "FormControls";

        public override void Write(Stream input)
        {
            // Disposing the reader also disposes the StreamReader. Under Json.NET's default
            // CloseInput it also closes the caller's stream, so that stream is closed once Write
            // returns.
            using (var reader = new JsonTextReader(new StreamReader(input)))
            {
                // Keeps date-like strings as plain string tokens instead of converting them to
                // DateTime, so ReadControlShape sees the text as stored.
                reader.DateParseHandling = DateParseHandling.None;
                _control = DrawingJsonReader3.ReadControlShape(reader);
            }
        }

        public override void Read(Stream output)
        {
            // Disposing the writer flushes its buffered text through the StreamWriter into the
            // stream. Under Json.NET's default CloseOutput it also closes the caller's stream.
            using (var textWriter = new JsonTextWriter(new StreamWriter(output)))
            {
                ShapeJsonWriter.WriteShapeInfo(textWriter, _control);
            }
        }

        /// <summary>
        /// Keys come only from the Name calls, not from the C# property names. For example,
        /// ChartOptions2.IsVisible is mapped to disabled, and AxisScale's Minimum, Maximum,
        /// MajorUnit and MinorUnit are mapped to col, colOffset, row and rowOffset.
        /// </summary>
        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            builder.AddEntity<ChartOptions2>(s =>
            {
                s.Optional(e => e.Layout).Name("props");
                s.Optional(e => e.Scales).Name("anchorInfo");
                s.Optional(e => e.Series).Name("style");
                s.Required(e => e.IsVisible).Name("disabled");
            });

            // Text01 through Text19 map in order to the nineteen keys from objectType to horiz,
            // and every one is registered with Required.
            builder.AddEntity<StringHolder>(s =>
            {
                s.Required(e => e.Text01).Name("objectType");
                s.Required(e => e.Text02).Name("seltype");
                s.Required(e => e.Text03).Name("dx");
                s.Required(e => e.Text04).Name("fmlaLink");
                s.Required(e => e.Text05).Name("fmlaRange");
                s.Required(e => e.Text06).Name("min");
                s.Required(e => e.Text07).Name("max");
                s.Required(e => e.Text08).Name("inc");
                s.Required(e => e.Text09).Name("sel");
                s.Required(e => e.Text10).Name("multiSel");
                s.Required(e => e.Text11).Name("page");
                s.Required(e => e.Text12).Name("dropLines");
                s.Required(e => e.Text13).Name("dropStyle");
                s.Required(e => e.Text14).Name("val");
                s.Required(e => e.Text15).Name("firstButton");
                s.Required(e => e.Text16).Name("checked");
                s.Required(e => e.Text17).Name("lockText");
                s.Required(e => e.Text18).Name("noThreeD");
                s.Required(e => e.Text19).Name("horiz");
            });

            builder.AddEntity<AxisScalePair>(s =>
            {
                s.Optional(e => e.Primary).Name("startPoint");
                s.Optional(e => e.Secondary).Name("endPoint");
            });

            builder.AddEntity<AxisScale>(s =>
            {
                s.Required(e => e.Minimum).Name("col");
                s.Required(e => e.Maximum).Name("colOffset");
                s.Required(e => e.MajorUnit).Name("row");
                s.Required(e => e.MinorUnit).Name("rowOffset");
            });

            builder.AddEntity<SeriesOptions>(s =>
            {
                s.Optional(e => e.Series).Name("fill");
                s.Optional(e => e.Axis).Name("line");
            });

            // A key may repeat across entity types: color and transparency are registered for
            // SeriesSpec, DataPoint and AxisOptions, each in its own AddEntity call.
            builder.AddEntity<SeriesSpec>(s =>
            {
                s.Required(e => e.Name).Name("color");
                s.Required(e => e.Size).Name("transparency");
                s.Required(e => e.Format).Name("src");
                s.Required(e => e.Enabled).Name("tilePictureAsTexture");
                s.Required(e => e.Order).Name("type");
                s.Required(e => e.Count).Name("direction");
                s.Required(e => e.Ratio).Name("angle");
                // Points is the only member anywhere here registered with Many, under the key
                // stops.
                s.Many(e => e.Points).Name("stops");
            });

            builder.AddEntity<DataPoint>(s =>
            {
                s.Required(e => e.Label).Name("color");
                s.Required(e => e.Low).Name("transparency");
                s.Required(e => e.High).Name("position");
            });

            builder.AddEntity<AxisOptions>(s =>
            {
                s.Required(e => e.Gap).Name("width");
                s.Required(e => e.Title).Name("color");
                s.Required(e => e.Minimum).Name("transparency");
                s.Required(e => e.Maximum).Name("capType");
                s.Required(e => e.Format).Name("dashStyle");
                s.Required(e => e.Prefix).Name("lineStyle");
                s.Required(e => e.Suffix).Name("joinStyle");
            });
        }

        public FormControlsPart()
        {
        }
    }
}
