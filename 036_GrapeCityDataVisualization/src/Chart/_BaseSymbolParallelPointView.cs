/*
 * Lays out, draws and hit-tests a parallel-plot point shown as a symbol in a square. Subclasses
 * supply the position through _calculateLocation, which _getLocation caches in f. _layoutContent
 * sizes the square around that position in d and sets visibility. _drawView then calls
 * _renderSymbol, which builds the symbol from the cached definition in b and keeps it in c, so
 * contains and _hitTest test the last drawn symbol, or the rectangle before any symbol exists.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _BaseSymbolParallelPointView<
			TOwnerView, TPointDataModel>
			: _BaseParallelPointView<TOwnerView, TPointDataModel>, ISymbolParallelPointView, IRectangleView
		where TOwnerView : IParallelSeriesView
		where TPointDataModel : IParallelPointDataModel
	{
		readonly IRectangleViewAdornerLocationListBuilderCallback bup;

		/// <summary>
		/// A parallel point view drawn as a symbol; its adorners sit around its rectangle.
		/// </summary>
		protected _BaseSymbolParallelPointView(TOwnerView seriesView, IParallelCategoryValueModel categoryValue, TPointDataModel pointDataModel, IPointStyleBuilder pointStyleBuilder = null)
			: base(seriesView, categoryValue, pointDataModel, pointStyleBuilder)
		{
			bup = _RectangleViewAdornerLocationListBuilderCallback._getDefaultBuilderCallback();
		}
		ISymbolDefinition b;
		ISymbol c;
		IRectangle d;
		IStyle e;
		IPoint f;
		/// <summary>
		/// Returns the point's position, or null when it can't be placed, which makes
		/// _layoutContent hide the point.
		/// </summary>
		protected abstract IPoint _calculateLocation();

		protected bool _showSymbol()
		{
			// A null symbols option counts as true, so symbols are drawn unless the plot config
			// turns them off.
			return _NativeExtension._toNonNullBoolean(this._getPlotView()._getDefinition()._plotConfigOption.symbols, true);
		}
		private ISymbolDefinition a()
		{
			Options.DataValueType value = default;
			var legendEncodingDefinition = (this._getParallelSeriesView()._getParallelPlotView()._getDefinition() as IParallelPlotDefinition)
				._getEncodingsDefinition()._getShapeEncodingDefinition();
			// Only a single-data-field shape encoding yields an aggregate value; otherwise value
			// stays at its default when the policy resolves the definition.
			if (legendEncodingDefinition is _SingleDataFieldLegendEncodingDefinition)
			{
				value = this._getAggregateValue(((_SingleDataFieldLegendEncodingDefinition)legendEncodingDefinition)._fieldDefinition()._dataField, ((_SingleDataFieldLegendEncodingDefinition)legendEncodingDefinition)._aggregate());
			}
			var styleShape = this._getStyleSymbolShape();
			string legendShape = default;
			legendShape = this._getLegendShape();
			string defaultShape = default;
			defaultShape = this._getDefaultShape();
			return SymbolDefinitionGetPolicy.defaultSymbolDefinitionGetPolicy().getSymbolDefinition((this._getParallelSeriesView()._getParallelPlotView()._getDefinition() as IParallelPlotDefinition)
				._getSymbolDefinitionProviderList(), value, styleShape, legendShape, defaultShape);
		}
		protected override List<IPoint> _createAdornerLocations()
		{
			return bup._buildAdornerLocations(this);
		}
		protected IRectangle _calculateSymbolPointRectangle(IPoint pointLocation)
		{
			// Side is the style symbol size, times the legend size when there is one; e.g. style
			// size 10 and legend size 1.5 at (100, 50) give a 15-wide square starting at (92.5,
			// 42.5).
			double? legendSize = this._getLegendSize();
			double styleSymbolSize = this._getStyleSymbolSize();
			double size = legendSize == null ? styleSymbolSize : styleSymbolSize * legendSize.Value;
			return new _Rectangle(pointLocation.x - size / 2, pointLocation.y - size / 2, size, size);
		}
		protected override void _layoutContent(IRender render, IRenderContext context)
		{
			base._layoutContent(render, context);
			IPoint pl = default;
			pl = this._getLocation();
			// The cache is cleared after reading, so later _getLocation calls such as those from
			// _getX and _getY compute the position afresh.
			this.f = null;
			// A null location or a NaN coordinate hides the point and leaves the earlier rectangle
			// unchanged.
			if (pl != null
				&& !DataVisualization.TypeScript.Functions.isNaN(pl.x)
				&& !DataVisualization.TypeScript.Functions.isNaN(pl.y))
			{
				this._setRectangle(this._calculateSymbolPointRectangle(pl));
				this._visible = true;
			}
			else
			{
				this._visible = false;
			}
		}
		public override IPoint _getLocation()
		{
			// A null result is stored as null, so an unplaceable point is recalculated on every
			// call.
			if (this.f != null)
			{
				return this.f;
			}
			var pl = this._calculateLocation();
			this.f = pl;
			return pl;
		}
		public override bool contains(IPoint point)
		{
			// c is the symbol from the last _renderSymbol call, drawn in the scaled rectangle.
			if (this.c != null)
			{
				return this.c.contains(point);
			}
			return this._getRectangle().contains(point);
		}
		protected override void _drawView(IRender render, IRenderContext context)
		{
			if (!this._showSymbol())
			{
				return;
			}
			this._renderSymbol(render, _RectangleUtility._scaleRectangle(this._getRectangle(), this._scale), context);
		}
		public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
		{
			if (this._zLevel != currentZLevel)
			{
				return default(HitTestResult);
			}
			if (this.contains(point))
			{
				var pointLayoutListView = this._pointLayoutListView();
				// The point's layout list view is asked first, so a hit on one of its children
				// wins over the point itself.
				HitTestResult hitTestResult = pointLayoutListView == null ? default(HitTestResult) : pointLayoutListView._hitTest(point, currentZLevel, prediction);
				if (hitTestResult != null)
				{
					return hitTestResult;
				}
				else
				{
					hitTestResult = new HitTestResult(point, this, this, Options.ElementType.point, null);
					// With a prediction given, the point's own result is returned only when its
					// predicate accepts it.
					if (prediction != null && !(prediction != null && prediction.predicate(hitTestResult)))
					{
						return default(HitTestResult);
					}
					return hitTestResult;
				}
			}
			return default(HitTestResult);
		}
		public void _renderSymbol(IRender render, IRectangle rect, IRenderContext context)
		{
			IStyle tar = default;
			render.beginTransform();
			tar = this._calculateStyle(context);
			this._applyDataPointExternalStyle(tar);
			_StyleUtility._clearAllStyle(render);
			// Rendering happens between beginTransform and restoreTransform; the created symbol,
			// possibly null, is kept for contains and _symbol.
			this.c = this._symbolDefinition().createSymbol(rect, tar, default(double?), default(SymbolLayout?));
			if (this.c != null)
			{
				this.c.render(render, context);
			}
			render.restoreTransform();
		}
		public override IShape _shape()
		{
			return new _RectangleShape(this._getRectangle().center.x, this._getRectangle().center.y, this._getRectangle().width, this._getRectangle().height, 0);
		}
		public string _getDefaultShape()
		{
			return "";
		}
		public ISymbolDefinition _symbolDefinition()
		{
			// The cached definition is reused only while the point has no internal style; with
			// one, it is resolved again on every call.
			if (this.b != null)
			{
				if (this._internalStyle() == null)
				{
					return this.b;
				}
			}
			this.b = this.a();
			return this.b;
		}
		public ISymbol _symbol()
		{
			return this.c;
		}
		public IRectangle _getRectangle()
		{
			return this.d;
		}
		public void _setRectangle(IRectangle value)
		{
			this.d = value;
			this._afterShapeChanged();
		}
		public IStyle _getStyle()
		{
			// Built once from the point's internal style options and then reused.
			if (this.e != null)
			{
				return this.e;
			}
			var style = _StyleUtility._buildStyle();
			_OptionUtility._applyDataPointStyleOption(style, this._internalStyle());
			this.e = style;
			return style;
		}
		public double? _getX()
		{
			var pl = this._getLocation();
			if (pl == null)
			{
				return default(double?);
			}
			return pl.x;
		}
		public double? _getY()
		{
			var pl = this._getLocation();
			if (pl == null)
			{
				return default(double?);
			}
			return pl.y;
		}
	}
}
