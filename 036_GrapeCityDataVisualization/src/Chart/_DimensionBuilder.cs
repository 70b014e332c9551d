/*
 * Builds a dimension from an encoding definition and an optional axis option, choosing its key
 * data fields and its value scale type. build starts from the axis's explicit scale type, or else
 * from the default that _getDefaultScaleType derives. It then forces category for cartesian
 * category encodings without a date mode, and switches number or log to ordinal when the X field
 * holds dates. _getKeyFieldDefinitions picks the fields by encoding kind and throws when none
 * applies.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DimensionBuilder
    {
        public IDimension build(IEncodingDefinition encodingDefinition, IAxisOption axisOption)
        {
            // A missing encoding definition gives a dimension with no fields, a number scale and
            // no label, without reading the axis option.
            if (encodingDefinition == null)
                return new _Dimension(new _DimensionDefinition(
                    null,
                    new List<IDataFieldDefinition>(),
                    ValueScaleType.number), null);

            // Only identifier encodings supply a label; for all others it stays null.
            string label = null;
            if (encodingDefinition is IIdentifierEncodingDefinition)
                label = (encodingDefinition as IIdentifierEncodingDefinition)._getLabel();

            // Key fields are resolved before the scale type, so an encoding that matches no
            // key-field rule throws here even when the axis sets a scale type.
            var keyFieldDefinitions = this._getKeyFieldDefinitions(encodingDefinition);

            // An axis scale type, when present, wins over the default derived from the encoding.
            var scaleType = (axisOption?.scale != null && axisOption.scale.type.HasValue
                ? axisOption.scale.type.Value
                : _getDefaultScaleType(encodingDefinition));

            // This check runs after the axis override, so a cartesian category encoding without a
            // date mode is category even when the axis asks for number or log.
            if(encodingDefinition is ICartesianCategoryEncodingDefinition
                && !(encodingDefinition as ICartesianCategoryEncodingDefinition)._dateMode.HasValue)
            {
                scaleType = ValueScaleType.category;
            }

            // Only number and log scales are converted, so an axis set to log over an X field of
            // dates also ends up ordinal.
            if (scaleType == ValueScaleType.number || scaleType == ValueScaleType.log)
            {
                var xfieldEncodingDefinition = (encodingDefinition is IXFieldEncodingDefinition ? encodingDefinition as IXFieldEncodingDefinition : null);
                if (xfieldEncodingDefinition != null)
                {
                    if (xfieldEncodingDefinition._getXDataFieldDefinition() != null
                        && xfieldEncodingDefinition._getXDataFieldDefinition()._dataField._type() == DataType.Date)
                    {
                        // 为了存储坐标轴上所记录的数值主值(datetime)类型字段，将 ValueScaleType.number 转换为 ValueScaleType.ordinal
                        scaleType = ValueScaleType.ordinal;
                    }
                }
            }

            return new _Dimension(new _DimensionDefinition(
                encodingDefinition,
                keyFieldDefinitions,
                scaleType
            ), label);
        }

        /// <summary>
        /// The encoding kinds are tested in a fixed order and the first rule that matches returns.
        /// A definition that fits none of the rules gets category.
        /// </summary>
        public static ValueScaleType _getDefaultScaleType(IEncodingDefinition encodingDefinition)
        {
            // For cartesian category encodings, a missing date mode or any sort definition means
            // category. A date mode without a sort definition means ordinal.
            if(encodingDefinition is ICartesianCategoryEncodingDefinition categorialEncodingDefinition)
            {
                if(categorialEncodingDefinition._dateMode==null
                    || categorialEncodingDefinition._sortDefinition!=null)
                {
                    return ValueScaleType.category;
                }

                return ValueScaleType.ordinal;
            }

            if(encodingDefinition is IXyValueEncodingDefinition xyValueEncodingDefinition)
            {
                if(xyValueEncodingDefinition._getDataFieldDefinition()!=null
                    && xyValueEncodingDefinition._getDataFieldDefinition()._dataField._type() != DataType.Number
                    && xyValueEncodingDefinition._getDataFieldDefinition()._dataField._type() != DataType.Date)
                {
                    return ValueScaleType.number;
                }
            }

            if(encodingDefinition is IAggregateValueEncodingDefinition aggregateValueEncodingDefinition)
            {
                if (aggregateValueEncodingDefinition._getDataFieldDefinition() != null)
                {
                    if (!((aggregateValueEncodingDefinition._getDataFieldDefinition()._dataField._type() == DataType.Number
                            || aggregateValueEncodingDefinition._getDataFieldDefinition()._dataField._type() == DataType.Date)
                        && aggregateValueEncodingDefinition._getAggregate() == Aggregate.average))
                    {
                        return ValueScaleType.number;
                    }
                }
            }

            // Range encodings always use a number scale.
            if (encodingDefinition is IRangeValueEncodingDefinition aggregateRangeValueEncodingDefinition)
            {
                return ValueScaleType.number;
            }

            if (encodingDefinition is IXFieldEncodingDefinition xfieldEncodingDefinition)
            {
                if (xfieldEncodingDefinition._getXDataFieldDefinition() != null)
                {
                    // For X field encodings, a Date field gives ordinal.
                    if (xfieldEncodingDefinition._getXDataFieldDefinition()._dataField._type() == DataType.Date)
                    {
                        return ValueScaleType.ordinal;
                    }
                    else
                    if (xfieldEncodingDefinition._getXDataFieldDefinition()._dataField._type() != DataType.Number
                        && xfieldEncodingDefinition._getXDataFieldDefinition()._dataField._type() != DataType.Date)
                    {
                        return ValueScaleType.number;
                    }
                }
            }

            return ValueScaleType.category;
        }

        /// <summary>
        /// Picks the fields that key this dimension's values, checked in this order: all data
        /// fields of a cartesian category encoding, the single data field of an xy or aggregate
        /// encoding, the X field, or the lower and upper fields of a range encoding.
        /// </summary>
        private List<IDataFieldDefinition> _getKeyFieldDefinitions(IEncodingDefinition encodingDefinition)
        {
            if (encodingDefinition is ICartesianCategoryEncodingDefinition)
            {
                return (encodingDefinition as ICartesianCategoryEncodingDefinition)._dataFieldDefinitions;
            }

            if (encodingDefinition is IXyValueEncodingDefinition)
            {
                var yEncodingDefinition = encodingDefinition as IXyValueEncodingDefinition;
                if (yEncodingDefinition._getDataFieldDefinition() != null)
                {
                    return new List<IDataFieldDefinition>() {
                        yEncodingDefinition._getDataFieldDefinition()
                    };
                }
            }

            if (encodingDefinition is IXFieldEncodingDefinition)
            {
                var xEncodingDefinition = encodingDefinition as IXFieldEncodingDefinition;
                if (xEncodingDefinition._getXDataFieldDefinition() != null)
                {
                    return new List<IDataFieldDefinition>() {
                        xEncodingDefinition._getXDataFieldDefinition()
                    };
                }
            }

            if (encodingDefinition is IAggregateValueEncodingDefinition)
            {
                var aggregateEncodingDefinition = encodingDefinition as IAggregateValueEncodingDefinition;
                if (aggregateEncodingDefinition._getDataFieldDefinition() != null)
                {
                    return new List<IDataFieldDefinition>() {
                        aggregateEncodingDefinition._getDataFieldDefinition()
                    };
                }
            }

            if(encodingDefinition is IRangeValueEncodingDefinition)
            {
                var rangeEncodingDefinition = encodingDefinition as IRangeValueEncodingDefinition;
                if (rangeEncodingDefinition._lowerFieldDefinition != null)
                {
                    return new List<IDataFieldDefinition>() {
                        rangeEncodingDefinition._lowerFieldDefinition,
                        rangeEncodingDefinition._upperFieldDefinition,
                    };
                }
                
            }

            // Reaching here means no rule applied: either the encoding is of none of these kinds,
            // or the field each matching kind checks is null. The caller then gets an AssertError.
            throw new AssertError(ErrorCode.error_default);
        }
    }
}
