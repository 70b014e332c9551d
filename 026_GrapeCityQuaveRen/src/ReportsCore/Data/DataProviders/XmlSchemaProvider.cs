/*
 * Infers a data schema from an XML source, using a connection that also offers a resource locator.
 * The connection string names either a document at a URI or inline data, and optionally an XSLT
 * stylesheet applied first. GetSchema walks the element tree recursively into private prototype
 * tables and links. It then drops the entries made for the document root, keeps one table per path
 * name and converts the rest to Table and ForeignKey objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Xml;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
	internal class XmlSchemaProvider : IDbSchemaProvider
	{
		public DataSchema GetSchema(DbConnection connection)
		{
			var resourceLocatorEnabled = connection as global::GrapeCity.BI.Data.DataProviders.IResourceLocatorEnabled;
			if (resourceLocatorEnabled == null)
				throw new ArgumentException("connection");

			var document = new XPathDocument(CreateReader(connection, resourceLocatorEnabled));
			var root = document.CreateNavigator();
			var schema = GetSchema(root);

			// The navigator starts at the root node, whose name is empty, so the first prototype
			// table is a wrapper whose only column is the document element; Skip(1) drops it.
			var tables = schema.Tables.
				Skip(1).
				GroupBy(t => t.Name).
				Select(g => g.First()).
				Select(t => new Table(new DbName(t.Name, null), TableType.Table, t.Columns)).
				ToDictionary(x => x.Name);

			// When the document element has child elements, the first key is the link out of the
			// dropped wrapper, hence Skip(1). The query is deferred, so the dictionary lookups run
			// only when the sequence is enumerated.
			var foreignKeys = schema.ForeignKeys.
				Skip(1).
				GroupBy(
					fk => Tuple.Create(
						fk.Source.Name,
						fk.SourceColumns.First().Name
					)
				).
				Select(g => g.First()).
				Select(k => Tuple.Create(k, Tuple.Create(tables[new DbName(k.Source.Name, null)], tables[new DbName(k.Destination.Name, null)]))).
				Select(
					b => new ForeignKey(
						b.Item2.Item1,
						b.Item2.Item2,
						b.Item1.SourceColumns,
						b.Item1.DestinationColumns
					)
				);

			return new DataSchema(tables.Values, foreignKeys);
		}

		/// <summary>
		/// The result is read fully into a string, so the caller can dispose both streams as soon
		/// as this returns.
		/// </summary>
		private static string XsltConvert(Stream xml, Stream xslt)
		{
			var xpath = new XPathDocument(xml);
			var xslTrans = new XslTransform();
			var xr = new XmlTextReader(xslt);
			xslTrans.Load(xr);
			var writer = new StringWriter();
			xslTrans.Transform(xpath, null, writer);
			return writer.ToString();
		}

		/// <summary>
		/// Both arguments are locations that XPathDocument and XmlTextReader open themselves; an
		/// empty stylesheet returns the xml argument text itself.
		/// </summary>
		private static string XsltConvert(string xml, string xslt)
		{
			if (String.IsNullOrEmpty(xslt))
				return xml;

			var xpath = new XPathDocument(xml);
			var xslTrans = new XslTransform();
			var xr = new XmlTextReader(xslt);
			xslTrans.Load(xr);
			var writer = new StringWriter();
			xslTrans.Transform(xpath, null, writer);
			return writer.ToString();
		}

		private XmlTextReader CreateReader(DbConnection connection, global::GrapeCity.BI.Data.DataProviders.IResourceLocatorEnabled resourceLocator)
		{
			var dataProviderConnectionString = XmlConnectionString.FromString(connection.ConnectionString);

			// A URI wins over inline data when both are given.
			if (dataProviderConnectionString.Uri != null || dataProviderConnectionString.Data == null)
			{
				var dataUri = new Uri(dataProviderConnectionString.Uri, UriKind.RelativeOrAbsolute);
				var isValidUri = dataUri.IsAbsoluteUri &&
								 (dataUri.Scheme == "http" || dataUri.Scheme == "https");
				var style = dataProviderConnectionString.XsltUri;

				if (!String.IsNullOrEmpty(style))
				{
					if (isValidUri)
					{
						var xmlUri = dataUri.ToString();
						var xsltUri = new Uri(style, UriKind.RelativeOrAbsolute).ToString();
						return new XmlTextReader(new StringReader(XsltConvert(xmlUri, xsltUri)));
					}
					// Other locations go through the locator. Disposing the streams here is fine
					// because the result is already a string. If the locator returns null for the
					// stylesheet, the document text is used untransformed.
					using (var dataStream = resourceLocator.ResourceLocator(dataProviderConnectionString.Uri))
					using (var xsltStream = resourceLocator.ResourceLocator(dataProviderConnectionString.XsltUri))
					{
						var xsltData = xsltStream == null ? new StreamReader(dataStream).ReadToEnd() : XsltConvert(dataStream, xsltStream);
						return new XmlTextReader(new StringReader(xsltData));
					}
				}

				if (isValidUri)
					return new XmlTextReader(dataUri.ToString());

				return new XmlTextReader(resourceLocator.ResourceLocator(dataProviderConnectionString.Uri));
			}
			// Inline data is trimmed before parsing, while its stylesheet is opened by
			// XmlTextReader from XsltUri and not through the locator.
			var rawData = RemoveExtraCharsFromXml(dataProviderConnectionString.Data);
			if (!String.IsNullOrEmpty(dataProviderConnectionString.XsltUri))
			{
				var xpath = new XPathDocument(new XmlTextReader(new StringReader(rawData)));
				var xslTrans = new XslTransform();
				xslTrans.Load(new XmlTextReader(dataProviderConnectionString.XsltUri));
				var writer = new StringWriter();
				xslTrans.Transform(xpath, null, writer);
				rawData = writer.ToString();
			}
			return new XmlTextReader(new StringReader(rawData));

		}

		/// <summary>
		/// For "  x&lt;a&gt;1&lt;/a&gt;\r\n" the result is "&lt;a&gt;1&lt;/a&gt;"; text with no
		/// '&lt;', or no '&gt;' after it, comes back unchanged.
		/// </summary>
		private string RemoveExtraCharsFromXml(string xmlData)
		{
			var xmltagStart = xmlData.IndexOf("<", StringComparison.InvariantCulture);
			var xmltagEnd = xmlData.LastIndexOf(">", StringComparison.InvariantCulture);
			if (xmltagStart < 0 || xmltagEnd <= xmltagStart)
			{
				return xmlData;
			}

			return xmlData.Substring(xmltagStart, xmltagEnd - xmltagStart + 1);
		}

		/// <summary>
		/// Table names are element paths joined by slashes, starting at the document element. Only
		/// the first two element children decide the shape: one child, or two with different names,
		/// makes each child a column. Two with the same name mark a list:
		/// &lt;Items&gt;&lt;Item/&gt;&lt;Item/&gt;&lt;/Items&gt; gives columns "XmlTag:Item" and
		/// "Item", and only the first Item is examined.
		/// </summary>
		private DataSchemaProt GetSchema(XPathNavigator root, string outerName = "")
		{
			var tables = new List<TableProt>();
			var foreignKeys = new List<ForeignKeyProt>();
			var tableName = String.IsNullOrEmpty(outerName) ? root.Name : String.Format("{0}/{1}", outerName, root.Name);

			var children = root.SelectChildren(XPathNodeType.Element);
			XPathNavigator first = null, second = null;
			foreach (XPathNavigator x in children)
			{
				if (first == null)
				{
					first = x;
				}
				else
				{
					second = x;
					break;
				}
			}
			if (first == null)
				return new DataSchemaProt(tables, foreignKeys);

			var table = new TableProt(tableName, new List<Column>());
			tables.Add(table);

			if (second == null || first.Name != second.Name)
			{
				foreach (XPathNavigator x in children)
					ProcessColumn(x, table, tables, foreignKeys);
			}
			else
			{
				table.Columns.Add(
					new Column(
						String.Format("XmlTag:{0}", first.Name),
						typeof(string),
						false)
					);
				ProcessColumn(first, table, tables, foreignKeys);
			}

			return new DataSchemaProt(tables, foreignKeys);
		}

		/// <summary>
		/// Any text child makes a string column, even beside child elements. Element-only content
		/// makes a Table-typed column and a nested schema, whose first table gets a key from the
		/// current table with this column as source and no destination columns.
		/// </summary>
		private void ProcessColumn(XPathNavigator child, TableProt curTable, List<TableProt> tables, List<ForeignKeyProt> foreignKeys)
		{
			var name = child.Name;
			var columns = curTable.Columns;

			if (child.SelectChildren(XPathNodeType.Text).MoveNext())
			{
				columns.Add(new Column(name, typeof(string), false));
				return;
			}

			if (child.SelectChildren(XPathNodeType.Element).MoveNext())
			{
				var column = new Column(name, typeof(Table), false);
				columns.Add(column);

				var innerTable = GetSchema(child, curTable.Name);
				var first = innerTable.Tables.FirstOrDefault();
 				if (first != null)
					foreignKeys.Add(new ForeignKeyProt(curTable, first, new[] { column }, new Column[0]));
				tables.AddRange(innerTable.Tables);
				foreignKeys.AddRange(innerTable.ForeignKeys);

				return;
			}

			columns.Add(new Column(name, typeof(string), false));
		}

		private class TableProt
		{
			public TableProt(string name, List<Column> columns)
			{
				Name = name;
				Columns = columns;
			}

			public string Name { get; private set; }
			public List<Column> Columns { get; private set; }
		}

		private class DataSchemaProt
		{
			public DataSchemaProt(IEnumerable<TableProt> tables, IEnumerable<ForeignKeyProt> foreighKeys)
			{
				Tables = tables;
				ForeignKeys = foreighKeys;
			}

			public IEnumerable<TableProt> Tables { get; private set; }
			public IEnumerable<ForeignKeyProt> ForeignKeys { get; private set; }
		}

		private class ForeignKeyProt
		{
			public ForeignKeyProt(TableProt source, TableProt destination, IEnumerable<Column> sourceColumns, IEnumerable<Column> destinationColumns)
			{
				Source = source;
				Destination = destination;
				SourceColumns = sourceColumns;
				DestinationColumns = destinationColumns;
			}

			public TableProt Source { get; private set; }
			public TableProt Destination { get; private set; }
			public IEnumerable<Column> SourceColumns { get; private set; }
			public IEnumerable<Column> DestinationColumns { get; private set; }
		}
	}
}
