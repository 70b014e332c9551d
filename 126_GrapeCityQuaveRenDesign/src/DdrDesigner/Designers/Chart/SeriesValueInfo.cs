/*
 * Pairs a fixed label with an editable expression for one chart series value, and wraps an array
 * of such pairs in a read-only collection indexed by position. The attributes on Value let a
 * property grid show and edit the expression.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
    internal class SeriesValueInfo
    {
        readonly string _label;
        ExpressionInfo _value;

        public SeriesValueInfo(string label, ExpressionInfo value)
        {
            _label = label;
            _value = value;
        }

        public string Label
        {
            get
            {
                return _label;
            }
        }

        /// <summary>
        /// The converter handles the expression's text form, and the UITypeEditor supplies the
        /// editing UI in the property grid.
        /// </summary>
        [TypeConverter(typeof(StringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
    }

    internal sealed class SeriesValueInfoCollection : System.Collections.ReadOnlyCollectionBase
    {
        public SeriesValueInfoCollection(SeriesValueInfo[] seriesValues) : base()
        {
            // ArrayList.AddRange throws on a null array; it copies element references, so later
            // changes to the array do not change which items the collection holds.
            InnerList.AddRange(seriesValues);
        }

        public SeriesValueInfo this[int index]
        {
            get
            {
                // Each read casts the stored object back, since the base class keeps items in an
                // untyped list.
                return (SeriesValueInfo)InnerList[index];
            }
        }
    }
}
