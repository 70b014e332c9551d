using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;

namespace Valtatia.DatabaseUpgrade
{
	/// <summary>
	/// Schema snapshot of one table column: its name, SQL Server type with up to two type
	/// parameters (-1 as the first stands for MAX), nullability, identity and default. Equals is
	/// overridden without GetHashCode, like Table.
	/// </summary>
	public class Column
	{
        public string FieldName;
        public string FieldType;
        public int? FieldTypeParam1;
        public int? FieldTypeParam2;
        public bool IsNullable;
        public bool IsIdentity;
        public string DefaultValue;
        public string DefaultValueConstraintName;

        /// <summary>
        /// Set while a schema is adjusted: false marks a column that the upgraded database will not
        /// hold, so no foreign key is added on it. It is not saved; a column read from XML or from
        /// the database exists.
        /// </summary>
        public bool ExistsInSourceDatabase;

        /// <summary>
        /// Kept out of the XML, as for ForeignKey; LoadAllForDatabase takes it from the query.
        /// </summary>
        private string _tableName;

        public Column()
        {
            ExistsInSourceDatabase = true;
        }

        #region Xml Storage and Retrieval

        /// <summary>
        /// Attributes that hold null are left out, and Load leaves them null again.
        /// </summary>
        internal XmlElement Save(XmlDocument document)
        {
            var elemThis = document.CreateElement("Column");
            AppendAttribute(document, elemThis, "name", FieldName);
            AppendAttribute(document, elemThis, "type", FieldType);
            AppendAttribute(document, elemThis, "param1", FieldTypeParam1?.ToString());
            AppendAttribute(document, elemThis, "param2", FieldTypeParam2?.ToString());
            AppendAttribute(document, elemThis, "nullable", IsNullable.ToString());
            AppendAttribute(document, elemThis, "identity", IsIdentity.ToString());
            AppendAttribute(document, elemThis, "default", DefaultValue);
            AppendAttribute(document, elemThis, "defaultConstraint", DefaultValueConstraintName);
            return elemThis;
        }

        private static void AppendAttribute(XmlDocument document, XmlElement element, string name, string value)
        {
            if (value == null)
                return;
            var attr = document.CreateAttribute(name);
            attr.Value = value;
            element.Attributes.Append(attr);
        }

        /// <summary>
        /// Attribute names match in any case and unknown ones are skipped. int.Parse and bool.Parse
        /// throw FormatException on a bad value, which fails the whole load.
        /// </summary>
        internal static Column Load(XmlElement element)
        {
            var col = new Column();
            foreach (XmlAttribute attr in element.Attributes)
            {
                switch (attr.Name.ToLower())
                {
                    case "name":
                        col.FieldName = attr.Value;
                        break;
                    case "type":
                        col.FieldType = attr.Value;
                        break;
                    case "param1":
                        col.FieldTypeParam1 = int.Parse(attr.Value);
                        break;
                    case "param2":
                        col.FieldTypeParam2 = int.Parse(attr.Value);
                        break;
                    case "nullable":
                        col.IsNullable = bool.Parse(attr.Value);
                        break;
                    case "identity":
                        col.IsIdentity = bool.Parse(attr.Value);
                        break;
                    case "default":
                        col.DefaultValue = attr.Value;
                        break;
                    case "defaultconstraint":
                        col.DefaultValueConstraintName = attr.Value;
                        break;
                }
            }
            return col;
        }

        #endregion Xml Storage and Retrieval

        public Column Clone()
        {
            return (Column)this.MemberwiseClone();
        }

        /// <summary>
        /// Compares everything that is saved; ExistsInSourceDatabase is not compared. Names and
        /// types are compared with case.
        /// </summary>
        public override bool Equals(object obj)
        {
            var col = obj as Column;
            if (col == null)
                return false;

            return object.Equals(this.FieldName, col.FieldName)
                && object.Equals(this.FieldType, col.FieldType)
                && object.Equals(this.FieldTypeParam1, col.FieldTypeParam1)
                && object.Equals(this.FieldTypeParam2, col.FieldTypeParam2)
                && this.IsNullable == col.IsNullable
                && this.IsIdentity == col.IsIdentity
                && object.Equals(this.DefaultValue, col.DefaultValue)
                && object.Equals(this.DefaultValueConstraintName, col.DefaultValueConstraintName);
        }

