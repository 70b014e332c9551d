/*
 * Holds, draws and hit-tests the axis views for one orientation of a coordinate system, inside a
 * scrollable region owned by that coordinate system view. Callers add and clear axis views. The
 * views are drawn in list order and hit-tested in reverse order. Scrolling and logical size come
 * from the owner's horizontal and vertical view sizes, which are read differently depending on the
 * coordinate system type. During label rendering the content goes into a group element, and each
 * redraw shifts that group to the current scroll position.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart {
public class _AxesView : _ScrollableView<ICoordinateSystemView> {
	public Orientation _axisOrientation() {
		return this._orientation;
	}
	public ICoordinateSystemView _coordinateSystemView() {
		return base._ownerView;
	}
	public List<IAxisView> _axisViews() {
		return this._axisViewList;
	}
	public _AxesView(ICoordinateSystemView coordinateSystemView, Orientation axisOrientation) : base(coordinateSystemView) {
		this._orientation = axisOrientation;
		this._axisViewList = new List<IAxisView>();
	}
	/// <summary>
	/// Scrolling needs base permission and a view size other than 1. For cartesian systems either
	/// size counts: horizontal 1 and vertical 2 returns true. For other types only the size across
	/// the axis counts: vertical axes check the horizontal size, and other axes check the vertical
	/// size.
	/// </summary>
	public override bool _canScroll() {
		if (!base._canScroll()) {
			return false;
		}
		ICoordinateSystemView coordinateSystemView = this._coordinateSystemView();
		double horizontalViewSize = coordinateSystemView._horizontalViewSize;
		double verticalViewSize = coordinateSystemView._verticalViewSize;
		int mode;
		if (coordinateSystemView._getDefinition()._getType() == ("cartesian")) {
			mode = 0;
		} else {
			mode = 1;
		}
		if (mode == 0) {
			if (horizontalViewSize == 1) {
				return verticalViewSize != 1;
			} else {
				return true;
			}
		}
		if (this._axisOrientation() == Orientation.vertical) {
			return horizontalViewSize != 1;
		} else {
			return verticalViewSize != 1;
		}
	}
	public void _add(IAxisView axisView) {
		this._axisViewList.push(new IAxisView[] { axisView });
	}
	public void _clear() {
		this._axisViewList.splice(0, null, new IAxisView[] {  });
	}
	protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context) {
		var axisViews = this._axisViews();
		for (var index = 0; index < axisViews.Count; index += 1) {
			axisViews.get(index)._render(render, context);
		}
	}
	/// <summary>
	/// For polar systems only one dimension is divided. A vertical axis with width 400 and
	/// horizontal size 2 gives width 200 and keeps the full height. A horizontal axis divides only
	/// the height. Other types divide both dimensions.
	/// </summary>
	public override ISize _getLogicSize() {
		IRectangle rect = this._getRectangle();
		ICoordinateSystemView coordinateSystemView = this._coordinateSystemView();
		double horizontalViewSize = coordinateSystemView._horizontalViewSize;
		double verticalViewSize = coordinateSystemView._verticalViewSize;
		int mode;
		if (coordinateSystemView._getDefinition()._getType() == "polar") {
			mode = 0;
		} else {
			mode = 1;
		}
		if (mode == 0) {
			if (this._axisOrientation() == Orientation.vertical) {
				return new _Size(rect.width / horizontalViewSize, rect.height);
			} else {
				return new _Size(rect.width, rect.height / verticalViewSize);
			}
		} else {
			return new _Size(rect.width / horizontalViewSize, rect.height / verticalViewSize);
		}
	}
	protected override void _redraw() {
		base._redraw();
		// The group element exists only after a label render created one; it is moved in place to
		// the current scroll offsets and flushed.
		IReferenceGroupRenderEngineElement groupElement = this._groupElement;
		if (groupElement != null) {
			groupElement.offsetX = this._getScrollX();
			groupElement.offsetY = this._getScrollY();
			groupElement.flush();
		}
	}
	protected override void _renderScrollableContent(IRender render, IRenderContext context) {
		// Only label rendering builds the axis group; any other pass falls back to the base
		// scrollable rendering.
		if (context._renderLabel) {
			IRectangle viewport = this._getViewport();
			ISize logicSize = this._getLogicSize();
			this._renderAxisGroup(render, context, viewport, logicSize);
			return;
		}
		base._renderScrollableContent(render, context);
		return;
	}
	private void _renderAxisGroup(IRender render, IRenderContext context, IRectangle viewport, ISize logicSize) {
		this._groupElement = render.createGroup("ax2", null, this._transform, viewport, logicSize.width, logicSize.height, this._getScrollX(), this._getScrollY(), new CallbackGroupContentDraw(groupRender => this._invokeBaseRenderContent(groupRender, context)));
		// When no group element is created, the content is drawn through drawGroup, and
		// _groupElement stays null, so _redraw skips the offset update.
		if (this._groupElement == null) {
			render.drawGroup("ax2", null, this._transform, new CallbackGroupContentDraw(groupRender => this._invokeBaseRenderContent(groupRender, context)));
		}
	}
	protected override HitTestResult _hitTestContent(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction) {
		List<IAxisView> axisViews = this._axisViews();
		if (axisViews.Count > 0) {
			// Reversing a concatenated copy leaves the stored order intact and tests the most
			// recently added axis first, so it wins where axes overlap.
			List<IAxisView> reversedViews = axisViews.concat<IAxisView>().reverse();
			using (List<IAxisView>.Enumerator enumerator = reversedViews.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					IAxisView axisView = enumerator.Current;
					HitTestResult result = axisView._hitTest(point, currentZLevel, prediction);
					if (result != null) {
						return result;
					}
				}
			}
		}
		return base._hitTestContent(point, currentZLevel, prediction);
	}
	private readonly Orientation _orientation;
	private readonly List<IAxisView> _axisViewList;
	private IReferenceGroupRenderEngineElement _groupElement;
}
}
