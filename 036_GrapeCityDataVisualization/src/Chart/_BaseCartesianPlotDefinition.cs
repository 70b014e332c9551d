/*
 * Keeps a cartesian plot's value and detail encoding lists, and answers axis questions from the
 * plot config. _buildEncodings reads _encodingsDefinition and fills _values and _details.
 * _valueDefinitions, _detailDefinitions and _isStack only read those fields, so they see null
 * until _buildEncodings has run. _isMirror and _getCoordinateSystemType instead read axisMode and
 * swapAxes from _plotConfigOption, along with the raw detail and category encodings, so they don't
 * need that build step.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    /// <summary>
    /// 基础的 cartesian 绘图定义。
    /// </summary>
    /// <typeparam name="TLayoutDefinition">布局定义 <see cref="_BaseCartesianPlotDefinition{TLayoutDefinition}._layoutDefinition" />。</typeparam>
    public abstract partial class _BaseCartesianPlotDefinition<TLayoutDefinition> : _BasePlotDefinition<TLayoutDefinition, ICartesianEncodingsDefinition>, ICartesianPlotDefinition, IPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        /// <summary>
        /// 返回一个布尔值，表示第一个详细编码是否是堆叠分组的。
        /// </summary>
        /// <returns>一个布尔值，如果返回 <see langword="true"/>，表示是堆叠的，否则不是。</returns>
        public bool _isStack()
        {
            // Reads the list that _buildEncodings builds; before that call it is null, and the
            // next check treats null as no details.
            List<ISingleDataFieldDetailEncodingDefinition> _details = this._detailDefinitions();
            // Goes on only when the list exists and has at least one entry; a null or empty list
            // falls through to false.
            if (!(((_details != null) ? 1 : 0) == 0 || (_details.Count <= 0)))
            {
                // Only the first entry decides, so a stack-group detail at index 1 or later does
                // not make the plot stacked.
                if (_details.get(0) as IStackGroupDetailEncodingDefintion != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 表示一个查看视觉元素Z次排序比较器。
        /// </summary>
        public IComparer<IView> _visualViewOrderComparer
        {
            get
            {
                return this._sorting__;
            }
            private set
            {
                this._sorting__ = value;
            }
        }

        /// <summary>
        /// 返回值的值定义。
        /// </summary>
        /// <returns>返回 <see cref="IValueEncodingDefinition"/> 列表。如果有多个，表示多个值，如果为空，表示没有值编码。</returns>
        public IValueEncodingDefinition[] _valueDefinitions()
        {
            // Returns the stored array without copying it; it is empty when there are no value
            // encodings and null before the first build.
            return this._values;
        }

        /// <summary>
        /// 返回详细数据编码的定义列表。
        /// </summary>
        /// <returns>返回 <see cref="ISingleDataFieldDetailEncodingDefinition"/> 列表。</returns>
        public List<ISingleDataFieldDetailEncodingDefinition> _detailDefinitions()
        {
            // Returns the same list instance that _isStack reads, so a caller that changes it also
            // changes that result.
            return this._details;
        }

        /// <summary>
        /// 创建空的编码定义。
        /// </summary>
        /// <returns>返回 <see cref="ICartesianEncodingsDefinition"/>接口。</returns>
        protected override ICartesianEncodingsDefinition _createEmptyEncodingsDefinition()
        {
            // Passes fresh empty lists for the collection arguments and null for the rest, so an
            // empty definition carries empty lists rather than null for code that iterates them.
            return new _CartesianEncodingsDefinition(null, new List<IDetailEncodingDefinition>(), new List<IValueEncodingDefinition>(), null, null, null, null, null, new List<IAggregateFieldEncodingDefinition>(), new List<IAggregateFieldEncodingDefinition>());
        }

        /// <summary>
        /// 创建编码定义，计算 Details 和 Values 两个编码。
        /// </summary>
        protected void _buildEncodings()
        {
            List<IValueEncodingDefinition> _values = null;
            ICartesianEncodingsDefinition _cartesianEncodingsDefinition = this._encodingsDefinition;
            // Because _values starts as null, this takes the encodings' value list whenever that
            // list is non-null.
            if ((_values == null) && (_cartesianEncodingsDefinition._valueEncodingDefinitions != null))
            {
                _values = _cartesianEncodingsDefinition._valueEncodingDefinitions;
            }
            // A missing or empty value list gives an empty array, never null.
            if ((_values == null) || (_values.Count <= 0))
            {
                this._values = new IValueEncodingDefinition[0];
            }
            else if (_cartesianEncodingsDefinition._getCategoryEncodingDefinition() != null)
            {
                // When a category encoding is present, every value encoding is kept in its
                // original order.
                this._values = _values.toArray();
            }
            else
            {
                // Without a category, value encodings are split: those that implement
                // IXyStyleValueEncodingDefinition go to _bars and the rest go to _lines, and only
                // one group is kept.
                List<IValueEncodingDefinition> _bars = new List<IValueEncodingDefinition>();
                List<IValueEncodingDefinition> _lines = new List<IValueEncodingDefinition>();
                for (int _i = 0; _i < _values.Count; _i++)
                {
                    IValueEncodingDefinition _valueEncodingDefinition = _values[_i];
                    if (_valueEncodingDefinition as IXyStyleValueEncodingDefinition != null)
                    {
                        _bars.push(_valueEncodingDefinition);
                    }
                    else
                    {
                        _lines.push(_valueEncodingDefinition);
                    }
                }
                // The xy-style group wins whenever it has any member. For example, values [A(xy),
                // B, C(xy)] keep [A, C] and drop B, while [B, C] has no xy-style member and keeps
                // both.
                if (_bars.Count > 0)
                {
                    this._values = _bars.toArray();
                }
                else
                {
                    this._values = _lines.toArray();
                }
            }
            // _details is rebuilt on every call, so repeated builds don't pile up entries.
            this._details = new List<ISingleDataFieldDetailEncodingDefinition>();
            if (!((_cartesianEncodingsDefinition._detailEncodingDefinitions == null) || (_cartesianEncodingsDefinition._detailEncodingDefinitions.Count <= 0)))
            {
                var _list = _cartesianEncodingsDefinition._detailEncodingDefinitions;
                for (int _i = 0, _count = _list.Count; _i < _count; _i++)
                {
                    IDetailEncodingDefinition _e = _list[_i];
                    // Details that don't implement ISingleDataFieldDetailEncodingDefinition are
                    // dropped, so index 0 in _isStack means the first single-field detail, not the
                    // first detail overall.
                    if (_e as ISingleDataFieldDetailEncodingDefinition != null)
                    {
                        ISingleDataFieldDetailEncodingDefinition _detailEncodingDefinition = _e as ISingleDataFieldDetailEncodingDefinition;
                        this._details.push(_detailEncodingDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// 返回一个布尔值，表示图表是否是镜像模式显示的。
        /// </summary>
        /// <returns>一个布尔值，如果返回 <see langword="true"/>，表示是镜像显示，否则不是。</returns>
        protected bool _isMirror()
        {
            // Only XY mode without swapped axes can be mirrored; radial, polar or swapped layouts
            // return false at once.
            if (!((this._plotConfigOption.axisMode == AxisMode.XY) && (this._plotConfigOption.swapAxes == false)))
            {
                return false;
            }
            // Checks the raw detail encodings rather than the filtered _details, so a detail
            // grouped as Stack counts at any position; a category encoding must also be present.
            return (this._encodingsDefinition._detailEncodingDefinitions.filter<IDetailEncodingDefinition>(_e => _e._group == global::GrapeCity.DataVisualization.Options.Group.Stack).Count > 0) && (this._encodingsDefinition._getCategoryEncodingDefinition() != null);
        }

        /// <summary>
        /// 返回图表的坐标系模式。
        /// </summary>
        /// <returns>返回枚举 <see cref="Options.AxisMode"/>。</returns>
        public Options.AxisMode _getAxisMode()
        {
            return this._plotConfigOption.axisMode;
        }

        /// <summary>
        /// 虚方法，获取图表的坐标系类型。
        /// </summary>
        /// <returns>返回类型。</returns>
        public override string _getCoordinateSystemType()
        {
            // The mirror check runs first, and a literal is then chosen by Radial, Polar or any
            // other mode.
            AxisMode mode = this._plotConfigOption.axisMode;
            if (this._isMirror() == true)
            {
                if (mode == AxisMode.Radial)
                {
                    return "";
                }
                else if (mode == AxisMode.Polar)
                {
                    return "";
                }
                else
                {
                    return "";
                }
            }
            else
            {
                if (mode == AxisMode.Radial)
                {
                    return "";
                }
                else if (mode == AxisMode.Polar)
                {
                    return "";
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// 虚方法，获取 DataModel 的类型。
        /// </summary>
        /// <returns>返回类型。</returns>
        public override string _getDataModelType()
        {
            return "";
        }

        /// <summary>
        /// Single-field detail encodings filtered by _buildEncodings; null before the first build.
        /// </summary>
        private List<ISingleDataFieldDetailEncodingDefinition> _details;
        /// <summary>
        /// Value encodings chosen by _buildEncodings; empty when there are none, null before the
        /// first build.
        /// </summary>
        private IValueEncodingDefinition[] _values;
        /// <summary>
        /// Backing field for _visualViewOrderComparer, which has a private setter.
        /// </summary>
        private IComparer<IView> _sorting__;
    }
}
