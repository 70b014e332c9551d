/*
 * Tells whether a paragraph is the last one before a section break in its body.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Word
{
    public static class ParagraphFindReplaceExtensions
    {
        internal static bool IsLastInSection(this GrapeCity.Documents.Word.Paragraph paragraph)
        {
            Marker index = paragraph.End;
            // Walks forward from the paragraph's end. Finding a Paragraph first gives false and a
            // SectionBreak first gives true; other content is skipped, and reaching the body's end
            // gives false.
            while (index != paragraph.ParentBody.End)
            {
                index = index.Next;
                if (index.Content != null)
                {
                    if (index.Content is GrapeCity.Documents.Word.Paragraph)
                        return false;
                    if (index.Content is GrapeCity.Documents.Word.SectionBreak)
                        return true;
                }
            }
            return false;
        }
    }
}
