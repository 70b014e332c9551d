/*
 * Stores a Name and a Value string; in the Value setter, this.value is the field and bare value is
 * the assigned argument.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class NameValuePair
{
    private string name;

    private string value;

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    public string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }
}
