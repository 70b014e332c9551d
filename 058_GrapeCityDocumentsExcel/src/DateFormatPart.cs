/*
 * Base for one rendered piece of a date format; each concrete subclass supplies Write.
 */
namespace GrapeCity.Documents.Excel
{
    // 一种数字格式的基类。
    internal abstract class DateFormatPart
    {
        internal abstract void Write(DigitWriter2 writer, ref DateTimeValue value);
    }
}
