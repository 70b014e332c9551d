/*
 * Builds SQL Server T-SQL statements as strings from Table, Column, Index and ForeignKey
 * descriptions. The statements add, alter and drop tables, columns, indexes, keys, default
 * constraints and views, and switch change tracking and change data capture on and off. Nothing is
 * executed here: each public static method returns one semicolon-terminated statement, and the
 * caller decides their order and runs them. Table names pass through modDatabase.EscapeTableName
 * before being bracketed. The type text, with its precision, length or MAX suffix, is built by the
 * same rules in GetFieldTypeString, GenerateAddColumn and GenerateAddTable. The name overrides on
 * GenerateTableDataCopy and GenerateAddTable let data be moved between a table and a copy under
 * another name.
 */
namespace Valtatia.DatabaseUpgrade
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.VisualBasic.CompilerServices;

    /// <summary>
    /// Holds only static methods; the private constructor keeps it from being instantiated.
    /// </summary>
    public sealed class Sql
    {
        // Methods
        private Sql()
        {
        }

        /// <summary>
        /// Returns an INSERT ... SELECT that copies rows from sourceTable into destTable, matching
        /// columns by FieldName and casting each source value to the destination type. Example:
        /// destination columns Id int and Name nvarchar(100), both present in the source, plus Note
        /// with no default and no source match, give INSERT INTO [T] ([Id], [Name], [Note])
        /// followed by SELECT CAST([Id] AS [INT]), CAST([Name] AS [NVARCHAR](100)), NULL FROM [S].
        /// </summary>
        public static string GenerateTableDataCopy(Table sourceTable, Table destTable, bool useTableLock, string sourceTableOverride = null, string destTableOverride = null)
        {
            Dictionary<string, Column> dictionary = new Dictionary<string, Column>();
            Dictionary<string, Column> dictionary2 = new Dictionary<string, Column>();
            List<string> list = new List<string>();
            List<string> list2 = new List<string>();
            // Dictionary.Add throws on a repeated FieldName, and the default string comparer makes
            // the matching below exact and case-sensitive.
            foreach (Column column4 in sourceTable.Columns)
            {
                dictionary.Add(column4.FieldName, column4);
            }
            foreach (Column column5 in destTable.Columns)
            {
                dictionary2.Add(column5.FieldName, column5);
            }
            foreach (Column column in destTable.Columns)
            {
                // Timestamp columns are set by the server and cannot take an inserted value.
                if (column.FieldType.Equals("timestamp", StringComparison.OrdinalIgnoreCase) || column.FieldType.Equals("rowversion", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (dictionary.ContainsKey(column.FieldName))
                {
                    Column column2 = dictionary[column.FieldName];
                    // One incompatible matched column aborts the whole statement with an exception
                    // naming the table, the column and both types.
                    if (!DataType.AreColumnsCompatible(column2, column))
                    {
                        throw new Exception(string.Format("Column {0}.{1} is incompatible between source schema and destination schema: Type {2} cannot be converted to {3}", new object[] { destTable.TableName, column.FieldName, column2.FieldType, column.FieldType }));
                    }
                    // The source column is read under its own name but cast to the destination's
                    // full type text, so a length or precision change is applied during the copy.
                    list.Add( string.Format("CAST([{0}] AS {1})", modDatabase.EscapeTableName(column2.FieldName), GetFieldTypeString(column)));
                    list2.Add(string.Format("[{0}]", modDatabase.EscapeTableName(column.FieldName)));
                }
                else if (string.IsNullOrEmpty(column.DefaultValue))
                {
                    // A destination-only column without a default gets an explicit NULL. One with
                    // a default is left out of both lists, so the server fills it from its
                    // default.
                    list.Add("NULL");
                    list2.Add(string.Format("[{0}]", modDatabase.EscapeTableName(column.FieldName)));
                }
            }
            // The overrides change only the table names; the column lists still come from the two
            // descriptions.
            string str = string.Format("INSERT INTO [{0}] ({1})", modDatabase.EscapeTableName(destTableOverride ?? destTable.TableName), string.Join(", ", list2));
            string str2 = (str + "\r\n") + string.Format("SELECT {0} FROM [{1}]", string.Join(", ", list), modDatabase.EscapeTableName(sourceTableOverride ?? sourceTable.TableName));
            if (useTableLock)
            {
                // The hint follows the FROM table, so the source table is locked exclusively and
                // the lock is held for the rest of the transaction.
                str2 = str2 + "\r\nWITH (HOLDLOCK TABLOCKX)";
            }
            return (str2 + ";");
        }

        /// <summary>
        /// Emits the type first, then the nullability, DEFAULT and IDENTITY clauses in that order.
        /// </summary>
        public static object GenerateAddColumn( Table table, Column column)
        {
            string str = "ALTER TABLE [" + modDatabase.EscapeTableName(table.TableName) + "] ADD [" + column.FieldName + "] [" + column.FieldType.ToUpper() + "]";
            // Both parameters give precision and scale, e.g. decimal with 18 and 2 becomes
            // [DECIMAL](18,2). A lone FieldTypeParam1 of -1 becomes (MAX), e.g. [NVARCHAR](MAX). A
            // lone FieldTypeParam2 adds nothing.
            if (column.FieldTypeParam1.HasValue & column.FieldTypeParam2.HasValue)
            {
                str = str + "(" + Conversions.ToString(column.FieldTypeParam1.Value) + "," + Conversions.ToString(column.FieldTypeParam2.Value) + ")";
            }
            else if (column.FieldTypeParam1.HasValue & !column.FieldTypeParam2.HasValue)
            {
                if (column.FieldTypeParam1.Value == -1)
                {
                    str = str + "(MAX)";
                }
                else
                {
                    str = str + "(" + Conversions.ToString(column.FieldTypeParam1.Value) + ")";
                }
            }
            // A non-nullable column is declared NOT NULL only when the server can give existing
            // rows a value: from a default, an identity seed or a timestamp. Otherwise it is added
            // as NULL, even though IsNullable is false.
            if (column.IsNullable)
            {
                str = str + " NULL";
            }
            else if ((column.DefaultValue != null) || column.IsIdentity || column.FieldType.Equals("timestamp", StringComparison.OrdinalIgnoreCase))
            {
                str = str + " NOT NULL";
            }
            else
            {
                str = str + " NULL";
            }
            // DefaultValue is inserted verbatim inside the parentheses, so it must already be SQL
            // expression text.
            if (column.DefaultValue != null)
            {
                str = str + " DEFAULT (" + column.DefaultValue + ")";
            }
            if (column.IsIdentity)
            {
                str = str + " IDENTITY(1,1)";
            }
            return (str + ";");
        }

        /// <summary>
        /// Sets only the type and nullability. Defaults are added and removed through
        /// GenerateAddDefaultConstraint and GenerateDropDefaultConstraint instead.
        /// </summary>
        public static string GenerateAlterColumn(Table table, Column column)
        {
            string str = string.Format("ALTER TABLE [{0}] ALTER COLUMN [{1}] ", modDatabase.EscapeTableName(table.TableName), modDatabase.EscapeFieldName(column.FieldName));
            str = str + GetFieldTypeString(column);
            // An identity column stays NOT NULL even when it is marked nullable.
            if (column.IsNullable && !column.IsIdentity)
            {
                str = str + " NULL";
            }
            else
            {
                str = str + " NOT NULL";
            }
            return (str + ";");
        }

        public static string GenerateDropColumn(Table table, Column column)
        {
            return ("ALTER TABLE [" + modDatabase.EscapeTableName(table.TableName) + "] DROP COLUMN [" + column.FieldName + "];");
        }

        /// <summary>
        /// Every key column is sorted ascending, and the index goes on the PRIMARY filegroup. A
        /// unique index gets SQL Server's default kind, nonclustered.
        /// </summary>
        public static string GenerateAddIndex(Table table, Index index)
        {
            string str;
            List<string> list = new List<string>();
            foreach (string str2 in index.Columns)
            {
                list.Add("[" + str2 + "] ASC");
            }
            if (index.IsUnique)
            {
                str = "CREATE UNIQUE INDEX [" + index.IndexName + "] ON [" + modDatabase.EscapeTableName(table.TableName) + "] (" + string.Join(", ", list.ToArray()) + ") ON [PRIMARY];";
            }
            else
            {
                str = "CREATE NONCLUSTERED INDEX [" + index.IndexName + "] ON [" + modDatabase.EscapeTableName(table.TableName) + "] (" + string.Join(", ", list.ToArray()) + ") ON [PRIMARY];";
            }
            return str;
        }

        public static string GenerateDropIndex(Table table, Index index)
        {
            return ("DROP INDEX [" + index.IndexName + "] ON [" + modDatabase.EscapeTableName(table.TableName) + "];");
        }

        /// <summary>
        /// forceNullableColumns makes the listed columns NULL even when they are not nullable;
        /// identity columns stay NOT NULL. This lets a table be created before its data is filled in.
        /// </summary>
        public static string GenerateAddTable(Table table, bool includePrimaryKeys = true, string tableNameOverride = null, List<string> forceNullableColumns = null)
        {
            string str;
            List<string> list = new List<string>();
            foreach (Column column in table.Columns)
            {
                // Repeats the type logic of GenerateAddColumn. Nullability here depends only on
                // IsNullable, forceNullableColumns and IsIdentity.
                str = "[" + column.FieldName + "] [" + column.FieldType.ToUpper() + "]";
                if (column.FieldTypeParam1.HasValue & column.FieldTypeParam2.HasValue)
                {
                    str = str + "(" + Conversions.ToString(column.FieldTypeParam1.Value) + "," + Conversions.ToString(column.FieldTypeParam2.Value) + ")";
                }
                else if (column.FieldTypeParam1.HasValue & !column.FieldTypeParam2.HasValue)
                {
                    if (column.FieldTypeParam1.Value == -1)
                    {
                        str = str + "(MAX)";
                    }
                    else
                    {
                        str = str + "(" + Conversions.ToString(column.FieldTypeParam1.Value) + ")";
                    }
                }
                // An identity column is always NOT NULL, even when it is listed as forced nullable.
                if ((column.IsNullable || (forceNullableColumns != null && forceNullableColumns.Contains(column.FieldName))) && !column.IsIdentity)
                {
                    str = str + " NULL";
                }
                else
                {
                    str = str + " NOT NULL";
                }
                if (column.DefaultValue != null)
                {
                    str = str + " DEFAULT (" + column.DefaultValue + ")";
                }
                if (column.IsIdentity)
                {
                    str = str + " IDENTITY(1,1)";
                }
                list.Add(str);
            }
            // A clustered primary key is emitted only when includePrimaryKeys is true and
            // PrimaryKeys is non-empty. With false, the key can be added later through
            // GenerateAddPrimaryKeyConstraint.
            if (includePrimaryKeys)
            {
                List<string> list2 = new List<string>();
                foreach (string str2 in table.PrimaryKeys)
                {
                    list2.Add("[" + str2 + "] ASC");
                }
                if (list2.Count > 0)
                {
                    list.Add("PRIMARY KEY CLUSTERED (" + string.Join(", ", list2.ToArray()) + ")");
                }
            }
            // Example: an identity column Id of type int and a nullable Name of nvarchar(50), with
            // key Id, give CREATE TABLE [T] ([Id] [INT] NOT NULL IDENTITY(1,1), [Name]
            // [NVARCHAR](50) NULL, PRIMARY KEY CLUSTERED ([Id] ASC));
            str = "CREATE TABLE [" + modDatabase.EscapeTableName(tableNameOverride ?? table.TableName) + "] (" + string.Join(", ", list.ToArray()) + ");";
            return str;
        }
		
        public static string GenerateDropTable(Table table)
        {
            return ("DROP TABLE [" + modDatabase.EscapeTableName(table.TableName) + "];");
        }

        /// <summary>
        /// The constraint is unnamed, so the server generates its name. Dropping it later needs
        /// that name in table.PrimaryKeyConstraint, as GenerateDropPrimaryKeyConstraint uses.
        /// </summary>
        public static string GenerateAddPrimaryKeyConstraint(Table table)
        {
            List<string> list = new List<string>();
            foreach (string str in table.PrimaryKeys)
            {
                list.Add("[" + str + "] ASC");
            }
            return ("ALTER TABLE [" + modDatabase.EscapeTableName(table.TableName) + "] ADD PRIMARY KEY (" + string.Join(", ", list.ToArray()) + ");");
        }

        public static string GenerateDropPrimaryKeyConstraint(Table table)
        {
            return ("ALTER TABLE [" + modDatabase.EscapeTableName(table.TableName) + "] DROP CONSTRAINT [" + table.PrimaryKeyConstraint + "];");
        }
		
        /// <summary>
        /// This constraint is also unnamed; GenerateDropDefaultConstraint relies on the
        /// server-assigned name held in column.DefaultValueConstraintName.
        /// </summary>
        public static string GenerateAddDefaultConstraint(Table table, Column column)
        {
            return ("ALTER TABLE [" + modDatabase.EscapeTableName(table.TableName) + "] ADD DEFAULT (" + column.DefaultValue + ") FOR [" + column.FieldName + "];");
        }
		
        public static string GenerateDropDefaultConstraint(Table table, Column column)
        {
            return ("ALTER TABLE [" + modDatabase.EscapeTableName(table.TableName) + "] DROP CONSTRAINT [" + column.DefaultValueConstraintName + "];");
        }
		
        public static string GenerateDropForeignKey(Table table, ForeignKey foreignKey)
        {
            return ("ALTER TABLE [" + modDatabase.EscapeTableName(table.TableName) + "] DROP CONSTRAINT [" + foreignKey.Name + "];");
        }
		
        /// <summary>
        /// Child and referenced columns are paired by their position in References. Example: pairs
        /// (OrderId to Id) and (Line to LineNo) give FOREIGN KEY ([OrderId], [Line]) REFERENCES
        /// [Orders] ([Id], [LineNo]), followed by the ON UPDATE and ON DELETE actions.
        /// </summary>
        public static string GenerateAddForeignKey(Table table, ForeignKey foreignKey)
        {
            List<string> list = new List<string>();
            List<string> list2 = new List<string>();
            foreach (ForeignKeyReference reference in foreignKey.References)
            {
                list.Add(reference.ChildColumn);
                list2.Add(reference.ReferencedColumn);
            }
            return string.Concat(new object[] { "ALTER TABLE [", modDatabase.EscapeTableName(table.TableName), "] ADD CONSTRAINT [", foreignKey.Name, "] FOREIGN KEY ([", string.Join("], [", list), "]) REFERENCES [", modDatabase.EscapeTableName(foreignKey.ReferencedTableName), "] ([", string.Join("], [", list2), "]) ON UPDATE ", CascadeActionString(foreignKey.UpdateAction), " ON DELETE ", CascadeActionString(foreignKey.DeleteAction), ";" });
        }
		
        /// <summary>
        /// The view is placed in the dbo schema, and viewSql is appended verbatim on its own line
        /// after AS. GenerateAlterView differs only in the ALTER keyword.
        /// </summary>
        public static string GenerateCreateView(string viewName, string viewSql)
        {
            return string.Format("CREATE VIEW [dbo].[{0}]{1}AS{2}{3};", new object[] { modDatabase.EscapeTableName(viewName), "\r\n", "\r\n", viewSql });
        }
		
        public static string GenerateAlterView(string viewName, string viewSql)
        {
            return string.Format("ALTER VIEW [dbo].[{0}]{1}AS{2}{3};", new object[] { modDatabase.EscapeTableName(viewName), "\r\n", "\r\n", viewSql });
        }
		
        public static string GenerateDropChangeTracking(Table table)
        {
            return string.Format("ALTER TABLE [{0}] DISABLE CHANGE_TRACKING;", modDatabase.EscapeTableName(table.TableName));
        }
		
        public static string GenerateDropChangeDataCapture(Table table)
        {
            // The capture instance value 'all' disables every capture instance on the dbo table.
            return string.Format("EXEC sys.sp_cdc_disable_table @source_schema = N'dbo', @source_name = N'{0}', @capture_instance = N'all';", modDatabase.EscapeTableName(table.TableName));
        }
		
        public static string GenerateAddChangeTracking(Table table)
        {
            return string.Format("ALTER TABLE [{0}] ENABLE CHANGE_TRACKING;", modDatabase.EscapeTableName(table.TableName));
        }
		
        public static string GenerateAddChangeDataCapture(Table table)
        {
            // A NULL role name means no gating role restricts access to the captured change data.
            return string.Format("EXEC sys.sp_cdc_enable_table @source_schema = N'dbo', @source_name = N'{0}', @role_name = NULL;", modDatabase.EscapeTableName(table.TableName));
        }
		
        /// <summary>
        /// Any value not listed falls back to NO ACTION, the same text as NoAction.
        /// </summary>
        private static string CascadeActionString(CascadeAction action)
        {
            switch (action)
            {
                case CascadeAction.NoAction:
                    return "NO ACTION";

                case CascadeAction.Cascade:
                    return "CASCADE";

                case CascadeAction.SetNull:
                    return "SET NULL";

                case CascadeAction.SetDefault:
                    return "SET DEFAULT";
            }
            return "NO ACTION";
        }

        /// <summary>
        /// Used by GenerateTableDataCopy for its CAST targets and by GenerateAlterColumn. Yields
        /// the upper-cased type in brackets with the same suffix rules as GenerateAddColumn, e.g.
        /// varchar with 20 gives [VARCHAR](20).
        /// </summary>
        private static string GetFieldTypeString(Column column)
        {
            string str = string.Format("[{0}]", column.FieldType.ToUpper());
            if (column.FieldTypeParam1.HasValue & column.FieldTypeParam2.HasValue)
            {
                str = str + string.Format("({0},{1})", column.FieldTypeParam1.Value, column.FieldTypeParam2.Value);
            }
            else if (column.FieldTypeParam1.HasValue & !column.FieldTypeParam2.HasValue)
            {
                if (column.FieldTypeParam1.Value == -1)
                {
                    str = str + "(MAX)";
                }
                else
                {
                    str = str + string.Format("({0})", column.FieldTypeParam1.Value);
                }
            }
            return str;
        }
    }
}
