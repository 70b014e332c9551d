/*
 * Converts Ars* transfer objects into the data and schema model types, and reads and writes a data
 * source's XML content. Schema conversion composes downward: a data schema maps each table and
 * foreign key, tables map their name and columns, and columns resolve their CLR type from a type
 * name string. DeserializeContent streams the XML with XmlReader and hands the reader to
 * DeserializeConnectionProperties, which advances it to the end of the ConnectionProperties
 * element. GenerateContent writes the same element names back.
 */
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.DataProviders;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Table = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.Table;
using DataRow = GrapeCity.QuaveRen.Extensibility.Data.DataRow;

namespace GrapeCity.QuaveRen.ArsClient
{
    internal static class Extensions
    {
        private const string AdminRoleName = "administrator";

        internal static DbName ToDbName(this ArsDbName arsDbName)
        {
            return new DbName(arsDbName.Name, arsDbName.Schema);
        }

        internal static Column ToColumn(this ArsColumn arsColumn)
        {
            // Type.GetType returns null for a name it cannot resolve, such as a type in another
            // assembly given without an assembly-qualified name. The column is then built with a
            // null type.
            var clrType = Type.GetType(arsColumn.DataType);
            return new Column(arsColumn.Name, clrType, arsColumn.IsPrimaryKey);
        }

        internal static Column[] ToColumns(this ArsColumn[] arsColumns)
        {
            return arsColumns.Select(c => c.ToColumn()).ToArray();
        }

        internal static Table ToTable(this ArsTable arsTable)
        {
            return new Table(arsTable.Name.ToDbName(), arsTable.TableType, arsTable.Columns.ToColumns());
        }

        internal static ForeignKey ToForeignKey(this ArsForeignKey arsForeignKey)
        {
            // Source and destination are converted afresh, so they are separate Table objects from
            // those ToDataSchema builds for the same tables.
            return new ForeignKey(
                arsForeignKey.Source.ToTable(),
                arsForeignKey.Destination.ToTable(),
                arsForeignKey.SourceColumns.ToColumns(),
                arsForeignKey.DestinationColumns.ToColumns());
        }

        internal static DataSchema ToDataSchema(this ArsDataSchema arsDataSchema)
        {
            // Both sequences are deferred LINQ queries. Conversion runs only when DataSchema
            // enumerates them, and again on each further enumeration.
            var tables = arsDataSchema.Tables.Select(t => t.ToTable());
            var foreignKeys = arsDataSchema.ForeignKeys.Select(fk => fk.ToForeignKey());
            return new DataSchema(tables, foreignKeys);
        }

        internal static DataRow ToDataRow(this ArsDataRow arsDataRow)
        {
            return new DataRow(arsDataRow.Values);
        }

        internal static DataColumn ToDataColumn(this ArsDataColumn arsDataColumn)
        {
            return new DataColumn(arsDataColumn.Name, arsDataColumn.DataType);
        }

        internal static DataTable ToDataTable(this ArsDataTable arsDataTable)
        {
            var columns = arsDataTable.Columns.Select(c => c.ToDataColumn());
            var rows = arsDataTable.Rows.Select(r => r.ToDataRow());
            return new DataTable(columns, rows);
        }

        internal static DataParameter[] ToDataParameters(this QueryParameterCollection parameters)
        {
            // Only each parameter's name is kept; every value is set to null.
            return parameters.Cast<QueryParameter>()
                .Select(p => new DataParameter(p.Name, null)).ToArray();
        }
        internal static DataSource DeserializeContent(this ArsDataSource arsDataSource)
        {
            // Null or empty content throws before any parsing starts.
            if (string.IsNullOrEmpty(arsDataSource.Content))
                throw new ArgumentException("Content can't be empty");
            var dataSource = new DataSource();
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(arsDataSource.Content));
            using (var reader = XmlReader.Create(stream))
            {
                // Elements are matched by local name at any depth. Children of
                // ConnectionProperties are consumed by DeserializeConnectionProperties, so this
                // loop never sees them; other elements are passed over.
                while(reader.Read())
                {
                    if(reader.NodeType == XmlNodeType.Element)
                    {
                        switch(reader.LocalName)
                        {
                            case "ConnectionProperties":
                                dataSource.ConnectionProperties = DeserializeConnectionProperties(reader);
                                break;
                            case "Name":
                                dataSource.Name = reader.ReadString();
                                break;
                            case "Transaction":
                                // XmlConvert.ToBoolean accepts only true, false, 1 and 0, so the
                                // text is lower-cased first and "True" also parses. Any other text
                                // throws FormatException.
                                dataSource.Transaction = XmlConvert.ToBoolean(reader.ReadString().ToLower());
                                break;
                        }
                    }                    
                    else if(reader.NodeType == XmlNodeType.EndElement && 
                        reader.LocalName == "RptDataSource")
                    {
                        // Stops at the closing RptDataSource tag.
                        break;
                    }
                }
            }
            return dataSource;
        }

        /// <summary>
        /// Expects the reader on the ConnectionProperties start tag. It reads the children up to
        /// the matching end tag and leaves the reader there, so the caller's loop resumes after
        /// that element.
        /// </summary>
        private static ConnectionProperties DeserializeConnectionProperties(XmlReader xmlReader)
        {
            var connectionProperties = new ConnectionProperties();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.LocalName)
                    {
                        case "DataProvider":
                            connectionProperties.DataProvider = xmlReader.ReadString();
                            break;
                        case "ConnectString":
                            connectionProperties.ConnectString = xmlReader.ReadString();
                            break;
                        case "IntegratedSecurity":
                            // Lower-cased for the same reason as Transaction: XmlConvert.ToBoolean
                            // rejects "True".
                            connectionProperties.IntegratedSecurity = XmlConvert.ToBoolean(xmlReader.ReadString().ToLower());
                            break;
                        case "Prompt":
                            connectionProperties.Prompt = xmlReader.ReadString();
                            break;
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement &&
                    xmlReader.LocalName == "ConnectionProperties")
                {
                    break;
                }
            }
            return connectionProperties;
        }

        internal static string GenerateContent(this ArsDataSource arsDataSource)
        {
            // Writes the element names DeserializeContent reads back, with XElement formatting the
            // booleans as "true" or "false". A null Name or Prompt is written as an empty element
            // and reads back as an empty string.
            return new XElement("RptDataSource",
                new XElement("Name", arsDataSource.Name),
                new XElement("Transaction", arsDataSource.Transaction),
                new XElement("ConnectionProperties",
                   new XElement("DataProvider", arsDataSource.ConnectionProperties.DataProvider),
                    new XElement("ConnectString", arsDataSource.ConnectionProperties.ConnectString),
                    new XElement("IntegratedSecurity", arsDataSource.ConnectionProperties.IntegratedSecurity),
                    new XElement("Prompt", arsDataSource.ConnectionProperties.Prompt)
                )
            ).ToString();
        }

        internal static bool IsAdmin(this ArsUser user)
        {
            // Matches the administrator role name without regard to case. Any one such role is
            // enough, and a null role array counts as not admin.
            return user.Roles != null ? user.Roles.Any(r => String.Equals(r.Name, AdminRoleName, StringComparison.InvariantCultureIgnoreCase)) : false;
        }
    }
}
