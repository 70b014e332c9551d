/*
 * Draws the data labels of every plot in a layout and remembers where they went for later hit
 * tests. _render clears the remembered boxes and, for each plot, applies the plot's text styles
 * inside a transform, optionally within a clip group. It then calls _renderLabel for each label
 * point. _renderLabel turns the point's data into text lines through the default content provider
 * and asks the plot for a position. It drops labels that collide with earlier ones when
 * overlapping is Auto, then draws the connecting line, the background box and the text. onHitted
 * searches the boxes recorded during the last render.
 */
using DataVisualization.options;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    internal class _DataLabelRenderer
    {
        _LayoutView __layoutView;
        /// <summary>
        /// Boxes of the labels accepted in the current render, which onHitted reads; they are
        /// filled only when overlapping is Auto.
        /// </summary>
        List<tRectangleModelPlot> _labelRectangles = new List<tRectangleModelPlot>();
        public _DataLabelRenderer(_LayoutView layoutView)
        {
            this.__layoutView = layoutView;
        }
        /// <summary>
        /// Starting border style, applied first in _applyBorderStyle, before the view, plot area
        /// and label options.
        /// </summary>
        public _LineStyleOption _defaultBorderStyle()
        {
            return new _LineStyleOption() { opacity = double.NaN, stroke = Utils.___Constant_Core_Style_Stroke, strokeWidth = 0, strokeDasharray = null };
        }
        public string _defaultBackgroundColor()
        {
            return "none";
        }
        public _LineStyleOption _defaultConnectingLineStyle()
        {
            return new _LineStyleOption() { opacity = double.NaN, stroke = Utils.___Constant_Core_Style_Stroke, strokeWidth = 1, strokeDasharray = null };
        }
        protected _LayoutView _layoutView()
        {
            return this.__layoutView;
        }
        /**
         * 绘制数据指示标签
         * @param engine 绘图引擎
         */
        public void _render(IRender engine)
        {
            // Clearing here keeps overlap checks and hit tests limited to labels drawn in this
            // pass.
            this._labelRectangles.Clear();

            foreach (_PlotView plot in this._layoutView()._plotViews())
            {
                List<_ILabelPoint> lpts = plot.getLabelPoints();
                string clip = null;
                if (plot != null)
                {
                    clip = plot._clipId();
                }
                // Without a clip id the labels are drawn directly; otherwise the same steps run
                // inside a group that carries the plot's clip.
                if (clip == null)
                {
                    engine.beginTransform();
                    //应用样式，各个plot的DataLabel样式不同，需为其设置各自的样式
                    this._applyStyle(engine, plot);
                    if (lpts != null)
                    {
                        for (int k = 0; k < lpts.Count; k++)
                        {
                            this._renderLabel(engine, plot, lpts[k]);
                        }
                    }
                    engine.restoreTransform();
                }
                else
                {
                    engine.startGroup(null, clip, false);
                    engine.beginTransform();
                    //应用样式
                    this._applyStyle(engine, plot);
                    if (lpts != null)
                    {
                        for (int k = 0; k < lpts.Count; k++)
                        {
                            this._renderLabel(engine, plot, lpts[k]);
                        }
                    }
                    engine.restoreTransform();
                    engine.endGroup();
                }
            }            
        }
        /**
         * 应用样式
         * @param engine
         * @param plot
         */
        protected void _applyStyle(IRender engine, _PlotView plot)
        {
            // Styles are applied in a fixed order: the general text style, then the label's style,
            // then its text style.
            Utils._applyStyle(engine, plot._option().config.textStyle);
            Utils._applyStyle(engine, plot._option().config.text.style);
            Utils._applyStyle(engine, plot._option().config.text.textStyle);
        }
        protected void _applyBorderStyle(IRender engine, _PlotView plot)
        {
            // Border layers run from the default through the view, plot area and label options.
            // The null-conditional on the last one passes null instead of failing when the label
            // has no style.
            Utils._applyStyle(engine, this._defaultBorderStyle());
            Utils._applyStyle(engine, plot._plotAreaView()._dvView()._option().style.borderStyle);
            Utils._applyStyle(engine, plot._plotAreaView()._option().style.borderStyle);
            Utils._applyStyle(engine, plot._option().config.text.style?.borderStyle);
        }
        protected void _applyBackgroundStyle(IRender engine, _PlotView plot)
        {
            Utils._applyStyle(engine, new _StyleOption { fill = new MultiType(this._defaultBackgroundColor()) });
            Utils._applyStyle(engine, new _StyleOption { fill = new MultiType(plot._plotAreaView()._dvView()._option().style.backgroundColor) });
            Utils._applyStyle(engine, new _StyleOption { fill = new MultiType(plot._plotAreaView()._option().style.backgroundColor) });
            Utils._applyStyle(engine, new _StyleOption { fill = new MultiType(plot._option().config.text.style?.backgroundColor) });
        }
        protected void _applyConnectingLineStyle(IRender engine, _PlotView plot)
        {
            Utils._applyStyle(engine, this._defaultConnectingLineStyle());
            Utils._applyStyle(engine, plot._option().config.text.connectingLine);
        }
        private bool _isRectOverlap(RectangleF r1, RectangleF r2)
        {
            // Touching edges count as overlapping because the comparisons are strict; r1.Right 10
            // and r2.Left 10 overlap.
            return !(r1.Left > r2.Right ||
                r1.Top > r2.Bottom ||
                r2.Left > r1.Right ||
                r2.Top > r1.Bottom);
        }
        private void _renderLabel(IRender engine, _PlotView plot, _ILabelPoint lpt)
        {
            List<string> lines = null;
            models.IDataContentProvider dataContentProvider = plugins._Plugins._dataContentProvider("Default");
            if (dataContentProvider != null)
            {
                // The item may be a MultiType that wraps point data, or the point data itself.
                // When a provider exists, any other item skips the label.
                var mObj = lpt.item is MultiType ? lpt.item as MultiType : null;
                var pointData = mObj != null && mObj.IsType<models._PointData>() ? mObj.GetValue<models._PointData>() : null;
                if (pointData != null)
                {
                    lines = dataContentProvider.toLines(pointData.dataLabelContentSite);
                }
                else if (lpt.item is models._PointData)
                {
                    lines = dataContentProvider.toLines((lpt.item as models._PointData).dataLabelContentSite);
                }
                else
                {
                    return;
                }
            }
            if (lines != null && lines.Count == 0)
            {
                return;
            }

            _DataLabelPosition pos = plot.getLabelPosition(engine, lpt, lines);
            if (pos == null)
            { //验证labels完成，如果为null则直接跳过显示
                return;
            }
            RectangleF rect = pos.rect;
            //处理数据标签重叠

            if (plot._option().config != null && plot._option().config.text != null && plot._option().config.text.overlappingLabels == OverlappingLabels.Auto)
            {
                // A new box is dropped if it equals or overlaps any box accepted earlier in this
                // render, so earlier plots and points win.
                for (int i = 0; i < this._labelRectangles.Count; i++)
                {
                    if (this._labelRectangles[i].rectangle == rect || this._isRectOverlap(this._labelRectangles[i].rectangle, rect))
                    {
                        rect = RectangleF.Empty;
                        break;
                    }
                }

                if (rect != RectangleF.Empty)
                {
                    this._labelRectangles.Add(new tRectangleModelPlot() { rectangle = rect, model = lpt.item as models.IModel, plot = plot });
                }
            }

            if (rect == RectangleF.Empty)
            {
                return;
            }
            // Both ends must differ from PointF.Empty for a line to be drawn, so an end at exactly
            // (0,0) also suppresses it.
            if (pos.pt1 != PointF.Empty && pos.pt2 != PointF.Empty)
            {
                engine.beginTransform();
                this._applyConnectingLineStyle(engine, plot);
                engine.drawLine(pos.pt1.X, pos.pt1.Y, pos.pt2.X, pos.pt2.Y, Utils.___Constant_Core_Line_ClassName, new _LineStyleOption { opacity = plot._option().config.text.connectingLine.opacity, stroke = plot._option().config.text.connectingLine.stroke, strokeWidth = plot._option().config.text.connectingLine.strokeWidth });
                engine.restoreTransform();
            }

            engine.startGroup(Utils.___Constant_Core_Label_ClassName, "", false);
            engine.beginTransform();
            this._applyBorderStyle(engine, plot);
            this._applyBackgroundStyle(engine, plot);
            // The box grows 2 units left and right and moves up by its height, since pos.rect.Y
            // serves as its bottom edge. It then grows by the stroke width on every side. Example:
            // (10,50,40,12) with stroke 1 becomes (7,37,46,14).
            rect.Inflate(2, 0);
            rect.Y -= rect.Height;
            rect.Inflate((float)engine.strokeWidth, (float)engine.strokeWidth);
            Utils._fillRectangle(engine, rect);
            engine.restoreTransform();
            // Text is placed from pos.rect, not the inflated box. y advances by each line's
            // measured height before that line is drawn, so the first line is drawn at Top -
            // Height plus its own height.
            float y = pos.rect.Top - pos.rect.Height;
            foreach (string line in lines)
            {
                var size = engine.measureString(line, "", "", null);
                y += size.Height;
                engine.drawString(line, new PointF(pos.rect.Left, y), "", null);
            }
            engine.endGroup();
        }
        internal HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            foreach (var item in this._labelRectangles)
            {
                RectangleF rect = item.rectangle;
                // Applies the same 2-unit widening and upward shift as drawing, but not the stroke
                // inflation, so the hit box is slightly smaller than the drawn background. The
                // first recorded box that contains the event wins.
                rect.Inflate(2, 0);
                rect.Y -= rect.Height;
                if (mEvent.contains(rect))
                {
                    return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), item.model, item.plot, item, new List<ElementType> { ElementType.Label }, null, null);
                }
            }
            return null;
        }
    }

}
