/*
 * Represents one axis label as a view and drives its whole cycle: it caches a text view, measures,
 * lays out and draws it, then hit-tests it. The text view is created lazily from the label text
 * and from styles built once by layering the configuration, plot area and axis options. Setting
 * the auto overflow marks the content invalid, and the next `_measure` discards the cached text
 * view so it is rebuilt. The label also keeps a parent/child hierarchy, a hover flag that is
 * passed on to the text view, and a hashed identity. It can find the Cartesian points that share
 * its value and position.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;
using static GrapeCity.DataVisualization.TypeScript.StringExtension;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _BaseAxisLabelView : _BaseView<IAxisView>, IAxisHierarchicalLabelView, IAxisLabelView, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IAxisLabelModel, IViewModel, IShapeModel
	{
		protected string _label;
		protected List<string> _wordSeparators;
		/// <summary>
		/// Set by `_setAutoOverflow` when the overflow changes, and cleared by `_measure` once the
		/// cached text view has been dropped.
		/// </summary>
		private bool contentInvalidated;

		private List<DataValueType> _keysField;
		public List<DataValueType> _keys {
			get => this._keysField;
			private set => this._keysField = value;
		}

		#region constructors
		public _BaseAxisLabelView(IAxisView axisView, string label, DataValueType value, List<DataValueType> keys, List<string> wordSeparators = null) : base(axisView)
		{
			// Starts null so `_textOverflow` falls through to the plot-area and configuration
			// settings until layout assigns an automatic overflow.
			this._autoOverflow = default(TextOverflow?);
			this.contentInvalidated = false;
			// Starts as a zero-sized rectangle so `_setRotatedRectangle`, `_shape` and hit-testing
			// have a rectangle to work with before layout.
			this._rotatedRectangle = new _RectangleShape(0, 0, 0, 0, 0);

			this._value = value;

			this._label = label;
			this._keys = keys;
			this._wordSeparators = wordSeparators;

			this._parent = null;
			this._children = new List<IAxisHierarchicalLabelView>();

			// Runs after the base constructor, because it reads the axis definition through the
			// owner view.
			this._initTextStyle();
		}
		#endregion

		#region IAxisHierarchicalLabelView
		private IAxisHierarchicalLabelView _parent;
		private readonly List<IAxisHierarchicalLabelView> _children;
		/// <summary>
		/// Adds this label to the new parent's child list. It does not remove the label from an
		/// earlier parent, and calling it twice with the same parent adds the label twice.
		/// </summary>
		public void _setParent(IAxisHierarchicalLabelView parent)
		{
			this._parent = parent;

			var children = parent._getChildren();
			children.push(this);
		}

		public IAxisHierarchicalLabelView _getParent()
		{
			return this._parent;
		}

		public List<IAxisHierarchicalLabelView> _getChildren()
		{
			return this._children;
		}

		protected void _onHoverChanged()
		{
			this._textView()._updateHover(this._isHover());
		}

		/// <summary>
		/// Concatenates the value text with the label, adds a prefix and hashes the result. For
		/// example, value 3 with label "Q1" hashes "LabelView-3Q1". `_id` then prefixes the axis
		/// id.
		/// </summary>
		protected virtual string _createIdentityContent()
		{
			string content = this.value.toString() + this.label;
			return ("LabelView-" + $"{content}").md5hash();
		}
		#endregion

		#region IAxisLabelView
		public bool hover
		{
			get => this._isHover();

			set => this._updateHover(value);
		}

		private DataValueType _valueField;
		public DataValueType _value {
			get => this._valueField;
			private set => this._valueField = value;
		}

		public virtual string label => this._label;
		private double? _textAngle;
		public double? _getTextAngle()
		{
			return this._textAngle;
		}

		public void _setTextAngle(double? value)
		{
			this._textAngle = value;
		}

		private IPoint _textLocation;
		public IPoint _getTextLocation()
		{
			return this._textLocation;
		}

		public void _setTextLocation(IPoint value)
		{
			this._textLocation = value;
		}

		private _RectangleShape _rotatedRectangle;
		public _RectangleShape _getRotatedRectangle()
		{
			return this._rotatedRectangle;
		}
		/// <summary>
		/// Keeps the existing instance when the new rectangle is equal by `equalsWith`, and
		/// replaces it only when they differ.
		/// </summary>
		public void _setRotatedRectangle(_RectangleShape value)
		{

			if (!this._rotatedRectangle.equalsWith(value))
			{
				this._rotatedRectangle = value;
			}
		}

		private IStyle _defaultStyle;
		/// <summary>
		/// Built on first use and cached, so later changes to `textStyle` or the options do not
		/// reach it. Text settings come from the configuration, then the plot area, then the
		/// label's own style. Fill and line settings come from the configuration, then the plot
		/// area, then the axis style.
		/// </summary>
		private IStyle _getDefaultLabelStyle()
		{
			if (!(this._defaultStyle != null))
			{
				IStyle style = default;

				var opacity = default(double?);

				style = _StyleUtility._buildStyle(opacity, null, default(double?), null, default(double?), null, null);

				_OptionUtility._applyTextStyleOption(style, this._getAxisView()._getCoordinateSystemView()._getDefinition()._dvConfigOption.textStyle);
				_OptionUtility._applyTextStyleOption(style, this._getAxisView()._getCoordinateSystemView()._getDefinition()._plotAreaOption.textStyle);
				_OptionUtility._applyTextStyleOption(style, this.textStyle);
				_OptionUtility._applyFillStyleFromStyleOption(style, this._getAxisView()._getCoordinateSystemView()._getDefinition()._dvConfigOption.style);
				_OptionUtility._applyFillStyleFromStyleOption(style, this._getAxisView()._getCoordinateSystemView()._getDefinition()._plotAreaOption.style);
				_OptionUtility._applyFillStyleFromStyleOption(style, this._getAxisView()._getDefinition()._option.style);
				_OptionUtility._applyLineStyleFromStyleOption(style, this._getAxisView()._getCoordinateSystemView()._getDefinition()._dvConfigOption.style);
				_OptionUtility._applyLineStyleFromStyleOption(style, this._getAxisView()._getCoordinateSystemView()._getDefinition()._plotAreaOption.style);
				_OptionUtility._applyLineStyleFromStyleOption(style, this._getAxisView()._getDefinition()._option.style);
				this._defaultStyle = style;
			}

			return this._defaultStyle;
		}

		private IStyle _defaultHoverStyle;
		/// <summary>
		/// Starts from a clone of the default style, so adding the axis hover text settings leaves
		/// the cached default style unchanged. The result is also cached.
		/// </summary>
		private IStyle _getDefaultLabelHoverStyle()
		{
			if (!(this._defaultHoverStyle != null))
			{
				IStyle hoverStyle = default;
				hoverStyle = _StyleCloneMaker._styleCloneMaker._cloneOf(this._getDefaultLabelStyle());
				_OptionUtility._applyTextStyleOption(hoverStyle, this._getAxisView()._getDefinition()._option.hoverStyle);
				this._defaultHoverStyle = hoverStyle;
			}
			return this._defaultHoverStyle;
		}

		private TextOverflow? _autoOverflow;
		/// <summary>
		/// Takes the first non-null value among the label's own style, the automatic overflow, the
		/// plot area and the configuration. If all of them are null, the result is Clip.
		/// </summary>
		public TextOverflow _textOverflow()
		{
			var overflow = this.textStyle.overflow
				?? this._autoOverflow
				?? this._getAxisView()._getCoordinateSystemView()._getDefinition()._plotAreaOption.textStyle.overflow
				?? this._getAxisView()._getCoordinateSystemView()._getDefinition()._dvConfigOption.textStyle.overflow;

			return _NativeExtension._toNonNullEnum(overflow, TextOverflow.Clip);
		}

		private HAlign? _findAlignment()
		{
			return this.textStyle.alignment ?? this._getAxisView()._getCoordinateSystemView()._getDefinition()._plotAreaOption.textStyle.alignment ?? this._getAxisView()._getCoordinateSystemView()._getDefinition()._dvConfigOption.textStyle.alignment;
		}

		private ITextView _txtView;
		/// <summary>
		/// The overflow, styles and alignment are captured when the text view is created. Changing
		/// them later has no effect until the cached view is discarded, and only `_measure` does
		/// that, after `_setAutoOverflow`.
		/// </summary>
		public ITextView _textView()
		{
			if (!(this._txtView != null))
			{
				this._txtView = new _TextView(this, this.label, this._textOverflow(), null, HAlign.Left, VAlign.Center, this._getDefaultLabelStyle(), this._getDefaultLabelHoverStyle(), this._findAlignment(), this._wordSeparators);
			}

			return this._txtView;
		}

		/// <summary>
		/// Dropping the cached text view here makes the following `_textView` call rebuild it with
		/// the current automatic overflow.
		/// </summary>
		public IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
		{
			if (this.contentInvalidated)
			{
				this._txtView = null;
				this.contentInvalidated = false;
			}
			return this._textView()._measure(render, suggestedSize);
		}

		public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
		{
			this._textView()._layout(render, rectangle, context);
		}

		/// <summary>
		/// A rotation is applied only when the angle is set and non-zero and a text location
		/// exists. For example, 45 degrees is converted to radians and rotated about that location.
		/// Otherwise the transform is cleared so an earlier rotation does not carry over. After
		/// rendering, the rotated rectangle is recorded in the context's axis label list.
		/// </summary>
		protected override void _drawView(IRender render, IRenderContext context)
		{
			double? angle = this._getTextAngle();
			IPoint location = this._getTextLocation();

			if (!(!(angle != null) || !(angle.Value != 0f)) && this._getTextLocation() != null)
			{
				var m = _MatrixUtility._buildRotateMatrix(_Utility._degreeToRadian(angle.Value), location);
				this._textView()._transform = m;
			}
			else
			{
				this._textView()._transform = null;
			}

			this._textView()._render(render, context);

			context._axisLabels.push(this._getRotatedRectangle());
		}

		public override IQueryInterface queryInterface(string name)
		{
			// Both "Label" and "LabelView" resolve to this view; any other name goes to the base
			// lookup.
			if (name == "Label" || name == "LabelView")
			{
				return this;
			}
			return base.queryInterface(name);
		}

		private void _initTextStyle()
		{
			// The axis text style is cloned before the label style is merged in, so the merge does
			// not change the axis option itself.
			_TextStyleOption textStyle = (_TextStyleOption)_TextStyleOptionCloneMarker._textStyleOptionCloneMarker._cloneOf(this._getAxisView()._getDefinition()._option.textStyle);

			_TextStyleOptionExtension._mergeToInternalTextStyleOption(textStyle, this._getAxisView()._getDefinition()._option.labelStyle);

			this.textStyle = textStyle;
		}

		public bool _canLabelWrap(IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, ISize suggestedSize)
		{
			// Only the label text and the suggested width are passed to the policy.
			return axisLabelLayoutPolicy._canWordWrap(this.label, suggestedSize.width, render);
		}

		public TextOverflow? _getAutoOverflow()
		{
			return this._autoOverflow;
		}

		public void _setAutoOverflow(TextOverflow? value)
		{
			// An unchanged value leaves the cached text view in place. A new value takes effect at
			// the next `_measure`.
			if (this._autoOverflow != value)
			{
				this._autoOverflow = value;
				this.contentInvalidated = true;
			}
		}

		/// <summary>
		/// A hit requires a matching z-level, a point inside the rotated rectangle and a visible
		/// label. When a prediction is given, it can reject the hit. A point outside the rectangle
		/// falls back to the base hit test.
		/// </summary>
		public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
		{
			if (this._zLevel != currentZLevel)
			{
				return null;
			}

			var r = this._getRotatedRectangle();

			if (r != null && _ShapeUtil._shapeContainsPoint(r, point) && this._visible)
			{
				var result = new HitTestResult(point, this, this, ElementType.AxisLabel, null);

				if (prediction != null)
				{
					if (prediction == null || !prediction.predicate(result))
					{
						return null;
					}
				}

				return result;
			}
			return base._hitTest(point, currentZLevel, prediction);
		}

		public IAxisView _getAxisView()
		{
			return this._ownerView;
		}
		#endregion

		#region IHoverView
		private bool _hover;
		public bool _isHover()
		{
			return this._hover;
		}

		public void _updateHover(bool value)
		{
			if (this._hover != value)
			{
				this._hover = value;
				this._onHoverChanged();
			}
		}
		#endregion

		#region IIdentityView
		private string _id1;
		public string _id()
		{
			if (!(this._id1 != null))
			{
				this._id1 = this._getAxisView()._id() + this._createIdentityContent();
			}

			return this._id1;
		}
		#endregion

		#region IConditionalFormattingRuleView

		public void _applyConditionFormattingRule(IConditionalFormattingRule rule)
		{
			rule._evaluate(this);
		}

		public void _afterApplyConditionFormattingRules()
		{
		}
		#endregion

		/// <summary>
		/// Moves the text view's rectangle in place; the rotated rectangle and the text location
		/// are not shifted.
		/// </summary>
		public void _translate(double dx, double dy)
		{
			var textView = this._textView();
			var r = textView._getRectangle();

			r.left += dx;
			r.top += dy;
		}

		#region IShapeView

		public IShape _shape()
		{
			// Returns a clone, so callers cannot change the stored rectangle.
			return this._getRotatedRectangle().clone();
		}
		#endregion

		#region IAxisLabelModel
		public DataValueType value => this._value;

		private ITextStyleOption _textStyle;
		public ITextStyleOption textStyle {
			get => this._textStyle;
			set => this._textStyle = value;
		}

		#endregion

		#region IViewModel
		public virtual List<IViewModel> relatedModels()
		{
			var plotViews = this._getAxisView()._getCoordinateSystemView()._getPlotViews();

			// The index is the label's position plus one. For example, the third label (`indexOf`
			// 2) matches points whose x-value index is 3. A label missing from the list gives 0.
			var index = this._getAxisView()._labelViews().indexOf(this) + 1;
			var v = this._value;

			ITraverseViewCallBack<ICartesianGroupView, ITraverseContext> groupViewcallBack = null;
			ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext> seriesViewCallBack = null;

			var result = new List<IViewModel>();

			void traverseCartesianSeriesView(ICartesianSeriesView seriesView, ITraverseContext cxt)
			{
				List<ICartesianPointView> cartesianPoints = seriesView._getCartesianPointViews();
				foreach (var cartesianPoint in cartesianPoints)
				{
					var _xValueIndex = cartesianPoint._getXValueIndex();

					// A point is collected only if both its x value equals this label's value and
					// its x-value index equals the computed index.
					if (cartesianPoint._getXValue()._equalsValue(v))
					{
						if (_xValueIndex == index)
						{
							result.push(cartesianPoint);
						}
					}
				}
			}

			void traverseCartesianGroupView(ICartesianGroupView groupView, ITraverseContext cxt)
			{
				// The `??` assignment keeps one callback instance and reuses it for every group.
				groupView._traverseCartesianSeriesView(seriesViewCallBack = seriesViewCallBack ?? traverseCartesianSeriesView, null);
			}

			foreach (var plotView in plotViews)
			{
				// Plot views that are not Cartesian are skipped, so they contribute no related
				// models.
				if (plotView is ICartesianPlotView)
				{
					var cartesianPlotView = plotView as ICartesianPlotView;

					cartesianPlotView._traverseCartesianGroupView(groupViewcallBack = groupViewcallBack ?? traverseCartesianGroupView, null);
				}
			}

			return result;
		}

		/// <summary>
		/// Builds a new list holding a fresh clone on every access.
		/// </summary>
		public List<IShape> shapes => new List<IShape>() { this._shape() };

		public ElementType type => ElementType.AxisLabel;

		public IViewModel parent => this._getAxisView();
		#endregion

	}
}
