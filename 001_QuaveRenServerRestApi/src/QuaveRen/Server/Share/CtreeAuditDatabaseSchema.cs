/*
 * Audit schema used for the CTREE provider; passes the syntax provider to the base and names the
 * native integer, date and string types.
 */
using QuaveRen.DataModel.SemanticModeling.RelationalModel;

namespace QuaveRen.Server.Share
{
    internal class CtreeAuditDatabaseSchema : AuditDatabaseSchema
    {
        public CtreeAuditDatabaseSchema(SyntaxProvider syntaxProvider) : base(syntaxProvider) { }

        protected override string IntNativeType => "INTEGER";
        protected override string DateNativeType => "TIMESTAMP";
        protected override string StringNativeType => "VARCHAR";
    }
}
