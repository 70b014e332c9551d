/*
 * Pairs an IntegerValue Color with a Text string; both are plain stored references with no
 * validation, so either can be null or empty.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ContentBlock
{
    private IntegerValue color;

    private string text;

    public IntegerValue Color
    {
        get
        {
            return this.color;
        }
        set
        {
            this.color = value;
        }
    }

    public string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }
}
