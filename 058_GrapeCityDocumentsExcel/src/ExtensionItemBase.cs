/*
 * Extension item that can serialize itself to a JSON string.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface ExtensionItemBase
    {
        string ToJsonString();
    }
}
