/*
 * Bundles every encoding of a plot: one category definition, five legend definitions (color,
 * shape, size, background color and lightness), and lists of text and tooltip field encodings. The
 * generic parameters let subclasses reach the concrete legend types through the protected fields,
 * while the getters expose them only through the shared interfaces. All values are fixed at
 * construction, and nothing here validates or derives them.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _EncodingsDefinition<
        TCategoryEncodingDefinition,
        TColorEncodingDefinition,
        TShapeEncodingDefinition,
        TSizeEncodingDefinition,
        TBackgroundColorEncodingDefinition,
        TLightnessEncodingDefinition> :
        IEncodingsDefinition
        where TCategoryEncodingDefinition : ICategoryEncodingDefinition
        where TColorEncodingDefinition : ILegendDefinition
        where TShapeEncodingDefinition : ILegendDefinition
        where TSizeEncodingDefinition : ILegendDefinition
        where TBackgroundColorEncodingDefinition : ILegendDefinition
        where TLightnessEncodingDefinition : ILegendDefinition
    {
        /// <summary>
        /// Readonly and protected: subclasses can read the concrete types, but only the constructor
        /// can assign them.
        /// </summary>
        protected readonly TCategoryEncodingDefinition _categoryEncodingDefinition;
        protected readonly TColorEncodingDefinition _colorEncodingDefinition;
        protected readonly TShapeEncodingDefinition _shapeEncodingDefinition;
        protected readonly TSizeEncodingDefinition _sizeEncodingDefinition;
        protected readonly TBackgroundColorEncodingDefinition _backgroundColorEncodingDefinition;
        protected readonly TLightnessEncodingDefinition _lightnessEncodingDefinition;

        private List<IAggregateFieldEncodingDefinition> _backingField_of__textEncodingDefinitions;
        private List<IAggregateFieldEncodingDefinition> _backingField_of__tooltipEncodingDefinitions;

        /// <summary>
        /// The setters are private, so these lists are set once in the constructor. The caller's
        /// list object itself is kept, so adding to it later changes what is seen here.
        /// </summary>
        public List<IAggregateFieldEncodingDefinition> _textEncodingDefinitions { get => _backingField_of__textEncodingDefinitions; private set => _backingField_of__textEncodingDefinitions = value; }
        public List<IAggregateFieldEncodingDefinition> _tooltipEncodingDefinitions { get => _backingField_of__tooltipEncodingDefinitions; private set => _backingField_of__tooltipEncodingDefinitions = value; }

        /// <summary>
        /// No argument is checked, so a null passed in comes back unchanged from the matching
        /// getter.
        /// </summary>
        public _EncodingsDefinition(
            TCategoryEncodingDefinition categoryEncodingDefinition,
            TColorEncodingDefinition colorEncodingDefinition,
            TShapeEncodingDefinition shapeEncodingDefinition,
            TSizeEncodingDefinition sizeEncodingDefinition,
            TBackgroundColorEncodingDefinition backgroundColorEncodingDefinition,
            TLightnessEncodingDefinition lightnessEncodingDefinition,
            List<IAggregateFieldEncodingDefinition> textEncodingDefinitions,
            List<IAggregateFieldEncodingDefinition> tooltipEncodingDefinitions
            )
        {
            _categoryEncodingDefinition = categoryEncodingDefinition;
            _textEncodingDefinitions = textEncodingDefinitions;
            _tooltipEncodingDefinitions = tooltipEncodingDefinitions;
            _colorEncodingDefinition = colorEncodingDefinition;
            _backgroundColorEncodingDefinition = backgroundColorEncodingDefinition;
            _sizeEncodingDefinition = sizeEncodingDefinition;
            _lightnessEncodingDefinition = lightnessEncodingDefinition;
            _shapeEncodingDefinition = shapeEncodingDefinition;
        }
        /// <summary>
        /// Each getter returns its stored field upcast to the interface, so callers outside
        /// subclasses lose the concrete type.
        /// </summary>
        public ICategoryEncodingDefinition _getCategoryEncodingDefinition()
        {
            return _categoryEncodingDefinition;
        }

        /// <summary>
        /// Color, shape, size, background color and lightness all come back as ILegendDefinition,
        /// so callers must pick the right getter rather than tell them apart by type.
        /// </summary>
        public ILegendDefinition _getColorEncodingDefinition()
        {
            return _colorEncodingDefinition;
        }

        public ILegendDefinition _getShapeEncodingDefinition()
        {
            return _shapeEncodingDefinition;
        }

        public ILegendDefinition _getSizeEncodingDefinition()
        {
            return _sizeEncodingDefinition;
        }

        public ILegendDefinition _getBackgroundColorEncodingDefinition()
        {
            return _backgroundColorEncodingDefinition;
        }

        public ILegendDefinition _getLightnessEncodingDefinition()
        {
            return _lightnessEncodingDefinition;
        }
    }
}
