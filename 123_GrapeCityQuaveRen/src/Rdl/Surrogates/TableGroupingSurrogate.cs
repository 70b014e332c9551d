/*
 * Handles a TableGrouping element through GroupingSurrogate and overrides how its two page-break
 * flags set the grouping's single BreakLocation. Each flag merges with whatever the other has
 * already set. Starting from None, the result is therefore the same whichever flag is read first.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using SPM = GrapeCity.QuaveRen.Rdl.Persistence.Metadata.StandardPropertyMetadata;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class TableGroupingSurrogate : GroupingSurrogate
    {
        public TableGroupingSurrogate(Manager manager) : base(manager, SPM.TableGrouping)
        {
        }

        protected override void ReadPageBreakAtEnd(Grouping grouping, ManagedXmlReader reader)
        {
            // A true end flag turns Start into StartAndEnd and anything else into Between. A false
            // end flag keeps Start when the location was Start or StartAndEnd and otherwise sets
            // None. For example, reading end as true first gives Between, and a later true start
            // flag turns Between into StartAndEnd.
            if (reader.Read(false))
                grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.Start
                    ? BreakLocation.StartAndEnd
                    : BreakLocation.Between;
            else
                grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.StartAndEnd || grouping.PageBreak.BreakLocation == BreakLocation.Start
                    ? BreakLocation.Start
                    : BreakLocation.None;
        }

        /// <summary>
        /// True adds Start and counts End or Between as an end break, giving StartAndEnd; false
        /// removes Start, so StartAndEnd becomes End, Start becomes None and an end break stays.
        /// </summary>
        protected override void ReadPageBreakAtStart(Grouping grouping, ManagedXmlReader reader)
        {
            if (reader.Read(false))
                grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.End || grouping.PageBreak.BreakLocation == BreakLocation.Between
                    ? BreakLocation.StartAndEnd
                    : BreakLocation.Start;
            else
                grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.StartAndEnd
                    ? BreakLocation.End
                    : grouping.PageBreak.BreakLocation == BreakLocation.Start ? BreakLocation.None : grouping.PageBreak.BreakLocation;
        }
    }
}
