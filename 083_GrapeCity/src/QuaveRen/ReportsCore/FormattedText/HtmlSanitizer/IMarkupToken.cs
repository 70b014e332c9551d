/*
 * A markup token that writes its own output to a MarkupWriter.
 */
namespace GrapeCity.QuaveRen.ReportsCore.FormattedText.HtmlSanitizer
{
    internal interface IMarkupToken
    {
        void ProcessOutput(MarkupWriter writer);
    }
}
