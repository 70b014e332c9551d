using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
    /// <summary>
    /// Intermediate model of a banded list. BandedListXmlSerializer turns it into a
    /// CustomReportItem of type "BandedList", with its bands and groups written as configuration
    /// XML.
    /// </summary>
    internal class BandedList : ReportItem
    {
        /// <summary>
        /// CustomData is not created here, and the serializer reads it, so it must be set before
        /// conversion. Header, Footer and Details may stay null; the serializer then leaves them
        /// out of the XML.
        /// </summary>
        public BandedList()
        {
            // Groups are written in list order inside a Groups element, and that element is
            // written even when the list is empty.
            Groups = new List<BandedListGroup>();
            CustomProperties = new CustomPropertyDefinitionCollection();
        }
        /// <summary>
        /// Gets or sets custom data object that indicates binding and sorting conditions of BandedList data.
        /// If <see cref="CustomData.DataSetName"/> is empty, the <see cref="CustomData"/> is called undefined.
        /// </summary>
        public CustomData CustomData { get; set; }

        /// <summary>
        /// Gets collection of custom properties of BandedList component.
        /// </summary>
        public CustomPropertyDefinitionCollection CustomProperties { get; private set; }


        /// <summary>
        /// Gets or sets a value that indicates whether to have a page break at the start of a BandedList group <see cref="BandedList"/>.
        /// </summary>
        public bool PageBreakAtStart { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether to have a page break at the end of a BandedList group <see cref="BandedList"/>.
        /// </summary>
        public bool PageBreakAtEnd { get; set; }

        /// <summary>
        /// Indicates whether Header band of the BandedList or its group keeps in one batch with the following Detail band.
        /// </summary>
        public bool PreventOrphanedHeader { get; set; }

        /// <summary>
        /// Indicates whether a Footer band keeps in same batch with the following Header band.
        /// </summary>
        public bool PreventOrphanedFooter { get; set; }

        /// <summary>
        /// Indictes whether the BandedList or its group starts on a new pagination section if a section is defined.
        /// </summary>
        public bool NewSection { get; set; }

        /// <summary>
        /// Gets or sets a fixed width of the BandedList component.
        /// </summary>
        public Length FixedWidth { get; set; }

        /// <summary>
        /// Gets or sets a fixed height of the BandedList component.
        /// </summary>
        public Length FixedHeight { get; set; }

        /// <summary>
        /// Gets or sets a name of sibling component that is used in the case when the BandedList content does not fit the page.
        /// </summary>
        public string OverflowName { get; set; }

        /// <summary>
        /// Gets or sets a Header band of the BandedList.
        /// Header is an empty component if it is not specified.
        /// </summary>
        public Band Header { get; set; }

        /// <summary>
        /// Gets or sets a Footer band of the BandedList.
        /// Footer is an empty component if it is not specified.
        /// </summary>
        public Band Footer { get; set; }

        /// <summary>
        /// Gets or sets a Details band of the BandedList.
        /// </summary>
        public Band Details { get; set; }

        /// <summary>
        /// Gets collection of BandedList groups.
        /// </summary>
        public List<BandedListGroup> Groups { get; private set; }
    }
}
