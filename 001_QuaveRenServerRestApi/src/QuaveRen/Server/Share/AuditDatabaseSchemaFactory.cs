/*
 * Builds the audit database schema for a data provider name. The provider's factory is looked up
 * in the registry and its syntax provider is created. The name then selects one of five
 * dialect-specific schema classes, and each class is given that syntax provider.
 */
using QuaveRen.DataModel.SemanticModeling.RelationalModel;
using System;

namespace QuaveRen.Server.Share
{
    internal static class AuditDatabaseSchemaFactory
    {
        public static AuditDatabaseSchema CreateSchema(string providerName)
        {
            DataProviderFactory dataProviderFactory = DataProviderRegistry.GetFactory(providerName);

            // An unregistered name fails here, before any name matching.
            if (dataProviderFactory == null)
            {
                throw new Exception("Data provider is not registred.");
            }

            var syntaxProvider = dataProviderFactory.CreateSyntaxProvider();

            // String switch matching is exact and case-sensitive, so "sqlclient" does not match
            // "SQLCLIENT".
            switch (providerName)
            {
                case "SQLCLIENT":
                    return new MsSqlAuditDatabaseSchema(syntaxProvider);

                case "MYSQL":
                    return new MySqlAuditDatabaseSchema(syntaxProvider);

                case "ORACLE":
                    return new OracleAuditDatabaseSchema(syntaxProvider);

                case "POSTGRESQL":
                    return new PostgreAuditDatabaseSchema(syntaxProvider);
                
                case "CTREE":
                    return new CtreeAuditDatabaseSchema(syntaxProvider);
            }

            // Reached by a registered provider with no audit schema class.
            throw new NotSupportedException($"Audit schema for provider '{providerName}' is not supported.");
        }
    }
}
