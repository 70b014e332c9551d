using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// Base for chart text elements. It holds a text frame whose font inherits from the chart font,
  /// plus the auto-text flag and the last applied model.
  /// </summary>
  internal class ChartTextElement : ChartNodeBase, IConverter<DataSeries>
  {
    protected ChartObject owner;
    private bool autoText;
    private ShapeTextFrame textFrame;
    private DataSeries model;

    /// <summary>
    /// autoText starts as true. The font size comes from DefaultFontSize, which is 0 unless a
    /// subclass overrides it.
    /// </summary>
    public ChartTextElement(ChartObject parent)
    {
      this.autoText = true;
      this.owner = parent;
      this.textFrame = new ShapeTextFrame(this.owner.Owner, (object) this.owner.ChartFormat.Font as FontFormat, null);
      this.textFrame.TextBody.TextFormat.Font.Size = this.DefaultFontSize;
      this.textFrame.TextBody.TextFormat.Direction = TextDirection.Horizontal;
    }

    public ChartTextBox Extension => this.textFrame.TextBody;

    public IFontFormat Font => (IFontFormat) this.Extension.TextFormat.Font;

    public IChartFormat Format => (IChartFormat) base.Extension;

    public string Text
    {
      get => this.Extension == null ? (string) null : ((ChartFormulaText) this.Extension).Text;
      set => ((ChartFormulaText) this.Extension).Text = value;
    }

    public string Formula
    {
      get => this.Extension == null ? (string) null : this.Extension.FormulaText;
      set => this.Extension.FormulaText = value;
    }

    public bool AutoText
    {
      get => this.autoText;
      set => this.autoText = value;
    }

    public int Rotation
    {
      get => this.textFrame.TextBody.Angle;
      set => this.textFrame.TextBody.Angle = value;
    }

    public TextDirection TextDirection
    {
      get => this.textFrame.TextBody.Direction;
      set => this.textFrame.TextBody.Direction = value;
    }

    public ChartObject Owner => this.owner;

    public string Name
    {
      get => this.Extension == null ? (string) null : this.Extension.Text2;
      set => this.Extension.Text2 = value;
    }

    public ITextFrame TextFrame => (ITextFrame) this.textFrame;

    public virtual string DefaultText => (string) null;

    public virtual int DefaultFontSize => 0;

    /// <summary>
    /// Replaces the whole frame, which discards the current text, rotation and direction. The new
    /// frame again inherits the chart font.
    /// </summary>
    internal void ResetText()
    {
      ShapeTextFrame frame = new ShapeTextFrame(this.owner.Owner, (object) this.owner.ChartFormat.Font as FontFormat, null);
      if (this.textFrame != null)
        ((FontFormat) this.textFrame.TextBody.TextFormat.Font).b((object) null);
      this.textFrame = frame;
    }

    protected override ShapeFormat CreateFormat() => new ShapeFormat(this.owner, null, null, null, null);

    /// <summary>
    /// model must not be null. Position wins over Outline: when Position has a cell link group or a
    /// layout, the outline is copied into Position.Font. With only an Outline, it is wrapped in a
    /// new extension. With neither, the text is reset.
    /// </summary>
    public void Apply(DataSeries model, WorkbookContext3 seriesContext)
    {
      this.model = model;
      if (model.Position != null)
      {
        if (model.Position.Group != null && model.Outline != null)
          model.Position.Font = model.Outline;
        else if (model.Outline != null && model.Position != null && model.Position.Layout != null)
          model.Position.Font = model.Outline;
        this.Extension.Apply(model.Position, seriesContext);
      }
      else if (model.Outline != null)
      {
        var extension = new GroupedExtension();
        extension.Font = model.Outline;
        this.Extension.Apply(extension, seriesContext);
      }
      else
        this.ResetText();
      // Geometry stores the inverse of autoText, and when it is absent the current flag is kept.
      if (model.Geometry != null)
        this.autoText = !model.Geometry.Value;
      this.ApplyFormat(model.Transform, seriesContext);
    }

    /// <summary>
    /// Output shape: a cell-linked box gives Position.Group plus Outline. Plain named text gives
    /// Position.Font, and also Outline for extended chart kinds. Otherwise only Outline is set.
    /// </summary>
    public virtual DataSeries Create(WorkbookContext3 seriesContext, bool copyValueContent = true)
    {
      DataSeries result = null;
      if (this.model != null)
        result = copyValueContent ? this.model : this.model.Clone();
      else
        result = new DataSeries();
      if (this.Extension != null)
      {
        GroupedExtension extension = this.Extension.Create(seriesContext, copyValueContent);
        result.Position = new GroupedExtension();
        if (this.Extension.CellRangeRef.HasValue)
        {
          result.Position.Group = extension.Group;
          result.Outline = extension.Font;
        }
        else if (!string.IsNullOrEmpty(this.Extension.Text2))
        {
          result.Position.Group = (ExtensionGroup) null;
          if (ChartTypeHelper.IsExtendedChartType(this.Owner.ChartKind))
          {
            result.Outline = extension.Font;
            result.Position.Font = extension.Font;
          }
          else
            result.Position.Font = extension.Font;
        }
        else
        {
          result.Position = (GroupedExtension) null;
          result.Outline = extension.Font;
        }
      }
      else
      {
        result.Position = (GroupedExtension) null;
        result.Outline = (ShapeContainer) null;
      }
      // Stored inverted, matching how Apply reads it back.
      result.Geometry = (BoolFlag) !this.autoText;
      result.Transform = this.ExtractFormat(seriesContext, copyValueContent);
      return result;
    }
  }
}
