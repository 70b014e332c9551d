/*
 * Describes one group of a banded list: its header and footer bands, its detail bands and its
 * nested subgroups, which use this same interface again through IBandedListGroupCollection. It
 * also carries keep-together, hidden and new-section settings and data output naming. Only the two
 * page-break flags are settable.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList
{
    public interface IBandedListGroup
    {
        string Name { get; }

        IHeaderBand GroupHeader { get; }
            
        IFooterBand GroupFooter { get; }
        
        bool PageBreakAtStart { get; set; }

        bool PageBreakAtEnd { get; set; }

        bool Hidden { get; }

        GroupKeepTogether KeepTogether { get; }

        IBandedListGroupCollection SubGroups { get; }

        IDetailBandCollection Details { get; }

        string DataCollectionName { get; }

        string DataElementName { get; }

        DataElementOutput DataElementOutput { get; }

        bool NewSection { get; }
    }
}
