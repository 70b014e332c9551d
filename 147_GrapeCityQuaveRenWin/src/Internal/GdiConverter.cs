/*
 * Extension methods that convert paper kinds, paper source kinds, duplex modes, paper sizes, paper
 * sources and margins between the System.Drawing.Printing types and the Common printing types.
 * Enum conversions cast the numeric value unchanged, so a value means the same thing on both sides
 * only where the two enums number their members alike. Class conversions build a new object from
 * the source's fields.
 */
using System.Drawing.Printing;
using Common = GrapeCity.QuaveRen.Printing;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal static class GdiConverter
    {
        internal static Common.PaperKind ToCommon(this PaperKind paperKind) => (Common.PaperKind)paperKind;

        internal static PaperKind ToGdi(this Common.PaperKind paperKind) => (PaperKind)paperKind;

        internal static Common.PaperSourceKind ToCommon(this PaperSourceKind paperSourceKind) => (Common.PaperSourceKind)paperSourceKind;

        internal static Duplex ToGdi(this Common.Duplex duplex) => (Duplex)duplex;

        internal static Common.PaperSize ToCommon(this PaperSize paperSize) => new Common.PaperSize(
            ToCommon(paperSize.Kind), paperSize.PaperName, paperSize.Width, paperSize.Height);

        /// <summary>
        /// The constructor takes only name, width and height, so the kind is carried over by
        /// setting RawKind afterwards.
        /// </summary>
        internal static PaperSize ToGdi(this Common.PaperSize paperSize) => new PaperSize(
            paperSize.PaperName, paperSize.Width, paperSize.Height)
        { RawKind = paperSize.RawKind };

        /// <summary>
        /// Casts RawKind rather than reading Kind, so the numeric source id passes through as is.
        /// </summary>
        internal static Common.PaperSource ToCommon(this PaperSource paperSource) => new Common.PaperSource(
            (Common.PaperSourceKind)paperSource.RawKind, paperSource.SourceName);

        internal static PaperSource ToGdi(this Common.PaperSource paperSource) => new PaperSource()
        { RawKind = paperSource.RawKind, SourceName = paperSource.SourceName };

        internal static Common.Margins ToCommon(this Margins margins) => new Common.Margins(
            margins.Left, margins.Top, margins.Right, margins.Bottom);

        internal static Margins ToGdi(this Common.Margins margins) => new Margins(
            margins.Left, margins.Top, margins.Right, margins.Bottom);
    }
}
