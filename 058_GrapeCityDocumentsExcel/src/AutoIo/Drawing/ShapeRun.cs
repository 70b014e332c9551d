/*
 * Flattens two holders into six properties. Color, Text, Style and Options forward to a lazily
 * created TextRun, while Shape and Layout forward to a lazily created ShapeLayout. Getters return
 * null while their holder is missing. A set on any member of a group creates that group's holder,
 * which the rest of the group then shares.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeRun
{
    /// <summary>
    /// Created by whichever of the four text setters runs first; the TextRun's other fields stay
    /// null until they are set too.
    /// </summary>
    private TextRun textRun;

    private ShapeLayout shapeLayout;

    public IntegerValue Color
    {
        get
        {
            return this.textRun?.Color;
        }
        set
        {
            if (this.textRun == null)
            {
                this.textRun = new TextRun();
            }
            this.textRun.Color = value;
        }
    }

    public string Text
    {
        get
        {
            return this.textRun?.Text;
        }
        set
        {
            if (this.textRun == null)
            {
                this.textRun = new TextRun();
            }
            this.textRun.Text = value;
        }
    }

    public FontSettings Style
    {
        get
        {
            return this.textRun?.Style;
        }
        set
        {
            if (this.textRun == null)
            {
                this.textRun = new TextRun();
            }
            this.textRun.Style = value;
        }
    }

    public FormatOptions Options
    {
        get
        {
            return this.textRun?.Options;
        }
        set
        {
            if (this.textRun == null)
            {
                this.textRun = new TextRun();
            }
            this.textRun.Options = value;
        }
    }

    public ShapeProperties2 Shape
    {
        get
        {
            return this.shapeLayout?.Shape;
        }
        set
        {
            // Checking for null first keeps a Layout value already stored when Shape is set later.
            if (this.shapeLayout == null)
            {
                this.shapeLayout = new ShapeLayout();
            }
            this.shapeLayout.Shape = value;
        }
    }

    public LayoutOptions Layout
    {
        get
        {
            return this.shapeLayout?.Layout;
        }
        set
        {
            if (this.shapeLayout == null)
            {
                this.shapeLayout = new ShapeLayout();
            }
            this.shapeLayout.Layout = value;
        }
    }
}
