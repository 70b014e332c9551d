/*
 * Resolves which symbol definition a chart item uses. The constructor splits the configured symbol
 * items into index-based definitions and data-matched definitions. Each one is built from inline
 * path or image markup, or looked up by name among the defaults. Without configuration the
 * defaults are used directly. Later lookups pick a definition by a cycling index, by type name
 * across both lists, or by the first configured data value that equals a given value.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class SymbolDefinitionProvider : ISymbolDefinitionProvider
    {
        public SymbolDefinitionProvider(List<ISymbolItemOption> shapeOptions, List<ISymbolDefinition> defaultSymbolDefinitions, IImageProvider imageProvider)
        {
            symbolDefinitions = new List<ISymbolDefinition>();
            symbolWithDataDefinitions = new List<ISymbolWithDataDefinition>();
            this.imageProvider = imageProvider;
            // The defaults list reference itself is stored, not a copy, and the data-matched list
            // stays empty.
            if (shapeOptions == null)
            {
                symbolDefinitions = defaultSymbolDefinitions;
                return;
            }

            symbolDefinitions = _getSymbolDefinitions(shapeOptions, defaultSymbolDefinitions);
            symbolWithDataDefinitions = _getSymbolWithDataDefinitions(shapeOptions, defaultSymbolDefinitions);
        }

        /// <summary>
        /// Used only when inline content names an image source.
        /// </summary>
        private readonly IImageProvider imageProvider;

        private List<ISymbolDefinition> _symbolDefinitions;

        public List<ISymbolDefinition> symbolDefinitions
        {
            get { return _symbolDefinitions; }
            private set { _symbolDefinitions = value; }
        }

        private List<ISymbolWithDataDefinition> _symbolWithDataDefinitions;

        public List<ISymbolWithDataDefinition> symbolWithDataDefinitions
        {
            get { return _symbolWithDataDefinitions; }
            private set { _symbolWithDataDefinitions = value; }
        }

        public ISymbolDefinition getSymbolDefinitionWithIndex(double index)
        {
            if (symbolDefinitions.Count == 0)
            {
                return null;
            }

            // The index wraps around the list; index 5 with three definitions gives the one at
            // position 2.
            return symbolDefinitions.get(index % symbolDefinitions.Count);
        }

        public ISymbolDefinition getSymbolDefinitionWithName(string name)
        {
            // Index-based definitions come first, so when two share a type the index-based one
            // wins over the data-matched one.
            var symbolDefinitionsAll = symbolDefinitions.concat(symbolWithDataDefinitions.asArray<ISymbolDefinition>());
            return _findSymbolDefinitionWithName(symbolDefinitionsAll, name);
        }

        public ISymbolDefinition getSymbolDefinitionWithValue(DataValueType value)
        {
            // The first match in configuration order wins; no match gives null.
            foreach (var symbolWithDataDefinition in symbolWithDataDefinitions)
            {
                if (_OptionUtility._isDataEqualsConfigData(value, symbolWithDataDefinition.value))
                {
                    return symbolWithDataDefinition.symbolDefinition;
                }
            }

            return null;
        }

        private ISymbolDefinition _findSymbolDefinitionWithName(List<ISymbolDefinition> symbolDefinitions, string name)
        {
            foreach (var symbolDefinition in symbolDefinitions)
            {
                // Compares the definition's type with exact, case-sensitive string equality.
                if (symbolDefinition.type == name)
                {
                    return symbolDefinition;
                }
            }

            return null;
        }

        private List<ISymbolDefinition> _getSymbolDefinitions(List<ISymbolItemOption> configData,
            List<ISymbolDefinition> defaultSymbolDefinitions)
        {
            ISymbolDefinition symbolDefinition = default(ISymbolDefinition);
            var symbolDefinitions = new List<ISymbolDefinition>();

            foreach (var symbolItemConfigData in configData)
            {
                // Only Index items belong here; every other item goes to the data-matched list.
                if (symbolItemConfigData.type != SymbolItemType.Index)
                {
                    continue;
                }

                symbolDefinition = _getSymbolDefinitionWithShapeConfigData(symbolItemConfigData, defaultSymbolDefinitions);

                // Items that resolve to no definition are dropped, so the items after them move
                // down one position in index order.
                if (symbolDefinition != null)
                {
                    symbolDefinitions.push(symbolDefinition);
                }
            }

            return symbolDefinitions;
        }

        private List<ISymbolWithDataDefinition> _getSymbolWithDataDefinitions(List<ISymbolItemOption> configData,
            List<ISymbolDefinition> defaultSymbolDefinitions)
        {
            var symbolWithDataDefinitions = new List<ISymbolWithDataDefinition>();

            foreach (var symbolItemConfigData in configData)
            {
                if (symbolItemConfigData.type == SymbolItemType.Index)
                {
                    continue;
                }

                var symbolDefinition =
                    _getSymbolDefinitionWithShapeConfigData(symbolItemConfigData, defaultSymbolDefinitions);

                if (symbolDefinition != null)
                {
                    // Pairs the item's data value with its definition for use by
                    // getSymbolDefinitionWithValue.
                    symbolWithDataDefinitions.push(new SymbolWithDataDefinition(symbolItemConfigData.data,
                        symbolDefinition));
                }
            }

            return symbolWithDataDefinitions;
        }

        private ISymbolDefinition _getSymbolDefinitionWithShapeConfigData(ISymbolItemOption configData,
            List<ISymbolDefinition> defaultSymbolDefinitions)
        {
            var configDataShape = configData.shape;

            if (configDataShape == null)
            {
                return null;
            }

            ISymbolDefinition symbolDefinition = null;

            // Inline content takes precedence over the name.
            if (configDataShape.content != null && configDataShape.content != "")
            {
                symbolDefinition = _createSymbolDefinitionFromContent(configDataShape.name, configDataShape.content);
            }

            // This is also reached when the content held an image source the image provider did
            // not know, so lookup falls back to a default definition with the same name.
            if (symbolDefinition == null)
            {
                if (configDataShape.name != null && configDataShape.name != "")
                {
                    symbolDefinition = _findSymbolDefinitionWithName(defaultSymbolDefinitions, configDataShape.name);
                }
            }

            return symbolDefinition;
        }

        private ISymbolDefinition _createSymbolDefinitionFromContent(string name, string content)
        {
            // The first alternative captures a path's d attribute into group 1, provided more
            // attributes follow before the closing tag. The second alternative captures a src
            // attribute, optionally prefixed in the form data-...-src, into group 4. For <path
            // d="M0 0" fill="red"></path>, group 1 is M0 0.
            var regex = new RegExp("d=\"([^\"]+)\"[^>]+></path>|((data[^\\s]+-)?src=\"([^\"]+)\")", "");
            var match = regex.exec(content);

            if (match == null)
            {
                // Content in neither form throws, and the error escapes the provider's
                // constructor.
                throw new OptionError(ErrorCode.XmlValueError, content);
            }

            string pathStr = match.get(1);
            string imgSrc = match.get(4);

            // A path match is checked first; path and image are alternatives, so one match carries
            // at most one of them.
            if (pathStr != null)
            {
                var path = _PathBuilder._defaultPathBuilder._buildPathFromExpression(pathStr);
                return new PathSymbolDefinition(name, path);
            }

            if (imgSrc != null)
            {
                var imageInfo = imageProvider.getImageInfo(imgSrc);
                if (imageInfo != null)
                {
                    return new _ImageSymbolDefinition(name, imageInfo);
                }
            }
            // An unresolved image gives null, which lets the caller try the name instead.
            return null;
        }
    }
}
