/*
 * Represents one legend entry: its hidden flag, its own text font chained to the legend font, and
 * a key style bound to a series, a point or a trendline. Apply reads the hidden state and font
 * from a ShapeLink, and ApplyData passes a key format on to the style. Create writes a link only
 * when the font or the hidden flag was set. The link is indexed by the entry's position in the
 * collection's full list.
 */
using System;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    // model map for legend entry
    internal class LegendEntry : ChartObjectHolder, IConverter<ShapeLink>
    {
        /// <summary>
        /// Null means the flag was never set. IsHidden treats null as visible, and Create writes
        /// Owner only when a value exists.
        /// </summary>
        private bool? hidden;
        private ShapeTextFrame textFrame;
        private readonly Legend legend;
        private readonly LegendEntryStyle style;
        private readonly Trendline trendline;
        private readonly ShapeLink model;

        public LegendEntry(Legend legend, ChartSeries series, Trendline trendline, int index = -1)
        {
            this.legend = legend;
            this.trendline = trendline;
            this.style = new LegendEntryStyle(this, series, index);
            this.textFrame = new ShapeTextFrame(this.legend.Chart.Owner, this.legend.Extension as FontFormat, null);
        }

        public IFontFormat Extension { get => this.textFrame.TextBody.TextFormat.Font; }
        public IChartFormat Format => this.style.Extension;

        public Legend Legend => legend;

        internal bool IsHidden => hidden.HasValue && hidden.Value;

        internal int Index => this.legend.Entries.IndexOf(this);

        internal LegendEntryStyle Style => this.style;

        internal Trendline Source => this.trendline;

        public void Hide()
        {
            this.hidden = true;
        }

        public void Apply(ShapeLink m, WorkbookContext3 context)
        {
            // A missing link means nothing overrides the entry, so it becomes visible and its font
            // is rebuilt from the legend font.
            if (m == null)
            {
                this.hidden = false;
                this.ResetFont();
                return;
            }
            if (m.Owner != null)
            {
                this.hidden = m.Owner.Value;
            }
            this.ResetFont();
            // Style text is applied only to entries that are not hidden.
            if (!IsHidden)
            {
                this.textFrame.TextBody.Apply(new GroupedExtension() { Font = m.Style }, context);
            }
        }

        public void ApplyData(ShapeStyleReference m, WorkbookContext3 context)
        {
            this.style.ApplyStyle(m.Outline, context);
        }

        /// <summary>
        /// Returns null when neither the font nor the hidden flag was set. For example, an entry
        /// that was only hidden gets a link with Owner true and no Style.
        /// </summary>
        public ShapeLink Create(WorkbookContext3 context, bool all = true)
        {
            ShapeLink link = this.model;
            if (link == null)
            {
                if (((FontFormat)this.textFrame.TextBody.TextFormat.Font).Validate(false) || this.hidden.HasValue)
                {
                    link = new ShapeLink();
                }
            }
            if (link == null)
                return null;
            link.Owner = this.hidden.HasValue ? (BoolFlag)this.hidden.Value : null;
            // Index counts hidden entries too, so it matches the positions ApplyModels uses when
            // reading links back.
            link.Model = (UIntValue)Index;
            if (!IsHidden)
            {
                link.Style = this.textFrame.TextBody.Create(context, all).Font;
            }
            return link;
        }

        public ChartOptions3 ExportFormat(WorkbookContext3 context, bool all = true)
        {
            return this.style.ExportStyle(context, all);
        }

        internal void ResetFont()
        {
            ShapeTextFrame frame = new ShapeTextFrame(this.legend.Chart.Owner, this.legend.Extension as FontFormat, null);
            if (this.textFrame != null)
            {
                ((FontFormat)this.textFrame.TextBody.TextFormat.Font).Parent = null;
            }
            this.textFrame = frame;
        }

    }
}