        /// <summary>
        /// Reads the columns of every dbo table in column order and groups them by lower-cased table
        /// name. Types come from INFORMATION_SCHEMA, whose parameters modDatabase.GetColumnTypeParams
        /// describes. A default's definition is stored by the server inside one pair of
        /// parentheses, which is taken off, since the scripts wrap DefaultValue in a pair again.
        /// </summary>
        internal static Lookup<string, Column> LoadAllForDatabase(SqlConnection conn, SqlTransaction trans, int timeoutSecs)
        {
            var columns = new List<Column>();
            string sql = "SELECT c.[TABLE_NAME], c.[COLUMN_NAME], c.[DATA_TYPE], c.[CHARACTER_MAXIMUM_LENGTH], c.[NUMERIC_PRECISION], c.[NUMERIC_SCALE], c.[DATETIME_PRECISION], c.[IS_NULLABLE],\r\n" +
                "COLUMNPROPERTY(OBJECT_ID(QUOTENAME(c.[TABLE_SCHEMA]) + '.' + QUOTENAME(c.[TABLE_NAME])), c.[COLUMN_NAME], 'IsIdentity'), dc.[definition], dc.[name]\r\n" +
                "FROM [INFORMATION_SCHEMA].[COLUMNS] c\r\n" +
                "INNER JOIN [INFORMATION_SCHEMA].[TABLES] t ON t.[TABLE_SCHEMA] = c.[TABLE_SCHEMA] AND t.[TABLE_NAME] = c.[TABLE_NAME] AND t.[TABLE_TYPE] = 'BASE TABLE'\r\n" +
                "LEFT JOIN [sys].[default_constraints] dc ON dc.[parent_object_id] = OBJECT_ID(QUOTENAME(c.[TABLE_SCHEMA]) + '.' + QUOTENAME(c.[TABLE_NAME]))\r\n" +
                "AND dc.[parent_column_id] = COLUMNPROPERTY(OBJECT_ID(QUOTENAME(c.[TABLE_SCHEMA]) + '.' + QUOTENAME(c.[TABLE_NAME])), c.[COLUMN_NAME], 'ColumnId')\r\n" +
                "WHERE c.[TABLE_SCHEMA] = 'dbo'\r\n" +
                "ORDER BY c.[TABLE_NAME], c.[ORDINAL_POSITION]";

            using (SqlCommand cmd = new SqlCommand(sql, conn, trans))
            {
                cmd.CommandTimeout = timeoutSecs;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            var col = new Column()
                            {
                                _tableName = Convert.ToString(reader[0]),
                                FieldName = Convert.ToString(reader[1]),
                                FieldType = Convert.ToString(reader[2]),
                                IsNullable = Convert.ToString(reader[7]) == "YES",
                                IsIdentity = !reader.IsDBNull(8) && Convert.ToInt32(reader[8]) == 1,
                                DefaultValueConstraintName = reader.IsDBNull(10) ? null : Convert.ToString(reader[10]),
                            };

                            switch (modDatabase.GetColumnTypeParams(col.FieldType))
                            {
                                case modDatabase.TypeParams.Size:
                                    col.FieldTypeParam1 = ReadInt(reader, 3);
                                    break;
                                case modDatabase.TypeParams.Precision:
                                    col.FieldTypeParam1 = ReadInt(reader, 4);
                                    break;
                                case modDatabase.TypeParams.Scale:
                                    col.FieldTypeParam1 = ReadInt(reader, 6);
                                    break;
                                case modDatabase.TypeParams.PrecisionScale:
                                    col.FieldTypeParam1 = ReadInt(reader, 4);
                                    col.FieldTypeParam2 = ReadInt(reader, 5);
                                    break;
                            }

                            if (!reader.IsDBNull(9))
                            {
                                string definition = Convert.ToString(reader[9]);
                                if (definition.StartsWith("(") && definition.EndsWith(")"))
                                    definition = definition.Substring(1, definition.Length - 2);
                                col.DefaultValue = definition;
                            }

                            columns.Add(col);
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }

            return (Lookup<string, Column>)columns.ToLookup(column => column._tableName.ToLower());
        }

        private static int? ReadInt(SqlDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? (int?)null : Convert.ToInt32(reader[ordinal]);
        }
	}
}
