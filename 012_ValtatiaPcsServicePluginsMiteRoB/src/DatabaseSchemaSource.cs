/*
 * Returns two XML schema documents, embedded as manifest resources in this assembly, as whole
 * strings for the IDatabaseSchemaSource contract. Both methods follow the same steps and share no
 * state.
 */
using System;
using System.IO;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public class DatabaseSchemaSource : PlantControlSystem.Service.DataContracts.IDatabaseSchemaSource
    {
        public DatabaseSchemaSource() { }

        public String GetPcsDatabaseSchemaXml()
        {
            String response;
            // The type argument scopes the resource name by this class's namespace, so the XML
            // file must be embedded under that namespace's prefix.
            using (Stream sr = typeof(DatabaseSchemaSource).Assembly.GetManifestResourceStream(typeof(DatabaseSchemaSource), "PcsDatabase.xml"))
            {
                using (var tr = new StreamReader(sr))
                {
                    response = tr.ReadToEnd();
                }
            }
            return response;
        }

        public String GetSmsDatabaseSchemaXml()
        {
            String response;
            using (Stream sr = typeof(DatabaseSchemaSource).Assembly.GetManifestResourceStream(typeof(DatabaseSchemaSource), "SmsDatabase.xml"))
            {
                using (var tr = new StreamReader(sr))
                {
                    response = tr.ReadToEnd();
                }
            }
            return response;
        }
    }
}
