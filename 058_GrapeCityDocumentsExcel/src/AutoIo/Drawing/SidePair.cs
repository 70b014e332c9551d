/*
 * Holds a Name and two PartFormats, Left and Right, as separate references. Since nothing is
 * copied, assigning the same PartFormats to both makes a change through one visible through the
 * other.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class SidePair
{
    private string name;

    private PartFormats left;

    private PartFormats right;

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

    public PartFormats Left
    {
        get
        {
            return this.left;
        }
        set
        {
            this.left = value;
        }
    }

    public PartFormats Right
    {
        get
        {
            return this.right;
        }
        set
        {
            this.right = value;
        }
    }
}
