/*
 * Lays out chart data labels for a plot view. _init wraps each label frame in a SmartLabelPack,
 * records each pack's starting position, gathers the shapes of visible points and keeps the inner
 * plot area rectangle; it must run before _layout, which reads the packs. Each _layout call checks
 * whether the plot view's rectangle changed and, the first time it did, starts _loop either at
 * once or through an animation frame. It then sets every pack's hidden flag, updates the packs and
 * calls draw. _keepOverlappedState sets keepHidden, a one-shot flag that the next _layout reads
 * and clears.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _BELROVANLabelSmartLayouter : IGCESLineSmartLayouter, IIFrameCallBack
    {
        private readonly IPlotView plotView;
        /// <summary>
        /// Set only in _layout and never cleared, even by _init, so _loop is started at most once
        /// per instance.
        /// </summary>
        private bool started;
        private readonly Options.IGCESDataLabelOption option;
        private IRectangle plotAreaRect;
        /// <summary>
        /// Null until the first _layout that sees a new rectangle; _init clears it again.
        /// </summary>
        private Nullable<double> startTime;
        private readonly double limitTime;
        private List<SmartLabelPack> packs;
        /// <summary>
        /// Index-aligned with packs: _updateConnectingLines compares packs[i] with
        /// originalPositions[i].
        /// </summary>
        private List<IPoint> originalPositions;
        /// <summary>
        /// Null makes the first _layout after _init treat the rectangle as changed.
        /// </summary>
        private IRectangle lastRectangle;
        private List<IShape> shapes;
        private double moved;
        /// <summary>
        /// Makes the next _layout also hide labels that intersect axis labels; that call clears it.
        /// </summary>
        private bool keepHidden;
        public _BELROVANLabelSmartLayouter(IPlotView plotView, Options.IGCESDataLabelOption option)
        {
            shapes=new List<IShape>();
            this.keepHidden = false;
            this.plotView = plotView;
            this.started = false;
            this.option = option;
            this.moved = 0;
        }

        /// <summary>
        /// Resets per-run state but not started, so a loop that was already started is not
        /// requested again.
        /// </summary>
        public void _init(List<_BELROVANDataLabelFrame> labels, IRenderContext context)
        {
            this.packs = labels.map(d => new SmartLabelPack(d));

            this.originalPositions = this.packs.map(d => d.position());

            this.shapes = this._collectShapes(this.plotView);
            // Bounds used by the out-of-area test in _layout.
            this.plotAreaRect = context._innerPlotAreaRect;
            this.moved = 0;
            this.lastRectangle = null;
            this.startTime = null;
            this.keepHidden = false;
        }

        public void _layout(ICallback draw, IRenderContext context)
        {
            // 检测是否布局完成
            if (this.lastRectangle == null || !(this.lastRectangle.equalsWith(this.plotView._rectangle())))
            {
                // Recorded only once between _init calls, on the first rectangle change.
                if (this.startTime == null)
                {
                    this.startTime = Date.now();
                }

                // With the rectangle stored, later calls with an equal rectangle skip this block.
                this.lastRectangle = this.plotView._rectangle();

                if (!(this.started))
                {
                    this.started = true;

                    var dv = this.plotView._getLayoutView()._getPlotAreaView()._getDvView();
                    var control = _DvViewUtility._control(dv);
                    var animationFrame = dv._requestAnimationFrame();

                    // With no animation frame source or no control, _loop runs synchronously
                    // inside this call.
                    if ((animationFrame == null) || control == null)
                    {
                        this._loop();
                    }
                    else {
                        // Passes this as the frame callback; _onFrame then runs _loop.
                        animationFrame.requestAnimationFrame(this, control);
                    }
                }
            }

            // 在loding中保留上次重叠的隐藏状态
            var keepOverlapped = false;

            // 判断是否使用上次重叠的隐藏状态
            if (this.keepHidden)
            {
                // Cleared here, so the axis-label test applies to this call only.
                this.keepHidden = false;

                keepOverlapped = true;
            }

            var rect = this.plotAreaRect;

            foreach (var data in this.packs)
            {
                // 初始值显示
                data.hidden = false;

                // Packs that are not visible always end up hidden.
                if (data.visible)
                {
                    var shape = data.shape();
                    // 绘图区
                    if (shape != null)
                    {
                        // 默认显示
                        var pushed = false;

                        var box = data.box();

                        // 条件1,超出绘图区，隐藏
                        if (!(
                            box.left >= rect.left &&
                                  box.top >= rect.top &&
                                  box.bottom <= rect.bottom &&
                                  box.right <= rect.right))
                        {
                            // Any edge outside the area hides the label; for example, with area
                            // left 0 and right 100, a box with left -2 is hidden.
                            pushed = true;
                        }
                        else
                        {
                            // The axis-label intersection test runs only when keepHidden was set.
                            if (keepOverlapped)
                            {
                                var axisLabels = context._axisLabels;

                                if (axisLabels != null)
                                {
                                    // 与坐标轴相交隐藏
                                    foreach (var al in axisLabels)
                                    {
                                        // One intersecting axis label is enough to hide the label.
                                        if (_ShapeUtil._whetherIntersect(al, shape))
                                        {
                                            pushed = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // 隐藏
                        data.hidden = pushed;
                    }
                }
                else
                {
                    data.hidden = true;
                }
            }

            // Runs only after every hidden flag is decided.
            foreach (var n in this.packs)
            {
                n.update();
            }

            draw();
        }

        /** 判断布局是否已经完成 */
        private bool _layoutFinished()
        {
            // Always false.
            return false;
        }

        private void _keepOverlappedState()
        {
            this.keepHidden = true;
        }

        private bool _isSlow(SmartLabelPack pack)
        {
            // A velocity modulus below 70 counts as slow: 69.9 is slow, but 70 is not.
            return pack.velocity.moudule() < 70;
        }

        // 判断标签是否是布局在 x 轴 与 y 轴"中央"。
        private bool _isCentered(SmartLabelPack pack)
        {
            // Centered either by the Center position or by both placements being Center.
            var opt = pack.label.option;
            if (opt.position == DataLabelPosition.Center)
            {
                return true;
            }
            else if (opt.xPlacement == XPlacement.Center && opt.yPlacement == YPlacement.Center)
            {
                return true;
            }

            return false;
        }

        private void _updateConnectingLines(List<SmartLabelPack> labelPacks)
        {
            // Only the Curve type changes the flags; for other types, showConnectingLine keeps its
            // value.
            if (option.connectingLineType == ConnectingLineType.Curve)
            {
                for (var i = 0; i < labelPacks.Count; i++)
                {
                    // Reset first, so a label back at its original position, or one with no
                    // position, shows no line.
                    labelPacks[i].label.showConnectingLine = false;
                    var position = labelPacks[i].position();
                    if (position != null)
                    {
                        if (!position.equalsWith(originalPositions[i]))
                        {
                            labelPacks[i].label.showConnectingLine = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns eight points in the order leftTop, top midpoint, rightTop, right midpoint,
        /// rightBottom, bottom midpoint, leftBottom, left midpoint. For corners (0,0), (10,0),
        /// (10,4) and (0,4), the midpoints are (5,0), (10,2), (5,4) and (0,2).
        /// </summary>
        private List<IPoint> _outlinePoints(_RectangleShape rectangle)
        {
            var left = rectangle.leftTop;
            var top = rectangle.rightTop;
            var right = rectangle.rightBottom;
            var bottom = rectangle.leftBottom;
            return new List<IPoint>() {

            left,
            new _Point((left.x+top.x)/2, (left.y+top.y)/2),
            top,
            new _Point((top.x+right.x)/2, (top.y+right.y)/2),
            right,
            new _Point((right.x+bottom.x)/2, (right.y+bottom.y)/2),
            bottom,
            new _Point((left.x+bottom.x)/2, (left.y+bottom.y)/2),
        };
        }

        /// <summary>
        /// Skips invisible points and points with no shape; the traversal context is passed as
        /// null.
        /// </summary>
        private List<IShape> _collectShapes(IPlotView view)
        {
            var result = new List<IShape>();

            view._traversePointView<ITraverseContext>((p, ctxTraverse) =>
            {
                if (p._isVisible())
                {
                    var shape = p._shape();
                    if (shape != null)
                    {
                        result.push(shape);
                    }
                }
            }, null);

            return result;
        }

        /// <summary>
        /// Animation frame callback that runs one _loop pass.
        /// </summary>
        private void _onFrame()
        {
            this._loop();
        }
    }
}
