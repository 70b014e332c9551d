using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList
{
    /// <summary>
    /// Represents a BandedListGroup for rendering.
    /// </summary>
    public interface IBandedListGroup : ISectionRegion
    {
        #region public
        #region properties
        /// <summary>
        /// Name.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// GroupHeader.
        /// </summary>
        IHeaderBand GroupHeader { get; }
        /// <summary>
        /// GroupFooter.
        /// </summary>
        IFooterBand GroupFooter { get; }
        /// <summary>
        /// PageBreakAtStart.
        /// </summary>
        bool PageBreakAtStart { get; }
        /// <summary>
        /// PageBreakAtEnd.
        /// </summary>
        bool PageBreakAtEnd { get; }
        /// <summary>
        /// Hidden.
        /// </summary>
        bool Hidden { get; }
        /// <summary>
        /// KeepTogether.
        /// </summary>
        bool KeepTogether { get; }
        /// <summary>
		/// PreventOrphanedHeader.
        /// </summary>
        bool PreventOrphanedHeader { get; }
        /// <summary>
        /// PreventOrphanedFooter.
        /// </summary>
        bool PreventOrphanedFooter { get; }
        /// <summary>
        /// SubGroups.
        /// </summary>
        IItemCollection<IBandedListGroup> SubGroups { get; }
        /// <summary>
        /// Details.
        /// </summary>
        IItemCollection<IBand> Details { get; }

        /// <summary>
        /// Name of the data collection used when this group is exported as data.
        /// </summary>
        string DataCollectionName { get; }
        /// <summary>
        /// Data element name.
        /// </summary>
        string DataElementName { get; }
        /// <summary>
        /// Data element output.
        /// </summary>
        DataElementOutput DataElementOutput { get; }
        #endregion
        #endregion
    }
}
