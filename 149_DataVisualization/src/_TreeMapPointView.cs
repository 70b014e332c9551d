/*
 * Draws one treemap rectangle with an optional label and title. The public label and title fields
 * and their rectangles start empty and are read at render time. Rendering finds the hierarchy root
 * from the point's data and builds the fill from the data, color and palette. It then layers
 * selection and hover styles on top, draws the rectangle, and draws each text inside its own
 * transform.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    internal class _TreeMapPointView : _PointView
    {
        public string label;

        public RectangleF labelrect;

        public bool hidelabel;

        public options._StyleOption labelstyle;

        public string title;
        public RectangleF titlerect;
        public options._StyleOption titlestyle;

        public bool istitle;

        public _TreeMapPointView(models._HierarchicalBasePointData model, _PlotView plotview)
            : base(model, plotview)
        {
            label = "";
            labelrect = new RectangleF(0, 0, 0, 0);
            hidelabel = false;
            title = "";
            istitle = false;
            titlerect = new RectangleF(0, 0, 0, 0);
            titlestyle = new options._StyleOption();
        }
        public override IShape Shape
        {
            get { return new RectangleShape(_rectangle()); }
        }

        public override MultiType _data()
        {
            return base._data();
        }
        /// <summary>
        /// Reads the point data back from the base class's MultiType wrapper as hierarchical point
        /// data.
        /// </summary>
        private models._HierarchicalBasePointData Data()
        {
            return this._data().GetValue<models._HierarchicalBasePointData>();
        }
        protected override void _renderContent(_RenderContext context)
        {
            IRender engine = context._render();

            // The root comes from either a regular hierarchical point or the root point. With
            // neither, nothing is drawn, since every style below is reached through the root's
            // plot.
            models._HierarchicalRootPointData _root_ = null;
            models._HierarchicalPointData data = this.Data() as models._HierarchicalPointData;
            if (data != null)
            {
                _root_ = data._root();
            }
            else
            {
                models._HierarchicalRootPointData rootDatapoint = this.Data() as models._HierarchicalRootPointData;
                if (rootDatapoint != null)
                {
                    _root_ = rootDatapoint._root();
                }
            }
            if (_root_ == null)
            {
                return;
            }

            engine.beginTransform();

            _applyStyle(engine, this.Data()._style());
            // Fill fallback order: the point's own style first. When that fill is missing or
            // "none", a hierarchical point's color is tried. A fill still null after that takes
            // palette color 0, while a "none" fill on a root point stays as it is.
            if (engine.fill == null || engine.fill.ToString() == "none")
            {
                models._HierarchicalBasePointData hierarhyBaseData = this.Data();
                if (hierarhyBaseData is models._HierarchicalPointData)
                {
                    Utils._applyStyle(engine, new options._DataPointStyleOption()
                    {
                        fill = (hierarhyBaseData as models._HierarchicalPointData).color,
                    });
                }
            }

            if (engine.fill == null)
            {
                Utils._applyStyle(engine, _root_.parent._plotView()._plotAreaView()._dvView()._colorProvider().getColor(0));
            }
            // selection style
            if (context._hasSelectionInPlotArea())
            {
                // The selected or unselected style is layered only while the plot area has a
                // selection, so with no selection every rectangle keeps its normal look.
                if (Data()._selected())
                {
                    this._applyStyle(engine, _root_.parent._plotView()._plotAreaView()._dvView()._option().selectedStyle);
                }
                else
                {
                    this._applyStyle(engine, _root_.parent._plotView()._plotAreaView()._dvView()._option().unselectedStyle);
                }
            }
            // hover style
            if (this._hover())
            {
                // A hovered rectangle is drawn with scale 1.05 and the hover style. Otherwise the
                // scale is reset to 1 so the enlargement does not remain after hover ends.
                this._scale = 1.05;
                this._applyStyle(engine, _root_.parent._option().config.hoverStyle);
            }
            else
            {
                this._scale = 1;
            }

            // An opacity of NaN counts as unset and leaves the engine's opacity untouched.
            if (!double.IsNaN(opacity)) engine.opacity = opacity;
            var rect0 = _Util.scale(this._rectangle().clone(), _scale);

            engine.drawRect(rect0.Left, rect0.Top, rect0.Width, rect0.Height, "");

            // The label is drawn at the top-left of labelrect, using the plot's text styles in a
            // transform of its own, unless it is hidden or empty.
            if (!this.hidelabel && !string.IsNullOrEmpty(this.label))
            {
                engine.beginTransform();
                Utils._applyStyle(engine, _root_.parent._option().config.textStyle);
                Utils._applyStyle(engine, _root_.parent._option().config.text.style);
                Utils._applyStyle(engine, _root_.parent._option().config.text.textStyle);

                engine.drawString(this.label, new PointF(this.labelrect.Left, this.labelrect.Top), Utils.___Constant_Core_Label_ClassName);
                engine.restoreTransform();
            }

            // The title is drawn at the bottom-left of titlerect (its top plus its height).
            // Because title starts as an empty string, this branch runs unless the title is set to
            // null.
            if (title!=null)
            {
                engine.beginTransform();
                Utils._applyStyle(engine, _root_.parent._option().config.textStyle);
                Utils._applyStyle(engine, _root_.parent._option().config.text.style);
                Utils._applyStyle(engine, _root_.parent._option().config.text.textStyle);

                engine.drawString(this.title, new PointF(this.titlerect.Left, this.titlerect.Top+this.titlerect.Height), Utils.___Constant_Core_Label_ClassName);
                engine.restoreTransform();
            }
            engine.restoreTransform();
        }

        private void _applyStyle(IRender engine, options.IDataPointStyleOption style)
        {
            Utils._applyStyle(engine, style);
        }

        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(this._rectangle()))
            {
                this._selection.rect = this._rectangle();
                this._selection.points = this._createPoints();

                return new HitTestEventArgs(
                    new PointF((float)mEvent.x, (float)mEvent.y),
                    this.Data(),
                    null,
                    this,
                    new List<ElementType> { ElementType.Shape },
                    this._selection,
                    null
                );
            }
            return null;
        }

        /// <summary>
        /// Corners of the unscaled rectangle, starting at the top-left and going right, down, then
        /// left.
        /// </summary>
        internal override List<PointF> _createPoints()
        {
            List<PointF> points = new List<PointF>();
            RectangleF rectangle = this._rectangle();
            points.Add(new PointF(rectangle.Left, rectangle.Top));
            points.Add(new PointF(rectangle.Right, rectangle.Top));
            points.Add(new PointF(rectangle.Right, rectangle.Bottom));
            points.Add(new PointF(rectangle.Left, rectangle.Bottom));

            return points;
        }
    }
}
