using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

namespace QuaveRen.Server.RestApi
{
  internal static class SemanticModelExtensions
  {

    /// <summary>
    /// Represents the name of the command timeout property.
    /// </summary>
    private const string CommandTimeoutPropertyName = "CommandTimeout";


    /// <summary>
    /// Gets the command timeout.
    /// </summary>
    /// <param name="model">The model.</param>
    public static int? GetCommandTimeout(this SemanticModel model)
    {
      // Yields null when the property is absent or holds a non-int value.
      int? commandTimeout = null;
      var customProperty = model.CustomProperties.Find(CommandTimeoutPropertyName);
      if (customProperty != null && customProperty.Value is int)
      {
        commandTimeout = (int)customProperty.Value;
      }
      return commandTimeout;
    }

    /// <summary>
    /// Sets the command timeout.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="value">The value.</param>
    public static void SetCommandTimeout(this SemanticModel model, int? value)
    {
      var customProperty = model.CustomProperties.Find(CommandTimeoutPropertyName);
      // Null means no timeout is stored: the property is removed, or nothing is done if it was
      // never there.
      if (customProperty == null && value == null)
      {
        return;
      }
      if (value == null)
      {
        model.CustomProperties.Remove(customProperty);
      }
      else if (customProperty == null)
      {
        customProperty = new CustomProperty(CommandTimeoutPropertyName, value.Value);
        model.CustomProperties.Add(customProperty);
      }
      else
      {
        customProperty.Value = value.Value;
      }
    }

    public static string GetConnectionString(this SemanticModel model)
    {
      // Only the first data source is read; a model with none throws.
      var dataSource = model.DataSourceView.DataSources[0];
      // The SQLite connection string stored in the model may differ from the actual one if content is imported from another environment.
      // The connection string does not matter for the SQLite engine internally.
      const string sqliteProvider = "SQLITE";
      // "N/A" is returned for SQLite so the stored string is never exposed or compared.
      return string.Equals(dataSource.Provider, sqliteProvider, StringComparison.OrdinalIgnoreCase) ? "N/A" : dataSource.ConnectionString;
    }


    /// <summary>
    /// Gets the entities by security filter.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="securityFilter">The security filter.</param>
    /// <returns>Entity ids</returns>
    public static IEnumerable<Guid> GetEntitiesBySecurityFilter(this SemanticModel model, Attribute securityFilter)
    {
      // Compares attributes by reference, so the filter must be the same instance held by the
      // model.
      return model.Entities.Where(x => x.DefaultSecurityFilter != null && x.DefaultSecurityFilter.Attribute == securityFilter).Select(x => x.Id);
    }

    /// <summary>
    /// Serializes the semantic model.
    /// </summary>
    /// <param name="semanticModel">The semantic model to serialize.</param>
    /// <returns>A byte stream for the serialized semantic model.</returns>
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
