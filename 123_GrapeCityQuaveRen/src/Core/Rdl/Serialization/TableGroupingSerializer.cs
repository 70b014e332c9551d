using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// TableGrouping parsing and serialization.
    /// </summary>
    internal sealed class TableGroupingSerializer : GroupingSurrogate
    {
        
        public TableGroupingSerializer(SerializationContext manager) : base(manager, "TableGrouping")
        {
        }

        
        /// <summary>
        /// Folds a true or false flag into BreakLocation together with the other flag handler. True
        /// turns Start into StartAndEnd and any other value into Between. False turns StartAndEnd
        /// into Start, keeps Start and clears every other value to None.
        /// </summary>
        protected override void __n8b9794607bbcacfe485db95b(GrapeCity.QuaveRen.PageReportModel.Grouping groupingResult, NamespaceMappingXmlReader reader)
        {
            if (RdlReaderExtensions.Read(reader, false))
            {
                BreakLocation location;
                if (groupingResult.PageBreak.BreakLocation != BreakLocation.Start)
                    location = BreakLocation.Between;
                else
                    location = BreakLocation.StartAndEnd;
                groupingResult.PageBreak.BreakLocation = location;
            }
            else
            {
                BreakLocation location;
                if (groupingResult.PageBreak.BreakLocation != BreakLocation.StartAndEnd && groupingResult.PageBreak.BreakLocation != BreakLocation.Start)
                    location = BreakLocation.None;
                else
                    location = BreakLocation.Start;
                groupingResult.PageBreak.BreakLocation = location;
            }
        }

        
        /// <summary>
        /// Folds the start-side flag into BreakLocation. True turns End or Between into StartAndEnd
        /// and anything else into Start. False turns StartAndEnd into End, Start into None and keeps
        /// an end break, so a read order of end-flag true, then this flag true, gives StartAndEnd.
        /// </summary>
        protected override void __n54f6c2c8befae0d0c8ac7725(GrapeCity.QuaveRen.PageReportModel.Grouping groupingResult, NamespaceMappingXmlReader reader)
        {
            if (RdlReaderExtensions.Read(reader, false))
            {
                BreakLocation location;
                if ((groupingResult.PageBreak.BreakLocation != BreakLocation.End) && (groupingResult.PageBreak.BreakLocation != BreakLocation.Between))
                    location = BreakLocation.Start;
                else
                    location = BreakLocation.StartAndEnd;
                groupingResult.PageBreak.BreakLocation = location;
            }
            else
            {
                BreakLocation location;
                if (groupingResult.PageBreak.BreakLocation == BreakLocation.Start)
                    location = BreakLocation.None;
                else if (groupingResult.PageBreak.BreakLocation == BreakLocation.StartAndEnd)
                    location = BreakLocation.End;
                else
                    location = groupingResult.PageBreak.BreakLocation;
                groupingResult.PageBreak.BreakLocation = location;
            }
        }

    }
}
