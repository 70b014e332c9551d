/*
 * Audit schema used for the POSTGRESQL provider; supplies the same three native type names as the
 * CTREE schema: INTEGER, TIMESTAMP, VARCHAR.
 */
using QuaveRen.DataModel.SemanticModeling.RelationalModel;

namespace QuaveRen.Server.Share
{
    internal class PostgreAuditDatabaseSchema : AuditDatabaseSchema
    {
        public PostgreAuditDatabaseSchema(SyntaxProvider syntaxProvider) : base(syntaxProvider) { }

        protected override string IntNativeType => "INTEGER";
        protected override string DateNativeType => "TIMESTAMP";
        protected override string StringNativeType => "VARCHAR";
    }
}
