/*
 * Gives the design-tools type routing one definition, so the serializer named by its full type
 * name resolves to ListItemCodeDomSerializer.
 */
using System.Collections.Generic;
using System.Composition;
using Microsoft.DotNet.DesignTools.TypeRouting;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design.Surface.Core
{
    /// <summary>
    /// Shared makes the composition container reuse one instance, and the export attribute lets the
    /// design tools find this provider.
    /// </summary>
    [Shared, ExportTypeRoutingDefinitionProvider]
    internal class SerializerRoutingDefinitionProvider : TypeRoutingDefinitionProvider
    {
        readonly TypeRoutingDefinition[] _definitions;

        public override IEnumerable<TypeRoutingDefinition> GetDefinitions()
        {
            return this._definitions;
        }

        public SerializerRoutingDefinitionProvider()
        {
            // Built once per instance; GetDefinitions returns this same array on every call.
            this._definitions = new TypeRoutingDefinition[]
            {
                RerouteDesignerSerializer<ListItemCodeDomSerializer>("GrapeCity.Win.Spread.InputMan.CellType.Design.ListItemCodeDomSerializer")
            };
        }
    }
}
