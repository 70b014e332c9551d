/*
 * Describes one foreign key constraint: the owning table, the referenced table, the delete and
 * update actions, and the ordered column pairs that link them. Load builds a key from the schema
 * XML and takes the owning table name from the caller, because Save does not write it.
 * LoadAllForDatabase reads every key from a live SQL Server catalog and groups the rows per
 * constraint. Clone and CopyFrom copy each ForeignKeyReference, so the copy's list can change
 * without touching the source.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;

namespace Valtatia.DatabaseUpgrade {
	public class ForeignKey {
        
        /// <summary>
        /// Owning table name, with no public accessor. Only the private constructor, CopyFrom and
        /// the two loaders set it, and it becomes the lookup key in LoadAllForDatabase.
        /// </summary>
        private string _tableName;
        private string _Name;
        private string _ReferencedTableName;
        private CascadeAction _DeleteAction;
        private CascadeAction _UpdateAction;
        private List<ForeignKeyReference> _References;
        
        public string Name {
            get {
                return _Name;
            }
            set {
                _Name = value;
            }
        }
        
        public string ReferencedTableName {
            get {
                return _ReferencedTableName;
            }
            set {
                _ReferencedTableName = value;
            }
        }
        
        public CascadeAction DeleteAction {
            get {
                return _DeleteAction;
            }
            set {
                _DeleteAction = value;
            }
        }
        
        public CascadeAction UpdateAction {
            get {
                return _UpdateAction;
            }
            set {
                _UpdateAction = value;
            }
        }
        
        public List<ForeignKeyReference> References {
            get {
                return _References;
            }
        }
        
        public ForeignKey() {
            _References = new List<ForeignKeyReference>();
        }
        
        private ForeignKey(string tableName, string name, string referencedTableName, CascadeAction deleteAction, CascadeAction updateAction) {
            _References = new List<ForeignKeyReference>();
            _tableName = tableName;
            this.Name = name;
            this.ReferencedTableName = referencedTableName;
            this.DeleteAction = deleteAction;
            this.UpdateAction = updateAction;
        }
        
        /// <summary>
        /// Overwrites every field with the other key's values. The existing References list object
        /// is kept and refilled with clones, so code already holding that list sees the new pairs.
        /// </summary>
        internal void CopyFrom(ForeignKey other) {
            _tableName = other._tableName;
            this.Name = other.Name;
            this.ReferencedTableName = other.ReferencedTableName;
            this.DeleteAction = other.DeleteAction;
            this.UpdateAction = other.UpdateAction;
            this.References.Clear();
            foreach (ForeignKeyReference reference in other.References) {
                this.References.Add(reference.Clone());
            }
        }
        
        /// <summary>
        /// Writes the actions as their enum ToString text and adds one Reference child per pair in
        /// list order.
        /// </summary>
        internal XmlElement Save(XmlDocument document) {
            XmlElement result = document.CreateElement("ForeignKey");
            XmlAttribute attribute = document.CreateAttribute("name");
            attribute.Value = this.Name;
            result.Attributes.Append(attribute);
            attribute = document.CreateAttribute("referenced");
            attribute.Value = this.ReferencedTableName;
            result.Attributes.Append(attribute);
            attribute = document.CreateAttribute("delete");
            attribute.Value = this.DeleteAction.ToString();
            result.Attributes.Append(attribute);
            attribute = document.CreateAttribute("update");
            attribute.Value = this.UpdateAction.ToString();
            result.Attributes.Append(attribute);
            foreach (ForeignKeyReference reference in this.References) {
                result.AppendChild(reference.Save(document));
            }
            return result;
        }
        
        public ForeignKey Clone() {
            ForeignKey result = new ForeignKey(_tableName, this.Name, this.ReferencedTableName, this.DeleteAction, this.UpdateAction);
            foreach (ForeignKeyReference foreignKeyReference in this.References) {
                result.References.Add(foreignKeyReference.Clone());
            }
            return result;
        }
        
        /// <summary>
        /// For a key FK_Order on Orders that points at Customers with one pair CustomerId-&gt;Id,
        /// this gives "FK_Order: Orders-&gt;Customers (CustomerId-&gt;Id)", followed by the update
        /// and delete actions.
        /// </summary>
        public override string ToString() {
            return string.Format("{0}: {1}->{2} ({3}), Update={4}, Delete={5}", new object[] {
                        this.Name,
                        _tableName,
                        this.ReferencedTableName,
                        string.Join(",", this.References),
                        this.UpdateAction,
                        this.DeleteAction});
        }
        
        /// <summary>
        /// Attribute names are matched ignoring case, and unknown attributes are skipped. A missing
        /// attribute leaves its field null, or for an action the enum's default value. Enum.Parse
        /// ignores case and throws ArgumentException for an action name it cannot parse.
        /// </summary>
        internal static ForeignKey Load(XmlElement element, string tableName) {
            ForeignKey result = new ForeignKey();
            result._tableName = tableName;
            foreach (XmlAttribute attribute in element.Attributes) {
                if (attribute.Name.ToLower() == "name") {
                    result.Name = attribute.Value;
                }
                else {
                    if (attribute.Name.ToLower() == "referenced") {
                        result.ReferencedTableName = attribute.Value;
                    }
                    else {
                        if (attribute.Name.ToLower() == "delete") {
                            result.DeleteAction = ((CascadeAction)(Enum.Parse(typeof(CascadeAction), attribute.Value, true)));
                        }
                        else {
                            if (attribute.Name.ToLower() == "update") {
                                result.UpdateAction = ((CascadeAction)(Enum.Parse(typeof(CascadeAction), attribute.Value, true)));
                            }
                        }
                    }
                }
            }
            foreach (XmlNode node in element.ChildNodes) {
                if (node is XmlElement) {
                    if (node.Name.ToLower() == "reference") {
                        result.References.Add(ForeignKeyReference.Load(((XmlElement)(node))));
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Returns enabled foreign keys grouped under the owning table name in lower case, so a
        /// caller indexes the result with a lowercased name and gets an empty sequence for a table
        /// without keys. The command runs on the given connection and transaction with the given
        /// timeout.
        /// </summary>
        internal static System.Linq.Lookup<string, ForeignKey> LoadAllForDatabase(SqlConnection conn, SqlTransaction trans, int timeoutSecs) {
            List<ForeignKey> fks;
            string sql;
            int lastObjectId;
            ForeignKey currentFk;
            fks = new List<ForeignKey>();
            // The join gives one row per column pair. Ordering by the constraint's object_id keeps
            // all rows of one constraint next to each other, which the grouping loop relies on.
            sql = "SELECT OBJECT_NAME(fk.parent_object_id), fk.[object_id], fk.[name], OBJECT_NAME(fk.[referenced_object_id]), fk.[delete_referential_action], fk.[update_referential_action],\r\n" +
                "COL_NAME(fkc.[parent_object_id], fkc.[parent_column_id]), COL_NAME(fkc.[referenced_object_id], fkc.[referenced_column_id])\r\n" +
                "FROM [sys].[foreign_keys] fk\r\n" +
                "INNER JOIN [sys].[foreign_key_columns] fkc ON fkc.[constraint_object_id] = fk.[object_id]\r\n" +
                "WHERE fk.[type] = 'F'\r\n" +
                "AND fk.[is_disabled] = 0\r\n" +
                "ORDER BY fk.[object_id]";
            using (SqlCommand cmd = new SqlCommand(sql, conn, trans)) {
                cmd.CommandTimeout = timeoutSecs;
                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    try {
                        // -1 and null mean no key is open yet, so the first row opens one.
                        lastObjectId = -1;
                        currentFk = null;
                        while (reader.Read()) {
                            // A new object_id closes the open key and starts the next one. For
                            // example, a two-column key arrives as two rows with the same id and
                            // becomes one ForeignKey with two references.
                            if (Convert.ToInt32(reader[1]) != lastObjectId) {
                                lastObjectId = Convert.ToInt32(reader[1]);
                                if (currentFk != null) {
                                    fks.Add(currentFk);
                                }
                                // The catalog's action codes are cast straight to CascadeAction,
                                // with no check that the value is a defined member.
                                currentFk = new ForeignKey((string)reader[0], (string)reader[2], (string)reader[3], ((CascadeAction)(Convert.ToInt32(reader[4]))), ((CascadeAction)(Convert.ToInt32(reader[5]))));
                            }
                            currentFk.References.Add(new ForeignKeyReference((string)reader[6], (string)reader[7]));
                        }
                        // The last key is still open after the loop, so it is added here. With no
                        // rows nothing is added and the lookup is empty.
                        if (currentFk != null) {
                            fks.Add(currentFk);
                        }
                    }
                    finally {
                        reader.Close();
                    }
                }
            }
            // ToLookup returns an ILookup whose runtime type is Lookup, so this cast succeeds.
            return (System.Linq.Lookup<string, ForeignKey>)fks.ToLookup(foreignKey => foreignKey._tableName.ToLower());
        }
    }
}
