/*
 * Keeps a chart legend's position, overlay, anchor mode, frame format, text font and entries, and
 * converts them to and from a ShapeOptions model. LoadModel and Apply both store the model and
 * read position from Size, overlay from Owner, the frame from Frame and the font from Style. Only
 * LoadModel reads Mode, and only Apply hands Links to the entry collection. Create reuses or
 * clones the stored model, writes the current values back, and rebuilds Links from every entry,
 * hidden ones included, that produces a link.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    // model map for chart Legend
    internal class Legend : ChartNodeBase, IConverter<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions>
    {
        private readonly ChartObject chart;
        private ShapeTextFrame textFrame;
        private readonly LegendEntryCollection legendEntries;
        private const double DefaultFontSize = 9;
        /// <summary>
        /// Starts at Right, but the constructor then sets Bottom, so a new legend sits at the
        /// bottom.
        /// </summary>
        private LegendPosition position = LegendPosition.Right;
        private ScaleAnchor mode = ScaleAnchor.ctr;
        private bool overlay;
        private GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions model;

        public Legend(ChartObject chart)
        {
            this.chart = chart;
            this.legendEntries = new LegendEntryCollection(this);
            // The legend's text font chains to the chart font, and its size is then set to 9
            // points.
            this.textFrame = new ShapeTextFrame(this.chart.Owner, this.chart.ChartFormat.Font as FontFormat, null);
            this.textFrame.TextBody.TextFormat.Font.Size = DefaultFontSize;
            this.Position = LegendPosition.Bottom;
        }

        public IFontFormat Extension => this.textFrame.TextBody.TextFormat.Font;
        public IChartFormat LegendFormat => base.Extension;
        public LegendEntryCollection Entries => this.legendEntries;
        public ChartObject Chart => this.chart;

        public LegendPosition Position
        {
            get => this.position;
            set
            {
                this.position = value;
                // Setting any non-default position on a legend loaded from a model clears that
                // model's Font, so Create no longer carries it over.
                if (this.position != default(LegendPosition) && this.model != null)
                {
                    this.model.Font = null;
                }
            }
        }

        public bool Overlay { get => this.overlay; set => this.overlay = value; }

        /// <summary>
        /// Deleting removes the legend by turning the chart's HasLegend off, rather than clearing
        /// the legend's settings.
        /// </summary>
        public override void Delete()
        {            
           this.chart.HasLegend = false;
        }

        public void LoadModel(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions m, WorkbookContext3 context)
        {
            this.model = m;
            this.mode = m.Mode;
            if (m.Size != null)
            {
                this.position = ChartTypeHelper.FromModelLegendPosition(m.Size.Value);
            }
            if (m.Owner != null)
            {
                Overlay = m.Owner.Value;
            }
            this.ApplyFormat(m.Frame, context);
            // ResetFont runs before Style is applied, so the font is rebuilt from the chart font
            // instead of being layered over earlier settings.
            this.ResetFont();
            if (m.Style != null)
            {
                this.textFrame.TextBody.Apply(new GroupedExtension() { Font = m.Style }, context);
            }
        }

        public void Apply(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions m, WorkbookContext3 context)
        {
            this.model = m;
            if (m.Size != null)
            {
                this.position = ChartTypeHelper.FromModelLegendPosition(m.Size.Value);
            }
            if (m.Owner != null)
            {
                Overlay = m.Owner.Value;
            }
            this.ApplyFormat(m.Frame, context);
            this.ResetFont();
            if (m.Style != null)
            {
                this.textFrame.TextBody.Apply(new GroupedExtension() { Font = m.Style }, context);
            }
            this.legendEntries.ApplyModels(m.Links, context);
        }

        public GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions Create(WorkbookContext3 context, bool all = true)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions m = null;
            // With all true, the stored model is updated in place; otherwise a clone is filled so
            // the stored model stays unchanged.
            if (this.model != null)
            {
                m = all ? this.model : this.model.Clone();
            }
            else
            {
                m = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions();
            }
            m.Mode = this.mode;
            m.Size = (FormatRef)ChartTypeHelper.ToModelLegendPosition(Position);
            m.Owner = (BoolFlag)Overlay;
            m.Frame = this.ExtractFormat(context, all);
            if (this.textFrame.TextBody != null)
            {
                GroupedExtension text = this.textFrame.TextBody.Create(context, all);
                if (text != null)
                {
                    m.Style = text.Font;
                    // For extended chart kinds, each style layer's SecondaryLayer is set to its
                    // PrimaryLayer's Target.
                    if (ChartTypeHelper.IsExtendedChartType(this.Chart.ChartKind) && m.Style != null && m.Style.Items != null)
                    {
                        foreach (ShapeLayers layer in m.Style.Items)
                        {
                            layer.SecondaryLayer = layer.PrimaryLayer.Target;
                        }
                    }
                }
                else
                {
                    m.Style = null;
                }
            }
            m.Links = new List<ShapeLink>();
            foreach (LegendEntry entry in this.legendEntries.EnumerateEntries())
            {
                ShapeLink link = entry.Create(context, all);
                if (link != null)
                {
                    m.Links.Add(link);
                }
            }
            // The stored model's Font is copied across unchanged, unless the Position setter has
            // cleared it.
            if (this.model != null && this.model.Font != null)
            {
                m.Font = this.model.Font;
            }
            return m;
        }

        private void ResetFont()
        {
            // The old font's Parent is cleared before the frame is replaced, detaching it from the
            // chart font.
            ShapeTextFrame frame = new ShapeTextFrame(this.chart.Owner, this.chart.ChartFormat.Font as FontFormat, null);
            if (this.textFrame != null)
            {
                ((FontFormat)this.textFrame.TextBody.TextFormat.Font).Parent = null;
            }
            this.textFrame = frame;
        }

        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(this.chart, null, null, null, null);
        }

    }
}
