using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Interface IGroup
    /// The IGroup interface provides access to all properties of a "Group" element.
    /// Each group can have one of the action types defined by Type enumeration.
    /// </summary>
    public interface IGroup
    {
        /// <summary>
        ///  Gets the Name property of a Group element.
        /// </summary>
        string Name { get;}

        /// <summary>
        ///  Gets the DataCollectionName property of a Group element.
        ///  Name of the data set the grouping should operate on.
        /// </summary>
        string DataCollectionName { get;} //data set. 

        /// <summary>
        ///  Gets the DataElementName property of a Group element.
        ///  Individual element of the data set the grouping should operate on.
        /// </summary>
        string DataElementName { get;} // - used for XML group data elements

        /// <summary>
        /// Gets the DataElementOutput of a Group element.
        /// Content in this context is defined to exclude document structure related items in XML documents like
        /// text lines, CDATA, attributes, Comments and processing instructions.     
        /// </summary>
        Components.DataElementOutput DataElementOutput { get;}

        /// <summary>
        ///  Gets the PageBreakAtEnd property of a Group element.
        /// </summary>
        bool PageBreakAtEnd { get;} //The PageBreakAtEndelement indicates whether
                   //a page break is inserted after
                   //the group is displayed.

        /// <summary>
        /// Gets the PageBreakAtStart of a Group element.
        /// indicates whether a page break is inserted before the group is displayed.
        /// </summary>
        
        bool PageBreakAtStart{get;}

        /// <summary>
        /// Gets the hidden property of a Group element.
        /// Indicates whether a group is hidden.
        /// </summary>
        bool Hidden {get;} 

        /// <summary>
        /// Gets the Label of a Group element.
        /// </summary>
        string Label { get;}

         /// <summary>
        /// Gets the LabelValue of a Group element.
        /// </summary>
        object LabelValue { get; }

        /// <summary>
        /// Specifies a fixed value for this Group element as opposed to evaluate its value dynamically while streaming the content.
        /// </summary>
        string Custom { get; }

        /// <summary>
        /// Gets custom properties defined for this group.
        /// </summary>
        CustomPropertyCollection CustomProperties { get; }
   }
}
