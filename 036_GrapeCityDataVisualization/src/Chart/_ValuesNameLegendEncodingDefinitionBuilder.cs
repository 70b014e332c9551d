/*
 * Turns a color encoding option whose field text starts with the "__Columns" marker into a
 * values-name legend definition for cartesian plots. _buildLegendDefinition checks the plot type,
 * legend type, field and context, splits the field text into names with _buildValuesName, and
 * drops the marker. It passes the remaining names to _getDataFieldDefinitionUsedInValuesName,
 * which collects the matching data field definitions from the detail, category and X value
 * encodings. The fields found, together with a sort definition from the option, go into the new
 * definition, and an option that fails any check yields null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    /// <summary>
    /// Represents a plugin, generates ValuesNameLegendEncodingDefinition for encoding ValueEncodingDefinitions.
    /// </summary>
    public class _ValuesNameLegendEncodingDefinitionBuilder : _LegendEncodingDefinitionBuilder, IPlugin, IQueryInterface
    {
        /// <summary>
        /// <code> Represents the default instence of _ValuesNameLegendEncodingDefinitionBuilder.</code>
        /// </summary>
        public static readonly _ValuesNameLegendEncodingDefinitionBuilder _defaultPlugin = new _ValuesNameLegendEncodingDefinitionBuilder();

        /// <summary>
        /// <code>Represent the name of ValuesNameEncodingDefinition in the encoding options.</code>
        /// </summary>
        private readonly string valuesName;

        /// <summary>
        /// <code> Gets the name of ValuesNameLegendEncodingDefinitionBuilder. </code>
        /// </summary>
        public string name
        {
            // Name, type and priority are assigned once in the constructor, and the private
            // setters keep them from being changed from outside.
            get;
            private set;
        }

        /// <summary>
        /// <code> Gets the type of ValuesNameLegendEncodingDefinitionBuilder. </code>
        /// </summary>
        public string type
        {
            get;
            private set;
        }

        /// <summary>
        /// <code> Gets the priority of ValuesNameLegendEncodingDefinitionBuilder. </code>
        /// </summary>
        public double priority
        {
            get;
            private set;
        }

        /// <summary>
        /// <code> Constructor. </code>
        /// </summary>
        public _ValuesNameLegendEncodingDefinitionBuilder()
        {
            // This marker must be the first bar-separated entry of the field text, and it is
            // removed before the remaining entries are matched against field names.
            this.valuesName = "__Columns";
            this.name = "ValuesNameLegendEncodingDefinition";
            this.type = "LegendEncodingDefinitionBuilder";
            this.priority = 1;
        }

        private List<string> _buildValuesName(string text)
        {
            // Splits on bars through the escaped-character utility, then trims and normalizes each
            // part in place; for example "__Columns | Region|Year" becomes the entries
            // "__Columns", "Region" and "Year" when normalizing leaves plain names as they are.
            List<string> fields= _EscapedCharacterStringUtility._split(text, "|");
            for(int i = 0; i < fields.Count; i++)
            {    
                string field = _EscapedCharacterStringUtility._trim(fields.get(i));
                fields.set(i, _EscapedCharacterStringUtility._normalize(field));
            }
            return fields;
        }

        private List<IDataFieldDefinition> _getDataFieldDefinitionUsedInValuesName(List<string> valuesName, List<IDetailEncodingDefinition> detailEncodingDefinitions, 
        ICategoryEncodingDefinition categoryEncodingDefinition, List<IValueEncodingDefinition> valuesEncodingDefinions)
        {
            // A null or empty name list returns null rather than an empty list, and the caller
            // treats both cases the same way.
            if(valuesName != null && valuesName.Count > 0)
            {
                // Only single-field detail encodings can match, and the result keeps the order of
                // the detail encodings, not the order of the names.
                List<IDetailEncodingDefinition> _sortDetailEncodingDefinition = detailEncodingDefinitions.filter(_d=>
                {
                    if(_d is ISingleDataFieldDetailEncodingDefinition)
                    {
                        ISingleDataFieldDetailEncodingDefinition singleDefinition = (ISingleDataFieldDetailEncodingDefinition)_d;
                        return valuesName.indexOf(singleDefinition._dataFieldDefinition._dataField._name) != -1;
                    }
                    else
                    {
                        return false;
                    }
                });
                List<IDataFieldDefinition> dataFieldDefinitions = _sortDetailEncodingDefinition.map(_d => (_d as ISingleDataFieldDetailEncodingDefinition)._dataFieldDefinition);
                // A null category skips straight to the X field search.
                if(categoryEncodingDefinition != null)
                {
                    // A hierarchical category adds each listed level field and returns at once, so
                    // the X fields of the value encodings are not searched in that case.
                    if(categoryEncodingDefinition is IHierarchicalCategoryEncodingDefinition)
                    {
                        foreach(IDataFieldDefinition _dataFieldDefinition in (categoryEncodingDefinition as IHierarchicalCategoryEncodingDefinition)._dataFieldDefinitions)
                        {
                            if(valuesName.indexOf(_dataFieldDefinition._dataField._name) != -1)
                            {
                                dataFieldDefinitions.push(_dataFieldDefinition);
                            }
                        }
                        return dataFieldDefinitions;
                    }
                }
                // This is reached when the category is null or not hierarchical. The scan stops at
                // the first XY value encoding whose X field is listed, so at most one X field is
                // added. For names "Region" and "Date", with a single-field detail on Region and
                // an X field Date, the result is Region and then Date.
                foreach(IValueEncodingDefinition valueEncodingDefinition in valuesEncodingDefinions)
                {
                    if(valueEncodingDefinition is IXyValueEncodingDefinition)
                    {
                        IXFieldEncodingDefinition xfieldEncodingDefinition = (valueEncodingDefinition as IXyValueEncodingDefinition)._getXFieldEncodingDefinition();
                        if(xfieldEncodingDefinition != null)
                        {
                            if(xfieldEncodingDefinition._getXDataFieldDefinition() != null)
                            {
                                if(valuesName.indexOf(xfieldEncodingDefinition._getXDataFieldDefinition()._dataField._name) != -1)
                                {
                                    dataFieldDefinitions.push(xfieldEncodingDefinition._getXDataFieldDefinition());
                                    return dataFieldDefinitions;
                                }
                            }
                        }
                    }
                }
                return dataFieldDefinitions;
            }
            return null;
        }

        /// <summary>
        /// <para> Builds legend definition when option matches given conditions. </para>
        /// </summary>
        /// <param name="plotDefinition"> The plot definition. </param>
        /// <param name="option"> The encoding option. </param>
        /// <param name="adopter"> The legend adopter. </param> 
        /// <param name="context"> The encodings definition context. </param>
        /// <param name="pluginOption"> The plugin of legend encoding definition. </param>
        /// <returns> Return the definition if builder matches given conditions and definition built; return null otherwise. </returns>
        public override ILegendDefinition _buildLegendDefinition(IPlotDefinition plotDefinition, IEncodingOption option, ILegendAdopter adopter, IEncodingsDefinitionContext context, IConfigPluginOption pluginOption)
        {
            if(plotDefinition is ICartesianPlotDefinition)
            {
                // Only color legends are built here, so a missing or different legend type returns
                // null.
                LegendType? type = _legendType(option);
                if(!(type.HasValue))
                {
                    return null;
                }
                if(type.Value != LegendType.Color)
                {
                    return null;
                }
                // A null field means there is no values-name text to parse, so no definition is
                // built.
                if(option.field != null)
                {
                    if(context is ICartesianEncodingsDefinitionContext)
                    {
                        IColorEncodingOption colorOption = option as IColorEncodingOption;
                        ICartesianEncodingsDefinitionContext cartesianContext = context as ICartesianEncodingsDefinitionContext;
                        List<string> valuesName = _buildValuesName(option.field);
                        List<IDetailEncodingDefinition> detailEncodingDefinitions = cartesianContext._detailEncodingDefinitions;
                        ICartesianCategoryEncodingDefinition categoryEncodingDefinition = cartesianContext._categoryEncodingDefinition;
                        List<IValueEncodingDefinition> valuesEncodingDefinitions = cartesianContext._valueEncodingDefinitions;
                        // The marker check is exact and looks only at the first entry, so
                        // "Region|__Columns" does not qualify.
                        if(valuesName.Count > 0 && valuesName.get(0) == this.valuesName)
                        {
                            // Removing the marker leaves just the field names; if none remain, the
                            // helper gets an empty list and returns null.
                            valuesName.shift();
                            List<IDataFieldDefinition> dataFieldDefinitions = _getDataFieldDefinitionUsedInValuesName(valuesName, detailEncodingDefinitions, 
                            categoryEncodingDefinition, valuesEncodingDefinitions);
                            // The sort definition is built from the option's sort against the
                            // plot's data schema, whether or not any fields were found.
                            ISortDefinition sortDefinition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(colorOption.sort, plotDefinition._dataSchema, null, null);
                            if(dataFieldDefinitions != null)
                            {
                                if(dataFieldDefinitions.Count > 0)
                                {
                                    return new _ValuesNameLegendEncodingDefinition(plotDefinition, valuesEncodingDefinitions, dataFieldDefinitions, sortDefinition, new _ValuesNameLegendBuilder(adopter));
                                }
                            }
                            // Null and empty field results both reach this line and give a
                            // definition with an empty field list; field text of "__Columns" alone
                            // ends here.
                            return new _ValuesNameLegendEncodingDefinition(plotDefinition, valuesEncodingDefinitions, new List<IDataFieldDefinition>(), sortDefinition, new _ValuesNameLegendBuilder(adopter));
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// <code> Determines if the given interface queue is supported. </code>
        /// </summary>
        /// <param name="name"> The name of interface queue. </param>
        /// <returns> The interface queue.  </returns>
        public override IQueryInterface queryInterface(string name)
        {
            // Names are compared exactly, so any other interface name, including one that differs
            // only in casing, gets null.
            if(name == "ILegendEncodingDefinitionBuilder" || name == "IPlugin")
            {
                return this as IQueryInterface;
            }
            return null;
        }
    }
}
