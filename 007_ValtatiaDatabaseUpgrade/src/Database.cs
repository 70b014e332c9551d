/*
 * Holds the expected schema as ordered lists of tables and views, and converts it to and from an
 * XML document. Save builds a Database root with a Tables element and a Views element, and
 * delegates each entry to its own Save on the same XmlDocument. Load walks the root's children and
 * hands each table or view element to the matching static Load. GetTable and GetView find entries
 * by name, and Equals compares two schemas entry by entry in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Valtatia.DatabaseUpgrade {
	public class Database {
        
        /// <summary>A list of tables that should exist in the database.</summary>
        public List<Table> Tables;

        /// <summary>A list of views that should exist in the database.</summary>
        public List<View> Views;

        /// <summary>
        /// Both lists start empty rather than null, so Load can add to them straight away.
        /// </summary>
        public Database() {
            this.Tables = new List<Table>();
            this.Views = new List<View>();
        }
        
        /// <summary>
        /// Each entry's Save receives this one document because elements created by another
        /// XmlDocument cannot be appended here. The Tables and Views elements are written even when
        /// their lists are empty.
        /// </summary>
        internal XmlDocument Save() {
            XmlDocument document = new XmlDocument();
            XmlElement schemaElement = document.CreateElement("Database");
            XmlElement tablesElement = document.CreateElement("Tables");
            foreach (var projection in this.Tables) {
                tablesElement.AppendChild(projection.Save(document));
            }
            schemaElement.AppendChild(tablesElement);
            var viewsElement = document.CreateElement("Views");
            foreach (var view in this.Views) {
                viewsElement.AppendChild(view.Save(document));
            }
            schemaElement.AppendChild(viewsElement);
            document.AppendChild(schemaElement);
            return document;
        }
        
        /// <summary>
        /// Tables and Views containers are matched case-sensitively, but their children are matched
        /// after lowercasing, so a child named TABLE is read while a container named tables is
        /// skipped. Other elements and non-element nodes are ignored. A document with no root
        /// element leaves DocumentElement null, and reading ChildNodes then throws.
        /// </summary>
        internal static Database Load(XmlDocument document) {
            Database result = new Database();
            foreach (XmlNode node in document.DocumentElement.ChildNodes) {
                if (node is XmlElement) {
                    if (node.Name == "Tables") {
                        foreach (XmlNode tableNode in node.ChildNodes) {
                            if (tableNode is XmlElement) {
                                if (tableNode.Name.ToLower() == "table") {
                                    result.Tables.Add(Table.Load(((XmlElement)(tableNode))));
                                }
                            }
                        }
                    }
                    else {
                        if (node.Name == "Views") {
                            foreach (XmlNode viewNode in node.ChildNodes) {
                                if (viewNode is XmlElement) {
                                    if (viewNode.Name.ToLower() == "view") {
                                        result.Views.Add(View.Load(((XmlElement)(viewNode))));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>Finds a table schema based on name.</summary>
        public Table GetTable(string tableName) {
            // The match is ordinal and ignores case, and the first match in list order wins. Null
            // means no table has that name.
            foreach (Table projection in this.Tables) {
                if (projection.TableName.Equals(tableName, StringComparison.OrdinalIgnoreCase)) {
                    return projection;
                }
            }
            return null;
        }
        
        /// <summary>Finds a view schema based on name.</summary>
        public View GetView(string viewName) {
            foreach (View projection in this.Views) {
                if (projection.ViewName.Equals(viewName, StringComparison.OrdinalIgnoreCase)) {
                    return projection;
                }
            }
            return null;
        }
        
        public override bool Equals(object obj) {
            Database other = obj as Database;
            if (other == null) {
                return false;
            }
            // A null list on either side makes the schemas unequal, even when both sides are null.
            if ((this.Tables == null 
                        || (other.Tables == null 
                        || (this.Tables.Count != other.Tables.Count)))) {
                return false;
            }
            if ((this.Views == null 
                        || (other.Views == null 
                        || (this.Views.Count != other.Views.Count)))) {
                return false;
            }
            int i;
            // Tables are compared position by position through their own Equals, so the same
            // tables in a different order are unequal.
            for (i = 0; (i <= (this.Tables.Count - 1)); i = (i + 1)) {
                if ((this.Tables[i].Equals(other.Tables[i]) == false)) {
                    return false;
                }
            }
            for (i = 0; (i <= (this.Views.Count - 1)); i = (i + 1)) {
                if ((this.Views[i].Equals(other.Views[i]) == false)) {
                    return false;
                }
            }
            return true;
        }
	}
}
