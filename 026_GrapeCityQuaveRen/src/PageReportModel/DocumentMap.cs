using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel {
    /// <summary>
    /// Specifies a document map for a report.
    /// </summary>
    /// <IncludeInSchema/>
    public sealed class DocumentMap {
        /// <summary>
        /// The document map source
        /// </summary>
        [DefaultValue(Defaults.Source)]
        public DocumentMapSource Source {
            get;
            set;
        }

        /// <summary>
        /// DocumentMap Levels
        /// </summary>
        public List<DocumentMapLevel> Levels {
            get;
            private set;
        }

        /// <summary>
        /// Initial numbering style for document map groups and labels
        /// </summary>
        [DefaultValue(Defaults.NumberingStyle)]
        public NumberingStyle NumberingStyle {
            get;
            set;
        }

        public DocumentMap() {
            // The defaults set here match the DefaultValue attributes and Defaults, so IsDefault
            // is true for a new instance.
            Levels = new List<DocumentMapLevel>();
            Source = Defaults.Source;
            NumberingStyle = Defaults.NumberingStyle;
        }

        /// <summary>
        /// True only when nothing differs from the defaults, including when no levels are defined.
        /// </summary>
        public bool IsDefault() {
            return Source == Defaults.Source &&
                NumberingStyle == Defaults.NumberingStyle &&
                Levels.Count == 0;
        }

        /// <summary>
        /// Constants so that DefaultValue attributes can refer to them.
        /// </summary>
        public static class Defaults {
            public const DocumentMapSource Source = DocumentMapSource.All;
            public const NumberingStyle NumberingStyle = PageReportModel.NumberingStyle.None;
            public const NumberingStyle LabelsNumberingStyle = PageReportModel.NumberingStyle.None;
        }
    }

    /// <summary>
    /// Document map level. Optionally used to rename a document map 
    /// label from the expression to the new label name.
    /// </summary>
    /// <IncludeInSchema/>
    public sealed class DocumentMapLevel {
        /// <summary>
        /// Initial numbering style for the document map label assoiciated with this DocumentMapLevel.
        /// </summary>
        [DefaultValue(PageReportModel.NumberingStyle.Decimal)]
        public NumberingStyle NumberingStyle {
            get;
            set;
        }

        public DocumentMapLevel() {
            // Levels default to Decimal, while the map itself defaults to None; the attribute
            // above must stay in step with this line.
            NumberingStyle = PageReportModel.NumberingStyle.Decimal;
        }
    }
}
