/*
 * Pairs a TagName with a TagValue string; EntryList keeps a read-only list of these, and nothing
 * here enforces unique or non-empty names.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ValueTag
{
    private string tagName;

    private string tagValue;

    public string TagName
    {
        get
        {
            return this.tagName;
        }
        set
        {
            this.tagName = value;
        }
    }

    public string TagValue
    {
        get
        {
            return this.tagValue;
        }
        set
        {
            this.tagValue = value;
        }
    }
}
