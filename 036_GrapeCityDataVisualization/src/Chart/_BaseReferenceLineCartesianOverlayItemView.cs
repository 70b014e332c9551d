/*
 * Represents one reference line in a cartesian chart overlay, holding its numeric value, its label
 * and legend text, and the polyline shape drawn for it. _updateData stores the value and passes
 * the legend and label text through the template engine, which reads tokens and identifiers back
 * from this object through getTokenValue and getIdentifierValue. _layout lays out the line's
 * content and then, when the label option allows it, creates the label view once and runs the
 * injected layouter. _drawView paints either the line or its label, depending on which pass the
 * render context is in. Line styling comes from _getStyle, which stacks defaults, overlay options,
 * a color fallback and data-point style options.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using jsc = GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _BaseReferenceLineCartesianOverlayItemView : _CartesianOverlayItemView<IReferenceLineCartesianOverlayView>, IReferenceLineCartesianOverlayItemView, ICartesianOverlayItemView, IOverlayItemView, IView, IQueryInterface, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel, ITemplateProxy, ITokenProxy, IIdentifierProxy, ITextFormatProxy, IShapeModel
	{
		/// <summary>
		/// The label option and string formatting are taken from the owner overlay's definition
		/// here, so the overlay view must already have its definition and plugin collection when an
		/// item is built.
		/// </summary>
		public _BaseReferenceLineCartesianOverlayItemView(IReferenceLineCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, _CartesianOverlayDataSlice slice)
			:base(overlayView, overlayGroupView)
		{
			_dataSlice = slice;
			_labelOption = overlayView._referenceLineOverlayDefinition()._option.label;
			_shader = new _OverlayShader(overlayView);
			// One formatter is built per item; _getDefaultFormat, _getStringFormatting and every
			// _DataValueInfo returned by getTokenValue share it.
			_stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()
				._stringFormating(null, _cartesianReferenceLineOverlayView()._getDefinition()._pluginCollection);
		}

		#region 成员
		/// <summary>
		/// 数值
		/// </summary>
		private string _labelText;
		/// <summary>
		/// 图例数值
		/// </summary>
		private string _legendLabel;
		/// <summary>
		/// 图例显示文本
		/// </summary>
		private string _legendText;
		/// <summary>
		/// 数值显示布局
		/// </summary>	
		private _ReferenceLineLabelView _referenceLineLabelView;
		/// <summary>
		/// 显示文本
		/// </summary>
		private readonly IOverlayLabelOption _labelOption;
		/// <summary>
		/// 值
		/// </summary>
		private double? _dataValue;
		/// <summary>
		/// 数据点配置
		/// </summary>
		private readonly _CartesianOverlayDataSlice _dataSlice;
		/// <summary>
		/// 值布局器
		/// </summary>
		private IReferenceLineLabelLayout _labelLayouter;
		/// <summary>
		/// 配色管理
		/// </summary>
		private readonly _OverlayShader _shader;
		/// <summary>
		/// 覆盖层图形
		/// </summary>
		protected IPolylineShape ___shape;
		/// <summary>
		/// xs
		/// </summary>
		protected List<double> ___xs;
		/// <summary>
		/// ys
		/// </summary>
		protected List<double> ___ys;
		private readonly IStringFormatting _stringFormatting;
		#endregion


		#region 属性
		/// <summary>
		/// 获取图形
		/// </summary>
		public List<IShape> shapes => new List<IShape>() { _shape() };
		/// <summary>
		/// 初始化数值覆盖层样式
		/// </summary>
		public override void _initializeStyle() => _shader._applyPaletteColor();

		/// <summary>
		/// 注入数值布局器
		/// </summary>
		public void _injectLabelLayouter(IReferenceLineLabelLayout layouter)
		{
			// The first injected layouter is kept, and later calls are ignored, so a layouter
			// cannot be swapped out after injection.
			if (_labelLayouter == null)
			{
				_labelLayouter = layouter;
			}
		}
		#endregion


		/// <summary>
		/// 获取类型
		/// </summary>
		public override ElementType type => ElementType.ReferenceLine;

		/// <summary>
		/// 获取数据点配置
		/// </summary>		
		public _CartesianOverlayDataSlice _slice()
		{
			return _dataSlice;
		}

		/// <summary>
		/// 获取/设置数值
		/// </summary>
		public string _label(string value = null)
		{
			// A null argument means "get", so the label text can't be reset to null through this
			// method.
			if (value != null)
			{
				_labelText = value;
			}
			return _labelText;
		}

		/// <summary>
		/// 获取图例数值
		/// </summary>
		public string _getLegendLabel()
		{
			return _legendLabel;
		}

		/// <summary>
		/// 设置图例文本
		/// </summary>
		public void _setLegendText(string value)
		{
			// The raw legend text is stored as a template; the legend label stays unformatted
			// until the next _updateData call.
			_legendText = value;
			applyLegendLabel(value);
		}

		/// <summary>
		/// 获取值
		/// </summary>
		public double? _value()
		{
			return _dataValue;
		}

		/// <summary>
		/// 获取形状
		/// </summary>
		public IShape _shape()
		{
			return ___shape;
		}

		/// <summary>
		/// 更新数据
		/// </summary>
		public void _updateData(double? value)
		{
			_dataValue = value;
			// Both strings are formatted after the value is set, because the "value" token reads
			// _dataValue. The label is formatted in place, so its formatted result becomes the
			// template the next time this runs.
			_legendLabel = formatTemplate(_legendText);
			_labelText = formatTemplate(_labelText);
		}

		/// <summary>
		/// 获取数值布局器
		/// </summary>
		public _ReferenceLineLabelView _labelView()
		{
			return _referenceLineLabelView;
		}

		/// <summary>
		/// 设置图例文本
		/// </summary>
		private void applyLegendLabel(string legendLabel)
		{
			_legendLabel = legendLabel;
		}

		/// <summary>
		/// 绘制覆盖层
		/// </summary>
		protected override void _drawView(IRender render, IRenderContext context)
		{
			// A missing or NaN value draws nothing, which matches _layout skipping such items.
			if (!_dataValue.HasValue || jsc.Functions.isNaN(_dataValue))
				return;
			// Each item is drawn in two passes. The non-label pass paints the line, and the label
			// pass renders only the label view, if one was created.
			if (!context._renderLabel)
			{
				render.beginTransform();
				_StyleUtility._applyStyle(render, _getStyle());
				if (___shape != null)
				{
					// Points are read from the shape at draw time, not from ___xs or ___ys. Two
					// points, such as a horizontal line from (0,50) to (300,50), are drawn as a
					// single segment, and any other count is drawn as a polyline.
					var xs = _ShapeUtil._getShapePoints(___shape).map(a => a.x);
					var ys = _ShapeUtil._getShapePoints(___shape).map(a => a.y);
					if (xs.Count == 2)
					{
						render.drawLine(xs[0], ys[0], xs[1], ys[1]);
					}
					else
					{
						render.drawLines(xs, ys);
					}
				}
				// Restoring the transform balances beginTransform even when the shape is null.
				render.restoreTransform();
			}
			else _referenceLineLabelView?._render(render, context);
		}

		/// <summary>
		/// 布局
		/// </summary>
		public override void _layout(IRender render, IRenderContext context)
		{
			if (!_dataValue.HasValue || jsc.Functions.isNaN(_dataValue)) return;
			_layoutContent(render, context);
			// The label view is created only after the content layout and only when a layouter was
			// injected, so without _injectLabelLayouter no label is ever laid out or drawn.
			if (!shouldDisplayLabel() || _labelLayouter == null) return;
			// Created once and reused. Label text or option changes after the first layout do not
			// rebuild the view.
			_referenceLineLabelView = _referenceLineLabelView ?? createLabelView();
			_labelLayouter.layout(render, context);
		}

		/// <summary>
		/// 创建数值显示布局
		/// </summary>
		private _ReferenceLineLabelView createLabelView()
		{
			return new _ReferenceLineLabelView(this, _label(), _labelOption.textStyle, _labelOption.style);
		}

		/// <summary>
		/// 是否有图例
		/// </summary>
		public override bool _hasLegend()
		{
			// An item has a legend exactly when legend text was set, even if that text is empty.
			return _legendText != null;
		}

		/// <summary>
		/// 是否显示标签
		/// </summary>
		private bool shouldDisplayLabel()
		{
			// A label is shown only when the option exists, the text is neither null nor empty,
			// and the option's display flag is true.
			if (_labelOption != null && _label() != null && _label() != "")
				return _labelOption.display;
			return false;
		}

		/// <summary>
		/// 格式化文本
		/// </summary>
		private string formatTemplate(string template)
		{
			// Parses the template, evaluates it against this item as the token and identifier
			// source with the definition's plugins, and then joins the pieces from
			// parseStringObjects into one string.
			string text = template;
			if (text == null)
				return null;
			var syntax = _TemplateSyntaxEngine._defaultSyntaxEngine();
			var expression = syntax.parse(text);
			var plugins = _ownerView._getDefinition()._plotConfigOption.plugins;
			var result = syntax.evaluate(expression, this, plugins, _ownerView._getDefinition()._pluginCollection);
			var segments = parseStringObjects(result);
			if (segments != null)
				return jsc.ArrayExtension.join(segments, "");
			else
				return text;
		}

		/// <summary>
		/// 获取值列表
		/// </summary>
		private List<string> parseStringObjects(string text)
		{
			var result = new List<string>();
			if (text != null)
			{
				// The evaluated text is split on "{". Each piece is re-parsed into string objects
				// whose values are concatenated, so the pieces are joined again without the
				// braces.
				result = text.split("{");
				for (int i = 0; i < result.Count; i++)
				{
					var syntaxObjects = StringObject._parse(result[i]);
					string combined = "";
					foreach (var syntaxObject in syntaxObjects)
					{
						combined += syntaxObject.value;
					}
					result[i] = combined;
				}
			}
			return result;
		}

		/// <summary>
		/// 获取笛卡尔坐标系覆盖层
		/// </summary>
		public IReferenceLineCartesianOverlayView _cartesianReferenceLineOverlayView()
		{
			return _ownerView;
		}

		/// <summary>
		/// 获取颜色
		/// </summary>
		private IColor getLineColor()
		{
			// The series color is used only for an item tied to a series and without legend text;
			// otherwise the shader's base color applies.
			if (_slice()._seriesView() != null)
			{
				if (!_hasLegend())
				{
					ICartesianSeriesView seriesView = _slice()._seriesView();
					if (seriesView != null)
					{
						return seriesView.color;
					}
				}
			}
			return _shader._baseColor;
		}

		/// <summary>
		/// 获取线条宽度
		/// </summary>
		public double? getStrokeWidth()
		{
			return _getStyle().strokeWidth;
		}

		/// <summary>
		/// 获取线条符号
		/// </summary>
		public _OverlayLineSymbol getSymbol()
		{
			var style = _getStyle();
			return new _OverlayLineSymbol(style.strokeWidth,
				style.strokeDasharray, style.stroke);
		}

		/// <summary>
		/// 获取样式
		/// </summary>
		public IStyle _getStyle()
		{
			// Layers apply in order: a default stroke width of 1, then the overlay's style option,
			// then the line color if no stroke was set, and last the per-item style option model,
			// which can override any of them.
			var style = _StyleUtility._buildStrokeStyle(null, null, 1, null, null);
			_OptionUtility._applyStyleOption(style, _cartesianReferenceLineOverlayView()
				._referenceLineOverlayDefinition()._option.style);
			if (style.stroke == null)
			{
				style.stroke = getLineColor();
			}
			_OptionUtility._applyDataPointStyleOption(style, _internalStyleOptionModel);
			return style;
		}


		/// <summary>
		/// 查询接口
		/// </summary>
		public override IQueryInterface queryInterface(string name)
		{
			if (name == "ReferenceLine")
				return this;
			return base.queryInterface(name);
		}

		/// <summary>
		/// 点击测试
		/// </summary>
		public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
		{
			// Only items on the z-level being tested can be hit.
			if (_zLevel != currentZLevel) return null;
			// Only the shape's stroke counts as a hit, not its enclosed area. The optional
			// prediction can reject the result, and a rejected stroke hit returns null rather than
			// falling back to base.
			if (_ShapeUtil._shapeStrokeContainsPoint(___shape, point))
			{
				HitTestResult hitTestResult = new HitTestResult(point, this, this, ElementType.ReferenceLine, null);
				if (prediction != null && !prediction.predicate(hitTestResult))
					return null;
				return hitTestResult;
			}
			return base._hitTest(point, currentZLevel, prediction);
		}

		/// <summary>
		/// 获取xs
		/// </summary>
		public List<double> _xs()
		{
			return ___xs;
		}

		/// <summary>
		/// 获取ys
		/// </summary>
		public List<double> _ys()
		{
			return ___ys;
		}

		/// <summary>
		/// 获取默认格式
		/// </summary>
		public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
		{
			return _stringFormatting.defaultFormat(DataType.Any, false);
		}

		/// <summary>
		/// 获取默认格式类型
		/// </summary>
		public string _getDefaultFormatType()
		{
			return null;
		}

		public IStringFormatting _getStringFormatting()
		{
			return _stringFormatting;
		}

		/// <summary>
		/// 是否为日期轴
		/// </summary>
		private bool isDateAxis(ICartesianPlotView plotView, AxisType axisType)
		{
			// Returns true as soon as any group's encoding for the chosen axis is bound to a Date
			// data field. The x-field, aggregate-value and xy-value encoding kinds are each
			// checked.
			foreach (var item in plotView._getCartesianPlotDataModel()._groups())
			{
				IEncodingDefinition view = null;
				switch (axisType)
				{
					case AxisType.XAxis:
						view = item._xEncodingDefinition();
						break;
					case AxisType.YAxis:
						view = item._yValueDefinition();
						break;
				}
				if (view != null)
				{
					var xFieldDefinition = view as IXFieldEncodingDefinition;
					if (xFieldDefinition != null)
					{
						if (xFieldDefinition._getXDataFieldDefinition() != null && xFieldDefinition._getXDataFieldDefinition()._dataField._type() == DataType.Date)
							return true;
					}
					var aggregateDefinition = view as IAggregateValueEncodingDefinition;
					if (aggregateDefinition != null)
					{
						if (aggregateDefinition._getDataFieldDefinition() != null && aggregateDefinition._getDataFieldDefinition()._dataField._type() == DataType.Date)
							return true;
					}
					var xyDefinition = view as IXyValueEncodingDefinition;
					if (xyDefinition != null)
					{
						if (xyDefinition._getDataFieldDefinition() != null && xyDefinition._getDataFieldDefinition()._dataField._type() == DataType.Date)
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 获取单个token值
		/// </summary>
		public IValue getTokenValue(string token, string path, double? index)
		{
			// Recognized tokens are "label", "groupKey" and "value"; any other token, a missing
			// group key, or a missing value yields null.
			if (token == null) return null;
			if (token == "label")
				return new _DataValueInfo(_slice()._valueField() == null ? "" : _slice()._valueField(), _stringFormatting);
			else if (token == "groupKey")
			{
				if (_slice()._detailKey() != null)
					return new _DataValueInfo(_slice()._detailKey(), _stringFormatting);
			}
			else if (token == "value")
			{
				if (_dataValue.HasValue)
				{
					DataValueType tokenValue = _dataValue;
					// On a date axis the numeric value is wrapped as a Date, so a template like
					// {value} is formatted as a date instead of as a raw number.
					if (isDateAxis(_overlayGroupView._getCartesianGroupView()._getCartesianPlotView(), _cartesianReferenceLineOverlayView()._referenceLineOverlayDefinition()._option.axis))
					{
						tokenValue = new jsc.Date(_dataValue, null);
					}
					return new _DataValueInfo(tokenValue, _stringFormatting);
				}
			}
			return null;
		}

		/// <summary>
		/// 获取标识符值
		/// </summary>
		public object getIdentifierValue(string identifier)
		{
			// "this" returns the item itself. Longer identifiers carrying the data-point-values
			// prefix are resolved by binding the remainder against this item, and anything else
			// resolves to null.
			if (identifier == "this")
			{
				return this;
			}
			else if (identifier.Length > 31)
			{
				if (identifier.substring(0, 31) == "__identifiers.dataPointValues")
				{
					var binding = new _AnyValueBinding(identifier.substring(31));
					return binding._getValue(this);
				}
			}
			return null;
		}
	}
}
