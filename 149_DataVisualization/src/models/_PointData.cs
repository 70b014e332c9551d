/*
 * Holds one point's data items together with its style and state: color, shape, size, selection,
 * filter value, an attached item, and a shape built from its point view's rectangle. The styles
 * are plain values written in from outside, for example by the legend generator. The tooltip text
 * comes from the plugins' Default content provider. Subclasses supply the style, parent and
 * content sites, and each of these is null by default.
 */
using DataVisualization.options;
using DataVisualization.plugins;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataVisualization.models
{
    internal class _PointData : _BaseData, IPointModel
    {
        /// <summary>
        /// Starts as a new object, so item is non-null until something assigns it.
        /// </summary>
        private Object ___item = new Object();

        private string ___color;

        /// <summary>
        /// Size starts as NaN rather than zero.
        /// </summary>
        private double ___size = Double.NaN;

        private string ___shape;

        private bool ___selected;

        private Int32 ___filtered;

        private _PointView __pointView;

        private IShape _shape;

        public _PointData(List<Object> items) : base(items)
        {
        }

        /// <summary>
        /// Built lazily and cached. The first read uses the point view's rectangle, or an empty
        /// rectangle when no view is attached, and later reads return that same shape even if the
        /// view changes. Only the internal setter replaces it.
        /// </summary>
        public virtual IShape Shape
        {
            get
            {
                if (_shape != null)
                {
                    return _shape;
                }
                if (__pointView == null)
                {
                    _shape = new RectangleShape(new RectangleF());
                }
                else
                {
                    _shape = new RectangleShape(__pointView._rectangle());
                }
                return _shape;
            }
            internal set
            {
                _shape = value;
            }
        }

        public _PointView _pointView
        {
            get
            {
                return __pointView;
            }
            set
            {
                __pointView = value;
            }
        }

        public string color
        {
            get { return ___color; }
            set
            {
                if (___color != value)
                {
                    ___color = value;
                }
            }
        }
        public string shape
        {
            get { return ___shape; }
            set
            {
                if (___shape != value)
                {
                    ___shape = value;
                }
            }
        }

        public double size
        {
            get
            {
                return ___size;
            }
            set
            {
                if (___size != value)
                {
                    ___size = value;
                }
            }
        }

        public bool selected
        {
            get
            {
                return _selected();
            }
            set
            {
                _selected(value);
            }
        }

        /// <summary>
        /// Stored as an int, so a fractional value is truncated toward zero; setting 1.7 stores 1,
        /// and reading then gives 1.0.
        /// </summary>
        public double filtered
        {
            get
            {
                return ___filtered;
            }
            set
            {
                if (___filtered != value)
                {
                    ___filtered = (int)value;
                }
            }
        }

        public ElementType type
        {
            get
            {
                return ElementType.Shape;
            }
        }

        public virtual IModel parent
        {
            get
            {
                return null;
            }
        }


        public virtual Object item
        {
            get
            {
                return ___item;
            }
            set
            {
                ___item = value;
            }
        }

        public virtual IDataPointStyleOption style
        {
            get
            {
                return _style();
            }
        }

        public virtual IContentSite tooltipContentSite
        {
            get
            {
                return null;
            }
        }

        public virtual IContentSite dataLabelContentSite
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Asks the plugins for the provider registered as Default and renders tooltipContentSite
        /// with it; with no provider it returns an empty string.
        /// </summary>
        public string getTooltipText()
        {
            IDataContentProvider contentProvider = _Plugins._dataContentProvider("Default");
            if (contentProvider != null)
            {
                return contentProvider.toHtml(tooltipContentSite);
            }
            else
            {
                return String.Empty;
            }
        }

        public virtual IDataPointStyleOption _style()
        {
            return null;
        }

        /// <summary>
        /// Works as getter and setter in one: called with no arguments it returns the current
        /// state, otherwise it stores the first argument and returns it, and it ignores any further
        /// arguments.
        /// </summary>
        public bool _selected(params bool[] value)
        {
            if (value.Length == 0)
            {
                return ___selected;
            }
            else
            {
                if (___selected != value.FirstOrDefault())
                {
                    ___selected = value.FirstOrDefault();
                }
                return value.FirstOrDefault();
            }
        }

        /// <summary>
        /// Replaces the item with the given object through the virtual item property.
        /// </summary>
        public void _assign(object props)
        {
            this.item = props;
        }
    }
}
