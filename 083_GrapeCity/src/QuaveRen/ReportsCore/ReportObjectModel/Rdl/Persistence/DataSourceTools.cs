/*
 * Builds a DataSource from a shared data source file. LoadSharedDataSourceXml resolves the
 * reference through the ResourceLocator and parses the stream as XML. LoadSharedDataSource then
 * reads Name, the connection properties and Transaction from under the RptDataSource root. A
 * resource that cannot be found yields null. A missing provider or connect string, a locator
 * failure or malformed XML raises a ReportException with ErrorCode InvalidSharedDataSource and the
 * reference in ErrorData.
 */
namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Persistence
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Xml;

	using GrapeCity.QuaveRen.Diagnostics;
	using GrapeCity.QuaveRen.Extensibility;
	using GrapeCity.QuaveRen.Localization;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;

	/// <summary>
	/// Provides functionality for working with data sources in the report object model.
	/// </summary>
	public static class DataSourceTools
	{
		/// <summary>
		/// Loads a shared data source.
		/// </summary>
		/// <param name="resourceLocator">A functionality for resource location.</param>
		/// <param name="dataSourceReference">The data source reference. It can be an absolute path of a file or data source reference that should be known by a provider.</param>
		/// <returns>The loaded shared data source.</returns>
		public static DataSource LoadSharedDataSource(ResourceLocator resourceLocator, string dataSourceReference)
		{
			XmlDocument sharedDataSourceXML = LoadSharedDataSourceXml(resourceLocator, dataSourceReference);
			// Null means no stream was found under any of the names tried, so the caller gets null
			// instead of an exception.
			if (sharedDataSourceXML != null)
			{
				DataSource result = new DataSource();
				result.Name = GetName(sharedDataSourceXML);
				result.ConnectionProperties = GetConnectionProperties(sharedDataSourceXML, dataSourceReference);
				result.Transaction = GetTransaction(sharedDataSourceXML);

				return result;
			}

			return null;
		}

		private static string GetName(XmlDocument sharedDataSourceXml)
		{
			var nameNode = sharedDataSourceXml.SelectSingleNode("RptDataSource/Name");
			if (nameNode == null)
			{
				// A missing Name is only traced as a warning, and the returned DataSource has a
				// null Name.
				var message = string.Format(ReportErrorMessages.SharedDataSourceXmlMissingElement("Name"));
				DiagContext.Designer.TraceWarning(message);
				return null;
			}

			return nameNode.InnerText;
		}

		private static bool GetTransaction(XmlDocument sharedDataSourceXml)
		{
			var transactionNode = sharedDataSourceXml.SelectSingleNode("RptDataSource/Transaction");
			if (transactionNode == null)
			{
				// An absent Transaction element means no transaction.
				return false;
			}

			// bool.Parse accepts only "true" or "false" in any case, so a value such as "1" throws
			// FormatException here, unlike the XmlConvert parsing used for IntegratedSecurity.
			return bool.Parse(transactionNode.InnerText);
		}

		private static ConnectionProperties GetConnectionProperties(XmlDocument sharedDataSourceXml, string dataSourceReference)
		{
			var result = new ConnectionProperties();
			// Extension is read first and DataProvider is only a fallback. Both fill the same
			// DataProvider property.
			var node = sharedDataSourceXml.SelectSingleNode("RptDataSource/ConnectionProperties/Extension")
					   ?? sharedDataSourceXml.SelectSingleNode("RptDataSource/ConnectionProperties/DataProvider");
			if (node == null)
			{
				var exc =
					new ReportException(string.Format(ReportErrorMessages.SharedDataSourceXmlMissingElement("ConnectionProperties/DataProvider")))
					{
						ErrorCode = ReportProcessingError.InvalidSharedDataSource,
						ErrorData = new[] { dataSourceReference }
					};
				DiagContext.PublishException(exc);
				throw exc;
			}

			result.DataProvider = node.InnerText;

			node = sharedDataSourceXml.SelectSingleNode("RptDataSource/ConnectionProperties/ConnectString");
			if (node == null)
			{
				var exc =
					new ReportException(string.Format(ReportErrorMessages.SharedDataSourceXmlMissingElement("ConnectionProperties/ConnectString")))
					{
						ErrorCode = ReportProcessingError.InvalidSharedDataSource,
						ErrorData = new[] { dataSourceReference }
					};
				DiagContext.PublishException(exc);
				throw exc;

			}

			// The connect string is stored as a parsed expression rather than as raw text.
			result.ConnectString = ExpressionInfo.Parse(node.InnerText);

			node = sharedDataSourceXml.SelectSingleNode("RptDataSource/ConnectionProperties/IntegratedSecurity");
			if (node != null)
			{
				// XmlConvert.ToBoolean accepts "true", "false", "1" and "0".
				result.IntegratedSecurity = XmlConvert.ToBoolean(node.InnerText);
			}

			node = sharedDataSourceXml.SelectSingleNode("RptDataSource/ConnectionProperties/Prompt");
			if (node != null)
			{
				result.Prompt = node.InnerText;
			}
			return result;
		}

		private static XmlDocument LoadSharedDataSourceXml(ResourceLocator resourceLocator, string dataSourceReference)
		{
			if (resourceLocator == null)
			{
				var exception = new ReportException(ReportErrorMessages.ResourceLocatorNotInitialized);
				DiagContext.PublishException(exception);
				throw exception;
			}

			string dataSourceReferencePath;

			Resource resourceData;
			try
			{
				dataSourceReferencePath = dataSourceReference;
				resourceData = resourceLocator.GetResource(new ResourceInfo(dataSourceReferencePath));
				if (resourceData.Value == null)
				{
					if (!dataSourceReferencePath.StartsWith("server://"))
					{
						// Trace: "Sales" is tried as is, then as "Sales.rds", then as
						// "Sales.rdsx". "Sales.rds" skips the ".rds" retry but still tries
						// "Sales.rds.rdsx". "Sales.rdsx" gets no retries.
						if (string.Compare(Path.GetExtension(dataSourceReferencePath), ".rds", true, CultureInfo.InvariantCulture) != 0 &&
							string.Compare(Path.GetExtension(dataSourceReferencePath), ".rdsx", true, CultureInfo.InvariantCulture) != 0)
						{
							resourceData = resourceLocator.GetResource(new ResourceInfo(dataSourceReferencePath + ".rds"));
						}
						if (resourceData.Value == null)
						{
							if (string.Compare(Path.GetExtension(dataSourceReferencePath), ".rdsx", true, CultureInfo.InvariantCulture) != 0)
							{
								resourceData = resourceLocator.GetResource(new ResourceInfo(dataSourceReferencePath + ".rdsx"));
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any failure from the locator is wrapped here, with the original kept as the
				// inner exception.
				var exception = new ReportException(ReportErrorMessages.SharedDataSourceCannotBeLoaded(dataSourceReference), e)
					{
						ErrorCode = ReportProcessingError.InvalidSharedDataSource,
						ErrorData = new[] { dataSourceReference }
					};
				throw exception;
			}

			if (resourceData.Value == null)
			{
				DiagContext.Data.TraceError("Resource not found");
				return null;
			}

			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			xmlDoc.XmlResolver = null;

			try
			{
				xmlDoc.Load(new StreamReader(resourceData.Value));
			}
			catch (XmlException ex)
			{
				// Only XmlException is published and wrapped; other exceptions from Load propagate
				// unchanged.
				DiagContext.PublishException(ex);
				var exception = new ReportException(ReportErrorMessages.SharedDataSourceCannotBeLoaded(dataSourceReference), ex)
					{
						ErrorCode = ReportProcessingError.InvalidSharedDataSource,
						ErrorData = new[] { dataSourceReference }
					};
				throw exception;
			}

			return xmlDoc;
		}
	}
}
