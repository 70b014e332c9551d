/*
 * Turns a color or size encoding option whose field resolves to a binned data field into a legend
 * definition for binned, itemized ranges. The builder first classifies the option with
 * _legendType. It then builds the bin field definition and the sort definition from the plot's
 * data schema, and wraps them with a _BinItemizedRangeLegendBuilder over the given adopter. The
 * resulting definition reaches its numeric field through the bin definition's original field. It
 * compares equal only to another instance of its own class that the base comparison also accepts.
 */
using System.Linq;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BinItemizedRangeLegendEncodingDefinition : _NumbericBaseLegendEncodingDefinition
    {
        public _BinItemizedRangeLegendEncodingDefinition
                (IPlotDefinition plotDefinition, LegendType type, IBinDataFieldDefinition fieldDefinition, Aggregate aggregate, ISortDefinition sortDefinition, ILegendDataModelBuilder legendDataModelBuilder)
                : base(plotDefinition, type, _PalettesLegendConst.a(925, 6969), fieldDefinition, aggregate, sortDefinition, legendDataModelBuilder)
        {

        }

        /// <summary>
        /// Walks from the bin field definition to its bin data field and then to the field that was
        /// binned. Returns null when that original field is not a _NumberDataField, so callers must
        /// handle a legend with no numeric field.
        /// </summary>
        public override INumberDataField _numberFieldInfo()
        {
            var field = _binFieldDefinition().binDataField().originalField();
            if(field is _NumberDataField)
            {
                return field as INumberDataField;
            }
            return null;
        }

        public IBinDataFieldDefinition _binFieldDefinition()
        {
            return _fieldDefinition() as IBinDataFieldDefinition;
        }

        /// <summary>
        /// Adds only a class check on top of the base comparison: a definition of any other class
        /// is unequal even if the base would accept it.
        /// </summary>
        public override bool equalsWith(ILegendDefinition definition)
        {
            if (this == definition)
            {
                return true;
            }
            if (definition is _BinItemizedRangeLegendEncodingDefinition)
            {
                return base.equalsWith(definition as _BinItemizedRangeLegendEncodingDefinition);
            }
            return false;
        }

    }

    public class _BinItemizedRangeLegendEncodingDefinitionBuilder : _LegendEncodingDefinitionBuilder
    {

        /// <summary>
        /// Returns null for shape, background color and lightness options, for options matching
        /// none of the five legend interfaces, for a color or size option with no field, and when
        /// the field does not build into an IBinDataFieldDefinition.
        /// </summary>
        public override ILegendDefinition _buildLegendDefinition(IPlotDefinition plotDefinition, IEncodingOption option, ILegendAdopter adopter, IEncodingsDefinitionContext context, IConfigPluginOption pluginOption)
        {
            var optionLegendType = _legendType(option);
            if (!optionLegendType.HasValue)
            {
                return null;
            }

            var legendType = optionLegendType.Value;
           
            ISortDefinition definition;
            IDataFieldDefinition definition2;

            // The color and size branches differ only in the option interface that sort and
            // aggregate are read from. In both, Aggregate.Min is passed as the default to
            // _toNonNullEnum for the option's aggregate.
            if ((optionLegendType == LegendType.Color) && 
                        (option.field != null))
            {
                var optionValue = option as IColorEncodingOption;
                definition2 = _BinDataFieldDefinitionBuilder._binDataFieldDefinitionBuilder._buildDataFieldDefinition(option.field, plotDefinition._dataSchema, option.label);
                definition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(optionValue.sort, plotDefinition._dataSchema, option.field, null);
                if ((definition2 != null) && (definition2 is IBinDataFieldDefinition))
                {
                    var fieldDefinition = definition2 as IBinDataFieldDefinition;
                    return new _BinItemizedRangeLegendEncodingDefinition(plotDefinition, legendType, fieldDefinition, _NativeExtension._toNonNullEnum<Aggregate>(optionValue.aggregate, Aggregate.Min), definition, new _BinItemizedRangeLegendBuilder(adopter));
                }
            }
            else if ((optionLegendType == LegendType.Size) && 
                        (option.field != null))
            {
                var optionValue = option as ISizeEncodingOption;
                definition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(optionValue.sort, plotDefinition._dataSchema, option.field, null);
                definition2 = _BinDataFieldDefinitionBuilder._binDataFieldDefinitionBuilder._buildDataFieldDefinition(option.field, plotDefinition._dataSchema, option.label);
                if ((definition2 != null) && (definition2 is IBinDataFieldDefinition))
                {
                    var fieldDefinition = definition2 as IBinDataFieldDefinition;
                    return new _BinItemizedRangeLegendEncodingDefinition(plotDefinition, legendType, fieldDefinition, _NativeExtension._toNonNullEnum<Aggregate>(optionValue.aggregate, Aggregate.Min), definition, new _BinItemizedRangeLegendBuilder(adopter));
                }
            }
            return null;
        }

        public static readonly _BinItemizedRangeLegendEncodingDefinitionBuilder _legendEncodingDefinitionBuilder =
                                                        new _BinItemizedRangeLegendEncodingDefinitionBuilder();
       
    }
}
