/*
 * Base legend view placed inside a plot area. It resolves orientation, position and padding from
 * the legend's own option first, then the plot area's legend option, then the top-level view's
 * legend option, and uses fixed defaults when none is set. Measuring, layout and rendering each
 * split the legend into a title view and a content area. This class handles the title and the gap
 * before the content. Its content hooks return zero size and draw nothing, so derived legends
 * supply the entries. Hit tests check the title first and otherwise report the legend itself.
 */
using System;
using System.Linq;
using DataVisualization.models;
using DataVisualization.options;
using System.Drawing;


namespace DataVisualization
{
    internal class _LegendView : _RectangleView, ILegendModel
    {
        /// <summary>
        /// Gap in pixels between title and content, added only when the title has a non-zero size
        /// on its side.
        /// </summary>
        private static readonly int ___TITLE_SPACE = 10;
        private _PlotAreaView ___plotAreaView;
        /// <summary>
        /// The legend model; title, kind, hidden state and the legend's own options all come from
        /// it.
        /// </summary>
        private _Legend ___data;
        private _LegendTitleView ___titleView;

        #region ILegendModel
        public ElementType type => ElementType.Legend;

        IModel IModel.parent => this.parent;

        /// <summary>
        /// Walks up through the legend manager. An area-level manager gives its plot area and a
        /// plot-level manager gives its plot view's area view. Any other manager gives null.
        /// </summary>
        public IPlotAreaModel parent
        {
            get
            {
                var p = this._data()._legendManager();
                if (p.IsType<_PlotAreaLegendManager>())
                {
                    return p.GetValue<_PlotAreaLegendManager>()._plotArea();
                }
                else if (p.IsType<_PlotLegendManager>())
                {
                    return p.GetValue<_PlotLegendManager>()._plotView()._plotAreaView();
                }
                return null;
            }
        }
        public string title => this._data()._title();

        public int kind => this._data()._kind();

        public Position position => this._position();
        #endregion

        public _LegendView(_PlotAreaView plotAreaView, _Legend data)
        {
            ___plotAreaView = plotAreaView;
            ___data = data;
            // A new GUID per instance gives each legend its own clip id, so two legends never
            // share a clip rectangle id.
            this.___clipId = "legendClip" + Guid.NewGuid();
            this.___titleView = new _LegendTitleView(this);
        }

        #region style
        public _PlotAreaView _plotAreaView()
        {
            return this.___plotAreaView;
        }
        #endregion

        public virtual _Legend _data()
        {
            return this.___data;
        }
        public double? _ellipsize()
        {
            return null;
        }

        /// <summary>
        /// Fixed to Top, so the Left, Right and Bottom cases in the measure and layout switches run
        /// only if this return value changes.
        /// </summary>
        public Position _titlePosition()
        {
            return Position.Top;
        }

        /// <summary>
        /// The first orientation set wins, most specific first; with none set at any level the
        /// legend is vertical.
        /// </summary>
        public Orientation _orientation()
        {
            if (_data()._option()?.orientation != null)
            {
                return _data()._option().orientation.Value;
            }
            else if (_plotAreaView()._option().legend.orientation != null)
            {
                return _plotAreaView()._option().legend.orientation.Value;
            }
            else if (_plotAreaView()._dvView()._option().legend.orientation != null)
            {
                return _plotAreaView()._dvView()._option().legend.orientation.Value;
            }
            return Orientation.Vertical;
        }


        /// <summary>
        /// The same lookup order as orientation; with no position set anywhere the legend goes on
        /// the right.
        /// </summary>
        public Position _position()
        {
            if (_data()._option()?.position != null)
            {
                return _data()._option().position.Value;
            }
            else if (_plotAreaView()._option().legend.position != null)
            {
                return _plotAreaView()._option().legend.position.Value;
            }
            else if (_plotAreaView()._dvView()._option().legend.position != null)
            {
                return _plotAreaView()._dvView()._option().legend.position.Value;
            }
            return Position.Right;
        }

        public bool _hidden()
        {
            return this._data()._hidden();
        }

        protected _LegendTitleView _titleView()
        {
            return this.___titleView;
        }

        #region layout
        private string ___clipId;
        public override string _clipId()
        {
            return this.___clipId;
        }

        protected double _titleSpace()
        {
            return ___TITLE_SPACE;
        }

