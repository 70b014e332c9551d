/*
 * Describes one database table as plain data: its columns, the names of its primary key columns,
 * its indexes, its foreign keys and two change flags. Save writes the description into an XML
 * "Table" element, building the children with the Column, Index and ForeignKey Save methods. Load
 * rebuilds a Table from such an element and matches names without regard to case. Clone makes an
 * independent copy, and Equals compares two descriptions member by member, taking list order into
 * account.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data.SqlClient;

namespace Valtatia.DatabaseUpgrade
{
	public class Table
	{
        public string TableName;
        public List<Column> Columns;
        /// <summary>
        /// Holds the names of the key columns, which Save writes as Key elements.
        /// </summary>
        public List<string> PrimaryKeys;
        public string PrimaryKeyConstraint;
        public List<Index> Indexes;
        public List<ForeignKey> ForeignKeys;
        public bool HasChangeTracking;
        public bool HasChangeDataCapture;
		
		/// <summary>
		/// Creates the four lists up front so Load and Clone can add to them at once; TableName and
		/// PrimaryKeyConstraint stay null until they are set.
		/// </summary>
		public Table()
		{
			Columns = new List<Column>();	
			PrimaryKeys = new List<string>();
			Indexes = new List<Index>();
			ForeignKeys = new List<ForeignKey>();
		}

        #region Xml Storage and Retrieval

        internal XmlElement Save(XmlDocument document)
        {
            var elemThis = document.CreateElement("Table");

            var attr = document.CreateAttribute("name");
            attr.Value = TableName;
            elemThis.Attributes.Append(attr);

            // bool.ToString gives "True" or "False", which bool.Parse in Load reads back.
            attr = document.CreateAttribute("hasChangeTracking");
            attr.Value = HasChangeTracking.ToString();
            elemThis.Attributes.Append(attr);

            attr = document.CreateAttribute("hasChangeDataCapture");
            attr.Value = HasChangeDataCapture.ToString();
            elemThis.Attributes.Append(attr);

            // The Columns element is written even for a table with no columns. The three groups
            // below are skipped when null or empty, and Load then leaves those lists empty.
            XmlElement elemColumns = document.CreateElement("Columns");
            foreach (Column column in this.Columns)
            {
                elemColumns.AppendChild(column.Save(document));
            }
            elemThis.AppendChild(elemColumns);

            if ((PrimaryKeys != null) && (PrimaryKeys.Count > 0))
            {
                XmlElement elemKeys = document.CreateElement("PrimaryKeys");
                foreach (string key in this.PrimaryKeys)
                {
                    XmlElement elemKey = document.CreateElement("Key");
                    elemKey.AppendChild(document.CreateTextNode(key));
                    elemKeys.AppendChild(elemKey);
                }
                elemThis.AppendChild(elemKeys);
            }

            if ((Indexes != null) && (Indexes.Count > 0))
            {
                XmlElement elemIndexes = document.CreateElement("Indexes");
                foreach (Index index in Indexes)
                {
                    elemIndexes.AppendChild(index.Save(document));
                }
                elemThis.AppendChild(elemIndexes);
            }

            if ((ForeignKeys != null) && (ForeignKeys.Count > 0))
            {
                var elemFKs = document.CreateElement("ForeignKeys");
                foreach (ForeignKey fk in ForeignKeys)
                {
                    elemFKs.AppendChild(fk.Save(document));
                }
                elemThis.AppendChild(elemFKs);
            }

            return elemThis;
        }

        internal static Table Load(XmlElement element)
        {
            var tbl = new Table();

            // Attribute names are lowercased before matching, so any casing is read. Unknown
            // attributes are ignored, a missing flag stays false, and a flag value other than true
            // or false makes bool.Parse throw FormatException.
            foreach (XmlAttribute attr in element.Attributes)
            {
                switch (attr.Name.ToLower())
                {
                    case "name":
                        tbl.TableName = attr.Value;
                        break;
                    case "haschangetracking":
                        tbl.HasChangeTracking = bool.Parse(attr.Value);
                        break;
                    case "haschangedatacapture":
                        tbl.HasChangeDataCapture = bool.Parse(attr.Value);
                        break;
                }
            }

            // Attributes are read before this loop, so TableName is already set when
            // ForeignKey.Load receives it below. Only element children count, so whitespace, text
            // and comment nodes are skipped.
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement)
                {
                    switch (node.Name.ToLower())
                    {
                        case "columns":
                            foreach (XmlNode colNode in node.ChildNodes)
                            {
                                if (colNode is XmlElement && colNode.Name.ToLower() == "column")
                                {
                                    tbl.Columns.Add(Column.Load((XmlElement)colNode));
                                }
                            }
                            break;
                        case "primarykeys":
                            foreach (XmlNode keyNode in node.ChildNodes)
                            {
                                if (keyNode is XmlElement && keyNode.Name.ToLower() == "key")
                                {
                                    // InnerText keeps the key name exactly as stored, including
                                    // any surrounding whitespace.
                                    tbl.PrimaryKeys.Add(keyNode.InnerText);
                                }
                            }
                            break;
                        case "indexes":
                            foreach (XmlNode indexNode in node.ChildNodes)
                            {
                                if (indexNode is XmlElement && indexNode.Name.ToLower() == "index")
                                {
                                    tbl.Indexes.Add(Index.Load((XmlElement)indexNode));
                                }
                            }
                            break;
                        case "foreignkeys":
                            foreach (XmlNode fkNode in node.ChildNodes)
                            {
                                if (fkNode is XmlElement && fkNode.Name.ToLower() == "foreignkey")
                                {
                                    // Passes the owning table's name so the loaded foreign key is
                                    // tied to this table.
                                    tbl.ForeignKeys.Add(ForeignKey.Load((XmlElement)fkNode, tbl.TableName));
                                }
                            }
                            break;
                    }
                }
            }

            return tbl;
        }

        #endregion Xml Storage and Retrieval

        /// <summary>
        /// Scans the columns in order and returns the first whose name matches without regard to
        /// case; for example, "ID" finds a column named "Id". Returns null when nothing matches.
        /// </summary>
        public Column GetField(string fieldName)
		{
			foreach (var col in Columns)
			{
				if (col.FieldName.Equals(fieldName, StringComparison.OrdinalIgnoreCase))
					return col;
			}

			return null;
		}

        /// <summary>
        /// Same search as GetField, over foreign key constraint names.
        /// </summary>
        public ForeignKey GetForeignKey(string constraintName)
        {
            foreach (var fk in ForeignKeys)
            {
                if (fk.Name.Equals(constraintName, StringComparison.OrdinalIgnoreCase))
                    return fk;
            }

            return null;
        }

        /// <summary>
        /// Builds new lists and fills them with clones of each column, index and foreign key, so
        /// changes to the copy's lists or members leave this table untouched. Key names are strings
        /// and are added as they are.
        /// </summary>
        public Table Clone()
        {
            Table tbl = new Table();
            tbl.TableName = this.TableName;
            tbl.PrimaryKeyConstraint = this.PrimaryKeyConstraint;
            tbl.HasChangeTracking = this.HasChangeTracking;
            tbl.HasChangeDataCapture = this.HasChangeDataCapture;

            tbl.PrimaryKeys.AddRange(this.PrimaryKeys);

            foreach (Column col in this.Columns)
            {
                tbl.Columns.Add(col.Clone());
            }

            foreach (Index x in this.Indexes)
            {
                tbl.Indexes.Add(x.Clone());
            }

            foreach (var fk in this.ForeignKeys)
            {
                tbl.ForeignKeys.Add(fk.Clone());
            }

            return tbl;
        }

        public override string ToString()
        {
            return this.TableName;
        }

        /// <summary>
        /// Compares in a fixed order and returns false at the first difference; TableName and
        /// PrimaryKeyConstraint use case-sensitive string equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj as Table) == null)
                return false;

            var tbl = (Table)obj;
            if (!object.Equals(this.TableName, tbl.TableName)
              || !object.Equals(this.PrimaryKeyConstraint, tbl.PrimaryKeyConstraint))
            {
                return false;
            }

            if (!object.Equals(this.HasChangeTracking, tbl.HasChangeTracking))
            {
                return false;
            }

            if (!object.Equals(this.HasChangeDataCapture, tbl.HasChangeDataCapture))
            {
                return false;
            }

            // A null list on either side counts as unequal. The counts are checked before the
            // loops below index both lists at the same position.
            if ((this.Columns == null) || (tbl.Columns == null) || (this.Columns.Count != tbl.Columns.Count))
            {
                return false;
            }

            if ((this.PrimaryKeys == null) || (tbl.PrimaryKeys == null) || (PrimaryKeys.Count != tbl.PrimaryKeys.Count))
            {
                return false;
            }

            if ((this.Indexes == null) || (tbl.Indexes == null) || (Indexes.Count != tbl.Indexes.Count))
            {
                return false;
            }

            // Elements are compared by position, so order matters: primary keys ["A","B"] and
            // ["B","A"] have equal counts but fail at index 0.
            for (int i = 0; i <= Columns.Count - 1; i++)
            {
                if (!object.Equals(this.Columns[i], tbl.Columns[i]))
                {
                    return false;
                }
            }

            for (int i = 0; i <= PrimaryKeys.Count - 1; i++)
            {
                if (!object.Equals(this.PrimaryKeys[i], tbl.PrimaryKeys[i]))
                {
                    return false;
                }
            }

            for (int i = 0; i <= Indexes.Count - 1; i++)
            {
                if (!object.Equals(this.Indexes[i], tbl.Indexes[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
