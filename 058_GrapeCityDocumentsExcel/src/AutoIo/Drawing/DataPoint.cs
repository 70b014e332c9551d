/*
 * Flattens a fill value and six formatting values into one object by forwarding to two lazily
 * created holders. Fill goes to a FillHolder, while Border, Shadow, Glow, Reflection, Bevel and
 * ThreeD all go to a single shared PartFormats. Getters return null until the matching holder
 * exists, and any setter in a group creates that group's holder.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class DataPoint
{
    /// <summary>
    /// Null until Fill is first set; this holder owns only the Fill value.
    /// </summary>
    private FillHolder fillHolder;

    /// <summary>
    /// One instance backs all six format properties; the first setter of any of them creates it,
    /// and the other five then read its unset fields as null.
    /// </summary>
    private PartFormats formats;

    public PercentValue Fill
    {
        get
        {
            return this.fillHolder?.Fill;
        }
        set
        {
            if (this.fillHolder == null)
            {
                this.fillHolder = new FillHolder();
            }
            this.fillHolder.Fill = value;
        }
    }

    public ShapeStyle Border
    {
        get
        {
            return this.formats?.Border;
        }
        set
        {
            // Creating only when null keeps values already stored by the other five format
            // setters.
            if (this.formats == null)
            {
                this.formats = new PartFormats();
            }
            this.formats.Border = value;
        }
    }

    public TextStyleSet Shadow
    {
        get
        {
            return this.formats?.Shadow;
        }
        set
        {
            if (this.formats == null)
            {
                this.formats = new PartFormats();
            }
            this.formats.Shadow = value;
        }
    }

    public ChartFormat Glow
    {
        get
        {
            return this.formats?.Glow;
        }
        set
        {
            if (this.formats == null)
            {
                this.formats = new PartFormats();
            }
            this.formats.Glow = value;
        }
    }

    public ChartStyle Reflection
    {
        get
        {
            return this.formats?.Reflection;
        }
        set
        {
            if (this.formats == null)
            {
                this.formats = new PartFormats();
            }
            this.formats.Reflection = value;
        }
    }

    public ShapeFormat4 Bevel
    {
        get
        {
            return this.formats?.Bevel;
        }
        set
        {
            if (this.formats == null)
            {
                this.formats = new PartFormats();
            }
            this.formats.Bevel = value;
        }
    }

    public ShapeFormatWithText ThreeD
    {
        get
        {
            return this.formats?.ThreeD;
        }
        set
        {
            if (this.formats == null)
            {
                this.formats = new PartFormats();
            }
            this.formats.ThreeD = value;
        }
    }
}
