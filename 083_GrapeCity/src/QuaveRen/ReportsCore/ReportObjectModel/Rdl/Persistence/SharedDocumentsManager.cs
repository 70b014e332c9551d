/*
 * Resolves a data set that refers to a shared data set. It loads the referenced resource through a
 * ResourceLocator, reads it with the serializer registered for DataSet, and merges it with the
 * referring data set into a new DataSet. Here Manager, ManagedXmlReader and SurrogateBase are
 * aliases for the serialization context, the namespace-mapping reader and the RDL serializer. One
 * context is created lazily in a static field and reused by every load. A missing reference or an
 * unreadable resource ends in ArgumentException from ResolveSharedDataSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.PageReportModel;
using Manager = GrapeCity.QuaveRen.Core.Rdl.Serialization.SerializationContext;
using ManagedXmlReader = GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader;
using SurrogateBase = GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlSerializer;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Persistence
{
  internal class SharedDocumentsManager
  {
    /// <summary>
    /// Created on first access through the property below and shared by all later loads.
    /// </summary>
    private static Manager _manager;
    private static Manager Manager
    {
      get
      {
        return _manager ?? (_manager = new Manager());
      }
    }

    /// <summary>
    /// Loads shared data set from xml
    /// </summary>
    /// <returns>Shared data set</returns>
    private static IDataSet LoadDataSet(ResourceLocator resourceLocator, string dataSetReference)
    {
      if (resourceLocator == null)
      {
        // A null locator is published to diagnostics before being thrown as a ReportException.
        ReportException exception = new ReportException(ReportErrorMessages.ResourceLocatorNotInitialized);
        DiagContext.PublishException(exception);
        throw exception;
      }
      // The reference is looked up as a resource of type Other.
      var resource = resourceLocator.GetResource(new ResourceInfo(dataSetReference, ResourceType.Other));
      // A missing resource yields null rather than an exception, and ResolveSharedDataSet rejects
      // that null before merging.
      if (resource.Value == null)
      {
        DiagContext.Data.TraceError("Resource not found");
        return null;
      }

      // A null XmlResolver means external entities and DTDs referenced by the resource are not
      // fetched.
      using (ManagedXmlReader reader = new ManagedXmlReader(new XmlTextReader(resource.Value) { XmlResolver = null }, Manager))
      {
        System.Type type = typeof (DataSet);
        SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(type);

        // Moves onto the first node before the DataSet serializer takes over reading.
        reader.Read();
        return (IDataSet)surrogate.Read(reader);
      }
    }

    /// <summary>
    /// Merges main and shared dataset
    /// </summary>
    /// <returns>New instance of dataset with merged data from main and shared dataset</returns>
    private static IDataSet MergeDataSets(IDataSet mainDataSet, IDataSet sharedDataSet)
    {
      // The name always comes from the main data set. Each sensitivity comes from main unless it
      // is Auto, and the collation comes from main unless it is null or empty. Example: main
      // CaseSensitivity Auto with shared True gives True. The query source, type and text come
      // entirely from the shared data set.
      DataSet result = new DataSet
                       {
                         Name = mainDataSet.Name,
                         CaseSensitivity = mainDataSet.CaseSensitivity == CaseSensitivity.Auto ? sharedDataSet.CaseSensitivity : mainDataSet.CaseSensitivity,
                         Collation = string.IsNullOrEmpty(mainDataSet.Collation) ? sharedDataSet.Collation : mainDataSet.Collation,
                         KanatypeSensitivity = mainDataSet.KanatypeSensitivity == KanatypeSensitivity.Auto ? sharedDataSet.KanatypeSensitivity : mainDataSet.KanatypeSensitivity,
                         WidthSensitivity = mainDataSet.WidthSensitivity == WidthSensitivity.Auto ? sharedDataSet.WidthSensitivity : mainDataSet.WidthSensitivity,
                         AccentSensitivity = mainDataSet.AccentSensitivity == AccentSensitivity.Auto ? sharedDataSet.AccentSensitivity : mainDataSet.AccentSensitivity,
                         Query =
                           {
                             DataSourceName = sharedDataSet.Query.DataSourceName,
                             CommandType = sharedDataSet.Query.CommandType,
                             CommandText = sharedDataSet.Query.CommandText
                           }
                       };
      // Query parameters come from the main data set's shared-data-set reference, not from the
      // shared definition.
      result.Query.QueryParameters.AddRange(mainDataSet.SharedDataSet.QueryParameters);
      // Filters combine both sets, with the shared ones first and the main ones after.
      result.Filters.AddRange(sharedDataSet.Filters.Concat(mainDataSet.Filters));
      // Fields come only from the main data set; fields in the shared definition are not copied.
      foreach (var field in mainDataSet.Fields)
        result.Fields.Add(field);
      return result;
    }

    public static IDataSet ResolveSharedDataSet(IDataSet originalDataSet, ResourceLocator resourceLocator)
    {
      // Requires a non-empty shared data set reference before anything is loaded.
      if (originalDataSet.SharedDataSet == null || string.IsNullOrEmpty(originalDataSet.SharedDataSet.SharedDataSetReference))
        throw new ArgumentException("Unable to resolve shared data set reference");
      var dataSetReference = originalDataSet.SharedDataSet.SharedDataSetReference;
      var sharedDataSet = LoadDataSet(resourceLocator, dataSetReference);
      if (sharedDataSet == null)
        throw new ArgumentException("Unable to resolve shared data set reference");
      var mergedDataSet = MergeDataSets(originalDataSet, sharedDataSet);
      return mergedDataSet;
    }

  }
}