        /// <summary>
        /// A level's padding counts only if it is not empty, and each level is tried in turn. A
        /// missing legend option is treated as empty padding, so the search moves on. With nothing
        /// set, side legends get 20 above and below and top or bottom legends get 20 left and
        /// right.
        /// </summary>
        protected override _PaddingOption _paddings()
        {
            _PaddingOption ret = this._data()._option() == null ? new _PaddingOption() : this._data()._option().padding;
            if (!ret._isEmpty())
            {
                return ret;
            }
            ret = this._plotAreaView()._option().legend.padding;
            if (!ret._isEmpty())
            {
                return ret;
            }
            ret = this._plotAreaView()._dvView()._option().legend.padding;
            if (!ret._isEmpty())
            {
                return ret;
            }
            switch (this.position)
            {
                case Position.Right:
                case Position.Left:
                    return new _PaddingOption() { left = 0, top = 20, right = 0, bottom = 20 };
                case Position.Bottom:
                case Position.Top:
                    return new _PaddingOption() { left = 20, top = 0, right = 20, bottom = 0 };
            }
            // Reached only for a position other than the four listed.
            return new _PaddingOption() { left = 20, top = 0, right = 20, bottom = 0 };
        }

        /// <summary>
        /// The title is measured first, and its size plus the gap is taken from the suggested size
        /// before the content is measured, then added back. The result is widened or heightened to
        /// the title if smaller. For example, suggested 200×300 with an 80×20 title gives the
        /// content 200×270. Content measured at 60×100 then returns 80×130.
        /// </summary>
        protected override SizeF _measureInnerContent(IRender engine, SizeF suggestedSize)
        {
            // A hidden legend reports zero size, so no space is reserved for it.
            if (this._hidden())
            {
                return new SizeF(0, 0);
            }

            // The legend styles are applied inside a transform so text is measured with the same
            // styles render applies, and they are undone afterwards.
            engine.beginTransform();
            this._applyStyle(engine);

            var titleSize = this._measureLegendTitle(engine, suggestedSize);
            var contentSuggestedSize = suggestedSize;
            switch (this._titlePosition())
            {
                case Position.Left:
                case Position.Right:
                    if (titleSize.Width > 0)
                    {
                        contentSuggestedSize.Width -= (float)(titleSize.Width + this._titleSpace());
                    }
                    break;
                case Position.Top:
                case Position.Bottom:
                    if (titleSize.Height > 0)
                    {
                        contentSuggestedSize.Height -= (float)(titleSize.Height + this._titleSpace());
                    }
                    break;
            }
            var contentSize = this._measureLegendContent(engine, contentSuggestedSize);

            switch (this._titlePosition())
            {
                case Position.Left:
                case Position.Right:
                    if (titleSize.Width > 0)
                    {
                        contentSize.Width += (float)(titleSize.Width + this._titleSpace());
                    }
                    if (contentSize.Height < titleSize.Height)
                    {
                        contentSize.Height = titleSize.Height;
                    }
                    break;
                case Position.Top:
                case Position.Bottom:
                    if (titleSize.Height > 0)
                    {
                        contentSize.Height += (float)(titleSize.Height + this._titleSpace());
                    }
                    if (contentSize.Width < titleSize.Width)
                    {
                        contentSize.Width = titleSize.Width;
                    }
                    break;
            }

            engine.restoreTransform();

            return contentSize;
        }

        protected SizeF _measureLegendTitle(IRender engine, SizeF suggestedSize)
        {
            return this._titleView()._measure(engine, suggestedSize);
        }

        protected virtual SizeF _measureLegendContent(IRender engine, SizeF suggestedSize)
        {
            return new SizeF(0, 0);
        }

        /// <summary>
        /// Follows the measure step. The title is laid out in the full rectangle, then the content
        /// rectangle is adjusted by the title's laid-out size plus the gap. For Top and Left only
        /// the origin moves; for Right and Bottom only the size shrinks. A 20-high title at the top
        /// moves the content's Y from 0 to 30.
        /// </summary>
        protected override void _layoutInnerContent(IRender engine, RectangleF rectangle)
        {
            if (this._hidden())
            {
                return;
            }
            engine.beginTransform();
            this._applyStyle(engine);

            this._layoutLegendTitle(engine, rectangle);

            var contentRectangle = rectangle;
            // Reads the rectangle the title view just received, so _layoutLegendTitle must run
            // before this.
            var titleRectangle = this._titleView()._rectangle();
            switch (this._titlePosition())
            {
                case Position.Left:
                    contentRectangle.X += titleRectangle.Width;
                    if (titleRectangle.Width > 0)
                    {
                        contentRectangle.X += ___TITLE_SPACE;
                    }
                    break;
                case Position.Right:
                    contentRectangle.Width -= titleRectangle.Width;
                    if (titleRectangle.Width > 0)
                    {
                        contentRectangle.Width -= ___TITLE_SPACE;
                    }
                    break;
                case Position.Top:
                    contentRectangle.Y += titleRectangle.Height;
                    if (titleRectangle.Height > 0)
                    {
                        contentRectangle.Y += ___TITLE_SPACE;
                    }
                    break;
                case Position.Bottom:
                    contentRectangle.Height -= titleRectangle.Height;
                    if (titleRectangle.Height > 0)
                    {
                        contentRectangle.Height -= ___TITLE_SPACE;
                    }
                    break;
            }

            this._layoutLegendContent(engine, contentRectangle);
            engine.restoreTransform();
        }

