/*
 * Loads two XML schema documents embedded in this assembly and returns each one whole as a string.
 * The two static methods do the same work for different resource names: each opens the manifest
 * resource stream, reads it fully through a StreamReader, and disposes both.
 */
using System.IO;

namespace Valtatia.SMSOrders
{
    public abstract class DatabaseSchemaSource
    {
        /// <summary>
        /// A private constructor means the class cannot be instantiated or derived from.
        /// </summary>
        private DatabaseSchemaSource()
        {
        } //!-- DatabaseSchemaSource() --!//

        public static string GetPcsDatabaseSchemaXml()
        //=========================================
        {
            string PcsSchemaXml;
            // The name must match the embedded resource exactly; if it doesn't, a null stream
            // reaches StreamReader, which throws ArgumentNullException.
            using (Stream input = typeof(DatabaseSchemaSource).Assembly.GetManifestResourceStream("Valtatia.SMSOrders.PCSSchema.xml"))
            {
                using (StreamReader reader = new StreamReader(input))
                {
                    PcsSchemaXml = reader.ReadToEnd();
                }
            }
            return PcsSchemaXml;
        } //!-- GetPcsDatabaseSchemaXml() --!//

        public static string GetSmsDatabaseSchemaXml()
        //=========================================
        {
            string SMSSchemaXml;
            // The same lookup as the PCS schema, so the same exact-name rule applies.
            using (Stream input = typeof(DatabaseSchemaSource).Assembly.GetManifestResourceStream("Valtatia.SMSOrders.SMSSchema.xml"))
            {
                using (StreamReader reader = new StreamReader(input))
                {
                    SMSSchemaXml = reader.ReadToEnd();
                }
            }
            return SMSSchemaXml;
        } //!-- GetSmsDatabaseSchemaXml() --!//
    } //!-- public abstract class DatabaseSchemaSource --!//
} //!-- namespace Valtatia.SMSOrders --!//
