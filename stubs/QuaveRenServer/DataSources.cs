// Stand-in for the report server's shared data sources and data sets: the documents of its storage
// (QuaveRen.Server.Documents), their content format (QuaveRen.Server.Serialization: the shared data
// source and data set definition files), the protection of stored connection strings, and the
// tasks that the rendering agents run against the data (QuaveRen.Server.Implementation).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using QuaveRen.Server.Documents;
using TeslaDb.Common;

namespace QuaveRen.Server.Documents
{
    public class ConnectionProperties
    {
        /// <summary>The data provider's name (the definition's Extension).</summary>
        public string DataProvider { get; set; }
        public string ConnectString { get; set; }
        public bool IntegratedSecurity { get; set; }
    }

    /// <summary>A shared data source; its content is the definition file.</summary>
    public class DataSource : Document
    {
        const string ProtectedPrefix = "protected:";

        public string Description { get; set; }
        public ConnectionProperties ConnectionProperties { get; set; }

        /// <summary>A copy whose connection string is protected for this machine (as it is stored).</summary>
        public DataSource Encrypt() => With(text => text.StartsWith(ProtectedPrefix) ? text :
            ProtectedPrefix + Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.LocalMachine)));

        /// <summary>A copy whose connection string is readable again.</summary>
        public DataSource Decrypt() => With(text => !text.StartsWith(ProtectedPrefix) ? text :
            Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text.Substring(ProtectedPrefix.Length)), null, DataProtectionScope.LocalMachine)));

        DataSource With(Func<string, string> connectString)
        {
            var copy = (DataSource)MemberwiseClone();
            if (ConnectionProperties?.ConnectString != null)
                copy.ConnectionProperties = new ConnectionProperties
                {
                    DataProvider = ConnectionProperties.DataProvider,
                    ConnectString = connectString(ConnectionProperties.ConnectString),
                    IntegratedSecurity = ConnectionProperties.IntegratedSecurity
                };
            return copy;
        }
    }

    /// <summary>A shared data set; its content is the definition file.</summary>
    public class DataSet : Document
    {
        public string Description { get; set; }
        public string DataSourceId { get; set; }
    }
}

namespace QuaveRen.Server.Security
{
    public static class AgentAuthorization
    {
        /// <summary>Whether a rendering agent holds the token; no agent runs here, so none does.</summary>
        public static bool IsAgentToken(string token) => false;
    }
}

namespace QuaveRen.Server.Serialization
{
    /// <summary>
    /// Reads and writes a shared data source's definition file:
    /// &lt;RptDataSource Name=".."&gt;&lt;ConnectionProperties&gt;&lt;Extension/&gt;&lt;ConnectString/&gt;&lt;IntegratedSecurity/&gt;&lt;/ConnectionProperties&gt;&lt;/RptDataSource&gt;.
    /// </summary>
    public static class SharedDataSourceSerializer
    {
        /// <summary>The data source, or null when the content isn't a definition.</summary>
        public static DataSource Deserialize(Stream content)
        {
            try
            {
                var root = XElement.Load(content);
                if (root.Name.LocalName != "RptDataSource")
                    return null;
                var properties = root.Elements().FirstOrDefault(e => e.Name.LocalName == "ConnectionProperties");
                string Value(string name) => (string)properties?.Elements().FirstOrDefault(e => e.Name.LocalName == name);
                return new DataSource
                {
                    Name = (string)root.Attribute("Name"),
                    ConnectionProperties = new ConnectionProperties
                    {
                        DataProvider = Value("Extension"),
                        ConnectString = Value("ConnectString"),
                        IntegratedSecurity = string.Equals(Value("IntegratedSecurity"), "true", StringComparison.OrdinalIgnoreCase)
                    }
                };
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
        }

        public static DataSource Deserialize(byte[] content) => Deserialize(new MemoryStream(content));

        public static MemoryStream Serialize(DataSource dataSource)
        {
            var properties = dataSource.ConnectionProperties ?? new ConnectionProperties();
            var output = new MemoryStream();
            new XElement("RptDataSource", new XAttribute("Name", dataSource.Name ?? ""),
                new XElement("ConnectionProperties",
                    new XElement("Extension", properties.DataProvider ?? ""),
                    new XElement("ConnectString", properties.ConnectString ?? ""),
                    new XElement("IntegratedSecurity", properties.IntegratedSecurity ? "true" : "false"))).Save(output);
            output.Position = 0;
            return output;
        }
    }
}

namespace QuaveRen.Server.Implementation
{
    /// <summary>What an agent answers to a yes-or-no task (a connection test).</summary>
    public class TaskResultBool : TaskResult
    {
        public bool OperationResult { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>Opens a connection with the data provider and closes it.</summary>
    public class TestConnectionTask : TaskDefinition
    {
        public string DataProvider { get; set; }
        public string ConnectionString { get; set; }
        public bool IntegratedSecurity { get; set; }
        public string UserContext { get; set; }
    }

    /// <summary>Reads the tables, views and procedures of a shared data source.</summary>
    public class GetDataSourceSchemaTask : TaskDefinition
    {
        public string DataSourceId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UrlTemplate { get; set; }
        public string UserContext { get; set; }
    }

    /// <summary>A task on a data set's query (JSON: the data source's name and the command text).</summary>
    public abstract class DataSetQueryTask : TaskDefinition
    {
        public string Query { get; set; }
        public string Parameters { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UrlTemplate { get; set; }
        public string UserContext { get; set; }
    }

    public class ValidateDataSetQueryTask : DataSetQueryTask { }
    public class GetDataSetQuerySchemaTask : DataSetQueryTask { }
    public class StoredProcedureParametersTask : DataSetQueryTask { }

    public class ExecuteDataSetQueryTask : DataSetQueryTask
    {
        /// <summary>The most rows to return.</summary>
        public int Limit { get; set; }
    }

    /// <summary>Exports a rendered document of the report to a file format.</summary>
    public class ExportDocumentTask : ReportTask
    {
        public string DocumentId { get; set; }
        public string Extension { get; set; }
    }
}
