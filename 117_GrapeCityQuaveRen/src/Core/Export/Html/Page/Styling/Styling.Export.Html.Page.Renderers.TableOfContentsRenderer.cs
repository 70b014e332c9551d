/*
 * Writes the document map as nested HTML lists and supplies the script and styles that make it
 * collapsible. The static constructor embeds the plus and minus PNG resources as base64 data URIs,
 * and GetTocScript substitutes them for placeholders in the script. Render stores the writer in
 * _writer, and the recursive entry rendering and WriteCustomUlTag depend on it. Each entry's
 * layout area is also registered with the render context as it is written.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	using Core;
	using Html;
	using Page;
	using System;
	using System.IO;
	using System.Linq;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	internal sealed class TableOfContentsRenderer
	{
		private static readonly string PlusImagePath;
		private static readonly string MinusImagePath;
		private readonly HtmlRenderContext _context;
		private HtmlWriter _writer;

		static TableOfContentsRenderer()
		{
			var stream = ResourceLoader.GetResource("minus.png");
			MinusImagePath = "data:image/png;base64," + Convert.ToBase64String(new BinaryReader(stream).ReadBytes((int)stream.Length));
			var stream1 = ResourceLoader.GetResource("plus.png");
			// Both images are read fully into memory once, when the type is first used.
			PlusImagePath = "data:image/png;base64," + Convert.ToBase64String(new BinaryReader(stream1).ReadBytes((int)stream1.Length));
		}

		public TableOfContentsRenderer(HtmlRenderContext context)
		{
			_context = context;
		}

		public void Render(IMetadataDictionary bookmarkMap, HtmlWriter writer)
		{
			if(bookmarkMap == null)
				return;

			if(writer == null)
				return;

			// The writer is kept in a field so RenderEntries can recurse without passing it along.
			_writer = writer;

			_writer.StartDiv("id", "toc");

			WriteCustomUlTag("class", "toc");

			RenderEntries(bookmarkMap);

			// The two EndElement calls close the ul from WriteCustomUlTag and then the toc div.
			_writer.EndElement();
			_writer.EndElement();
		}

        public void WriteCustomUlTag(string attributeName, string attributeValue)
		{
			_writer.StartElement("ul");
			_writer.AddAttribute(attributeName, attributeValue);
		}

		/// <summary>
		/// True when the entry is a dictionary and at least one of its children is a non-empty
		/// dictionary.
		/// </summary>
		public static bool HasSubTrees(IMetadataDictionaryEntry entry) => entry is IMetadataDictionary d&& d.OfType<IMetadataDictionary>().Any(child => child.Any());

		private void RenderEntries(IMetadataDictionaryEntry entry)
		{
			if(entry == null)
				return;

			if(entry is IMetadataDictionary dictionary)
			{
				foreach(var child in dictionary)
				{
					_context.AddDocumentMapArea(child.LayoutArea, child.Name);
					// A child with entries becomes an li with a "parent" link and a nested ul,
					// filled by recursion. Other children become a plain link item.
					if(child is IMetadataDictionary childDictionary && childDictionary.Any())
					{
						_writer.StartElement("li");
						_writer.WriteLinkWithTextAndClass(Uri.EscapeUriString(_context.LinkProvider.DocumentMapLink(child)), string.Empty, child.Name, "parent");
						_writer.WriteEmptyLine();
						_writer.StartElement("ul");
						_writer.WriteEmptyLine();
						RenderEntries(childDictionary);
						_writer.EndElement();
						_writer.WriteEmptyLine();
						_writer.EndElement();
					}
					else
					{
                        _writer.StartElement("li");
                        _writer.WriteLinkWithText(Uri.EscapeUriString(_context.LinkProvider.DocumentMapLink(child)), string.Empty, child.Name);
                        _writer.EndElement();
                        _writer.WriteEmptyLine();
					}
				}
			}
		}

		/// <summary>
		/// The script text is wrapped in HTML comment markers, then the image placeholders are
		/// replaced with the data URIs.
		/// </summary>
		public string GetTocScript() =>
				("\n<script type=\"text/javascript\">\n<!--" + ResourceLoader.GetTextFromResource("tocScript.js") + "\r\n\t//-->\r\n\t\r\n\t</script>\r\n")
.Replace("<%minusImage%>", MinusImagePath).Replace("<%plusImage%>", PlusImagePath);

		public static string GetTocStyles() => ResourceLoader.GetTextFromResource("tocStyles.txt");
	}
}
