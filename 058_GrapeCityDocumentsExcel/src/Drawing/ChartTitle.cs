/*
 * Chart title element with the default text "Chart Title" at size 14, whose Delete clears the
 * chart's HasTitle flag. BuildModel adds an empty outline structure when a non-point title has
 * neither a position nor an outline. It then calls EnsureFontSize, which fills a zero ZOrder on
 * the first layer from the chart font size.
 */
using System;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ChartTitle : ChartTextElement
  {
    public ChartTitle(ChartObject parent)
      : base(parent)
    {
    }

            public override string DefaultText => "Chart Title";

            public override int DefaultFontSize => 14;

    public override void Delete() => this.owner.HasTitle = false;

    /// <summary>
    /// When isPoint is true, the empty outline is not added, so both slots may stay null.
    /// </summary>
    public DataSeries BuildModel(WorkbookContext3 seriesContext, bool isPoint, bool copyValueContent = true)
    {
      var model = base.Create(seriesContext, copyValueContent);
      if (model.Position == null && model.Outline == null && !isPoint)
      {
        model.Outline = new ShapeContainer();
        var layers = new ShapeLayers();
        layers.PrimaryLayer = new ChartElementOptions();
        layers.PrimaryLayer.Target = new DrawingObjectOptions();
        model.Outline.Items.Add(layers);
        if (model.Outline.Shape == null)
          model.Outline.Shape = new ShapeTextProperties();
        if (model.Outline.Binding == null)
          model.Outline.Binding = new ShapeStyleSet();
      }
      this.EnsureFontSize(model);
      return model;
    }

    /// <summary>
    /// Routes through BuildModel with isPoint false and copyValueContent true, whatever value the
    /// caller passes.
    /// </summary>
    public override DataSeries Create(WorkbookContext3 seriesContext, bool copyValueContent = true) => this.BuildModel(seriesContext, false, true);

    /// <summary>
    /// The Outline's first layer is checked first. The Position font's first layer is checked only
    /// when the Outline path does not match. Either target is changed only while its ZOrder is 0
    /// and ZOrderSet is false. Example: a chart font of 10.5 gives a ZOrder of 1050. A size of 1 or
    /// less, or one that fails the Size validation, sets ZOrderSet instead.
    /// </summary>
    public void EnsureFontSize(DataSeries model)
    {
      if (model == null)
        return;
      if (model.Outline != null && model.Outline.Items != null && model.Outline.Items.Count > 0 && model.Outline.Items[0].PrimaryLayer != null && model.Outline.Items[0].PrimaryLayer.Target != null && model.Outline.Items[0].PrimaryLayer.Target.ZOrder == 0 && !model.Outline.Items[0].PrimaryLayer.Target.ZOrderSet)
      {
        if (((FontFormat)this.owner.ChartFormat.Font).Validate(FontPropertyKind.Size, true) && this.owner.ChartFormat.Font.Size > 1.0)
          model.Outline.Items[0].PrimaryLayer.Target.ZOrder = (int) (this.owner.ChartFormat.Font.Size * 100.0);
        else
          model.Outline.Items[0].PrimaryLayer.Target.ZOrderSet = true;
      }
      else
      {
        if (model.Position == null || model.Position.Font == null || (model.Position.Font.Items == null || model.Position.Font.Items.Count <= 0) || (model.Position.Font.Items[0].PrimaryLayer == null || model.Position.Font.Items[0].PrimaryLayer.Target == null || model.Position.Font.Items[0].PrimaryLayer.Target.ZOrder != 0) || model.Position.Font.Items[0].PrimaryLayer.Target.ZOrderSet)
          return;
        if (((FontFormat)this.owner.ChartFormat.Font).Validate(FontPropertyKind.Size, true) && this.owner.ChartFormat.Font.Size > 1.0)
          model.Position.Font.Items[0].PrimaryLayer.Target.ZOrder = (int) (this.owner.ChartFormat.Font.Size * 100.0);
        else
          model.Position.Font.Items[0].PrimaryLayer.Target.ZOrderSet = true;
      }
    }
  }
}
