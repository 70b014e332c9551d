/*
 * Draws the chart footer as one line of text: the footer title from the owning view's options. Its
 * alignment, padding, styles and background are read from the same options on every call. The
 * _TextView base does the measuring and line layout, calling the overrides here for lines,
 * alignment, wrapping and styles. This class adds a clip region around the drawn text and reports
 * a footer hit when a pointer event falls inside its rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    internal class _FooterView : _TextView, models.IHeaderFooterModel
    {
        private _DvView ___dvView;
        public ElementType type
        {
            get
            {
                return ElementType.Footter;
            }
        }

        public override IShape Shape
        {
            get { return new RectangleShape(_rectangle()); }
        }
        /// <summary>
        /// Interface form of the parent: it casts the _DvView returned by the public parent
        /// property and gives null if that view is not an IDvModel.
        /// </summary>
        models.IDvModel models.IHeaderFooterModel.parent
        {
            get
            {
                return this.parent as models.IDvModel;
            }
        }
        public models.IModel parent
        {
            get
            {
                return this.___dvView;
            }
        }

        /// <summary>
        /// The options hold a single footer title, so the first entry of _lines() is that title as
        /// stored, null included.
        /// </summary>
        public string title
        {
            get
            {
                return _lines()[0];
            }
        }
        static Random _random_ = new Random();
        string __clipId;

        public _FooterView(_DvView parent)
            : base(null)
        {
            this.___dvView = parent;
            // Gives each footer its own clip id: the prefix followed by a random whole number from
            // 0 to 100000. This lets its clip rectangle be told apart from others registered with
            // the renderer.
            this.__clipId = "footerClip" + (100000.0 * _FooterView._random_.NextDouble()).toFixed(0);
        }
        public override string _clipId()
        {
            return this.__clipId;
        }
        protected _DvView _dvView()
        {
            return this.___dvView;
        }
        protected override string _className()
        {
            return Utils.___Constant_Core_Footer_ClassName;
        }
        protected override HAlign _hAlign()
        {
            HAlign _halign_ = this._dvView()._option().footer.hAlign;
            return _halign_;
        }
        protected override VAlign _vAlign()
        {
            DataVisualization.VAlign _valign_ = this._dvView()._option().footer.vAlign;
            return _valign_;
        }
        protected override bool _wrap()
        {
            return true;
        }
        protected override List<string> _lines()
        {
            List<string> textArray = new List<string>() { this._dvView()._option().footer.title };
            return textArray;
        }

        protected override options._PaddingOption _paddings()
        {
            return this._dvView()._option().footer.padding;
        }
        protected override void _applyStyle(IRender engine)
        {
            options._ConfigOption config = this._dvView()._option();
            Utils._applyStyle(engine, config.footer.style);
            Utils._applyStyle(engine, config.footer.textStyle);
        }
        protected override void _applyBorderStyle(IRender engine)
        {
            // Applies the base border style first, then the chart-wide border, then the footer
            // border. The footer setting is therefore the last one applied.
            base._applyBorderStyle(engine);

            options._ConfigOption config = this._dvView()._option();

            Utils._applyStyle(engine, config.style.borderStyle);
            Utils._applyStyle(engine, config.footer.style.borderStyle);
        }

        protected override void _applyBackgroundStyle(IRender engine)
        {
            base._applyBackgroundStyle(engine);
            options._ConfigOption config = this._dvView()._option();
            // Background fills follow the same order: the chart-wide color first, then the footer
            // color.
            Utils._applyStyle(engine,
                new options._DataPointStyleOption() { fill = config.style.backgroundColor.ToString() }
               );
            Utils._applyStyle(engine,
                new options._DataPointStyleOption() { fill = config.footer.style.backgroundColor.ToString() }
               );
        }

        protected override void _renderInnerContent(_RenderContext context, RectangleF rectangle)
        {

            IRender engine = context._render();
            // The clip rectangle must be registered under the id before the group that refers to
            // it is opened. endGroup closes that group, so later drawing is no longer clipped to
            // the footer.
            engine.addClipRect(this._rectangle(), this._clipId());
            engine.startGroup(null, this._clipId());
            base._renderInnerContent(context, rectangle);
            engine.endGroup();
        }

        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(this._rectangle()))
            {
                return new HitTestEventArgs(
                    new PointF((float)mEvent.x, (float)mEvent.y),
                    this,
                    null,
                    this,
                    new List<ElementType> { ElementType.Footter },
                    null,
                    null
                );
            }
            return null;
        }
    }
}
