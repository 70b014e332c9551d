/*
 * Builds the legend, overlay and plot-data parts of a cartesian chart. The legend plugin hands out
 * a view builder, which creates an itemized legend view, which creates one item view per legend
 * item; each item view picks its symbol size by asking its symbol (such as
 * `_TextLegendSymbolView`) to measure itself or by falling back to the label height.
 * `_CartesianPlotDataBuilder` chooses one of three data models from the plot's encoding
 * definitions and initializes it before returning it. The overlay view builds one group view per
 * cartesian group found by traversing the plot view, then lays out, draws and hit-tests its item
 * views inside a saved render transform.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;


namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Legend symbol with two render paths: when the base `_size` has a value it draws a fixed
	/// sample text at a font size derived from that size, otherwise it draws the shape from the
	/// symbol definition. The base receives the cartesian color builder and the text style builder,
	/// and `render` depends on the latter.
	/// </summary>
	public  class 
		_TextLegendSymbolView : 
		_LegendSymbolView, 
		ICartesianLegendSymbolView
	{
		/// <summary>
		/// Fixed at construction and returned as-is by `_showSymbol`, so the item view's sizing
		/// choices follow this flag.
		/// </summary>
		private readonly bool _symbols;

		/// <summary>
		/// Cache for `_sameColor`; filled on first use.
		/// </summary>
		private IColor _relatedColor;

		public const double __baseFontSize = 14;

		public _TextLegendSymbolView(bool symbols) : base(_CartesianLegendSymbolColorBuilder._cartesianLegendSymbolColorBuilder(), _TextLegendSymbolStyleBuilder._textLegendSymbolStyleBuilder())
		{
			_symbols = symbols;
		}

		public override bool _showSymbol()
		{
			return _symbols;
		}

		/// <summary>
		/// Only for legends that are not of the Color type: the related series style is merged into
		/// this symbol's data point style option. Color legends, or a null related style, leave the
		/// option untouched.
		/// </summary>
		protected override void _applyOther()
		{
			if (!_LegendUtility._isType(_legendItemView()._data._legend, new System.Nullable<LegendType>(LegendType.Color)))
			{
				var relativeStyle = _LegendUtility._getRelativedSeriesViewStyle(this);
				if (relativeStyle != null)
				{
					_DataPointStyleOptionExtension._mergeDataPointStyleOption(_getDataPointStyleOption(), relativeStyle);
				}
			}
		}

		public IColor _sameColor()
		{
			{
				// A null result from the lookup is not cached, so the lookup runs again on the
				// next call.
				if (_relatedColor == null)
				{
					_relatedColor = _LegendUtility._getRelatedPointViewsColor(this);
				}
				return _relatedColor;
			}
		}

		/// <summary>
		/// The font size is a base width (40, or the parsed `fontSize` when one is given) plus
		/// `size` times 16. For example, size 0.5 with no font size gives 40 + 8 = "48", and size 1
		/// with "12" gives 12 + 16 = "28".
		/// </summary>
		private string _getFontSize(double size, string fontSize)
		{
			double width = 40;
			{
				if (fontSize != null)
				{
					width = Functions.parseFloat(fontSize);
				}
				return NumberExtension.toString(width + size * 16);
			}
		}

		/// <summary>
		/// Measures by building an empty style, applying this symbol's text style and then the
		/// related point views' text style, and measuring one glyph at the font size from
		/// `_getFontSize`. The width is 70% of the glyph height, but at least 12: a height of 30
		/// gives 21 wide, and a height of 10 gives 12.
		/// </summary>
		public override ISize _measureSymbolSize(IRender render, double size)
		{
			IStyle style = default(IStyle);
			double height = default(double);
			System.Nullable<double> size2 = default(System.Nullable<double>);
			// The font change is made inside a begin/restore pair so it does not leak into later
			// measuring on the same render.
			render.beginTransform();
			size2 = null;
			style = _StyleUtility._buildStyle(size2, (string)null, size2, (string)null, size2, (string)null);
			_OptionUtility._applyTextStyleOption(style, _getTextStyle());
			_OptionUtility._applyTextStyleOption(style, _LegendUtility._getRelatedPointViewsTextStyle(this));
			render.fontSize = _getFontSize(size, style.fontSize);
			height = render.measureSingleLineString("字").height;
			render.restoreTransform();
			return new _Size(Math.max(height * 0.7, 12), height);
		}

		/// <summary>
		/// A symbol with a size draws text and returns early; only a symbol without a size reaches
		/// the shape path below.
		/// </summary>
		public override void render(IRender render, IRectangle rectangle, IRenderContext context)
		{
			IStyle style = default(IStyle);
			ISymbolDefinition symbolDefinition = default(ISymbolDefinition);
			IStyle textStyle = default(IStyle);
			if (this._size.HasValue)
			{
				render.beginTransform();
				// Depends on the style builder passed to the base in the constructor implementing
				// `ITextLegendSymbolStyleBuilder`.
				textStyle = ((object)_styleBuilder as ITextLegendSymbolStyleBuilder)._buildLegendSymbolTextStyle(this, context);
				_StyleUtility._applyAllStyle(render, textStyle);
				if (this._size.HasValue)
				{
					render.fontSize = _getFontSize((double)this._size.Value, textStyle.fontSize);
				}
				// The text is clipped to the rectangle and centered horizontally.
				render.drawMultiLineString("字符换行测试", rectangle, TextOverflow.Clip, HAlign.Center);
				render.restoreTransform();
				return;
			}
			IItemizedLegendItemDataModel item = _legendItemView()._data;
			// The symbol style is built with the item's own show-symbol flag.
			style = _styleBuilder._buildLegendSymbolStyle(this, context, item._getSymbol()._showSymbol());
			symbolDefinition = _getSymbolDefinition();
			// Without a symbol definition nothing is drawn on this path.
			if (symbolDefinition != null)
			{
				IRectangle symbolRect = _getSymbolRectangle(rectangle);
				{
					symbolDefinition.createSymbol(symbolRect, style).render(render, context);
				}
			}
		}

	}

	/// <summary>
	/// Itemized legend for cartesian plots: it uses the default content view and a
	/// `_CartesianLegendItemView` for each item.
	/// </summary>
	public  class 
		_CartesianItemizedLegendView : 
		_ItemizedLegendView
	{
		public _CartesianItemizedLegendView(IPlotAreaView plotAreaView, IItemizedLegendDataModel data) : base(plotAreaView, data)
		{
		}

		protected override ILegendContentView _createContentView()
		{
			return new _DefaultItemizedLegendContentView(this, _createItemViews());
		}

		protected override ILegendItemView _createItemView(IItemizedLegendItemDataModel data)
		{
			return new _CartesianLegendItemView(this, data);
		}

	}

	public  class 
		_CartesianLegendItemView : 
		_LegendItemView
	{
		public _CartesianLegendItemView(ILegendView ownerView, IItemizedLegendItemDataModel data) : base(ownerView, data)
		{
		}

		/// <summary>
		/// Checks run in this order and the first match wins: a sized item whose symbol is shown is
		/// measured at its size; a shown symbol whose related series style sets `symbolSize` is
		/// measured at a fixed 14; a sized item on a text cartesian plot is measured at its size;
		/// otherwise the label height is used; and when nothing applies the result is 12 by 12.
		/// </summary>
		protected override ISize _calculateSymbolSize(IRender render, ISize labelSize)
		{
			double size = 12;
			{
				if (_data._size.HasValue)
				{
					if (_data._getSymbol()._showSymbol())
					{
						return _data._getSymbol()._measureSymbolSize(render, (double)_data._size.Value);
					}
				}
				if (_data._getSymbol()._showSymbol())
				{
					var style = _LegendUtility._getRelativedSeriesViewStyle(_data._getSymbol());
					if (style != null)
					{
						if (style.symbolSize.HasValue)
						{
							return _data._getSymbol()._measureSymbolSize(render, 14);
						}
					}
				}
				if (_data._size.HasValue)
				{
					if (_getLegendView()._getDefinition()._plotDefinition is ITextCartesianPlotDefinition)
					{
						return _data._getSymbol()._measureSymbolSize(render, (double)_data._size.Value);
					}
				}
				if (labelSize.height > 0)
				{
					// The height is 80% of the label height and the width is 16 times that, with a
					// floor of 12. A label 20 high gives 16 high by 256 wide.
					size = labelSize.height * 0.8;
					return new _Size(Math.max(16 * size, 12), size);
				}
				return new _Size(size, size);
			}
		}

	}

	public  class 
		_CartesianLegendLayerDefinition : 
		_BuildInLegendLayerDefinition, 
		ILegendLayerDefinitionBuilder, IPlugin
	{
		private string _name;

		private string _type;

		private double _priority;

		/// <summary>
		/// Shared instance, so callers can use it without constructing a new one.
		/// </summary>
		public static readonly _CartesianLegendLayerDefinition _defaultPlugin = new _CartesianLegendLayerDefinition();

		/// <summary>
		/// Registers as plugin "cartesian" with priority 0.
		/// </summary>
		public _CartesianLegendLayerDefinition()
		{
			name = "cartesian";
			{
				priority = 0;
				type = "cartesian";
			}
		}

		/// <summary>
		/// Ignores the plugin option and always returns this same definition.
		/// </summary>
		public ILegendLayerDefinition _buildLegendLayerDefinition(IConfigPluginOption pluginOption)
		{
			return this;
		}

		public override ILegendViewBuilder _getLegendViewBuilder()
		{
			return new _CartesianLegendViewBuilder();
		}

		public string name
		{
			get
			{
				return this._name;
			}
			private set
			{
				this._name = value;
			}
		}

		public string type
		{
			get
			{
				return this._type;
			}
			private set
			{
				this._type = value;
			}
		}

		public double priority
		{
			get
			{
				return this._priority;
			}
			private set
			{
				this._priority = value;
			}
		}

		/// <summary>
		/// Answers with itself for the "context" and "scale_axis_data_source" queries, and with
		/// null for any other name.
		/// </summary>
		public IQueryInterface queryInterface(string name)
		{
			if (name == "context" || name == "scale_axis_data_source")
				return this;
			return null;
		}
	}

	public  class 
		_CartesianLegendViewBuilder : 
		_DefaultLegendViewBuilder
	{
		protected override ILegendView _createItemizedLegendView(IPlotAreaView plotAreaView, IItemizedLegendDataModel legendModel)
		{
			return new _CartesianItemizedLegendView(plotAreaView, legendModel);
		}

	}

	public  class 
		_CartesianPlotDataBuilder : 
		IPlotDataBuilder
	{
		/// <summary>
		/// Returns null unless the definition is cartesian and a data source is given. A created
		/// model is initialized before it is handed out.
		/// </summary>
		public IPlotDataModel _buildPlotData(IPlotDefinition plotDefinition, IDataSource dataSource)
		{
			if (plotDefinition is ICartesianPlotDefinition)
			{
				if (dataSource != null)
				{
					var data = _createData((plotDefinition as ICartesianPlotDefinition), dataSource);
					if (data != null)
					{
						data._initialize();
					}
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// Picks the model in priority order: a category encoding gives category data; value
		/// definitions that all pass the xy-style test give xy data; anything else gives
		/// single-value data.
		/// </summary>
		protected IPlotDataModel _createData(ICartesianPlotDefinition plotDefinition, IDataSource dataSource)
		{
			var encodingDefinition = plotDefinition._encodingsDefinition._getCartesianCategoryEncodingDefinition();
			if (encodingDefinition != null)
			{
				return _createCategoryData(plotDefinition, encodingDefinition, dataSource);
			}
			var ydefinitions = plotDefinition._valueDefinitions();
			System.Func<IValueEncodingDefinition, bool> predicate = delegate (IValueEncodingDefinition definition)
			{
				return definition is IXyStyleValueEncodingDefinition;

			};
			if (ArrayExtension.every<IValueEncodingDefinition>(ydefinitions, predicate))
			{
				return _createXyData(plotDefinition, dataSource);
			}
			return _createSingleValueData(plotDefinition, dataSource);
		}

		/// <summary>
		/// The three factory methods are virtual so a derived builder can substitute its own models
		/// while keeping the selection order.
		/// </summary>
		protected virtual IPlotDataModel _createCategoryData(ICartesianPlotDefinition plotDefinition, ICartesianCategoryEncodingDefinition categoryEncodingDefinition, IDataSource dataSource)
		{
			return new _CartesianCategoryPlotDataModel(dataSource, plotDefinition, categoryEncodingDefinition);
		}

		protected virtual IPlotDataModel _createSingleValueData(ICartesianPlotDefinition plotDefinition, IDataSource dataSource)
		{
			return new _CartesianSingleValuePlotDataModel(dataSource, plotDefinition);
		}

		protected virtual IPlotDataModel _createXyData(ICartesianPlotDefinition plotDefinition, IDataSource dataSource)
		{
			return new _CartesianXyPlotDataModel(dataSource, plotDefinition);
		}

	}

	/// <summary>
	/// Holds an optional lower and upper y bound; either may be null, and their order is not
	/// checked.
	/// </summary>
	public  class 
		_YValueRange
	{
		private System.Nullable<double> _lowerY;

		private System.Nullable<double> _upperY;

		public _YValueRange(System.Nullable<double> lowerY, System.Nullable<double> upperY)
		{
			this.lowerY = lowerY;
			this.upperY = upperY;
		}

		public System.Nullable<double> lowerY
		{
			get
			{
				return this._lowerY;
			}
			set
			{
				this._lowerY = value;
			}
		}

		public System.Nullable<double> upperY
		{
			get
			{
				return this._upperY;
			}
			set
			{
				this._upperY = value;
			}
		}
	}

	/// <summary>
	/// Ties an overlay view to one cartesian group view. Its parent is the owning overlay, its
	/// element type is Overlay, and it answers no interface queries.
	/// </summary>
	public  class 
		_CartesianOverlayGroupView : 
		_BaseView<ICartesianOverlayView>, 
		ICartesianOverlayGroupView
	{
		private readonly ICartesianGroupView _groupView;

		public _CartesianOverlayGroupView(ICartesianOverlayView overlayView, ICartesianGroupView groupView) : base(overlayView)
		{
			this._groupView = groupView;
		}

		/// <summary>
		/// Layout delegates to `_layoutContent`, the hook for derived types.
		/// </summary>
		public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
		{
			_layoutContent(render, rectangle, context);
		}

		protected void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
		{
		}

		public ICartesianGroupView _getCartesianGroupView()
		{
			return this._groupView;
		}

		public IViewModel parent
		{
			get
			{
				return _ownerView;
			}
		}

		public ElementType type
		{
			get
			{
				return ElementType.Overlay;
			}
		}

		public override IQueryInterface queryInterface(string name)
		{
			return null;
		}
	}

	/// <summary>
	/// Base for cartesian overlay items. The parent view is the overlay's cartesian plot view,
	/// captured once in the constructor.
	/// </summary>
	public abstract  class 
		_CartesianOverlayItemView<TOverlayView> : 
		_BaseOverlayItemView<TOverlayView>, 
		ICartesianOverlayItemView
	where TOverlayView : ICartesianOverlayView
	{
		protected readonly ICartesianOverlayGroupView _overlayGroupView;

		protected IView ___parentView;

		public _CartesianOverlayItemView(TOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView) : base(overlayView)
		{
			_overlayGroupView = overlayGroupView;
			___parentView = (IView)overlayView._getCartesianPlotView();
		}

		/// <summary>
		/// Reads the axis orientation from the plot view on each call, so it reflects the current
		/// state.
		/// </summary>
		protected bool _isSwapedAxes()
		{
			return _ownerView._getCartesianPlotView()._isSwapedAxes();
		}

		public override IView _getParentView()
		{
			return ___parentView;
		}

		public ICartesianGroupView _getCartesianGroupView()
		{
			return _overlayGroupView._getCartesianGroupView();
		}

		public override IOverlayView _getOverlayView()
		{
			return (IOverlayView)_ownerView;
		}

	}

	public abstract  class 
		_CartesianOverlayView<TOwnerView, TDefinition> : 
		_BaseOverlayView<TOwnerView, TDefinition>, 
		ICartesianOverlayView
	where TOwnerView : ICartesianPlotView
	where TDefinition : IOverlayDefinition
	{
		/// <summary>
		/// The item views that `_layoutContent`, `_drawView` and `_hitTest` iterate over.
		/// </summary>
		private readonly System.Collections.Generic.List<ICartesianOverlayItemView> _overlayItemViews;

		/// <summary>
		/// Replaced as a whole each time `_buildOverlayItemViews` runs.
		/// </summary>
		private System.Collections.Generic.List<ICartesianOverlayGroupView> _overlayGroupViews;

		public _CartesianOverlayView(TOwnerView ownerView, TDefinition definition) : base(ownerView, definition)
		{
			this._overlayItemViews = new System.Collections.Generic.List<ICartesianOverlayItemView>();
			this._overlayGroupViews = new System.Collections.Generic.List<ICartesianOverlayGroupView>();
		}

		public System.Collections.Generic.List<ICartesianOverlayGroupView> _getGroupViews()
		{
			return this._overlayGroupViews;
		}

		public System.Collections.Generic.List<ICartesianOverlayItemView> _itemViews()
		{
			return this._overlayItemViews;
		}

		public override void _buildOverlayItemViews()
		{
			this._overlayGroupViews = _createOverlayGroupViews();
		}

		protected System.Collections.Generic.List<ICartesianOverlayGroupView> _createOverlayGroupViews()
		{
			var groupViews = new System.Collections.Generic.List<ICartesianOverlayGroupView>();
			// Group views are added in traversal order, and a null result from
			// `_createOverlayGroupView` is skipped.
			_getCartesianPlotView()._traverseCartesianGroupView<ITraverseContext>(delegate (ICartesianGroupView groupView, ITraverseContext traverseContext)
			{
				var overlayGroupView = _createOverlayGroupView(groupView);
				if (overlayGroupView != null)
				{
					ArrayExtension.push<ICartesianOverlayGroupView>(groupViews, overlayGroupView);
				}
			}, null);
			return groupViews;
		}

		protected ICartesianOverlayGroupView _createOverlayGroupView(ICartesianGroupView cartesianGroupView)
		{
			return new _CartesianOverlayGroupView(this, cartesianGroupView);
		}

		/// <summary>
		/// Adds a 12 font size and a gray text fill on top of the base default style.
		/// </summary>
		protected override IStyle _createDefaultStyle()
		{
			var style = base._createDefaultStyle();
			style.fontSize = "12";
			style.textFill = "#595959";
			return style;
		}

		/// <summary>
		/// Only the text style is cleared before the defaults are applied, and each item is laid
		/// out inside one shared transform.
		/// </summary>
		protected override void _layoutContent(IRender render, IRenderContext context)
		{
			render.beginTransform();
			_StyleUtility._clearTextStyle(render);
			_StyleUtility._applyAllStyle(render, _getDefaultStyle());
			foreach (var itemView in _itemViews())
			{
				itemView._layout(render, context);
			}
			render.restoreTransform();
		}

		/// <summary>
		/// Unlike layout, drawing clears every style, so no fill or stroke from earlier drawing
		/// carries into the items.
		/// </summary>
		protected override void _drawView(IRender render, IRenderContext context)
		{
			render.beginTransform();
			_StyleUtility._clearAllStyle(render);
			_StyleUtility._applyAllStyle(render, _getDefaultStyle());
			foreach (var itemView in _itemViews())
			{
				itemView._render(render, context);
			}
			render.restoreTransform();
		}

		/// <summary>
		/// Views on another z-level never match. Items are tested from last to first, so the item
		/// drawn last, which is on top, wins when several overlap.
		/// </summary>
		public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
		{
			if (_zLevel != currentZLevel)
			{
				return null;
			}
			{
				var itemViews = _itemViews();
				for (int i = itemViews.Count - 1; i >= 0; i -= 1)
				{
					var hitTestResult = ArrayExtension.get<ICartesianOverlayItemView>(itemViews, i)._hitTest(point, currentZLevel, prediction);
					if (hitTestResult != null)
					{
						return hitTestResult;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The owner view is cast to `ICartesianPlotView`, matching the `TOwnerView` constraint.
		/// </summary>
		public ICartesianPlotView _getCartesianPlotView()
		{
			return (ICartesianPlotView)_ownerView;
		}
	}
}
