/*
 * Derives a relational schema from an XML data source by walking the document's element tree. The
 * public GetSchema gets its XML through CreateReader, which loads it from a URL, a
 * resource-locator stream or inline data and can apply an XSLT first. It then hands the document
 * to the recursive GetSchema overload. That overload and ProcessColumn fill shared lists of
 * intermediate table and key records, naming nested tables by their slash-joined element path. The
 * public method drops the top-level entries, removes duplicate names and converts the rest into
 * Table and ForeignKey objects.
 */
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Xml;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    internal class XmlSchemaProvider : IDbSchemaProvider
    {
        class TableProt
        {
            public TableProt(string name, List<Column> columns)
            {
                Name = name;
                Columns = columns;
            }

            public string Name { get; private set; }
            public List<Column> Columns { get; private set; }
        }

        class DataSchemaProt
        {
            public DataSchemaProt(IEnumerable<TableProt> tables, IEnumerable<ForeignKeyProt> foreighKeys)
            {
                Tables = tables;
                ForeignKeys = foreighKeys;
            }

            public IEnumerable<TableProt> Tables { get; private set; }
            public IEnumerable<ForeignKeyProt> ForeignKeys { get; private set; }
        }

        /// <summary>
        /// Intermediate parent-to-child link; in this code the source side is always the single
        /// Table-typed column and the destination column list is empty.
        /// </summary>
        class ForeignKeyProt
        {
            public ForeignKeyProt(TableProt source, TableProt destination, IEnumerable<Column> sourceColumns, IEnumerable<Column> destinationColumns)
            {
                Source = source;
                Destination = destination;
                SourceColumns = sourceColumns;
                DestinationColumns = destinationColumns;
            }

            public TableProt Source { get; private set; }
            public TableProt Destination { get; private set;}
            public IEnumerable<Column> SourceColumns { get; private set; }
            public IEnumerable<Column> DestinationColumns { get; private set; }
        }

        public DataSchema GetSchema(DbConnection connection)
        {
            // CreateReader needs the connection's resource locator to open non-http sources, so
            // any other connection type is rejected.
            if (!(connection is IResourceLocatorEnabled resourceLocator))
            {
                throw new ArgumentException(nameof(connection));
            }
            var reader = CreateReader(connection, resourceLocator);
            var doc = new XPathDocument(reader);
            var nav = doc.CreateNavigator();
            var dataSchemaProt = GetSchema(nav);

            // The first table is the one built for the navigator's starting node rather than for
            // an element, so it is dropped. Of several tables with the same path name only the
            // first found is kept, which also keeps ToDictionary from throwing on duplicate keys.
            var tables = dataSchemaProt.Tables
                .Skip(1) //skip root table
                .GroupBy(t => t.Name) //remove tables with the same name
                .Select(g => g.First())
                .Select(t => new Table(new DbName(t.Name), TableType.Table, t.Columns))
            .ToDictionary(x => x.Name);

            // The first key links that dropped starting table to its child, so it is skipped too.
            // Keys are deduplicated by source table name and source column name, and each endpoint
            // is resolved to the deduplicated Table of the same name.
            var fks = dataSchemaProt.ForeignKeys
                .Skip(1)
                .GroupBy(fk => new { SourceName = fk.Source.Name, x = fk.SourceColumns.First().Name })//remove references with the same name
                .Select(g => g.First())
                .Select(k => new { k, t = new { source = tables[new DbName(k.Source.Name)], target = tables[new DbName(k.Destination.Name)] } } )
            .Select(a => new ForeignKey(a.t.source, a.t.target, a.k.SourceColumns, a.k.DestinationColumns));
            return new DataSchema(tables.Values, fks);
        }

        /// <summary>
        /// Parses the XML stream with external resolution off, runs the stylesheet from the second
        /// stream over it and returns the transformed output as a string.
        /// </summary>
        private static string XsltConvert(Stream xml, Stream xslt)
        {
            var xpath = new XPathDocument(new XmlTextReader(xml) { XmlResolver = null });

            var xslTransform = new XslTransform();
            var xslTextReader = new XmlTextReader(xslt) { XmlResolver = null };
            xslTransform.Load(xslTextReader);
            var writer = new StringWriter();
            xslTransform.Transform(xpath, null, writer, null);
            return writer.ToString();
        }
        private static string XsltConvert(string xml, string xslt)
        {
            if (string.IsNullOrEmpty(xslt))
            {
                return xml;
            }

            var xpath = new XPathDocument(new XmlTextReader(xml) { XmlResolver = null });

            var xslTransform = new XslTransform();
            var xslTextReader = new XmlTextReader(xslt) { XmlResolver = null };
            xslTransform.Load(xslTextReader);
            var writer = new StringWriter();
            xslTransform.Transform(xpath, null, writer, null);
            return writer.ToString();
        }

        /// <summary>
        /// A Uri, or a missing Data value, selects the URI branch: absolute http or https URLs are
        /// read by XmlTextReader directly and anything else goes through the resource locator.
        /// Inline Data is used only when Uri is null. With an XsltUri, the transformed text is
        /// buffered into a string and read back through a StringReader.
        /// </summary>
        private XmlTextReader CreateReader(DbConnection connection, IResourceLocatorEnabled resourceLocator)
        {
            var cs = XmlConnectionString.FromString(connection.ConnectionString);

            XmlTextReader readerCreator;
            if (cs.Uri != null || cs.Data == null)
            {
                var uri = new Uri(cs.Uri, UriKind.RelativeOrAbsolute);
                var isUriOL = uri.IsAbsoluteUri && (uri.Scheme == "http" || uri.Scheme == "https");
                if (!string.IsNullOrEmpty(cs.XsltUri))
                {
                    if (isUriOL)
                    {
                        var xsltUri = new Uri(cs.XsltUri, UriKind.RelativeOrAbsolute).ToString();
                        readerCreator = new XmlTextReader(new StringReader(XsltConvert(uri.ToString(), xsltUri))) { XmlResolver = null };
                    }
                    else
                    {
                        using var uriStream = resourceLocator.ResourceLocator(cs.Uri);
                        using var xsltUriStream = resourceLocator.ResourceLocator(cs.XsltUri);
                        // Both streams are disposed when this block ends, so the content is read
                        // fully into a string first; if the locator returns no stylesheet stream,
                        // the source is read untransformed.
                        readerCreator = new XmlTextReader(new StringReader(xsltUriStream != null ? XsltConvert(uriStream, xsltUriStream) : new StreamReader(uriStream).ReadToEnd())) { XmlResolver = null };
                    }
                }
                else if (isUriOL)
                {
                    readerCreator = new XmlTextReader(uri.ToString()) { XmlResolver = null };
                }
                else
                {
                    readerCreator = new XmlTextReader(resourceLocator.ResourceLocator(cs.Uri)) { XmlResolver = null };
                }
            }
            else
            {
                var xmlData = RemoveExtraCharsFromXml(cs.Data);
                if (!string.IsNullOrEmpty(cs.XsltUri))
                {
                    var xpath = new XPathDocument(new XmlTextReader(new StringReader(xmlData)) { XmlResolver = null });
                    var xslTransform = new XslTransform();
                    // For inline data the stylesheet is opened by XmlTextReader straight from
                    // XsltUri, not through the resource locator.
                    xslTransform.Load(new XmlTextReader(cs.XsltUri) { XmlResolver = null });
                    var writer = new StringWriter();
                    xslTransform.Transform(xpath, null, writer, null);
                    xmlData = writer.ToString();
                }
                readerCreator = new XmlTextReader(new StringReader(xmlData)) { XmlResolver = null };
            }
            return readerCreator;
        }

        /// <summary>
        /// Keeps the span from the first '&lt;' to the last '&gt;', dropping stray text around the
        /// markup; for "x&lt;a&gt;1&lt;/a&gt;\n" it returns "&lt;a&gt;1&lt;/a&gt;". Input without
        /// '&lt;', or with no '&gt;' after it, is returned unchanged.
        /// </summary>
        private string RemoveExtraCharsFromXml(string xmlData)
        {
            var startIndex = xmlData.IndexOf("<", StringComparison.InvariantCulture);
            var finishIndex = xmlData.LastIndexOf(">", StringComparison.InvariantCulture);
            return startIndex >= 0 && finishIndex > startIndex  ? xmlData.Substring(startIndex, finishIndex - startIndex + 1) : xmlData;
        }

        /// <summary>
        /// Returns the table for the node at root followed by every table nested below it, depth
        /// first. A node without element children yields no tables. Example: with outerName
        /// "Orders" and element Order, the table is named "Orders/Order".
        /// </summary>
        private DataSchemaProt GetSchema(XPathNavigator root, string outerName = "")
        {
            var tables = new List<TableProt>();
            var foreignKeys = new List<ForeignKeyProt>();
            var tableName = string.IsNullOrEmpty(outerName) ? root.Name : $"{outerName}/{root.Name}";
            var iter = root.SelectChildren(XPathNodeType.Element);
            XPathNavigator child1 = null;
            XPathNavigator child2 = null;

            //get first and second children
            foreach (XPathNavigator child in iter)
            {
                if (child1 == null)
                {
                    child1 = child;
                }
                else
                {
                    child2 = child;
                    break;
                }
            }

            if (child1 == null)
            {
                return new DataSchemaProt(tables, foreignKeys);
            }

            TableProt curTable = new TableProt(tableName, new List<Column>());
            tables.Add(curTable);

            // A single child, or a first two children with different names, means each child is a
            // field and each one is processed; a later repeat of a name adds another column. If
            // the first two share a name, the element is a list of records, so only the first
            // record describes the columns and a string column records the tag. Example: Orders
            // with two Order children gets columns "XmlTag:Order" and Order.
            if (child2 == null || child1.Name != child2.Name)
            {
                //xml elements

                foreach (XPathNavigator child in iter)
                {
                    ProcessColumn(child, curTable, tables, foreignKeys);
                }
            }
            else
            {
                //xml node with tag parameter
                //add tag to data
                curTable.Columns.Add(new Column($"XmlTag:{child1.Name}", typeof(string), false));
                ProcessColumn(child1, curTable, tables, foreignKeys);
            }

            return new DataSchemaProt(tables, foreignKeys);
        }

        /// <summary>
        /// An element with a text child, even alongside element children, or with no children at
        /// all becomes a string column. Otherwise it becomes a Table-typed column backed by a
        /// recursively built nested schema. Attributes are never read.
        /// </summary>
        private void ProcessColumn(XPathNavigator child, TableProt curTable, List<TableProt> tables, List<ForeignKeyProt> foreignKeys)
        {
            var columnName = child.Name;
            List<Column> columns = curTable.Columns;
            //has text?
            if (child.SelectChildren(XPathNodeType.Text).MoveNext())
            {
                columns.Add(new Column(columnName, typeof(string), false));
            }
            //will be a subreport ?
            else if (child.SelectChildren(XPathNodeType.Element).MoveNext())
            {
                Column column = new Column(columnName, typeof(Table), false);
                columns.Add(column);

                DataSchemaProt subtable = GetSchema(child, curTable.Name);
                TableProt subTable = subtable.Tables.FirstOrDefault();
                if (subTable != null)
                {
                    // Links the parent table to the nested one through the new Table-typed column;
                    // the nested schema's own tables and keys follow it in the shared lists.
                    foreignKeys.Add(new ForeignKeyProt(curTable, subTable, new[] { column }, new Column[] { }));
                }
                tables.AddRange(subtable.Tables);
                foreignKeys.AddRange(subtable.ForeignKeys);
            }
            else
            {
                //childrem are not present just add column
                columns.Add(new Column(columnName, typeof(string), false));
            }
        }
    }
}
