// Stand-in for the type routing of the designer SDK (Microsoft.DotNet.DesignTools.TypeRouting on the server,
// Microsoft.DotNet.DesignTools.Client.TypeRouting on the client): providers exported through MEF map a type name
// that one side names (a designer, editor or serializer) to the local type that stands for it.
using System;
using System.Collections.Generic;
using System.Composition;
using System.Composition.Hosting;
using System.Linq;
using System.Reflection;

namespace Microsoft.DotNet.DesignTools.TypeRouting
{
    public enum TypeRoutingKind { Designer, Editor, DesignerSerializer }

    public class TypeRoutingDefinition
    {
        public TypeRoutingDefinition(TypeRoutingKind kind, string name, Type type)
        {
            Kind = kind;
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Type = type;
        }

        public TypeRoutingKind Kind { get; }
        public string Name { get; }
        public Type Type { get; }
    }

    public abstract class TypeRoutingDefinitionProvider
    {
        public abstract IEnumerable<TypeRoutingDefinition> GetDefinitions();

        protected static TypeRoutingDefinition RerouteDesigner<T>(string name) => new TypeRoutingDefinition(TypeRoutingKind.Designer, name, typeof(T));
        protected static TypeRoutingDefinition RerouteEditor<T>(string name) => new TypeRoutingDefinition(TypeRoutingKind.Editor, name, typeof(T));
        protected static TypeRoutingDefinition RerouteDesignerSerializer<T>(string name) => new TypeRoutingDefinition(TypeRoutingKind.DesignerSerializer, name, typeof(T));
    }

    [MetadataAttribute, AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportTypeRoutingDefinitionProviderAttribute : ExportAttribute
    {
        public ExportTypeRoutingDefinitionProviderAttribute() : base(typeof(TypeRoutingDefinitionProvider)) { }
    }

    /// <summary>The routing table of one side, built from the providers that its assemblies export.</summary>
    public sealed class TypeRouter
    {
        private readonly Dictionary<(TypeRoutingKind, string), Type> _types = new Dictionary<(TypeRoutingKind, string), Type>();

        public TypeRouter(IEnumerable<Assembly> assemblies)
        {
            using var container = new ContainerConfiguration().WithAssemblies(assemblies).CreateContainer();
            var definitions = container.GetExports<TypeRoutingDefinitionProvider>().SelectMany(p => p.GetDefinitions())
                .Concat(container.GetExports<Client.TypeRouting.TypeRoutingDefinitionProvider>().SelectMany(p => p.GetDefinitions()));
            foreach (var definition in definitions)
                _types[(definition.Kind, definition.Name)] = definition.Type;
        }

        /// <summary>The local type routed for a name, or null when no provider names it.</summary>
        public Type Resolve(TypeRoutingKind kind, string name) => _types.TryGetValue((kind, name), out var type) ? type : null;
    }
}

namespace Microsoft.DotNet.DesignTools.Client.TypeRouting
{
    using Microsoft.DotNet.DesignTools.TypeRouting;

    public sealed class TypeRoutingDefinition : DesignTools.TypeRouting.TypeRoutingDefinition
    {
        public TypeRoutingDefinition(TypeRoutingKind kind, string name, Type type) : base(kind, name, type) { }
    }

    public abstract class TypeRoutingDefinitionProvider
    {
        public abstract IEnumerable<TypeRoutingDefinition> GetDefinitions();

        protected static TypeRoutingDefinition RerouteDesigner<T>(string name) => new TypeRoutingDefinition(TypeRoutingKind.Designer, name, typeof(T));
        protected static TypeRoutingDefinition RerouteEditor<T>(string name) => new TypeRoutingDefinition(TypeRoutingKind.Editor, name, typeof(T));
    }

    [MetadataAttribute, AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportTypeRoutingDefinitionProviderAttribute : ExportAttribute
    {
        public ExportTypeRoutingDefinitionProviderAttribute() : base(typeof(TypeRoutingDefinitionProvider)) { }
    }
}
