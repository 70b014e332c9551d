/*
 * Picks a symbol definition from an ordered list of providers, trying the data value first, then
 * the names symbolShape, shape and defaultShape in that order. The first non-null result wins.
 * Each step scans the providers in list order and stops at the first that answers, so a value
 * match from any provider beats a name match from every provider. One shared instance is created
 * lazily by defaultSymbolDefinitionGetPolicy.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class SymbolDefinitionGetPolicy
    {
        private static SymbolDefinitionGetPolicy _defaultSymbolDefinitionGetPolicy;
        
        /// <summary>
        /// On a static method, Synchronized locks on the type, so concurrent first calls still
        /// create only one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static SymbolDefinitionGetPolicy defaultSymbolDefinitionGetPolicy()
    {
            if (_defaultSymbolDefinitionGetPolicy == null)
            _defaultSymbolDefinitionGetPolicy = new SymbolDefinitionGetPolicy();
        return _defaultSymbolDefinitionGetPolicy;
        }

        public ISymbolDefinition getSymbolDefinition(List<ISymbolDefinitionProvider> symbolDefinitionProviders, DataValueType value, string symbolShape, string shape,string defaultShape)
        {
            ISymbolDefinition symbolDefinition = getSymbolDefinitionWithValue(symbolDefinitionProviders, value);
            if (symbolDefinition != null)
            {
                return symbolDefinition;
            }

            symbolDefinition = getSymbolDefinitionWithName(symbolDefinitionProviders, symbolShape);
            if (symbolDefinition != null)
            {
                return symbolDefinition;
            }

            symbolDefinition = getSymbolDefinitionWithName(symbolDefinitionProviders, shape);
            if (symbolDefinition != null)
            {
                return symbolDefinition;
            }
            // If no provider knows defaultShape either, null is returned to the caller.
            symbolDefinition = getSymbolDefinitionWithName(symbolDefinitionProviders, defaultShape);
            return symbolDefinition;
        }

        public ISymbolDefinition getSymbolDefinitionWithValue(List<ISymbolDefinitionProvider> symbolDefinitionProviders, DataValueType value)
        {
            ISymbolDefinition symbolDefinition = null;
            // An empty provider list yields null, and a null list throws at the foreach.
            foreach (var provider in symbolDefinitionProviders)
            {
                symbolDefinition = provider.getSymbolDefinitionWithValue(value);
                if (symbolDefinition != null)
                {
                    break;
                }
            }
            return symbolDefinition;
        }

        public ISymbolDefinition getSymbolDefinitionWithName(List<ISymbolDefinitionProvider> symbolDefinitionProviders, string name)
        {
            ISymbolDefinition symbolDefinition = null;
            foreach (var provider in symbolDefinitionProviders)
            {
                // Example: with providers [A, B] where only B knows "circle", A returns null, the
                // loop goes on, and B's definition is returned.
                symbolDefinition = provider.getSymbolDefinitionWithName(name);
                if (symbolDefinition != null)
                {
                    break;
                }
            }
            return symbolDefinition;
        }
    }
}
