/*
 * Represents a table reference in a FROM clause as dotted name parts plus an alias, with schema,
 * table and joined names derived from those parts.
 */
using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class TableRelation : IRelation
    {
        public TableRelation()
        {
        }

        public TableRelation(string[] qualifiedName, string alias)
        {
            if (qualifiedName == null)
                throw new ArgumentNullException("qualifiedName");
            if (qualifiedName.Length == 0)
                throw new ArgumentException("qualifiedName is empty");
            this.QualifiedName = qualifiedName;
            this.Alias = alias;
        }

        public string[] QualifiedName { get; set; }

        /// <summary>
        /// For {dbo, Orders}, SchemaName is dbo, TableName is Orders and Name is dbo.Orders; a
        /// one-part name has no schema, and with three parts the first part is returned.
        /// </summary>
        public string SchemaName
        {
            get { return this.QualifiedName.Length > 1 ? this.QualifiedName[0] : null; }
        }

        public string TableName
        {
            get { return this.QualifiedName[this.QualifiedName.Length - 1]; }
        }

        public string Name
        {
            get { return string.Join(".", this.QualifiedName); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException("value");

                // Splits on every dot, so setting dbo.Orders yields two parts.
                this.QualifiedName = value.Split(new char[] {'.'});
            }
        }

        public string Alias { get; set; }

        public RelationType RelationType
        {
            get { return RelationType.Table; }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
