/*
 * Loads a shared data source definition through a ResourceLocator and maps its XML onto a
 * PageReportModel DataSource. LoadSharedDataSourceXml resolves the reference, falling back to the
 * .rds and .rdsx extensions, and parses the XML. The Get helpers then read fixed paths under the
 * RptDataSource root. A reference that resolves to no resource yields null, while a locator
 * failure, malformed XML, or a missing Name, provider or connect string raises
 * SharedDataSourceLoadException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	/// <summary>
	/// Provides utility members for processing shared data source files.
	/// </summary>
	public static class DataSourceTools
	{
		/// <summary>
		/// Loads a shared datasource from a given resource or from a given path.
		/// </summary>
		/// <param name="resourceLocator">The resource locator.</param>
		/// <param name="dataSourceReference">The refrence to a shared data source.</param>
		/// <returns>Returns a <see cref="PageReportModel.DataSource"/>.</returns>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="resourceLocator"/> is <c>null</c>.</exception>
		/// <exception cref="SharedDataSourceLoadException">Thrown when the reference is invalid.</exception>
		/// <exception cref="SharedDataSourceLoadException">Thrown when the shared data source cannot be loaded.</exception>
		public static DataSource LoadSharedDataSource(ResourceLocator resourceLocator, string dataSourceReference)
		{
			var sharedDataSourceXml = LoadSharedDataSourceXml(resourceLocator, dataSourceReference);
			// Null passes through, so callers can tell a missing resource, which returns null,
			// from a broken one, which throws.
			return sharedDataSourceXml == null ? null : new DataSource
			{
				Name = GetName(sharedDataSourceXml),
				ConnectionProperties = GetConnectionProperties(sharedDataSourceXml, dataSourceReference),
				Transaction = GetTransaction(sharedDataSourceXml),
			};
		}

		private static string GetName(XmlDocument sharedDataSourceXml)
		{
			var nameElement = sharedDataSourceXml.SelectSingleNode("RptDataSource/Name");
			if (nameElement == null)	throw SharedDataSourceLoadException.MissingElement("Name");
			return nameElement.InnerText;
		}

		private static bool GetTransaction(XmlDocument sharedDataSourceXml)
		{
			// Transaction is optional and defaults to false. bool.Parse accepts True or false in
			// any case but throws FormatException for other text such as 1.
			var transaction = sharedDataSourceXml.SelectSingleNode("RptDataSource/Transaction");
			if (transaction == null)
				return false;

			return bool.Parse(transaction.InnerText);
		}

		private static ConnectionProperties GetConnectionProperties(XmlDocument sharedDataSourceXml, string dataSourceReference)
		{
			var info = new ConnectionProperties();

			// An Extension element takes precedence, and DataProvider is read only when Extension
			// is absent.
			var dataProviderElement = sharedDataSourceXml.SelectSingleNode("RptDataSource/ConnectionProperties/Extension");
			if (dataProviderElement == null)
				dataProviderElement = sharedDataSourceXml.SelectSingleNode("RptDataSource/ConnectionProperties/DataProvider");
			if (dataProviderElement == null)
				throw SharedDataSourceLoadException.MissingElement("ConnectionProperties/DataProvider");
			info.DataProvider = dataProviderElement.InnerText;

			var connectString = sharedDataSourceXml.SelectSingleNode("RptDataSource/ConnectionProperties/ConnectString");
			if (connectString == null)
				throw SharedDataSourceLoadException.MissingElement("ConnectionProperties/ConnectString");
			// The connect string is kept as a parsed expression rather than as literal text.
			info.ConnectString = ExpressionInfo.Parse(connectString.InnerText);

			var securityElement = sharedDataSourceXml.SelectSingleNode("RptDataSource/ConnectionProperties/IntegratedSecurity");
			if (securityElement != null)
			{
				// Unlike Transaction, this value is read with XmlConvert, which accepts true,
				// false, 1 and 0 but is case-sensitive.
				info.IntegratedSecurity = XmlConvert.ToBoolean(securityElement.InnerText);
			}
			
			var promptElement = sharedDataSourceXml.SelectSingleNode("RptDataSource/ConnectionProperties/Prompt");
			if(promptElement != null)
				info.Prompt = promptElement.InnerText;

			return info;
		}

		private static XmlDocument LoadSharedDataSourceXml(ResourceLocator resourceLocator, string dataSourceReference)
		{
			if (resourceLocator == null)
				throw new ArgumentNullException(nameof(resourceLocator));

			Resource resource;
			try
			{
				resource = resourceLocator.GetResource(new ResourceInfo(dataSourceReference, ResourceType.Other));
				if (resource.Value == null && !dataSourceReference.StartsWith("server://"))
				{
					if (string.Compare(Path.GetExtension(dataSourceReference), ".rds", true, System.Globalization.CultureInfo.InvariantCulture) != 0
						&& string.Compare(Path.GetExtension(dataSourceReference), ".rdsx", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
						resource = resourceLocator.GetResource(new ResourceInfo(dataSourceReference + ".rds", ResourceType.Other));
					if (resource.Value == null)
					{
						if (string.Compare(Path.GetExtension(dataSourceReference), ".rdsx", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
							resource = resourceLocator.GetResource(new ResourceInfo(dataSourceReference + ".rdsx", ResourceType.Other));
					}
				}
			}
			catch (Exception e)
			{
				// Any exception from the locator, including one raised during the fallbacks, is
				// wrapped, and the reference is kept in Data.
				throw SharedDataSourceLoadException.CannotBeLoaded(dataSourceReference, e);
			}

			if (resource.Value == null)
			{
				Trace.TraceError("Resource not found");
				return null;
			}

			var doc = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			doc.XmlResolver = null;
			try
			{
				doc.Load(new StreamReader(resource.Value));
			}
			catch (XmlException ex)
			{
				// Only XML parse errors are wrapped here, and other exceptions from reading the
				// stream propagate unchanged.
				throw SharedDataSourceLoadException.CannotBeLoaded(dataSourceReference, ex);
			}
			return doc;
		}
	}
}
