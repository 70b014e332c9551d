using System;

namespace FarPoint.Win.Spread
{
    /// <summary>How cell text may be edited; the wrapper offers its rich text commands only with On.</summary>
    public enum RichTextEditMode
    {
        On = 1
    }

    /// <summary>What a designer may do beyond the user (the wrapper reads bit 2 and bit 4).</summary>
    [Flags]
    public enum DesignerBehaviors
    {
        None = 0,
        EditSheetHidden = 2
    }

    /// <summary>The switches of the grid's optional engines, read by the ribbon to offer their commands.</summary>
    public interface IFeatures
    {
        bool RichClipboard { get; set; }
        bool RichText { get; set; }
        RichTextEditMode RichTextEdit { get; set; }
        bool EnhancedShapeEngine { get; set; }
        bool EnhancedChartEngine { get; set; }
        bool ExcelCompatibleKeyboardShortcuts { get; set; }
        bool ExcelCompatiblePrinting { get; set; }
        bool AutoCreateHyperlink { get; set; }
        bool AutoExpandTable { get; set; }
        bool AutoCreateCalculatedTableColumns { get; set; }
    }

    public partial class RalraNo
    {
        private sealed class GridFeatures : IFeatures
        {
            public bool RichClipboard { get; set; }
            public bool RichText { get; set; }
            public RichTextEditMode RichTextEdit { get; set; }
            public bool EnhancedShapeEngine { get; set; }
            public bool EnhancedChartEngine { get; set; }
            public bool ExcelCompatibleKeyboardShortcuts { get; set; }
            public bool ExcelCompatiblePrinting { get; set; }
            public bool AutoCreateHyperlink { get; set; }
            public bool AutoExpandTable { get; set; }
            public bool AutoCreateCalculatedTableColumns { get; set; }
        }

        private IFeatures features = new GridFeatures();

        /// <summary>The engine switches (all off at first); Reset gives the grid a new set.</summary>
        public IFeatures Features => features;

        /// <summary>The older behaviours this grid keeps (given at creation).</summary>
        public LegacyBehaviors LegacyBehaviors { get; set; }

        public DesignerBehaviors DesignerBehaviors { get; set; }
    }
}
