using GrapeCity.Spreadsheet.Printing;

namespace GrapeCity.Spreadsheet.Localization
{
    public partial class LanguagePackage
    {
        /// <summary>
        /// The code of a bracketed header/footer word ("Page" of "&amp;[Page]"): the words
        /// TextHeaderFooterParser writes for the codes (the resource strings PageCode "[Page]",
        /// PagesCode, DateCode, TimeCode, TabCode, PathCode, FileCode, PictureCode), so a text
        /// written by it parses back; Unknown for any other word (kept as text).
        /// </summary>
        internal HeaderFooterParser.Codes ParseHeaderFooterCode(string word)
        {
            var strings = Localizer.ResourceStrings;
            var bracketed = "[" + word + "]";
            if (bracketed == strings.GetLocalizedText("PageCode", "[Page]"))
                return HeaderFooterParser.Codes.P;
            if (bracketed == strings.GetLocalizedText("PagesCode", "[Pages]"))
                return HeaderFooterParser.Codes.N;
            if (bracketed == strings.GetLocalizedText("DateCode", "[Date]"))
                return HeaderFooterParser.Codes.D;
            if (bracketed == strings.GetLocalizedText("TimeCode", "[Time]"))
                return HeaderFooterParser.Codes.T;
            if (bracketed == strings.GetLocalizedText("TabCode", "[Tab]"))
                return HeaderFooterParser.Codes.A;
            if (bracketed == strings.GetLocalizedText("PathCode", "[Path]"))
                return HeaderFooterParser.Codes.Z;
            if (bracketed == strings.GetLocalizedText("FileCode", "[File]"))
                return HeaderFooterParser.Codes.F;
            if (bracketed == strings.GetLocalizedText("PictureCode", "[Picture]"))
                return HeaderFooterParser.Codes.G;
            return HeaderFooterParser.Codes.Unknown;
        }
    }
}
