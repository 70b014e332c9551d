/*
 * Turns a chart's encoding options into the definition objects a Sankey plot uses.
 * _SankeyEncodingsDefinitionBuilder fills a _SankeyEncodingsDefinitionContext in a fixed order:
 * the category pair first, then details, then the base class encodings, then values. It then
 * copies the context into a _SankeyEncodingsDefinition. The category pair comes from
 * _SankeyCategoryEncodingDefinitionBuilder, which splits the category field string into a "from"
 * field and a "to" field. The Sankey builder overrides every legend hook shown here to return
 * null, and the detail list it builds is always empty.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    ///    <para>UID[doc-_SankeyCategoryEncodingDefinitionBuilder]
    /// A class instance of which is used to create an ISankeyCategories.
    /// </para>
    /// </summary>
    public class _SankeyCategoryEncodingDefinitionBuilder : ICategoryEncodingDefinitionBuilder<ISankeyCategoryEncodingDefinition>
    {
        /// <summary>
        ///    <para>UID[doc-member-_SankeyCategoryEncodingDefinitionBuilder._buildCategoryEncodingDefinition(2)]
        /// Build a ISankeyCategoryEncodingDefinition from an ICategoryEncodingOption.
        /// </para>
        /// </summary>
        public ISankeyCategoryEncodingDefinition _buildCategoryEncodingDefinition(IPlotDefinition plotDefinition, ICategoryEncodingOption option) 
        {
            // Both fields start as null; only the strict branch assigns these locals, while the
            // non-strict branch uses its own locals.
            IDataFieldDefinition fromFieldDefinition = null;
            IDataFieldDefinition toFieldDefinition = null;
            // A missing or empty field string means the plot has no category pair, so the caller
            // receives null rather than an error.
            if (option.field == null || option.field.Length == 0)
            {
                return null;
            }

            // The field string is split on commas by a helper whose name marks it as escape-aware.
            // For "Source,Target" the first entry is the "from" field and the second is the "to"
            // field.
            var ss =  _EscapedCharacterStringUtility._split(option.field, ",");
            
            // Strict mode turns a malformed field list into an OptionError, while non-strict mode
            // quietly returns null.
            if (this.isStrict(option))
            {
                // Strict mode accepts only a split with exactly three entries. It builds the pair
                // from entries 0 and 1 and does not read entry 2.
                if(ss.Count == 3)
                { 
                    toFieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(ss.get(1),plotDefinition._dataSchema,null);
                    fromFieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(ss.get(0), plotDefinition._dataSchema, null);

                    return new _SankeyCategoryEncodingDefinition(plotDefinition, fromFieldDefinition, toFieldDefinition, option.excludeNulls);
                }
                        // Reached in strict mode whenever the split count is anything other than
                        // three, with the raw field string attached to the error.
                        throw new OptionError(ErrorCode.Sankey_Category, option.field);                
            }
            else
            {
                // Non-strict mode needs at least two entries. Any entries beyond the second are
                // ignored.
                if (ss.Count > 1)
                {
                    // Each entry is checked for null before it is resolved against the plot's data
                    // schema, and a null entry leaves its side null.
                    var from = ArrayExtension.get(ss, 0) == null ? null : _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(ArrayExtension.get(ss, 0), plotDefinition._dataSchema, null);
                    var to =  ArrayExtension.get(ss,1) == null ? null: _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(ArrayExtension.get(ss,1), plotDefinition._dataSchema , null);
                    // If either side fails to resolve, control falls through to the final return
                    // null.
                    if (from != null && to != null)
                    {
                        return new _SankeyCategoryEncodingDefinition(plotDefinition, from, to, option.excludeNulls);
                    }

                }
            }

            return null;
           
        }
        /// <summary>
        /// Strict mode is on only when the option also implements IOptionStrictMode and its
        /// _strictMode is explicitly true; an unset (null) value counts as false.
        /// </summary>
        private bool isStrict(ICategoryEncodingOption option)
        {
            var isStrict = false;
            if (option is IOptionStrictMode optionStrictMode)
            {
                bool? strictMode = optionStrictMode._strictMode;
                isStrict = strictMode.HasValue ? strictMode.Value : false;            
            }

            return isStrict;
        }

        /// <summary>
        ///    <para>UID[doc-static-_SankeyCategoryEncodingDefinitionBuilder._categoryEncodingDefinitionBuilder]
        /// The default instance of _SankeyCategoryEncodingDefinitionBuilder.
        /// </para>
        /// </summary>
        public static readonly _SankeyCategoryEncodingDefinitionBuilder _categoryEncodingDefinitionBuilder = new _SankeyCategoryEncodingDefinitionBuilder();
    }

    /// <summary>
    ///    <para>UID[doc-_SankeyEncodingsDefinition]
    /// A concrete class of <a>ISankeyEncodingsDefinition]</a>. </para>
    /// <see>ISankeyEncodingsDefinition</see>
    /// </summary>
    public class _SankeyEncodingsDefinition : _EncodingsDefinition<ISankeyCategoryEncodingDefinition, ILegendDefinition,ILegendDefinition,ILegendDefinition,ILegendDefinition,ILegendDefinition>, ISankeyEncodingsDefinition
    {
        
        /// <summary>
        /// The category pair and the legend and aggregate lists go to the base class. The detail
        /// and value lists are kept on this class.
        /// </summary>
        public _SankeyEncodingsDefinition( ISankeyCategoryEncodingDefinition categoryEncodingdefinition,
            List<IDetailEncodingDefinition> detailEncodingDefinitions,
            List<IValueEncodingDefinition> valueEncodingDefinitions,
            ILegendDefinition colorEncodingDefinition,
            ILegendDefinition shapeEncodingDefinition,
            ILegendDefinition sizeEncodingDefinition,
            ILegendDefinition backgroundColorEncodingDefinition,
            ILegendDefinition lightnessEncodingDefinition,
            List<IAggregateFieldEncodingDefinition> textEncodingDefinitions,
            List<IAggregateFieldEncodingDefinition> tooltipEncodingDefinitions

        ) : base(categoryEncodingdefinition,colorEncodingDefinition,shapeEncodingDefinition, sizeEncodingDefinition, backgroundColorEncodingDefinition, lightnessEncodingDefinition,textEncodingDefinitions, tooltipEncodingDefinitions)
        {
            this._detailEncodingDefinitions = detailEncodingDefinitions;
            this._valueEncodingDefinitions = valueEncodingDefinitions;
        }

        /// <summary>
        /// Returns the base-stored category definition, typed as the Sankey pair so callers can
        /// reach the from and to fields.
        /// </summary>
        public ISankeyCategoryEncodingDefinition _getSankeyCategoryEncodingDefinition()
        {
            return this._categoryEncodingDefinition;
        }
        public List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; private set; }
        public List<IValueEncodingDefinition> _valueEncodingDefinitions { get; private set; }
    }

    /// <summary>
    ///    <para>UID[doc-_SankeyEncodingsDefinitionBuilder]
    /// A class instance of which is used to create an ISankeyEncodingsDefinition.
    /// </para>
    /// </summary>
    public class _SankeyEncodingsDefinitionBuilder: _EncodingsDefinitionBuilder<ISankeyEncodingsDefinition, ISankeyEncodingsDefinitionContext>
    {
        /// <summary>
        /// This builder supplies the category pair that _buildEncodingDefinitions stores in the
        /// context.
        /// </summary>
        protected readonly ICategoryEncodingDefinitionBuilder<ISankeyCategoryEncodingDefinition> _categoryEncodingDefinitionBuilder;

        public _SankeyEncodingsDefinitionBuilder(ICategoryEncodingDefinitionBuilder<ISankeyCategoryEncodingDefinition> categoryEncodingDefinitionBuilder = null)
        {
            // When no builder is passed, the shared default
            // _SankeyCategoryEncodingDefinitionBuilder instance is used.
            this._categoryEncodingDefinitionBuilder = categoryEncodingDefinitionBuilder != null ? categoryEncodingDefinitionBuilder : _SankeyCategoryEncodingDefinitionBuilder._categoryEncodingDefinitionBuilder;
        }

        /// <summary>
        /// Returning the Sankey context type ensures the context carries the category pair and the
        /// detail and value slots that _createEncodingsDefinition reads.
        /// </summary>
        protected override ISankeyEncodingsDefinitionContext _createEncodingsDefinitionContext()
        {
            return new _SankeyEncodingsDefinitionContext();
        }

        /// <summary>
        /// Called once _buildEncodingDefinitions has filled the context, and turns the collected
        /// pieces into the final definition.
        /// </summary>
        protected override ISankeyEncodingsDefinition _createEncodingsDefinition(ISankeyEncodingsDefinitionContext context)
        {
            return new _SankeyEncodingsDefinition(context._sankeyCategoryEncodingDefinition,
            context._detailEncodingDefinitions,
            context._valueEncodingDefinitions,
            context._colorEncodingDefinition,
            context._sizeEncodingDefinition,
            context._shapeEncodingDefinition,
            context._backgroundColorEncodingDefinition,
            context._lightnessEncodingDefinition,
            context._textEncodingDefinitions,
            context._tooltipEncodingDefinitions );
        }

        /// <summary>
        /// The category pair and details are stored before the base class builds its encodings, and
        /// the values are built after it.
        /// </summary>
        protected override void _buildEncodingDefinitions(IPlotDefinition plotDefinition, IPlotEncodingsOption option, ISankeyEncodingsDefinitionContext context)
        {
            // The category option is passed as-is; if the category builder returns null, the
            // context's category pair stays null.
            context._sankeyCategoryEncodingDefinition = this._categoryEncodingDefinitionBuilder != null ?this._categoryEncodingDefinitionBuilder._buildCategoryEncodingDefinition(plotDefinition, option.category) : null;
            context._detailEncodingDefinitions = this._createDetailEncodingDefinitions(plotDefinition, option.details, context);

            base._buildEncodingDefinitions(plotDefinition, option, context);

            context._valueEncodingDefinitions = this._createValueEncodingDefinitions(plotDefinition, option.values, context);
        }

        /// <summary>
        /// The incoming detail options are ignored, so the result is always a new empty list.
        /// </summary>
        protected List<IDetailEncodingDefinition> _createDetailEncodingDefinitions(IPlotDefinition plotDefinition, List<IDetailEncodingOption> encodingOptions, ISankeyEncodingsDefinitionContext context)
        {
            return new List<IDetailEncodingDefinition>();
        }

        /// <summary>
        /// Each option is converted in order, and options that yield no definition are dropped. For
        /// example, three options where one yields null give a list of two.
        /// </summary>
        protected List<IValueEncodingDefinition> _createValueEncodingDefinitions(IPlotDefinition plotDefinition, List<IValueEncodingOption> encodingOptions, ISankeyEncodingsDefinitionContext context)
        {
            List<IValueEncodingDefinition> valueEncodingDefinitions = new List<IValueEncodingDefinition>();

            foreach (var encodingOption in encodingOptions)
            {
                var valueEncodingDefinition = this._createValueEncodingDefinition(plotDefinition, encodingOption, context);

              

                if (valueEncodingDefinition != null)
                {
                    ArrayExtension.push(valueEncodingDefinitions, valueEncodingDefinition);
                }
            }

            return valueEncodingDefinitions;
        }

        protected IValueEncodingDefinition _createValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption encodingOption, ISankeyEncodingsDefinitionContext context)
        {
            // A new aggregate value builder is created for each option and given only the plot
            // definition and the option.
            IValueEncodingDefinition valueEncodingDefinition = new _AggregateValueEncodingDefinitionBuilder().   
                _buildValueEncodingDefinition(plotDefinition, encodingOption);
            if (valueEncodingDefinition != null)
            {
                return valueEncodingDefinition;
            }
            
            return null;
        }

        /// <summary>
        /// This override and the four that follow return null, so the base build step produces no
        /// color, shape, size, background-color or lightness legend for a Sankey plot.
        /// </summary>
        protected override ILegendDefinition _createColorLegendEncodingDefinition(IPlotDefinition plotDefinition, IColorEncodingOption encodingOption, ISankeyEncodingsDefinitionContext context)
        {
            return null;
        }

        protected override ILegendDefinition _createShapeLegendEncodingDefinition(IPlotDefinition plotDefinition, IShapeEncodingOption encodingOption, ISankeyEncodingsDefinitionContext context)
        {
            return null;
        }

        protected override ILegendDefinition _createSizeLegendEncodingDefinition(IPlotDefinition plotDefinition, ISizeEncodingOption encodingOption, ISankeyEncodingsDefinitionContext context)
        {
            return null;
        }

        protected override ILegendDefinition _createBackgroundColorLegendEncodingDefinition(IPlotDefinition plotDefinition, IBackgroundColorEncodingOption encodingOption, ISankeyEncodingsDefinitionContext context)
        {
            return null;
        }

        protected override ILegendDefinition _createLightnessLegendEncodingDefinition(IPlotDefinition plotDefinition, ILightnessEncodingOption encodingOption, ISankeyEncodingsDefinitionContext context)
        {
            return null;
        }
    }

    /// <summary>
    ///    <para>UID[doc-_SankeyEncodingsDefinitionContext]
    /// </para>
    /// </summary>
    public class _SankeyEncodingsDefinitionContext : _EncodingsDefinitionContext, ISankeyEncodingsDefinitionContext
    {
        /// <summary>
        /// Both lists start empty, so they are non-null even before _buildEncodingDefinitions
        /// replaces them.
        /// </summary>
        public _SankeyEncodingsDefinitionContext()
        {
            this._detailEncodingDefinitions = new List<IDetailEncodingDefinition>();
            this._valueEncodingDefinitions = new List<IValueEncodingDefinition>();
        }
        public ISankeyCategoryEncodingDefinition _sankeyCategoryEncodingDefinition { get; set; }
        public List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; set; }
        public List<IValueEncodingDefinition> _valueEncodingDefinitions { get; set; }
    }
}
