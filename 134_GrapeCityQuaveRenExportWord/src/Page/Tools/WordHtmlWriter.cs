using System.Collections;
using System.IO;
using System.Web.UI;

namespace GrapeCity.QuaveRen.Export.Word.Page.Tools
{
	/// <summary>
	/// Writes the HTML that Word opens as a document (written from its callers): the html element
	/// with the Office and VML namespaces, the head with Word's ProgId, VML shapes, bookmarks and
	/// links. Attribute values are HTML-encoded; text is written as given.
	/// </summary>
	internal sealed class WordHtmlWriter : HtmlTextWriter
	{
		/// <summary>The tag last begun, which <see cref="WriteFullEndElement"/> ends.</summary>
		private string _openTag;

		public WordHtmlWriter(TextWriter writer)
			: base(writer, string.Empty)
		{
		}

		public void StartHtmlDocument()
		{
			WriteBeginTag("html");
			foreach (DictionaryEntry ns in DocumentNamespaces.List)
			{
				WriteAttribute((string)ns.Key, (string)ns.Value);
			}
			CloseTag();
			WriteLine();
		}

		public void StartHead()
		{
			WriteFullBeginTag("head");
			WriteLine();
			WriteLine(Constants.ProgIdMetaTag);
		}

		public void StartStyle()
		{
			WriteFullBeginTag("style");
			WriteLine();
		}

		public void EndHtmlDocument()
		{
			WriteEndTag("html");
			WriteLine();
		}

		public override void WriteBeginTag(string tagName)
		{
			_openTag = tagName;
			base.WriteBeginTag(tagName);
		}

		public override void WriteAttribute(string name, string value)
		{
			base.WriteAttribute(name, value, true);
		}

		public void WriteStyle(string style)
		{
			WriteAttribute("style", style);
		}

		/// <summary>Ends the start tag begun, for content to follow.</summary>
		public void CloseTag()
		{
			Write(TagRightChar);
		}

		/// <summary>Ends the tag begun as an empty element.</summary>
		public void EndTag()
		{
			Write(SelfClosingTagEnd);
		}

		/// <summary>Ends the tag begun and its element at once.</summary>
		public void WriteFullEndElement()
		{
			Write(TagRightChar);
			WriteEndTag(_openTag);
		}

		public void WriteCharEntity(char c)
		{
			Write("&#" + (int)c + ";");
		}

		/// <summary>An empty bookmark writes nothing.</summary>
		public void WriteBookmark(string bookmark)
		{
			if (string.IsNullOrEmpty(bookmark))
			{
				return;
			}
			WriteBeginTag("a");
			WriteAttribute("name", bookmark);
			WriteFullEndElement();
		}

		/// <summary>Starts a link; an empty link starts none and returns false.</summary>
		public bool WriteBeginHref(string link)
		{
			if (string.IsNullOrEmpty(link))
			{
				return false;
			}
			WriteBeginTag("a");
			WriteAttribute("href", link);
			CloseTag();
			return true;
		}

		public void WriteEndHref()
		{
			WriteEndTag("a");
		}

		public void WriteBeginShape()
		{
			WriteBeginTag("v:shape");
		}

		public void WriteEndShape()
		{
			WriteEndTag("v:shape");
		}
	}
}
