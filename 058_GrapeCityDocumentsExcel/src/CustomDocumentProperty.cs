using GrapeCity.Documents.Excel;

/// <summary>
/// One custom document property of the workbook (docProps/custom.xml): h the value type, i the
/// name, j the format id, k the value, l whether it is linked to content and m the link source.
/// The one-letter members are the names its readers, converters and DocumentProperty use.
/// </summary>
internal class CustomDocumentProperty
{
    public CellValueType h;
    public string i;
    public string j;
    public object k;
    public bool l;
    public string m;

    public CustomDocumentProperty()
    {
    }

    public CustomDocumentProperty(string name, CellValueType type, object value, bool linked, string linkSource)
    {
        this.i = name;
        this.h = type;
        this.k = value;
        this.l = linked;
        this.m = linkSource;
    }
}
