/*
 * Describes one index by its name, its uniqueness and its ordered column list, and handles XML
 * conversion, copying and comparison. Save writes Name and Unique attributes and a Columns element
 * holding one Column text element per column. Load reads that shape back, matching names ignoring
 * case, so the capitalised names written by Save round-trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Valtatia.DatabaseUpgrade {
    public class Index {

        public string IndexName;
        /// <summary>
        /// Column names in index order, and Equals depends on that order.
        /// </summary>
        public List<string> Columns;
        public bool IsUnique;

        public Index() {
            this.Columns = new List<string>();
        }
        
        /// <summary>
        /// The match is ordinal and ignores case, so HasColumn("id") finds a column stored as Id.
        /// Equals, by contrast, compares names case-sensitively.
        /// </summary>
        internal bool HasColumn(string columnName) {
            foreach (string column in this.Columns) {
                if (column.Equals(columnName, StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
            }
            return false;
        }

        internal XmlElement Save(XmlDocument document) {
            XmlElement result = document.CreateElement("Index");
            result.Attributes.Append(this.CreateAttribute(document, "Name", this.IndexName));
            // Uniqueness is stored as 1 or 0.
            result.Attributes.Append(this.CreateAttribute(document, "Unique", ((this.IsUnique ? "1" : "0"))));            
            XmlElement columnsNode;
            columnsNode = document.CreateElement("Columns");            
            foreach (string column in this.Columns) {
                columnsNode.AppendChild(this.CreateElement(document, "Column", column));
            }
            result.AppendChild(columnsNode);
            return result;
        }
        
        internal static Index Load(XmlElement element) {
            Index result = new Index();
            foreach (XmlAttribute attribute in element.Attributes) {
                if (attribute.Name.ToLower() == "name") {
                    result.IndexName = attribute.Value;
                } else if (attribute.Name.ToLower() == "unique") {
                    // Only the exact text 1 means unique, so true or an empty value gives false.
                    result.IsUnique = attribute.Value == "1";
                }
            }
            // Column names come from the InnerText of each column element inside a columns
            // element. If there are several columns elements, all of them add to the same list.
            foreach (XmlNode node in element.ChildNodes) {
                if (node is XmlElement) {
                    if (node.Name.ToLower() == "columns") {
                        foreach (XmlNode subNode in node.ChildNodes) {
                            if (subNode is XmlElement) {
                                if (subNode.Name.ToLower() == "column") {
                                    result.Columns.Add(subNode.InnerText);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        private XmlAttribute CreateAttribute(XmlDocument document, string name, string value) {
            XmlAttribute result = document.CreateAttribute(name);
            result.Value = value;
            return result;
        }

        private XmlElement CreateElement(XmlDocument document, string name, string value) {
            XmlElement result = document.CreateElement(name);
            result.AppendChild(document.CreateTextNode(value));
            return result;
        }

        /// <summary>
        /// The columns go into a new list, so changing the clone's columns leaves this index
        /// unchanged.
        /// </summary>
        public Index Clone() {
            Index result = new Index();
            result.IndexName = this.IndexName;
            result.Columns.AddRange(this.Columns);
            result.IsUnique = this.IsUnique;
            return result;
        }

        public override string ToString() {
            return this.IndexName + " (" + string.Join(", ", this.Columns.ToArray()) + ")";
        }

        /// <summary>
        /// Name, uniqueness and columns must all match, using ordinal case-sensitive comparison and
        /// the same column order. For example, (A, B) and (B, A) are unequal. A null Columns list
        /// on either side also counts as unequal.
        /// </summary>
        public override bool Equals(object obj) {
            Index other = obj as Index;
            if (other == null) {
                return false;
            }
            if ((object.Equals(this.IndexName, other.IndexName) == false)) {
                return false;
            }
            if (((this.Columns == null) 
                        || ((other.Columns == null) 
                        || (object.Equals(this.Columns.Count, other.Columns.Count) == false)))) {
                return false;
            }
            if ((object.Equals(this.IsUnique, other.IsUnique) == false)) {
                return false;
            }
            int i;
            for (i = 0; (i <= (this.Columns.Count - 1)); i = (i + 1)) {
                if ((object.Equals(this.Columns[i], other.Columns[i]) == false)) {
                    return false;
                }
            }
            return true;
        }
    }
}
