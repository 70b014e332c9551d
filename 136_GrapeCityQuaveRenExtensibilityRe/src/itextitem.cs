/*
 * Base for text items: a data element style, an object value and a string content value.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface ITextItem : IReportItem
    {
        DataElementStyle DataElementStyle { get; }
        object Value { get; }
        string ContentValue { get; }
    }
}
