using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes the document map levels for a report.
    /// </summary>
    public sealed class DocumentMap
    {
        /// <summary>
        /// Creates a new <see cref="DocumentMap"/> instance.
        /// </summary>
        public DocumentMap()
        {
            // The constructor sets the same values as Defaults, so a newly built map makes
            // IsDefault return true. Levels has a private setter and is never null.
            Levels = new List<DocumentMapLevel>();
            Source = DocumentMapSource.All;
            NumberingStyle = NumberingStyle.None;
        }

        /// <summary>
        /// Gets/sets the minimum label that appears on the initial rendering of the document map.
        /// </summary>
        [DefaultValue(DocumentMapSource.All)]
        public DocumentMapSource Source { get; set; }

        /// <summary>
        /// Gets an instance <see cref="List{T}"/> of <see cref="DocumentMapLevel"/>
        /// that contain the document map structure of a report.
        /// </summary>
        public List<DocumentMapLevel> Levels { get; private set; }

        /// <summary>
        /// Gets/Sets the numbering style of the entries in the document map Page.
        /// </summary>
        [DefaultValue(NumberingStyle.None)]
        public NumberingStyle NumberingStyle { get; set; }
        
        /// <summary>
        /// Checks if this document map is represents the state set by the initial object creation.
        /// </summary>
        /// <returns>Returns <c>true</c> if this document map matches the default object creation state, <c>false</c> otherwise.</returns>
        public bool IsDefault()
        {
            //This assumes that DocumentMap object is completely initialized by the Report Definition Language processor.
            //either with the defaults or values read from XML
            return Levels.Count == 0 && Source == DocumentMapSource.All && NumberingStyle == Defaults.NumberingStyle;
        }

        /// <summary>
        /// DocumentMap Defaults as described on RDL page http://msdn2.microsoft.com/en-us/library/dd263858.aspx
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Source
            /// </summary>
            public const DocumentMapSource Source = DocumentMapSource.All;

            /// <summary>
            /// NumberingStyle
            /// </summary>
            public const NumberingStyle NumberingStyle = PageReportModel.NumberingStyle.None;

            /// <summary>
            /// Numbering style of the document map labels.
            /// </summary>
            public const NumberingStyle LabelsNumberingStyle = PageReportModel.NumberingStyle.None;

        }
    }

    /// <summary>
    /// Defines a layer of document map structure within a <see cref="DocumentMap"/>.
    /// </summary>
    public sealed class DocumentMapLevel
    {
        /// <summary>
        /// Gets/sets the numbering style of the Page document map entries defined on this level.
        /// </summary>
        [DefaultValue(NumberingStyle.Decimal)]
        public NumberingStyle NumberingStyle { get; set; }

        /// <summary>
        /// Used by the deserializer to initialize a new instance.
        /// </summary>
        public DocumentMapLevel()
        {
            // A level defaults to Decimal, while the map itself defaults to None. A new level
            // therefore numbers its entries even when the map does not.
            NumberingStyle = NumberingStyle.Decimal;
        }
    }
}
