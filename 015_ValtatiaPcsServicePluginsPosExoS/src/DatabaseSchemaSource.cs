/*
 * Supplies schema XML to the plant control service: the PCS schema is read from a resource
 * embedded in this assembly, and no SMS schema is given.
 */
using System.IO;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    public class DatabaseSchemaSource : PlantControlSystem.Service.DataContracts.IDatabaseSchemaSource
    {
        public DatabaseSchemaSource()
        {

        }

        public string GetPcsDatabaseSchemaXml()
        {
            // If no resource has this exact name, the stream is null and the StreamReader
            // constructor throws ArgumentNullException.
            using (Stream stream = typeof(DatabaseSchemaSource).Assembly.GetManifestResourceStream("Valtatia.PcsServicePlugins.PosExoSaleExport.PCSDatabase.xml"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public string GetSmsDatabaseSchemaXml()
        {
            // Null stands for no SMS schema.
            return null;
        }
    }
}
