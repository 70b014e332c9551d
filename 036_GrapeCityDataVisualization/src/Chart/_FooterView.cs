/*
 * Sizes, lays out, paints and hit-tests a bordered rectangle that holds one text view built from
 * the footer option, with the chart-wide config option as fallback. _measure turns the width,
 * height and maxHeight options into a size, measures through the base class, then overrides the
 * result. The base class calls the inner-content hooks, which hand measure, layout and render to
 * the same cached text view. The text view and its style are built on first use and then reused,
 * so later changes to the option do not reach them.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _FooterView : _BorderedRectangleView<IDvView>, IFooterView, IViewModel
    {
		/// <summary>
		/// Created on the first _textView call and shared by measure, layout and render, so all
		/// three work on one instance.
		/// </summary>
		private ITextView _textView_Field;
		/// <summary>
		/// Built once by _style and reused by the cached text view.
		/// </summary>
		private IStyle _style_Field;
		protected readonly GrapeCity.DataVisualization.Options.IFooterOption _option;
		public _FooterView(IDvView ownerView, GrapeCity.DataVisualization.Options.IFooterOption option) 
			: base(ownerView) { 
			_option = option;
		}

		protected GrapeCity.DataVisualization.Options.IConfigOption _dvConfigOption() { 
			return this._ownerView._getDefinition()._dvConfigOption;
		}
		
		public IShape _shape() { 
			return new _RectangleShape(_getRectangle().center.x, _getRectangle().center.y, _getRectangle().width, _getRectangle().height, 0);
		}
		
		private string __title() { 
			return this._option.title;
		}

		protected override string _getClassName() { 
			return "footer";
		}

		public GrapeCity.DataVisualization.Options.TextOverflow _textOverflow() { 
			// The footer's own overflow wins; the config value is read only when the footer's is
			// null.
			var option = this._option.textStyle.overflow;
			if (option == null) 
				option = this._dvConfigOption().textStyle.overflow;

			// default value of TextOverflowOption is null, so if userDefinedOption == null and dvConfigOption == null, use hide.
			return _NativeExtension._toNonNullEnum<GrapeCity.DataVisualization.Options.TextOverflow>(option, GrapeCity.DataVisualization.Options.TextOverflow.hide);
		}

		/// <summary>
		/// Returns null when neither option sets an alignment; this is passed to the text view
		/// separately from _option.hAlign.
		/// </summary>
		private System.Nullable<GrapeCity.DataVisualization.Options.HAlign> __hAlign() { 
			var hAlign = this._option.textStyle.alignment;
			if (hAlign == null) 
				hAlign = this._dvConfigOption().textStyle.alignment;
				
			return hAlign;
		}

		private IStyle _style() { 
			if (this._style_Field == null) { 
				var style = _StyleUtility._buildStyle();
				// The footer text style is applied after the config text style, so where both set
				// a property the footer's value is applied last.
				_OptionUtility._applyTextStyleOption(style, this._dvConfigOption().textStyle);
				_OptionUtility._applyTextStyleOption(style, this._option.textStyle);
				this._style_Field = style;
			}

			return this._style_Field;
		}

		protected ITextView _textView() { 
			// Building the text view also builds the cached style through _style.
			if (this._textView_Field == null) { 
				this._textView_Field = new _TextView(this, this.__title(), this._textOverflow(), this._option.padding, 
						this._option.hAlign, this._option.vAlign, this._style(), null, this.__hAlign(), null);
			}

			return this._textView_Field;
		}

		protected override void _applyBorderStyle(IRender render) { 
			base._applyBorderStyle(render);

			// option is specified in this way : dvConfigOption.style = { borderSize: xxx, borderColor: xxx };
			// besides the other way that user specified it for header/footer/.
			_OptionUtility._applyLineStyleFromStyleOption(render, this._dvConfigOption().style);
			// Line styling is layered as base, then config style, then footer style, so the
			// footer's settings are applied last.
			_OptionUtility._applyLineStyleFromStyleOption(render, this._option.style);
		}

		protected override void _applyBackgroundStyle(IRender render) { 
			base._applyBackgroundStyle(render);
			// option is specified in this way : dvConfigOption.style = { borderSize: xxx, borderColor: xxx };
			// besides the other way that user specified it for header/footer/.
			_OptionUtility._applyFillStyleFromStyleOption(render, this._dvConfigOption().style);
			_OptionUtility._applyFillStyleFromStyleOption(render, this._option.style);
		}

		/// <summary>
		/// Width example: number 200 gives 200; percent 0.5 with a suggested width of 400 gives
		/// 200; "auto" measures with double.MaxValue and keeps the measured width; any other string
		/// keeps the suggested width.
		/// </summary>
		public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize) {
			var widthOption = this._option.width;
			var width = suggestedSize.width;
			var widthAuto = false;
			if (widthOption != null) { 
				if (widthOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.@string) {
					if (_NativeExtension._equalWithEnum(widthOption.value, GrapeCity.DataVisualization.Options.HeaderFooterWidthOptionType.auto)) {
						width = double.MaxValue;
						widthAuto = true;
					}
				}
				else if (widthOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.number) { 
					width = (double)widthOption.value;
				}
				else if (widthOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.percent) { 
					width = (double)widthOption.value * suggestedSize.width;
				}
			}

			// When maxHeight is set, height is ignored. Example: maxHeight percent 0.2 of 500
			// measures with height 100 and caps the result at 100.
			var maxHeightOption = this._option.maxHeight;
			var maxHeight = double.MaxValue;
			var height = suggestedSize.height;
			var heightOptionSpecified = false;
			if (maxHeightOption == null) { 
				var heightOption = this._option.height;
				if (heightOption != null) { 
					if (heightOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.percent) {
						height = (double)heightOption.value * suggestedSize.height;
						heightOptionSpecified = true;
					}
					else if (heightOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.number) { 
						height = (double)heightOption.value;
						heightOptionSpecified = true;
					}
				}
			}
			else { 
				if (maxHeightOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.percent) { 
					height = maxHeight = (double)maxHeightOption.value * suggestedSize.height;
				}
				else if (maxHeightOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.number) { 
					height = maxHeight = (double)maxHeightOption.value;
				}
			}
			
			var result = base._measure(render, new _Size(width, height));
			if (!widthAuto)
				result._size.width = width;

			// With no height options, maxHeight stays double.MaxValue, so the measured height is
			// kept. A measured 120 against a max of 100 becomes 100. A fixed height is forced even
			// when the content measures smaller.
			if (result._size.height > maxHeight)
				result._size.height = maxHeight;
			else if (heightOptionSpecified)
				result._size.height = height;

			return result;
		}

		protected override IRectangleViewMetricsResult _measureInnerContent(IRender render, ISize suggestedSize) {
			return _textView()._measure(render, suggestedSize);
		}

		protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context) { 
			_textView()._layout(render, rectangle, context);
		}

		protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context) { 
			// The clip region covers the view's whole rectangle, so text drawn past the footer
			// bounds is cut off.
			var rect = this._getRectangle().clone();
			var clipRegion = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(rect.left, rect.top, rect.width, rect.height);
			render.drawGroup(null, clipRegion, null, (groupRender) => { 
				this._textView()._render(groupRender, context);

				// Runs after the text is drawn, so the rectangle pushed is the one the text view
				// was laid out and rendered with.
				context._headerLabels.push(this._textView()._getRectangle());
			});
		}

		public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction) {
			// A view at another z-level returns null without asking the base class.
			if (this._zLevel != currentZLevel)
				return null;

			var rect = this._getRectangle();
			// Inside the rectangle, the result stands unless a given prediction rejects it.
			// Outside it, the base class decides.
			if (rect != null && rect.contains(point)) {
				var hitTestResult = new HitTestResult(point, this, this, GrapeCity.DataVisualization.Options.ElementType.header, null);
				if (prediction != null) { 
					if (prediction == null || !prediction.predicate(hitTestResult)) { 
						return null;
					}
				}
				
				return hitTestResult;
			}

			return base._hitTest(point, currentZLevel, prediction);
		}

		public string title { get { return this.__title(); } }

		/// <summary>
		/// Each get returns a new one-item list built from the current rectangle.
		/// </summary>
		public System.Collections.Generic.List<IShape> shapes { get { return new System.Collections.Generic.List<IShape>() { this._shape() }; } }

		public GrapeCity.DataVisualization.Options.ElementType type {
			get {
				return GrapeCity.DataVisualization.Options.ElementType.header;
			}
		}

		public IViewModel parent { 
			get { 
				return _ownerView;
			}
		}

		public override IQueryInterface queryInterface(string name) { 
			// Returns itself for exactly these three names and null for any other, without asking
			// the base class.
			if (name == "IHeaderViewModel" || name == "IHeaderFooterViewModel" || name == "IHeaderView")
				return this;

			return null;
		}
	}
}
