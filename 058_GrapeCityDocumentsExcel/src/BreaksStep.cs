/*
 * Writes a page-break list element whose name comes from the caller, with one PageBreakWriter
 * child per break and the count and manual-break count as attributes.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class BreaksStep : XmlPart
    {
        private readonly IList<PageBreak> hpagebreaks;

        public BreaksStep(IList<PageBreak> hpagebreaks, string name) : base(name)
        {
            this.hpagebreaks = hpagebreaks;
            foreach (PageBreak entry in this.hpagebreaks)
            {
                this.Children.Add(new PageBreakWriter(entry));
            }
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            // count covers every break, while manualBreakCount counts only the manual ones and is
            // omitted when none exist: three breaks, two of them manual, give count="3" and
            // manualBreakCount="2".
            writer.WriteAttribute("count", this.hpagebreaks.Count.ToString(InvariantFormats.Culture));
            int manualBreakCount = 0;
            foreach (PageBreak breakEntry in this.hpagebreaks)
            {
                if (breakEntry.IsManual)
                {
                    manualBreakCount++;
                }
            }
            if (manualBreakCount > 0)
            {
                writer.WriteAttribute("manualBreakCount", manualBreakCount.ToString(InvariantFormats.Culture));
            }
        }
    }
}
