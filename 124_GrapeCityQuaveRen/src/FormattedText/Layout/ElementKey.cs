using System;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Text;
using System.Xml;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	class ElementKey : IComparable
	{
		private readonly string _values;

		/// <summary>
		/// The key combines the element's own attributes, all ancestor names and attributes, its
		/// sibling position, depth, names, inner text, node type and pseudo selector, so two
		/// elements share a cached style only when all of these match.
		/// </summary>
		internal ElementKey(SharpVectors.Dom.Css.CssXmlElement element, PseudoSelectors pseudoSelector)
		{
			// Counts the element itself; each ancestor adds one, so a root child under the
			// document node gets depth 2.
			var depth = 1;
			var iparent = element.ParentNode;
			var childIndex = 0;
			var sb = new StringBuilder();

			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (sb.Length > 0)
					sb.Append(';');
				sb.Append(attribute.Name);
				sb.Append(':');
				sb.Append(attribute.Value);
			}

			if (iparent != null)
			{
				// Counts every preceding child node, text and comments included, not just
				// elements.
				foreach (var currentNode in iparent.ChildNodes)
				{
					if ((XmlNode)currentNode == element) break;
					childIndex++;
				}

				while (iparent != null)
				{
					depth++;
					sb.Append('/').Append(iparent.Name).Append('/');

					// The document node reports null Attributes, so it adds nothing but still adds
					// to depth.
					if (iparent.Attributes != null)
						foreach (XmlAttribute attribute in iparent.Attributes)
						{
							if (sb.Length > 0)
								sb.Append(';');
							sb.Append(attribute.Name);
							sb.Append(':');
							sb.Append(attribute.Value);
						}

					iparent = iparent.ParentNode;
				}
			}

			// Gives an element with no attributes and no ancestors a non-empty first segment.
			if (sb.Length == 0)
				sb.Append("none");
			// The literal "/n/r" only separates the segments; it is slash characters, not a
			// newline.
			sb.Append("/n/r");
			sb.Append(childIndex);  // index in parent
			sb.Append("/n/r");
			sb.Append(depth);    // depth
			sb.Append("/n/r");
			sb.Append(element.LocalName);
			sb.Append("/n/r");
			sb.Append(element.InnerText);
			sb.Append("/n/r");
			sb.Append(element.Name);
			sb.Append("/n/r");
			sb.Append(element.NodeType);
			sb.Append("/n/r");
			sb.Append(pseudoSelector);
			_values = sb.ToString();
		}

		public override int GetHashCode()
		{
			return _values.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var key = obj as ElementKey;
			if (key == null) return false;
			return _values == key._values;
		}

		public int CompareTo(ElementKey obj)
		{
			if (obj == null) return 1;
			// Ordinal order depends on the current culture because string.CompareTo is
			// culture-sensitive.
			return _values.CompareTo(obj._values);
		}

		int IComparable.CompareTo(object obj)
		{
			// Throws InvalidCastException when the argument is not an ElementKey.
			return CompareTo((ElementKey)obj);
		}
	}
}
