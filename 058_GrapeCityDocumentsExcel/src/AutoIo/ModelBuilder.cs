using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Builds the AutoIo model graph of a SourceGenerator: each AddEntity call describes one model
    /// type through a MemberListBuilder and registers the result in the Registry.
    /// </summary>
    internal class ModelBuilder
    {
        private readonly ModelMetadata metadata;
        private readonly TypeRegistry registry = new TypeRegistry();

        public ModelBuilder(ModelMetadata metadata)
        {
            this.metadata = metadata;
        }

        /// <summary>
        /// The rules the generator was configured with (ConfigureSteps).
        /// </summary>
        public ModelMetadata Metadata => metadata;

        public TypeRegistry Registry => registry;

        public CacheableType AddEntity<T>(Action<MemberListBuilder<T>> configure)
        {
            var members = new MemberListBuilder<T>(this);
            configure(members);
            var entity = members.Build();
            registry.Entities.Add(entity);
            registry.TypeEntityMap[typeof(T)] = entity;
            return entity;
        }
    }

    /// <summary>
    /// The rule set of a generator, as MetadataBuilder collected it.
    /// </summary>
    internal class ModelMetadata
    {
        private readonly IReadOnlyList<AttachableRuleBase> definitions;

        public ModelMetadata(IReadOnlyList<AttachableRuleBase> definitions)
        {
            this.definitions = definitions;
        }

        public IReadOnlyList<AttachableRuleBase> Definitions => definitions;
    }

    /// <summary>
    /// Collects the rules (ConfigureSteps) that run over the model graph once it is built.
    /// </summary>
    internal class MetadataBuilder
    {
        public List<AttachableRuleBase> Definitions { get; } = new List<AttachableRuleBase>();

        public ModelMetadata Build()
        {
            return new ModelMetadata(Definitions.ToArray());
        }
    }

    /// <summary>
    /// The registered entity types in registration order, by CLR type, and the set of entities that
    /// the rules chose for output.
    /// </summary>
    internal class TypeRegistry
    {
        public List<CacheableType> Entities { get; } = new List<CacheableType>();

        public Dictionary<Type, CacheableType> TypeEntityMap { get; } = new Dictionary<Type, CacheableType>();

        public HashSet<CacheableType> EntitySet { get; } = new HashSet<CacheableType>(CacheableType.Comparer);

        /// <summary>
        /// The entity registered for the type, or null when none is (yet).
        /// </summary>
        public CacheableType Find(Type type)
        {
            CacheableType entity;
            return TypeEntityMap.TryGetValue(type, out entity) ? entity : null;
        }
    }

    /// <summary>
    /// Gathers the namespaces a generator imports (PropertyNames) and leaves out (IgnoredNames).
    /// </summary>
    internal class NameCollector
    {
        public List<string> PropertyNames { get; } = new List<string>();

        public List<string> IgnoredNames { get; } = new List<string>();

        public NameSnapshot Snapshot()
        {
            return new NameSnapshot(PropertyNames.ToArray(), IgnoredNames.ToArray());
        }
    }

    internal class NameSnapshot
    {
        public NameSnapshot(IReadOnlyList<string> propertyNames, IReadOnlyList<string> ignoredNames)
        {
            PropertyNames = propertyNames;
            IgnoredNames = ignoredNames;
        }

        public IReadOnlyList<string> PropertyNames { get; }

        public IReadOnlyList<string> IgnoredNames { get; }
    }
}
