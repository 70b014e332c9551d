/*
 * Builds a key for a CSS element under a given pseudo selector from eight values: its index among
 * its parent's child nodes, its depth, its local name, its inner text, its qualified name, an
 * attribute string covering it and all its ancestors, its node type and the selector. Keys are
 * ordered by comparing these values in turn. Equals is true only when all eight compare equal, so
 * the key suits sorted or hashed lookups.
 */
using System;
using System.Collections;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    internal class ElementKey : IComparable
    {
        private object[] _values;
        internal ElementKey(CssXmlElement element, PseudoSelectors pseudoSelector)
        {
            // Counts the element plus one per ancestor. An element directly under the root element
            // of a document gets 3, counting the document node.
            int length = 1;
            XmlNode node = element.ParentNode;
            // This is the index among all child nodes of the parent, so text and comment nodes
            // before the element count.
            int position = 0;
            string attrList = string.Empty;
            foreach (XmlAttribute attr in element.Attributes)
            {
                if (!string.IsNullOrEmpty(attrList)) attrList += ";";
                attrList += attr.Name + ":" + attr.Value;
            }
            if (node != null)
            {
                foreach (XmlNode node2 in node.ChildNodes)
                {
                    if (node2 == element)
                    {
                        break;
                    }
                    position++;
                }
            }
            while(node != null)
            {
                length++;
                // Each ancestor adds "/name/" followed by its attributes. For <p class="a"> inside
                // <div id="x">, where the div is the document root, the list reads
                // class:a/div/;id:x/#document/.
                attrList += "/" + node.Name + "/";
                if (node.Attributes != null)
                {
                    foreach (XmlAttribute attr in node.Attributes)
                    {
                        if (!string.IsNullOrEmpty(attrList)) attrList += ";";
                        attrList += attr.Name + ":" + attr.Value;
                    }
                }
                node = node.ParentNode;
            }
            // With no attributes on the element and no ancestors, "none" stands in so the list is
            // never empty.
            if (string.IsNullOrEmpty(attrList)) attrList = "none";
            _values = new object[] {
                position,
                length,
                element.LocalName,
                element.InnerText,
                element.Name,
                attrList,
                element.NodeType,
                pseudoSelector
            };
        }

        /// <summary>
        /// XOR of the hash codes of the non-null values.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            foreach (object obj in _values)
            {
                if (obj != null)
                    hashCode ^= obj.GetHashCode();
            }
            return hashCode;
        }

        /// <summary>
        /// An argument that is not an ElementKey throws InvalidCastException. Null gives false,
        /// because CompareTo(null) returns 1.
        /// </summary>
        public override bool Equals(object obj)
        {
            return 0 == this.CompareTo((ElementKey) obj);
        }

        /// <summary>
        /// The values are compared in order and the first difference is the result, so position
        /// decides first, then depth, and so on.
        /// </summary>
        public int CompareTo(ElementKey obj)
        {
            if (obj == null) return 1;
            int len = _values.Length;
            if (len != obj._values.Length) throw new InvalidOperationException("Incompatable Schemas found in ElementKey.CompareTo");
            for(int i = 0; i < len; i++)
            {
                int comparison = CompareValues(_values[i], obj._values[i]);
                if (comparison != 0)
                    return comparison;
            }
            return 0;
        }
        private int CompareValues(object x, object y)
        {
            // Comparer.DefaultInvariant compares strings with invariant culture rules and compares
            // other values through their IComparable.
            return Comparer.DefaultInvariant.Compare(x, y);
        }
        int IComparable.CompareTo(object obj)
        {
            return CompareTo((ElementKey) obj);
        }
    }
}
