/*
 * Holds the encoding definitions for a Cartesian chart: a category definition, five legend
 * definitions (color, shape, size, background color, lightness), text and tooltip field lists, and
 * two extra lists for detail and value encodings. The base class stores everything except the
 * detail and value lists. This class keeps those two lists itself, sets them once in the
 * constructor and exposes them through read-only properties.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianEncodingsDefinition : _EncodingsDefinition<
        ICartesianCategoryEncodingDefinition, ILegendDefinition, ILegendDefinition, ILegendDefinition,
        ILegendDefinition, ILegendDefinition>, ICartesianEncodingsDefinition
    {
        /// <summary>
        /// Shared placeholder instance with the category and all five legend definitions null. The
        /// detail, value, text and tooltip lists are empty rather than null, so enumerating any of
        /// them yields nothing.
        /// </summary>
        public static readonly _CartesianEncodingsDefinition _emptyEncodingsDefinition =
            new _CartesianEncodingsDefinition(null,
                new List<IDetailEncodingDefinition>(), new List<IValueEncodingDefinition>(),
                null, null, null, null, null,
                new List<IAggregateFieldEncodingDefinition>(), new List<IAggregateFieldEncodingDefinition>());

        private List<IDetailEncodingDefinition> _detailEncodingDefinition;

        private List<IValueEncodingDefinition> _valueEncodingDefinition;

        /// <summary>
        /// The detail and value lists are stored by reference as passed, not copied, so later
        /// changes the caller makes to them show through the properties.
        /// </summary>
        public _CartesianEncodingsDefinition(
            ICartesianCategoryEncodingDefinition categoryEncodingdefinition,
            List<IDetailEncodingDefinition> detailEncodingDefinitions,
            List<IValueEncodingDefinition> valueEncodingDefinitions,
            ILegendDefinition colorEncodingDefinition, ILegendDefinition shapeEncodingDefinition,
            ILegendDefinition sizeEncodingDefinition, ILegendDefinition backgroundColorEncodingDefinition,
            ILegendDefinition lightnessEncodingDefinition,
            List<IAggregateFieldEncodingDefinition> textEncodingDefinitions,
            List<IAggregateFieldEncodingDefinition> tooltipEncodingDefinitions) :
            base(categoryEncodingdefinition, colorEncodingDefinition, shapeEncodingDefinition,
                sizeEncodingDefinition, backgroundColorEncodingDefinition, lightnessEncodingDefinition,
                textEncodingDefinitions, tooltipEncodingDefinitions)
        {
            _detailEncodingDefinitions = detailEncodingDefinitions;
            _valueEncodingDefinitions = valueEncodingDefinitions;
        }

        /// <summary>
        /// Returns the category definition held by the base class, already typed as the Cartesian
        /// category interface through the base's first generic parameter.
        /// </summary>
        public ICartesianCategoryEncodingDefinition _getCartesianCategoryEncodingDefinition()
        {
            return _categoryEncodingDefinition;
        }

        /// <summary>
        /// The setter is private, so the list can only be replaced from inside this class, which
        /// happens only in the constructor.
        /// </summary>
        public List<IDetailEncodingDefinition> _detailEncodingDefinitions
        {
            get { return _detailEncodingDefinition; }
            private set
            {
                _detailEncodingDefinition = value;
            }
        }


        public List<IValueEncodingDefinition> _valueEncodingDefinitions
        {
            get { return _valueEncodingDefinition; }
            private set
            {
                _valueEncodingDefinition = value;
            }
        }
    }
}
