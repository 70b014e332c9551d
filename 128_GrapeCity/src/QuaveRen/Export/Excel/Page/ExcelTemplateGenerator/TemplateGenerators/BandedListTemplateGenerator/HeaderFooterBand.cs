using GrapeCity.QuaveRen.Export.Excel.Section;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator
{
    /// <summary>
    /// A class representing a header/footer band.
    /// </summary>
    internal sealed class HeaderFooterBand : Band
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderFooterBand"/> class.
        /// </summary>
        /// <param name="type">The type of the band.</param>
        /// <param name="bandedList">The banded list this band belongs to.</param>
        internal HeaderFooterBand(BandType type, BandedListWrapper bandedList)
            : base(bandedList, type == BandType.HeaderBand ? "HeaderBand" : "FooterBand") { }
    }
}
