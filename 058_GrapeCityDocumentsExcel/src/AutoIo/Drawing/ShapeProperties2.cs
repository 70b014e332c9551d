/*
 * Holds six independent values: Primary and Secondary as IntegerValue, Fill and Stroke as
 * PercentValue, and Name and Description as strings. All are plain stored references with no
 * defaults or validation, so unset entries read back null and an empty Name is kept as is.
 * ShapeRun reaches an instance through ShapeLayout.Shape.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeProperties2
{
    private IntegerValue primary;

    private IntegerValue secondary;

    private PercentValue fill;

    private PercentValue stroke;

    private string name;

    private string description;

    public IntegerValue Primary
    {
        get
        {
            return this.primary;
        }
        set
        {
            this.primary = value;
        }
    }

    public IntegerValue Secondary
    {
        get
        {
            return this.secondary;
        }
        set
        {
            this.secondary = value;
        }
    }

    public PercentValue Fill
    {
        get
        {
            return this.fill;
        }
        set
        {
            this.fill = value;
        }
    }

    public PercentValue Stroke
    {
        get
        {
            return this.stroke;
        }
        set
        {
            this.stroke = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }
}
