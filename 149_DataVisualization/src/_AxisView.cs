/*
 * Base for axis views: it holds an axis option and a scale, and on each layout it turns every
 * scale tick into a label view. Each label's title comes from the "Default" string-formatting
 * plugin applied with the axis format. Layout does its work between beginTransform and
 * restoreTransform, after applying the default major-tick style and then the option's own
 * major-tick style. Rendering hands off to _drawAxis, which does nothing here, optionally inside a
 * group named by _styleClassName, so subclasses supply both the drawing and the style class.
 */
using DataVisualization.core;
using DataVisualization.options;
using DataVisualization.plugins;
using System.Collections.Generic;
using System.Drawing;

using DataVisualization.models;
namespace DataVisualization
{
    internal abstract class _AxisView : _View
    {
        private _AxisOption ___option;
        private IAxisScale  ___scale;
        /// <summary>
        /// Labels are rebuilt on every _layout call; the list is cleared before new labels are
        /// appended.
        /// </summary>
        private List<_AxisLabelView> ___axisLabelViews = new List<_AxisLabelView>();
        public _AxisView(_AxisOption option, IAxisScale scale)
        {
            ___option = option;
            ___scale  = scale;
        }

        public IAxisScale _scale()
        {
            return ___scale;
        }

        public _AxisOption _option()
        {
            return ___option;
        }

        /// <summary>
        /// Format string passed to the formatter for every tick; subclasses may override it to use
        /// something other than the option's format.
        /// </summary>
        public virtual string _format()
        {
            return _option().format;
        }

        protected List<_AxisLabelView> _axisLabelViews()
        { 
            return ___axisLabelViews;
        }

        /// <summary>
        /// Null or empty means _renderContent draws without opening a named group.
        /// </summary>
        protected virtual string _styleClassName()
        {
            return null;
        }

        protected _LineStyleOption _defaultLineStyle()
        {
            return new _LineStyleOption()
            {
                opacity = double.NaN,
                stroke = "#666",
                strokeWidth = 1,
                strokeDasharray = null
            };
        }
        protected _LineStyleOption _defaultMajorTickStyle()
        {
            return new _LineStyleOption()
            {
                opacity = double.NaN,
                stroke = "#666",
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        protected _LineStyleOption _defaultMinorTickStyle()
        {
            return new _LineStyleOption()
            {
                opacity = double.NaN,
                stroke = "#666",
                strokeWidth = 1,
                strokeDasharray = null
            };
        }



        public override void _layout(IRender engine, RectangleF rectangle)
        {
            base._layout(engine, rectangle);
            IStringFormatting formatting = _Plugins._stringFormatting("Default");
            string format = _format();
            _AxisOption option = _option();

            engine.beginTransform();
            // The default style is applied first and option.majorTickStyle second, so the option's
            // settings follow the defaults within the same transform.
            Utils._applyStyle(engine, _defaultMajorTickStyle());
            Utils._applyStyle(engine, option.majorTickStyle);
            IAxisScale scale = _scale();
            _axisLabelViews().Clear();
            // Each tick yields at most one label, kept in the scale's tick order, because null
            // results from _createAxisLabelView are skipped.
            foreach (object tick in scale.ticks)
            {
                var value = scale.value(tick);
                var formatedTitle = formatting.format(format, tick);
                _AxisLabelView label = this._createAxisLabelView(formatedTitle, tick);
                if (label != null)
                {
                    _axisLabelViews().Add(label);
                }
            }

            engine.restoreTransform();
        }

        protected override void _renderContent(_RenderContext context)
        {
            IRender  engine = context._render();
            engine.beginTransform();
            string styleClassName = this._styleClassName();
            // Both null and empty skip the group, so startGroup is only called with a non-empty
            // class name and is always paired with endGroup.
            if (styleClassName != null && styleClassName.Length > 0)
            {
                engine.startGroup(this._styleClassName(), "", false);
                this._drawAxis(context);
                engine.endGroup();

            }
            else
            {
                this._drawAxis(context);
            }

            engine.restoreTransform();
        }

        /// <summary>
        /// Empty by default; subclasses put their drawing here, and it runs inside the transform
        /// opened by _renderContent.
        /// </summary>
        protected virtual void _drawAxis(_RenderContext context)
        {

        }

        protected _AxisLabelView _createAxisLabelView(string title, object tick)
        {
            return new _AxisLabelView(this, title, tick);
        }
    }
}
