using System.Collections;
using System.IO;
using System.Web;

namespace GrapeCity.QuaveRen.Export.Word.Page.Tools
{
	/// <summary>
	/// Writes the HTML that Word opens as a document (written from its callers): the html element
	/// with the Office and VML namespaces, the head with Word's ProgId, VML shapes, bookmarks and
	/// links. A start tag stays open for attributes until content, another tag or an end follows;
	/// attribute values are HTML-encoded, text is written as given.
	/// </summary>
	internal sealed class WordHtmlWriter
	{
		private readonly TextWriter _writer;
		/// <summary>The tag last begun, which <see cref="WriteFullEndElement"/> ends.</summary>
		private string _openTag;
		private bool _tagOpen;

		public WordHtmlWriter(TextWriter writer)
		{
			_writer = writer;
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
			WriteBeginTag("head");
			CloseTag();
			WriteLine();
			WriteLine(Constants.ProgIdMetaTag);
		}

		public void StartStyle()
		{
			WriteBeginTag("style");
			CloseTag();
			WriteLine();
		}

		public void EndHtmlDocument()
		{
			WriteEndTag("html");
			WriteLine();
		}

		public void WriteBeginTag(string tagName)
		{
			CloseTag();
			_writer.Write("<" + tagName);
			_openTag = tagName;
			_tagOpen = true;
		}

		public void WriteAttribute(string name, string value)
		{
			_writer.Write(" " + name + "=\"" + HttpUtility.HtmlAttributeEncode(value) + "\"");
		}

		public void WriteStyle(string style)
		{
			WriteAttribute("style", style);
		}

		/// <summary>Ends the start tag begun, if it is still open, for content to follow.</summary>
		public void CloseTag()
		{
			if (_tagOpen)
			{
				_writer.Write(">");
				_tagOpen = false;
			}
		}

		/// <summary>Ends the tag begun as an empty element.</summary>
		public void EndTag()
		{
			if (_tagOpen)
			{
				_writer.Write(" />");
				_tagOpen = false;
			}
		}

		public void WriteEndTag(string tagName)
		{
			CloseTag();
			_writer.Write("</" + tagName + ">");
		}

		/// <summary>Ends the tag begun and its element at once.</summary>
		public void WriteFullEndElement()
		{
			WriteEndTag(_openTag);
		}

		public void Write(string text)
		{
			CloseTag();
			_writer.Write(text);
		}

		public void WriteLine()
		{
			CloseTag();
			_writer.WriteLine();
		}

		public void WriteLine(string text)
		{
			CloseTag();
			_writer.WriteLine(text);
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

		public void Flush()
		{
			CloseTag();
			_writer.Flush();
		}

		public void Close()
		{
			_writer.Close();
		}
	}
}
