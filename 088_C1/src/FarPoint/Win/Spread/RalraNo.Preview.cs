using GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        /// <summary>A preview grid for the ribbon's dialogs, with the given legacy behaviours (none when null).</summary>
        internal static RalraNo CreatePreviewSpread(LegacyBehaviors? legacyBehaviors)
        {
            return new PreviewSpread(legacyBehaviors ?? LegacyBehaviors.None);
        }
    }
}
