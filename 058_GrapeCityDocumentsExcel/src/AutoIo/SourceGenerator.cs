/*
 * Serves as the base for one AutoIo model generator. A subclass supplies the folder name, stream
 * reading and writing, and ApplyConfiguration, which describes its types on a ModelBuilder. The
 * constructor runs ConfigureBuilder against a NameCollector and keeps the resulting NameSnapshot,
 * which GetImportedNames later combines with the language namespace. The TypeRegistry is built
 * lazily on the first read of Result. ConfigureSteps fills a MetadataBuilder and each resulting
 * rule is attached to this generator. ApplyConfiguration and the optional BuildHandler then run on
 * a ModelBuilder, whose Registry is cached for later reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Defines the base class for generating the models
    /// </summary>
    internal abstract class SourceGenerator
    {
        /// <summary>
        /// Called after ApplyConfiguration on the same builder. It must be assigned before Result
        /// is first read, because the cached registry ignores later assignments.
        /// </summary>
        public Action<ModelBuilder> BuildHandler;
        private readonly NameSnapshot options;
        private TypeRegistry result;

        public abstract string FolderName { get; }

        /// <summary>
        /// Build AutoIo model graph implements this
        /// </summary>
        protected abstract void ApplyConfiguration(ModelBuilder builder);

        public abstract void Write(Stream stream);

        public abstract void Read(Stream stream);


        #region Constructors

        public SourceGenerator()
        {
            var collector = new NameCollector();
            // ConfigureBuilder is virtual and runs from this base constructor, so an override
            // executes before the subclass constructor body and cannot rely on fields that body
            // sets.
            ConfigureBuilder(collector);
            options = collector.Snapshot();
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Set namespace of generated AutoIo term for a given language
        /// </summary>
        public virtual string GetNamespace(ScriptLanguage language)
        {
            switch (language)
            {
                case ScriptLanguage.CSharp:
                    return "GrapeCity.Documents.Excel.AutoIo";
                case ScriptLanguage.Java:
                    return "com.grapecity.documents.excel.autoio.entitymodels";
                default:
                    // Only C# and Java have namespaces. Any other language throws here, which also
                    // makes GetImportedNames throw.
                    throw new ArgumentException(nameof(language));
            }
        }

        /// <summary>
        /// This produces the namespace for the exported models
        /// </summary>
        public virtual IReadOnlyList<string> GetImportedNames(ScriptLanguage language)
        {
            var prefix = this.GetNamespace(language);
            // The first entry is the namespace plus FolderName. For Java and a folder named Styles
            // it is com.grapecity.documents.excel.autoio.entitymodels.styles; C# keeps the
            // folder's casing.
            var names = new List<string>
            {
                $"{prefix}.{AdjustCase(language, FolderName)}"
            };

            var propertyNames = Options.PropertyNames;
            if (propertyNames.Count > 0)
            {
                names.AddRange(propertyNames.Select(name => $"{prefix}.{AdjustCase(language, name)}"));
            }

            if (language == ScriptLanguage.Java)
            {
                var ignoredNames = Options.IgnoredNames;
                if (ignoredNames.Count > 0)
                {
                    // Ignored names are added only for Java, and as they are: no namespace prefix,
                    // no lowercasing.
                    names.AddRange(ignoredNames);
                }
            }

            return names;
        }

        private static string AdjustCase(ScriptLanguage language, string name)
        {
            if (language == ScriptLanguage.Java)
            {
                // Java package segments are lowercased, while C# names are returned unchanged.
                name = name.ToLowerInvariant();
            }
            return name;
        }

        protected virtual void ConfigureBuilder(NameCollector collector)
        {
            // empty
        }

        protected virtual void ConfigureSteps(MetadataBuilder builder)
        {
            // Overrides that do not call the base leave FirstItemRule out of the metadata.
            builder.Definitions.Add(new FirstItemRule());
        }

        #endregion

        #region Convenient Members

        protected NameSnapshot Options => options;

        #endregion

        #region Computed Properties

        private TypeRegistry BuildRegistry()
        {
            var metadataBuilder = new MetadataBuilder();
            ConfigureSteps(metadataBuilder);
            var metadata = metadataBuilder.Build();
            foreach (var rule in metadata.Definitions)
            {
                // Each rule is attached to this generator before ApplyConfiguration and
                // BuildHandler run.
                rule.Attach(this);
            }
            var builder = new ModelBuilder(metadata);
            ApplyConfiguration(builder);
            BuildHandler?.Invoke(builder);
            return builder.Registry;
        }

        public TypeRegistry Result
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                // Synchronized locks on this instance, so concurrent first reads build the
                // registry once. If BuildRegistry throws, result stays null and the next read
                // tries again.
                return result ?? (result = BuildRegistry());
            }
        }

        #endregion
    }

}
