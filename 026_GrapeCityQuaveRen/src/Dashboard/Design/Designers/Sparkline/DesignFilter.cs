/*
 * Adapts report Filter objects for a property grid. Each FilterDesigner reads and writes straight
 * through to the Filter it wraps, and converts the filter expression to and from a plain string.
 * FilterCollection builds one wrapper for each filter in the sequence it is given.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Dashboard.Design.Designers.Sparkline
{
    internal sealed class FilterDesigner
    {
        /// <summary>
        /// This is the wrapped filter. Every property below reads from it or writes to it, so grid
        /// edits show up in the report model at once.
        /// </summary>
        public readonly Filter Filter;

        public FilterDesigner(Filter filter)
        {
            this.Filter = filter;
        }

        public FilterOperator Operator
        {
            get { return this.Filter.Operator; }
            set { this.Filter.Operator = value; }
        }

        [Editor(typeof(FilterValueCollectionDesigner), typeof(UITypeEditor))]
        public ExpressionInfoCollection FilterValues
        {
            get { return this.Filter.FilterValues; }
        }

        public string FilterExpression
        {
            get { return (string)this.Filter.FilterExpression; }
            set { this.Filter.FilterExpression = (ExpressionInfo)value; }
        }
    }

    internal sealed class FilterCollection : List<FilterDesigner>
    {
        public FilterCollection(IEnumerable<Filter> filters)
        {
            // The source sequence is enumerated once, here. Filters added to it later get no
            // wrapper.
            AddRange(filters.Select(item => new FilterDesigner(item)));
        }
    }
}
