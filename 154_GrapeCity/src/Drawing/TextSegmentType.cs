/*
 * Kinds of text segment (field, run or line break), in one byte.
 */
namespace GrapeCity.Drawing{
    enum TextSegmentType : byte
    {
        TextField,
        TextRun,
        TextLineBreak
    }
}
