/*
 * Reads and writes model settings kept as custom properties, and derives a few facts from a
 * semantic model. These are the command timeout, a display-safe connection string, the ids of
 * entities using a security filter, and the model serialized to bytes through
 * SemanticModelDefinition.
 */
using System;
using System.IO;
using System.Linq;

using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

namespace QuaveRen.Server.RestApi
{
    internal static class SemanticModelExtensions
    {
        private const string CommandTimeoutPropertyName = "CommandTimeout";

        public static int? GetCommandTimeout(this SemanticModel model)
        {
            int? timeout = null;
            var timeoutProperty = model.CustomProperties.Find(CommandTimeoutPropertyName);
            // A property holding anything other than an int reads as no timeout.
            if (timeoutProperty != null && timeoutProperty.Value is int)
            {
                timeout = (int)timeoutProperty.Value;
            }
            return timeout;
        }

        public static void SetCommandTimeout(this SemanticModel model, int? value)
        {
            var timeoutProperty = model.CustomProperties.Find(CommandTimeoutPropertyName);
            if (timeoutProperty == null && value == null)
                return;

            // Null removes the property, a missing property is created, and an existing one is
            // overwritten.
            if (value == null)
            {
                model.CustomProperties.Remove(timeoutProperty);
            }
            else if (timeoutProperty == null)
            {
                timeoutProperty = new CustomProperty(CommandTimeoutPropertyName, value.Value);
                model.CustomProperties.Add(timeoutProperty);
            }
            else
            {
                timeoutProperty.Value = value.Value;
            }
        }

        public static string GetConnectionString(this SemanticModel model)
        {
            var dataSource = model.DataSourceView.DataSources[0];
            // Only the first data source is considered. For an SQLite provider, matched
            // case-insensitively, "N/A" is returned instead of its connection string.
            return string.Equals(dataSource.Provider, "SQLITE", StringComparison.OrdinalIgnoreCase)
                ? "N/A"
                : dataSource.ConnectionString;
        }

        public static System.Collections.Generic.IEnumerable<Guid> GetEntitiesBySecurityFilter(this SemanticModel model, Attribute securityFilter )
        {
            // The query is deferred, so it reflects the model's entities when it is enumerated,
            // not when it is called. Entities without a default security filter are skipped.
            return model.Entities.Where(x => x.DefaultSecurityFilter != null && x.DefaultSecurityFilter.Attribute == securityFilter).Select(x => x.Id);
        }

        public static byte[] Serialize(this SemanticModel semanticModel)
        {
            using (var stream = new MemoryStream())
            {
                new SemanticModelDefinition(semanticModel).Save(stream);
                return stream.ToArray();
            }
        }
    }
}
