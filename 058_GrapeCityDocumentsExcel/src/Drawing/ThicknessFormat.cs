/*
 * Converts a thickness value and a shape format to and from a TextBox2 model, storing the
 * thickness in Paragraph and the format in Transform. ThicknessFormat works on its own and removes
 * the default line color. ThicknessFormatBase leaves the format type to subclasses:
 * LinkedThicknessFormat copies every thickness change to the side and front walls, and
 * SeriesLineFormat parents its format to the back wall's format.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ThicknessFormat : ChartNodeBase, IConverter<TextBox2>
  {
    private readonly ChartObject context;
    private int thickness;
    private TextBox2 model;

    public ThicknessFormat(ChartObject chart)
    {
      context = chart;
    }

    public IChartFormat Extension
    {
      get { return base.Extension; }
    }

    public ChartObject Context
    {
      get { return context; }
    }

    public int Thickness
    {
      get { return thickness; }
      set { thickness = value; }
    }

    protected override ShapeFormat CreateDefaultFormat()
    {
      var format = base.CreateDefaultFormat();
      format.Line.Color.ColorType = SolidColorType.None;
      return format;
    }

    protected override ShapeFormat CreateFormat()
    {
      return new ShapeFormat(context, null, null, null, null);
    }

    public void Apply(TextBox2 source, WorkbookContext3 modelContext)
    {
      model = source;
      // Thickness changes only when Paragraph is present; its Index is cast to int.
      if (source.Paragraph != null)
        Thickness = (int)source.Paragraph.Index;
      ApplyFormat(source.Transform, modelContext);
    }

    public TextBox2 Create(WorkbookContext3 modelContext, bool reuse = true)
    {
      TextBox2 result = null;
      if (model != null)
        result = reuse ? model : model.Clone();
      else
        result = new TextBox2();
      // Thickness is always written back, so a reused model gains a Paragraph even if it had none.
      result.Paragraph = (UIntValue)Thickness;
      result.Transform = ExtractFormat(modelContext, reuse);
      return result;
    }
  }

  internal class ThicknessFormatBase : ChartNodeBase, IConverter<TextBox2>
  {
    protected ChartObject context;
    protected int thickness;
    private TextBox2 model;

    public ThicknessFormatBase(ChartObject chart)
    {
      context = chart;
    }

    public IChartFormat Extension
    {
      get { return base.Extension; }
    }

    public ChartObject Context
    {
      get { return context; }
    }

    public virtual int Thickness
    {
      get { return thickness; }
      set { thickness = value; }
    }

    protected override ShapeFormat CreateFormat()
    {
      return CreateFormatInstance();
    }

    /// <summary>
    /// Returns null here; subclasses supply the actual ShapeFormat, so this class alone creates no
    /// format.
    /// </summary>
    protected virtual ShapeFormat CreateFormatInstance()
    {
      return null;
    }

    public void Apply(TextBox2 source, WorkbookContext3 modelContext)
    {
      model = source;
      // Goes through the virtual Thickness setter, so applying a model also triggers subclass side
      // effects, such as the wall updates in LinkedThicknessFormat.
      if (source.Paragraph != null)
        Thickness = (int)source.Paragraph.Index;
      ApplyFormat(source.Transform, modelContext);
    }

    public TextBox2 Create(WorkbookContext3 modelContext, bool reuse = true)
    {
      TextBox2 result = null;
      if (model != null)
        result = reuse ? model : model.Clone();
      else
        result = new TextBox2();
      result.Paragraph = (UIntValue)Thickness;
      result.Transform = ExtractFormat(modelContext, reuse);
      return result;
    }
  }

  internal class LinkedThicknessFormat : ThicknessFormatBase
  {
    public LinkedThicknessFormat(ChartObject chart) : base(chart)
    {
    }

    public override int Thickness
    {
      get
      {
        return base.Thickness;
      }
      set
      {
        base.Thickness = value;
        // Every set, including one made by Apply, pushes the same value to the side and front
        // walls.
        context.SideWall.Thickness = value;
        context.FrontWall.Thickness = value;
      }
    }

    protected override ShapeFormat CreateFormatInstance()
    {
      return new ShapeFormat(context, null, null, null, null);
    }
  }

  internal class SeriesLineFormat : ThicknessFormatBase
  {
    public SeriesLineFormat(ChartObject chart) : base(chart)
    {
    }

    protected override ShapeFormat CreateFormatInstance()
    {
      // The format's parent is the back wall's Extension when that is a ShapeFormat, else null;
      // its parts are then created with the back wall's parts as their parents.
      return new ShapeFormat(context, context.BackWall.Extension as ShapeFormat, null, null, null);
    }
  }
}