        protected void _layoutLegendTitle(IRender engine, RectangleF rectangle)
        {
            this._titleView()._layout(engine, rectangle);
        }

        protected virtual void _layoutLegendContent(IRender engine, RectangleF rectangle)
        {
        }
        #endregion

        #region render
        protected override void _renderInnerContent(_RenderContext context, RectangleF rectangle)
        {
            if (this._hidden())
            {
                return;
            }
            var render = context._render();
            render.beginTransform();
            // Clip and group share this instance's id, so nothing the legend draws spills outside
            // its inner rectangle.
            render.addClipRect(rectangle, this._clipId());
            render.startGroup(Utils.___Constant_Core_Legend_ClassName, this._clipId());
            this._applyStyle(render);

            // The title draws from its own laid-out rectangle; the content hook gets the whole
            // inner rectangle.
            this._renderLegendTitle(context, rectangle);
            this._renderLegendContent(context, rectangle);

            render.endGroup();
            render.restoreTransform();
        }

        protected void _renderLegendTitle(_RenderContext context, RectangleF rectangle)
        {
            this._titleView()._render(context);
        }

        protected virtual void _renderLegendContent(_RenderContext context, RectangleF rectangle)
        {
        }
        #endregion

        #region style
        /// <summary>
        /// Styles go from the top-level view's legend options to the plot area's, then to the
        /// legend's own. Each level's style comes before its text style, and the most specific are
        /// applied last. The legend's own option may be null, so those two calls use
        /// null-conditional access.
        /// </summary>
        protected void _applyStyle(IRender engine)
        {
            Utils._applyStyle(engine, this._plotAreaView()._dvView()._option().legend.style);
            Utils._applyStyle(engine, this._plotAreaView()._dvView()._option().legend.textStyle);
            Utils._applyStyle(engine, this._plotAreaView()._option().legend.style);
            Utils._applyStyle(engine, this._plotAreaView()._option().legend.textStyle);
            Utils._applyStyle(engine, this._data()._option()?.style);
            Utils._applyStyle(engine, this._data()._option()?.textStyle);
        }

        /// <summary>
        /// After the base border, general view and plot area border styles are applied, then
        /// legend-level ones, and the legend's own border last.
        /// </summary>
        protected override void _applyBorderStyle(IRender engine)
        {
            base._applyBorderStyle(engine);
            Utils._applyStyle(engine, this._plotAreaView()._dvView()._option().style.borderStyle);
            Utils._applyStyle(engine, this._plotAreaView()._option().style.borderStyle);
            Utils._applyStyle(engine, this._plotAreaView()._option().borderStyle);
            Utils._applyStyle(engine, this._plotAreaView()._dvView()._option().legend.style.borderStyle);
            Utils._applyStyle(engine, this._plotAreaView()._option().legend.style.borderStyle);
            Utils._applyStyle(engine, this._data()._option()?.style?.borderStyle);
        }

        /// <summary>
        /// Each level's background colour is applied as a fill in the same broad-to-specific order;
        /// the legend's own colour is null when its option or style is missing.
        /// </summary>
        protected override void _applyBackgroundStyle(IRender engine)
        {
            base._applyBackgroundStyle(engine);
            Utils._applyStyle(engine, new _DataPointStyleOption { fill = this._plotAreaView()._dvView()._option().legend.style.backgroundColor.ToString() });
            Utils._applyStyle(engine, new _DataPointStyleOption { fill = this._plotAreaView()._option().legend.style.backgroundColor.ToString() });
            Utils._applyStyle(engine, new _DataPointStyleOption { fill = this._data()._option()?.style?.backgroundColor?.ToString() });
        }
        #endregion

        #region hitTest
        /// <summary>
        /// A hit outside the legend's rectangle gives null. A hit on the title is returned with
        /// Legend added to its element types. Any other hit names the legend itself at the event
        /// point.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(this._rectangle()))
            {
                var titleHitted = this._titleView().onHitted(mEvent);
                if (titleHitted != null)
                {
                    titleHitted.elementType.Add(ElementType.Legend);
                    return titleHitted;
                }
                return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), this, null, this, new ElementType[] { ElementType.Legend }.ToList(), null, null);
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
