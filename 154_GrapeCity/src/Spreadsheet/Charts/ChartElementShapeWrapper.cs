/*
 * Adapts a chart element's format owner into a drawing Shape, so general shape formatting code
 * (fill, line, text, 3-D) can edit chart elements. Reads strip out whatever matches the owner's
 * automatic format, or recolour scheme-based brushes with the chart's colour style. Edits flow
 * back through the OnUpdated hooks, which copy the wrapper's ShapeProperties or text body onto the
 * owner. Painting and cache clearing are forwarded to the chart object.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;

namespace GrapeCity.Spreadsheet.Charts
{
  using Drawing;

  internal sealed class ChartElementShapeWrapper: Shape,IShapeElementContainer
  {
    /// <summary>
    /// This constructor also keeps the owner and its text body and attaches the chart's worksheet
    /// drawing. The ShapeProperties-only constructor leaves _owner null.
    /// </summary>
    public ChartElementShapeWrapper(IChartFormatOwner owner,ChartObject chartObject): this(owner.ShapeProperties,chartObject)
    {
      _owner=owner;
      _txBody=owner.TextDocument;
      SetWorksheetDrawing(chartObject.WorksheetDrawing,true);
    }

    /// <summary>
    /// The shape type comes from the properties, or is Unspecified when there are none.
    /// </summary>
    public ChartElementShapeWrapper(ShapeProperties spPr,ChartObject chartObject): base(spPr,spPr != null ? spPr._autoShapeType : AutoShapeType.Unspecified)
    {
      _chartObject=chartObject;
    }
    internal override bool IsComposableStyle => true;

    internal override void SetText(string text)
    {
      _owner.SetText(text,_chartObject);
    }

    /// <summary>
    /// Returns a clone with everything equal to the owner's automatic format removed, so only
    /// explicitly set formatting is reported. The stored properties are left as they are.
    /// </summary>
    internal override ShapeProperties DirectSpPr
    {
      get
      {
        var dispFmt=ShapeProperties;
        if(dispFmt != null && _owner != null)
        {
          var autoFmt=_owner.GetAutoFormat(_chartObject.Worksheet.Workbook.Theme,_chartObject);
          dispFmt=dispFmt.Clone(false);
          dispFmt=dispFmt.RemoveSimilarData(_chartObject,autoFmt,true,false);
        }
        return dispFmt;
      }
      set => base.DirectSpPr=value;
    }

    internal override Brush GetFillBrush(Theme theme,Shape shape,bool withRef,bool withBinding,bool ignoreGroupBrush,bool directBrush)
    {
      var brush=base.GetFillBrush(theme,shape,withRef,withBinding,ignoreGroupBrush,directBrush);
      // A direct request returns only the difference from the automatic fill. It returns null when
      // the brush equals the automatic one under the chart colour style; otherwise it returns a
      // clone with the automatic part excluded.
      if(directBrush)
      {
        if(brush != null && _owner != null)
        {
          var autoFill=_owner.GetAutoFormat(theme,_chartObject);
          if(autoFill != null)
          {
            var autoBrush=autoFill.GetFillBrush(theme,shape,withRef,withBinding,ignoreGroupBrush);
            if(autoBrush != null)
            {
              if(brush.Equals(autoBrush,_chartObject.ColorStyle,SchemeColor.Empty))
                return null;
              return brush.Clone().Exclude(autoBrush);
            }
          }
        }
      }
      else if(brush != null && brush.IsSchemeBased())
      {
        // For rendering, a scheme-based brush is recoloured from the owner's automatic colour.
        // When that colour is the default, no fill is returned.
        var autoColor=_owner.GetAutoColor(_chartObject);
        if(!autoColor.IsDefault())
          return brush.ApplyColorStyle(_chartObject.ColorStyle,autoColor);
        else
          return null;
      }
      return brush;
    }

    internal override bool IsFillVisible(Brush fill)
    {
      // With no fill and no own properties, fill visibility is inherited from the nearest ancestor
      // owner that has a fill.
      if(fill == null && _shapeProperties == null)
      {
        for(var owner=_owner.Parent;owner != null;owner=owner.Parent)
        {
          var sp=owner.ShapeProperties;
          if(sp != null && sp._fill != null)
            return sp._fill.Visible;
        }
      }
      return base.IsFillVisible(fill);
    }

    internal override Pen GetOutlinePen(Shape shape,Theme theme,bool withRef,bool withBinding,double scale=1)
    {
      var pen=base.GetOutlinePen(shape,theme,withRef,withBinding,scale);
      // A missing outline falls back to the owner's automatic line properties.
      if(pen == null)
      {
        var auto=_owner.GetAutoFormat(theme,_chartObject);
        pen=auto?._lineProperties;
      }
      if(pen != null)
      {
        var brush=pen.Brush;
        if(brush != null && brush.IsSchemeBased())
        {
          // The pen is cloned before recolouring unless it is mutable, so a shared pen is not changed
          // in place.
          if(!pen.IsMutable)
            pen=pen.Clone(false,false,false);
          var autoColor=_owner.GetAutoColor(_chartObject);
          pen.Brush=pen.Brush.ApplyColorStyle(_chartObject.ColorStyle,autoColor);
        }
      }
      return pen;
    }

    /// <summary>
    /// Does nothing when there is no owner or the owner already holds this same ShapeProperties
    /// instance. replace=true hands the wrapper's properties to the owner. Otherwise they are
    /// composited over the owner's properties, and the result is marked Immune before it is
    /// assigned; fill and line updates use this form.
    /// </summary>
    private void SyncOwner(bool replace=true)
    {
      if(_owner != null && !ReferenceEquals(_owner.ShapeProperties,_shapeProperties))
      {
        if(replace)
          _owner.ShapeProperties=_shapeProperties;
        else
        {
          var newFmt=_owner.ShapeProperties?.Composite(_shapeProperties,false) ?? _shapeProperties;
          if(newFmt != null)
          {
            newFmt.Immune();
            _owner.ShapeProperties=newFmt;
          }
        }
      }
    }

    private IChartFormatOwner _owner;
    private ChartObject _chartObject;

    internal override GrapeCity.Drawing.TextDocument CreateTextDocument()=>_owner.GetAutoTextDocument(_chartObject);
    internal override void OnUpdatedFill()=>SyncOwner(false);
    internal override void OnUpdatedLine()=>SyncOwner(false);
    /// <summary>
    /// A text edit writes the whole text body back to the owner, then tells the owner about the
    /// change.
    /// </summary>
    internal override void OnUpdatedText()
    {
      if(_owner!=null)
      {
        _owner.TextDocument=_txBody;
        _owner.OnUpdatedText();
      }
    }
    internal override void NotifyUI(bool force,bool notifyCalcEngine=true,bool notifyUI=true)=>_chartObject.NotifyUI(force,notifyCalcEngine,notifyUI);
    internal override void ClearCachePaintingLayout()
    {
      var root=_chartObject.Parent;
      if(root != null)
        root.WorksheetDrawing?.ClearCachePaintingLayout(root.Root,false,true,false);
    }
    /// <summary>
    /// Acts only when the body's AutoFit equals ChartDefaults.Rect. In that case, an owner that
    /// implements IManualLayout has its size reset and the chart repaints. True is returned for
    /// that AutoFit whether or not a reset happened.
    /// </summary>
    public override bool PerformAutoSize(bool? autoWidth = null)
    {
      if(_owner.TextDocument?.BodyProperties != null)
      {
        if(_owner.TextDocument.BodyProperties.AutoFit == ChartDefaults.Rect)
        {
          if(_owner is IManualLayout manualLayout)
          {
            manualLayout.ResetSize();
            _chartObject.Repaint();
          }
          return true;
        }
      }
      return false;
    }

    internal override Workbook AssociatedWorkbook => _chartObject.Worksheet.Workbook;

    /// <summary>
    /// The container members delegate to the owner when it is a container; otherwise the container
    /// reports zero items and null elements.
    /// </summary>
    int IShapeElementContainer.Count => _owner is IShapeElementContainer container ? container.Count : 0;

    Shape IShapeElementContainer.this[int index]
      => _owner is IShapeElementContainer container ? container[index] : null;

    internal override Pen CreateDefaultLineProperties()=>Pen.CreateDefault();
  }
}
