/*
 * Infers a relational schema from XML data named by a connection string. CreateReader opens inline
 * data, an HTTP(S) URL or a locator stream, applying an XSLT stylesheet when one is given. The
 * recursive GetSchema then walks the element tree, turning each element that has element children
 * into a table and each child into a column, with a foreign key from the parent table to each
 * nested table. The private prototype classes hold this structure until it becomes Table and
 * ForeignKey objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Data;
using System.Data.Common;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

using GrapeCity.BI.Data.DataProviders.Xml;
using GrapeCity.BI.Data.DataProviders;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
	internal class XmlSchemaProvider : IDbSchemaProvider
	{
		public DataSchema GetSchema(DbConnection connection)
		{
			IResourceLocatorEnabled resourceLocator = connection as IResourceLocatorEnabled;
			// Only connections that expose a resource locator are accepted, because non-HTTP URIs
			// are opened through it.
			if (resourceLocator == null)
				throw new ArgumentException("connection");
			XmlTextReader reader = CreateReader(connection, resourceLocator);
			XPathDocument doc = new XPathDocument(reader);
			XPathNavigator nav = doc.CreateNavigator();
			var dataSchemeProt = this.GetSchema(nav);
			// The first table is a wrapper built at the document node around the document element.
			// Tables that share a path name, as with children a, b, a at one level, keep only the
			// first.
			var tables = dataSchemeProt.Tables.Skip(1) // exclude outer root tag
				.GroupBy(t => t.Name).Select(g => g.First()) //filter duplicates
				.Select(t => new Table(new DbName(t.Name, null), TableType.Table, t.Columns))
				.ToDictionary(x => x.Name);
			// Skip(1) drops the key from that wrapper, which is added first. Keys are deduplicated
			// by source table and first source column. The query is deferred, so the table lookups
			// run when it is enumerated.
			var foreignKeys = dataSchemeProt.ForeignKeys.Skip(1).GroupBy(fk => new { tableName = fk.Source.Name, columnName = fk.SourceColumns.First().Name })
							.Select(g => g.First())
							.Select(k => new
							{
								k,
								t = new
								{
									source = tables[new DbName(k.Source.Name, null)],
									target = tables[new DbName(k.Destination.Name, null)]
								}
							})
							.Select(a => new ForeignKey(
								a.t.source,
								a.t.target,
								a.k.SourceColumns,
								a.k.DestinationColumns));
			return new DataSchema(tables.Values, foreignKeys);
		}

		/// <summary>
		/// XmlResolver is null on both readers, so external resources referenced by either document
		/// are not resolved.
		/// </summary>
		static string XsltConvert(Stream xml, Stream xslt)
		{
			XPathDocument doc = new XPathDocument(new XmlTextReader(xml) { XmlResolver = null });
			XslTransform xt = new XslTransform();
			XmlTextReader xsltReader = new XmlTextReader(xslt) { XmlResolver = null };
			xt.Load(xsltReader);
			StringWriter result = new StringWriter();
			xt.Transform(doc, null, result);
			return result.ToString();
		}

		/// <summary>
		/// XmlTextReader treats both strings as locations to open, not as XML text.
		/// </summary>
		static string XsltConvert(string xml, string xslt)
		{
			if (string.IsNullOrEmpty(xslt))
				return xml;
			XPathDocument doc = new XPathDocument(new XmlTextReader(xml) { XmlResolver = null });
			XslTransform xt = new XslTransform();
			XmlTextReader xsltReader = new XmlTextReader(xslt) { XmlResolver = null };
			xt.Load(xsltReader);
			StringWriter result = new StringWriter();
			xt.Transform(doc, null, result);
			return result.ToString();
		}

		/// <summary>
		/// Uses inline Data when no Uri is given, and otherwise the Uri, fetched directly for http
		/// and https and through the resource locator for anything else. When XsltUri is set, each
		/// branch transforms the XML first.
		/// </summary>
		private XmlTextReader CreateReader(DbConnection connection, IResourceLocatorEnabled resourceLocator)
		{
			XmlConnectionString cs = XmlConnectionString.FromString(connection.ConnectionString);

			XmlTextReader reader;
			if (cs.Uri == null && cs.Data != null)
			{
				// first and last symbols sometimes may be not expected, we should manipulate them
				var data = RemoveExtraCharsFromXml(cs.Data);
				if (!string.IsNullOrEmpty(cs.XsltUri))
				{
					XPathDocument doc = new XPathDocument(new XmlTextReader(new StringReader(data)) { XmlResolver = null });
					XslTransform xt = new XslTransform();
					xt.Load(new XmlTextReader(cs.XsltUri) { XmlResolver = null });
					StringWriter result = new StringWriter();
					xt.Transform(doc, null, result);
					data = result.ToString();
				}
				reader = new XmlTextReader(new StringReader(data)) { XmlResolver = null };
			}
			else
			{
				var uri = new Uri(cs.Uri, UriKind.RelativeOrAbsolute);
				bool isHttp = uri.IsAbsoluteUri && (uri.Scheme == "http" || uri.Scheme == "https");
				if (string.IsNullOrEmpty(cs.XsltUri))
				{
					if (isHttp)
						reader = new XmlTextReader(uri.ToString()) { XmlResolver = null };
					else
						reader = new XmlTextReader(resourceLocator.ResourceLocator(cs.Uri)) { XmlResolver = null };
				}
				else
				{
					if (isHttp)
					{
						var host = uri.ToString();
						var transform = new Uri(cs.XsltUri, UriKind.RelativeOrAbsolute).ToString();
						reader = new XmlTextReader(new StringReader(XsltConvert(host, transform))) { XmlResolver = null };
					}
					else
					{
						// If the locator returns no stylesheet stream, the source is read
						// unchanged. Both streams are fully read into a string before they are
						// disposed.
						using (var source = resourceLocator.ResourceLocator(cs.Uri))
						using (var transform = resourceLocator.ResourceLocator(cs.XsltUri))
							reader = new XmlTextReader(new StringReader(transform == null ? new StreamReader(source).ReadToEnd() : XsltConvert(source, transform))) { XmlResolver = null };
					}
				}
			}

			return reader;
		}

		/// <summary>
		/// Keeps the text from the first '&lt;' to the last '&gt;', so 'x&lt;a/&gt;y' becomes
		/// '&lt;a/&gt;'. With no '&lt;', or no '&gt;' after it, the input is returned unchanged.
		/// </summary>
		private string RemoveExtraCharsFromXml(string xmlData)
		{
			var firstIndex = xmlData.IndexOf("<", StringComparison.InvariantCulture);
			var lastIndex = xmlData.LastIndexOf(">", StringComparison.InvariantCulture);
			if (firstIndex < 0 || lastIndex <= firstIndex)
				return xmlData;
			var length = lastIndex - firstIndex + 1;
			return xmlData.Substring(firstIndex, length);
		}

		/// <summary>
		/// Table names join the path with slashes, such as Orders/Order. Only the first two child
		/// elements are read, to decide whether the children repeat.
		/// </summary>
		private DataSchemaProt GetSchema(XPathNavigator root, string outerName = "")
		{
			var tables = new List<TableProt>();
			var foreignKeys = new List<ForeignKeyProt>();
			string name = String.IsNullOrEmpty(outerName)
				? root.Name
				: String.Format("{0}/{1}", outerName, root.Name);

			var children = root.SelectChildren(XPathNodeType.Element);
			var fistChild = (XPathNavigator)null;
			var secondChild = (XPathNavigator)null;
			foreach(XPathNavigator child in children)
			{
				if (fistChild == null)
					fistChild = child;
				else
				{
					secondChild = child;
					break;
				}
			}

			if (fistChild == null)
				return new DataSchemaProt(tables, foreignKeys);

			var curTable = new TableProt(name, new List<Column>());
			// can't add empty table - ignore whole table => there will be no relations
			tables.Add(curTable);
			// Different names mean a record, so every child becomes a column. Equal names mean a
			// repeated element: the table gets an XmlTag:name column, and only the first child is
			// processed, so the item structure is inferred from the first item alone.
			if (secondChild == null || fistChild.Name != secondChild.Name)
			{
				foreach(XPathNavigator child in children)
					ProcessColumn(child, curTable, tables, foreignKeys);
			}
			else
			{
				curTable.Columns.Add(new Column(string.Format("XmlTag:{0}", fistChild.Name), typeof (String)));
				ProcessColumn(fistChild, curTable, tables, foreignKeys);
			}

			return new DataSchemaProt(tables, foreignKeys);
		}

		/// <summary>
		/// Direct text gives a string column. Element children give a Table-typed column plus the
		/// nested schema, linked by a key from this table to the nested table's first table, with
		/// the new column as source and no destination columns. An element with neither also gives
		/// a string column.
		/// </summary>
		private void ProcessColumn(XPathNavigator child, TableProt curTable, List<TableProt> tables,
			List<ForeignKeyProt> foreignKeys)
		{
			string columnName = child.Name;
			var curColumns = curTable.Columns;
			if (child.SelectChildren(XPathNodeType.Text).MoveNext())
				curColumns.Add(new Column(columnName, typeof (String)));
			else if (child.SelectChildren(XPathNodeType.Element).MoveNext())
			{
				var column = new Column(columnName, typeof (Table));
				curColumns.Add(column);
				var dataPart = GetSchema(child, curTable.Name);
				var firstTable = dataPart.Tables.FirstOrDefault();
				if(firstTable != null)
					foreignKeys.Add(new ForeignKeyProt(curTable, firstTable, new[] { column }, new Column[] { }));
				tables.AddRange(dataPart.Tables);
				foreignKeys.AddRange(dataPart.ForeignKeys);
			}
			else
				curColumns.Add(new Column(columnName, typeof(String)));
		}


		/// <summary>
		/// The Columns list is filled while children are processed, and the same list is handed to
		/// the final Table.
		/// </summary>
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
