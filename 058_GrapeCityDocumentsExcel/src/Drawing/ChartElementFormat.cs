/*
 * Holds the fill, line and text font of one chart element and converts them to and from an
 * ElementSettings model. Apply stores the model, copies Visible into UseDefault, applies the shape
 * properties through the base ApplyFormat, then rebuilds the text frame and fills its font from
 * TextProps. Create does the reverse, writing into the stored model or a deep copy of it. The
 * shape format is cached once built, and the text frame is replaced on every Apply.
 */
using System.IO;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ChartElementFormat : ChartNodeBase, IConverter<ElementSettings>
  {
    private readonly ChartObject context;
    private ShapeTextFrame textFrame;
    private bool useDefault;
    private ElementSettings settings;

    public ChartElementFormat(ChartObject chart)
    {
      context = chart;
      // The frame built here gets the minor theme font in Dark1 at 0.35 brightness, not bold;
      // frames rebuilt by ResetTextFrame carry only the 10-point size default.
      textFrame = CreateTextFrame();
      cachedFormat = CreateDefaultFormat();
    }

    private ShapeTextFrame CreateTextFrame()
    {
      ShapeTextFrame frame = new ShapeTextFrame(context.Owner, null, new ChartTextDefaults(){Size = 10});
      ChartTextBox textBox = frame.TextBody;
      textBox.TextFormat.Font.ThemeFont = ThemeFont.Minor;
      textBox.TextFormat.Font.Color.ObjectThemeColor = ThemeColor.Dark1;
      textBox.TextFormat.Font.Color.Brightness = 0.35;
      textBox.TextFormat.Font.Bold = false;
      return frame;
    }

    private ChartTextBox TextBox
    {
      get { return textFrame.TextBody; }
    }

    private void ResetTextFrame()
    {
      var frame = new ShapeTextFrame(context.Owner, null, new ChartTextDefaults(){Size = 10});
      if (textFrame != null)
        ((FontFormat) textFrame.TextBody.TextFormat.Font).ReparentChildren(null);
      textFrame = frame;
    }

    public IFontFormat Font
    {
      get { return TextBox.TextFormat.Font; }
    }

    public IChartFormat ChartFormat
    {
      get
      {
        // Whichever of ChartFormat and Shape finds the cache empty first decides what it holds:
        // this getter fills it with the styled default, while Shape fills it with a bare format.
        if(cachedFormat == null)
          cachedFormat = CreateDefaultFormat();
        return cachedFormat;
      }
    }

    internal ShapeFormat Shape
    {
      get
      {
        if (cachedFormat == null)
          cachedFormat = CreateFormat();
        return cachedFormat;
      }
    }

    public ChartObject Context
    {
      get { return context; }
    }

    public bool UseDefault
    {
      get { return useDefault; }
      set { useDefault = value; }
    }

      public void Apply(ElementSettings source, WorkbookContext3 modelContext)
    {
      settings = source;
      if(source == null)
        return;
      useDefault = source.Visible;
      ApplyFormat(source.ShapeProps, modelContext);
      var extension = new GroupedExtension();
      extension.Font = source.TextProps;
      ResetTextFrame();
      if (extension.Font != null)
      {
        TextBox.Apply(extension, modelContext);
      }
      else
      {
        // With no TextProps, the fresh font's size is set to 0 instead of keeping the 10-point
        // default.
        TextBox.TextFormat.Font.Size = 0d;
      }
    }

    public ElementSettings Create(WorkbookContext3 modelContext, bool reuse = true)
    {
      ElementSettings result = null;
      if (settings != null)
        result = reuse ? settings : settings.Copy();
      else
        result = new ElementSettings();
      result.ShapeProps = ExtractFormat(modelContext, reuse);
      if(TextBox != null)
        result.TextProps = TextBox.Create(modelContext, reuse).Font;
      return result;
    }

    protected override ShapeFormat CreateDefaultFormat()
    {
      var format = CreateFormat();
      format.Fill.Color.ObjectThemeColor = ThemeColor.Light1;
      format.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
      ((SolidColorFormat)format.Line.Color).Brightness = 0.85;
      // At 12700 EMU per point, 9525 EMU gives a 0.75 pt outline.
      format.Line.Weight = FormulaUtil.EmuToPoints(9525L);
      return format;
    }

    protected override ShapeFormat CreateFormat()
    {
      return new ShapeFormat(context, null, null, null, context.Owner);
    }
  }

  internal class ElementSettings
  {
    private bool visible;
    private ChartOptions3 shapeProps;
    private ShapeContainer textProps;
    private bool locked;

    /// <exclude/>
    public bool Visible
    {
      get { return visible; }
      set { visible = value; }
    }

    /// <exclude/>
    public ChartOptions3 ShapeProps
    {
      get { return shapeProps; }
      set { shapeProps = value; }
    }

    /// <exclude/>
    public ShapeContainer TextProps
    {
      get { return textProps; }
      set { textProps = value; }
    }

    /// <exclude/>
    public bool Locked
    {
      get { return locked; }
      set { locked = value; }
    }

    /// <summary>
    /// MemberwiseClone copies both flags and both references; the shape and text models are then
    /// cloned, so the copy shares neither with this instance.
    /// </summary>
    public ElementSettings Copy()
    {
      var copy = (ElementSettings)MemberwiseClone();
      if (ShapeProps != null)
        copy.ShapeProps = ShapeProps.Clone();
      if (TextProps != null)
        copy.TextProps = TextProps.Clone();
      return copy;
    }
  }
}
