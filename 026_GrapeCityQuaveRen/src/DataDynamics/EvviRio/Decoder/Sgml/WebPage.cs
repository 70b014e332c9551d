using System.IO;
using System.Text;
using System.Xml;
using HtmlAgilityPack;

namespace DataDynamics.EvviRio.Decoder.Sgml
{
	/// <summary>
	/// An HTML page read into a well-formed XML document (tags closed and nested), which the HTML
	/// decoder walks. The HTML parsing is done by HtmlAgilityPack.
	/// </summary>
	internal sealed class WebPage
	{
		public WebPage(string html)
		{
			var page = new HtmlDocument();
			page.LoadHtml(html);
			Document = ToXml(page);
		}

		public WebPage(Stream stream, Encoding encoding)
		{
			var page = new HtmlDocument();
			if (encoding != null)
				page.Load(stream, encoding);
			else
				page.Load(stream, true);
			Document = ToXml(page);
		}

		public XmlDocument Document { get; }

		private static XmlDocument ToXml(HtmlDocument page)
		{
			page.OptionOutputAsXml = true;
			using (var writer = new StringWriter())
			{
				page.Save(writer);
				var document = new XmlDocument();
				document.LoadXml(writer.ToString());
				return document;
			}
		}
	}
}
