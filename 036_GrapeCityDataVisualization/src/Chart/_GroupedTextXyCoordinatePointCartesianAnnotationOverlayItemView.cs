/*
 * Text annotation items that attach to a host text item view instead of placing themselves from
 * their own coordinate. Binding a coordinate or a point view only binds this item to the host's
 * attachment manager and, on success, adopts the host's parent view. Text bound values are later
 * resolved against that parent view. The drawn annotation is a _RectangleBoxTextSymbolAnnotation
 * built from the definition's ITextGroupOverlayOption. Its style is layered from a cached base
 * style, fixed defaults, the data point style, the option's text style and an inner text style.
 * Placement inside the host's boxes comes from layoutWithInnerAndOutterRotateRect.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _GroupedTextXyCoordinatePointCartesianAnnotationOverlayItemView : _XyCoordinateValueCartesianAnnotationOverlayItemView, IGroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView, IXyCoordinateValueCartesianAnnotationOverlayItemView, ICartesianAnnotationOverlayItemView, IAnnotationOverlayItemView, IOverlayItemView, IView, IQueryInterface, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel, ICartesianOverlayItemView, IInnerAndOutterRotateRectLayouter, ITextGroupOverlayItemModel, ITextOverlayItemModel, IOverlayItemModel
  {
    /// <summary>
    /// The host text item this view attaches to. When it is null, every bind reports failure.
    /// </summary>
    private readonly ITextXyCoordinateValueCartesianAnnotationOverlayItemView _hostItemView;
    /// <summary>
    /// Built lazily on first use by _buildBaseStyle and never rebuilt afterwards.
    /// </summary>
    private IStyle _baseStyle;

    /// <summary>
    /// Forwards to the annotation, so it only works once an annotation of type
    /// _RectangleBoxTextSymbolAnnotation exists.
    /// </summary>
    public GrapeCity.DataVisualization.Options.ITextPlotTextSymbolOption symbol
    {
      get
      {
        return this._rectangleBoxTextSymbolAnnotation().symbol;
      }
      set
      {
        this._rectangleBoxTextSymbolAnnotation().symbol = value;
      }
    }

    /// <summary>
    /// Reads an inner property under a fixed key, with the option's text as the default, and
    /// converts it to a string or null.
    /// </summary>
    public string text
    {
      get
      {
        return _AnyTypeUtility._toStringOrNull(this._innerProperty(cz.j("", 63507), (object)this._option().text, false));
      }
    }

    /// <summary>
    /// Returns null when no inner model exists. Otherwise each read builds a new _TextStyleOption
    /// loaded from that model.
    /// </summary>
    public GrapeCity.DataVisualization.Options.ITextStyleOption textStyle
    {
      get
      {
        object model = this._innerProperty(cz.j("", 58329), (object)null, false);
        if (model == null)
          return (GrapeCity.DataVisualization.Options.ITextStyleOption) null;
        return (GrapeCity.DataVisualization.Options.ITextStyleOption) new GrapeCity.DataVisualization.Options._TextStyleOption(new System.Nullable<System.Text.Json.JsonElement>(), new System.Nullable<bool>()).loadModel(model);
      }
    }
    public _GroupedTextXyCoordinatePointCartesianAnnotationOverlayItemView(ICartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, ITextXyCoordinateValueCartesianAnnotationOverlayItemView hostItemView) : base(overlayView, overlayGroupView)
    {
      this._hostItemView = hostItemView;
    }

    /// <summary>
    /// An as-cast, so it yields null if no annotation exists yet or the annotation is of another
    /// type.
    /// </summary>
    public _RectangleBoxTextSymbolAnnotation _rectangleBoxTextSymbolAnnotation()
    {
      return this._annotation as _RectangleBoxTextSymbolAnnotation;
    }

    /// <summary>
    /// Yields null when the definition's option is not an ITextGroupOverlayOption. Most members
    /// below dereference it directly.
    /// </summary>
    public GrapeCity.DataVisualization.Options.ITextGroupOverlayOption _option()
    {
      return this._getAnnotationOverlayView()._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as GrapeCity.DataVisualization.Options.ITextGroupOverlayOption;
    }

    /// <summary>
    /// Returns false when there is no host or the attachment binding fails. On success it takes the
    /// host's parent view, which _customizeAnnotation later uses for text bound values.
    /// </summary>
    private bool _bindHostAttachmentManager()
    {
      if (this._hostItemView != null)
      {
        AttachmentAgentManager attachmentAgentManager = this._hostItemView._hostAttachmentManager();
        bool flag = this._bindAttachmentManager(attachmentAgentManager, cz.j("", 62911));
        if (flag)
        {
          this.___parentView = this._hostItemView._getParentView();
        }
        return flag;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// The coordinate value is ignored, because the position comes from the host item.
    /// </summary>
    public override void _bindCoordinateValue(ICoordinateValue coordinateValue)
    {
      this._bindHostAttachmentManager();
    }

    /// <summary>
    /// The item is added to the point view's overlay list only after a successful host binding, so
    /// an unbound item never shows up there.
    /// </summary>
    public override void _bindPointView(ICartesianPointView pointView)
    {
      if (this._bindHostAttachmentManager())
      {
        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IOverlayItemView>(pointView._overlayItemViews(), new IOverlayItemView[] { this });
      }
    }

    /// <summary>
    /// Both padding arguments are null. Position, placement, overflow, alignment, rotation, symbol
    /// and fixed width all come from the group option, whose textStyle must be non-null here.
    /// </summary>
    protected override IAnnotation _createAnnotation()
    {
      return (IAnnotation)new _RectangleBoxTextSymbolAnnotation((IPaddingOption)null, (IPaddingOption)null, this._option().position, this._option().placement, this._option().textStyle.overflow, this._option().textStyle.alignment)
      {
        rotate = this._option().angle,
        symbol = this._option().symbol,
        fixedWidth = this._option().width
      };
    }

    public override void initialize()
    {
      base.initialize();
      // Copies the option's symbol onto the annotation again after base initialization. This
      // relies on an annotation of this type already being in place.
      this._rectangleBoxTextSymbolAnnotation().symbol = this._option().symbol;
    }

    /// <summary>
    /// Excel-style expressions are evaluated. Any other text has its bound values resolved against
    /// the parent view, which is the host's parent after a successful bind.
    /// </summary>
    protected override void _customizeAnnotation(IAnnotation annotation)
    {
      _RectangleBoxTextSymbolAnnotation textSymbolAnnotation = annotation as _RectangleBoxTextSymbolAnnotation;
      string text = this.text;
      if (_OverlayExpression._isExcelExpression(text))
      {
        textSymbolAnnotation._text(this._parseExcelExpression(text));
      }
      else
      {
        textSymbolAnnotation._text(AnnotationLib._parseTextBoundValues(this._getParentView(), text));
      }
    }

    public override void _runConditionalFormatRules()
    {
      base._runConditionalFormatRules();
      _RectangleBoxTextSymbolAnnotation textSymbolAnnotation = this._rectangleBoxTextSymbolAnnotation();
      if (this._proxy() != null)
      {
        // The proxy's value for the symbol key has three outcomes. No result leaves the symbol
        // unchanged, a null value removes the symbol, and any other value is loaded into the
        // existing symbol.
        PropertyValueResult propertyValueResult = this._proxy().get(cz.j("", 62730), true);
        if (propertyValueResult != null)
        {
          if (!(propertyValueResult.value != null))
          {
            textSymbolAnnotation.symbol = (GrapeCity.DataVisualization.Options.ITextPlotTextSymbolOption)null;
            return;
          }
          textSymbolAnnotation.symbol.loadModel(propertyValueResult.value);
        }
      }
    }

    protected override void _beforeAnnotationLayout()
    {
      // Limits the annotation's width to the width of the plot view's rectangle before layout.
      this._rectangleBoxTextSymbolAnnotation().maxWidth = this._ownerView._getPlotView()._rectangle().width;
    }

    private IStyle _buildBaseStyle()
    {
      // Built once from fixed values, including an explicit 0.0, and then overlaid with the
      // option's style. Later changes to the option style are not picked up.
      if (this._baseStyle == null)
      {
        this._baseStyle = _StyleUtility._buildStyle(new System.Nullable<double>(), cz.j("", 58805), new System.Nullable<double>(), cz.j("", 60761), new System.Nullable<double>(0.0), (string)null, new System.Nullable<bool>());
        _OptionUtility._applyStyleOption(this._baseStyle, this._option().style);
      }
      return this._baseStyle;
    }

    protected override void _customizeAnnotationStyle(IAnnotation annotation)
    {
      // The cached base style is cloned so the per-item changes below don't leak into it. Later
      // calls can overwrite earlier ones: the fixed text fill and font size, then the data point
      // style, the option's text style and finally the inner textStyle.
      IStyle style = _StyleCloneMaker._styleCloneMaker._cloneOf(this._buildBaseStyle());
      style.textFill = cz.j("", 62863);
      style.fontSize = cz.j("", 58282);
      _OptionUtility._applyDataPointStyleOption(style, this._internalStyleOptionModel);
      _OptionUtility._applyTextStyleOption(style, this._option().textStyle);
      _OptionUtility._applyTextStyleOption(style, this.textStyle);
      annotation._applyCustomStyle(style);
    }

    public _RectangleShape layoutWithInnerAndOutterRotateRect(_RectangleShape inner, _RectangleShape outter)
    {
      GrapeCity.DataVisualization.Options.ITextGroupOverlayOption textGroupOverlayOption = this._option();
      // Uses the option's hAlign, vAlign, groupAlign and placement to size the text box against
      // the host's inner and outer rectangles.
      return this._layoutWithAlignment(textGroupOverlayOption.hAlign, textGroupOverlayOption.vAlign, textGroupOverlayOption.groupAlign, textGroupOverlayOption.placement, inner, outter);
    } 

    private _RectangleShape _layoutWithAlignment(GrapeCity.DataVisualization.Options.AnnotationAlign hAlign, GrapeCity.DataVisualization.Options.AnnotationAlign vAlign, System.Nullable<GrapeCity.DataVisualization.Options.AnnotationAlign> nativeAlign, GrapeCity.DataVisualization.Options.Placement placement, _RectangleShape inner, _RectangleShape outter)
    {
      _RectangleBoxTextSymbolAnnotation textSymbolAnnotation = this._rectangleBoxTextSymbolAnnotation();
      // When groupAlign is set, it becomes the horizontal alignment (falling back to hAlign) and
      // the result is just a copy of the outer rectangle.
      if (nativeAlign.HasValue)
      {
        textSymbolAnnotation.hAlign = _NativeExtension._toNonNullEnum<GrapeCity.DataVisualization.Options.AnnotationAlign>(nativeAlign, hAlign);
        return outter.clone() as _RectangleShape;
      }
      else
      {
        IPoint innerCenter = inner.center;
        IPoint outterCenter = outter.center;
        ISize innerSize = inner.size;
        ISize outterSize = outter.size;
        // This is the vector from the outer rectangle's center to the inner one's. It is later
        // projected onto the inner box's own axes, so rotation is handled.
        Vector offset = Vector.pointSub(innerCenter, outterCenter);
        textSymbolAnnotation.hAlign = hAlign;
        textSymbolAnnotation.vAlign = vAlign;
        switch (placement)
        {
          // For Auto, Top and Bottom, the box takes the outer height and its center moves along
          // the inner box's unit vertical axis by the offset's component on that axis. For
          // example, unrotated, an offset of (0,-30) against an axis of (0,-1) gives a length of
          // 30.
          case GrapeCity.DataVisualization.Options.Placement.Auto:
          case GrapeCity.DataVisualization.Options.Placement.Top:
          case GrapeCity.DataVisualization.Options.Placement.Bottom:
            innerSize.height = outterSize.height;
            Vector verticalAxis = Vector.pointSub(inner.leftTop, inner.leftBottom).standard(1.0);
            innerCenter = Vector.endPoint(innerCenter, verticalAxis, offset.dot(verticalAxis));
            break;
          // For Left and Right, the box takes the outer width and its center moves the same way
          // along the inner box's horizontal axis. Placements not listed keep the inner center and
          // size.
          case GrapeCity.DataVisualization.Options.Placement.Left:
          case GrapeCity.DataVisualization.Options.Placement.Right:
            innerSize.width = outterSize.width;
            Vector horizontalAxis = Vector.pointSub(inner.leftTop, inner.rightTop).standard(1.0);
            innerCenter = Vector.endPoint(innerCenter, horizontalAxis, offset.dot(horizontalAxis));
            break;
        }
        // The result keeps the inner rectangle's angle.
        return new _RectangleShape(innerCenter.x, innerCenter.y, innerSize.width, innerSize.height, inner.angle);
      }
    }
    
    public override IQueryInterface queryInterface(string name)
    {
      // The fixed key returns this view itself. Any other name is tried on the annotation first
      // and then on the base class.
      if (name == cz.j("", 58473))
          return (IQueryInterface) this;
      
      IQueryInterface queryInterface = (IQueryInterface) this._rectangleBoxTextSymbolAnnotation().queryInterface(name);
      if (queryInterface != null)
        return queryInterface;
      return base.queryInterface(name);
    }
  }
}
