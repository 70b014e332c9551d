/*
 * View for a single data point. It links a point data model to the plot that owns it and keeps x
 * and y value lists. It also keeps a selection adorner whose rectangle and corner points are
 * refreshed from the view's rectangle. Selection state is read from and written to the data model
 * rather than stored here. Hit testing reports the point as a Shape element carrying that adorner.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization
{
    internal class _PointView : _View
    {

        public string id;

        public List<double> ___xs;

        /// <summary>
        /// Gets or sets in one call. With no argument, or null, it returns the stored list;
        /// otherwise it stores the value and returns it. Null therefore can never be stored through
        /// this method.
        /// </summary>
        public List<double> _xs(List<double> value = null)
        {
            if (value == null)
            {
                return this.___xs;
            }

            this.___xs = value;
            return value;
        }

        public List<double> ___ys;

        public List<double> _ys(List<double> value = null)
        {
            if (value == null)
            {
                return this.___ys;
            }

            this.___ys = value;
            return value;
        }


        public _SelectionAdorners _selection;


        protected double _scale = 1;

        /// <summary>
        /// With no arguments it reads the model's selected flag. With arguments it stores only the
        /// first one on the model and returns it. Either way a model must be present.
        /// </summary>
        public virtual bool _selected(params bool[] value)
        {
            if (value.Length == 0)
            {
                return this.Data()._selected();
            }

            this.Data()._selected(value.FirstOrDefault());
            return value.FirstOrDefault();
        }

        private models._PointData ___data;

        protected _PlotView ___plotview;

        public _PointView(models._PointData model, _PlotView plotView)
        {
            this.___plotview = plotView;
            this.___data = model;
            this._selection = new _SelectionAdorners();

            // Links the model back to this view. A null model is accepted and simply left
            // unlinked.
            if (model != null)
            {
                model._pointView = this;
            }
        }

        public override IShape Shape
        {
            get { return new RectangleShape(); }
        }

        public virtual MultiType _data()
        {
            return new MultiType(this.___data);
        }
        protected models._PointData Data()
        {
            return this.___data;
        }
        /// <summary>
        /// Copies the current rectangle and its four corners into the selection adorner, so
        /// selection drawing follows the latest layout.
        /// </summary>
        public virtual void refresh()
        {
            this._selection.rect = this._rectangle();
            this._selection.points = this._createPoints();
        }

        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(this._rectangle()))
            {
                this._selection.rect = this._rectangle();
                this._selection.points = this._createPoints();

                return new HitTestEventArgs(
                    new PointF((float)mEvent.x, (float)mEvent.y),
                    this.___data,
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
        /// Returns the corners in this order: top-left, top-right, bottom-right, bottom-left.
        /// </summary>
        internal virtual List<PointF> _createPoints()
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
