/*
 * Empty abstract PropertyBag subclass that both fill records extend.
 */
namespace GrapeCity.Documents.Excel
{
    internal abstract class StyleRecordBase : PropertyBag
    {
    }
}
