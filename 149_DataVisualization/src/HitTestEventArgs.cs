/*
 * Holds the result of a chart hit test: the tested point plus what was found there, meaning the
 * model, plot, element and its element types, and optionally a selection and a field. The setters
 * and the constructor are internal, so only the library can fill these values in.
 */
using DataVisualization.core;
using DataVisualization.models;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    public class HitTestEventArgs : EventArgs
    {
        public PointF hitPoint { get; internal set; }
        public IModel model { get; internal set; }
        internal _PlotView plot { get; set; }
        public object element { get; internal set; }
        public List<ElementType> elementType { get; internal set; }
        public _SelectionAdorners selection { get; internal set; }
        public string field { get; internal set; }

        internal MotionEvent montionEvent { get; set; }

        /// <summary>
        /// selection and field default to null. montionEvent is not set here and stays null unless
        /// it is assigned afterwards.
        /// </summary>
        internal HitTestEventArgs(PointF pt, IModel model, _PlotView plot, object element, List<ElementType> elementype, _SelectionAdorners selection = null, string field = null)
        {
            this.hitPoint = pt;
            this.model = model;
            this.plot = plot;
            this.element = element;
            this.elementType = elementype;
            this.selection = selection;
            this.field = field;

        }
    }
}
