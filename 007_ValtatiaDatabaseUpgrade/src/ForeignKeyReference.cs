/*
 * Holds one column pair of a foreign key: the column in the owning table and the column it points
 * to. It is read and written as a Reference element with child and referenced attributes.
 */
using System;
using System.Linq;
using System.Xml;

namespace Valtatia.DatabaseUpgrade {
	public class ForeignKeyReference {
        
        private string _ChildColumn;
        
        private string _ReferencedColumn;
        
        public string ChildColumn {
            get {
                return _ChildColumn;
            }
            set {
                _ChildColumn = value;
            }
        }
        
        public string ReferencedColumn {
            get {
                return _ReferencedColumn;
            }
            set {
                _ReferencedColumn = value;
            }
        }
        
        public ForeignKeyReference() {
        }
        
        public ForeignKeyReference(string childColumn, string referencedColumn) {
            this.ChildColumn = childColumn;
            this.ReferencedColumn = referencedColumn;
        }

        /// <summary>
        /// Gives text such as CustomerId-&gt;Id, which ForeignKey.ToString joins with commas.
        /// </summary>
        public override string ToString() {
            return string.Format("{0}->{1}", this.ChildColumn, this.ReferencedColumn);
        }

        /// <summary>
        /// Makes a new instance with the same two names, which ForeignKey uses when copying its
        /// reference list.
        /// </summary>
        public ForeignKeyReference Clone() {
            return new ForeignKeyReference(this.ChildColumn, this.ReferencedColumn);
        }
        
        internal XmlElement Save(XmlDocument document) {
            XmlElement result = document.CreateElement("Reference");
            XmlAttribute attribute = document.CreateAttribute("child");
            attribute.Value = this.ChildColumn;
            result.Attributes.Append(attribute);
            attribute = document.CreateAttribute("referenced");
            attribute.Value = this.ReferencedColumn;
            result.Attributes.Append(attribute);
            return result;
        }
        
        /// <summary>
        /// Attribute names are matched ignoring case and other attributes are skipped. A missing
        /// attribute leaves its column null.
        /// </summary>
        internal static ForeignKeyReference Load(XmlElement element) {
            ForeignKeyReference result = new ForeignKeyReference();
            foreach (XmlAttribute attribute in element.Attributes) {
                if (attribute.Name.ToLower() == "child") {
                    result.ChildColumn = attribute.Value;
                }
                else {
                    if (attribute.Name.ToLower() == "referenced") {
                        result.ReferencedColumn = attribute.Value;
                    }
                }
            }
            return result;
        }
	}
}
