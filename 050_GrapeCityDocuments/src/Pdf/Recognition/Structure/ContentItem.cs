using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.TextMap;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
	/// <summary>
	/// Represents  a logical content item related to McidContentItem and McrContentItem.
	/// </summary>
	public abstract class ContentItem : ContentItemBase
	{
		internal StructureRecognizer.MarkedContent ContentStream;

		/// <summary>
		/// Paragraph and image results are cached weakly, so they can be collected and are rebuilt
		/// on the next call.
		/// </summary>
		private WeakReference<TextMap.ITextParagraph> m_TextParagraph;
		private WeakReference<ImageCollection> m_Images;

		/// <summary>
		/// Reads the cached paragraph without recognizing it; returns false when nothing was cached
		/// or the cache was collected.
		/// </summary>
		internal bool TryGetParagraph(out TextMap.ITextParagraph textParagraph)
		{
			if (m_TextParagraph == null)
			{
				textParagraph = null;
				return false;
			}
			
			return m_TextParagraph.TryGetTarget(out textParagraph);
		}

		/// <summary>
		/// Returns a list of <see cref="PdfImageInfo"/> describing images in the content item.
		/// </summary>
		/// <returns>The list of <see cref="PdfImageInfo"/> describing images in the content item</returns>
		public IList<PdfImageInfo> GetImages()
		{
			if (m_Images != null && m_Images.TryGetTarget(out ImageCollection ii))
			{
				return ii;
			}

			// A miss rescans the operators of this item's marked content on Page, so a collected
			// cache costs a full rescan.
			ii = new ImageCollection();
			ContentRenderer.CollectImages(Page, null, null, ContentStream.Content.Operators, ii);
			m_Images = new WeakReference<ImageCollection>(ii);
			return ii;
		}

		/// <summary>
		/// Returns a <see cref="ITextParagraph"/> object representing a paragraph in  <see cref="ContentItem"/>  
		/// </summary>
		public ITextParagraph GetParagraph()
		{
			if (m_TextParagraph != null && m_TextParagraph.TryGetTarget(out ITextParagraph textParagraph))
			{
				return textParagraph;
			}

			// A null result is cached too, and GetText then returns an empty string.
			textParagraph = StructureRecognizer.RecognizeParagraph(this);
			m_TextParagraph = new WeakReference<TextMap.ITextParagraph>(textParagraph);
			return textParagraph;
		}

		/// <summary>
		/// Returns the full text of the <see cref="ContentItem"/> 
		/// </summary>
		/// <returns>The full text of the <see cref="ContentItem"/> </returns>
		public string GetText()
		{
			ITextParagraph paragraph = GetParagraph();
			if (paragraph == null)
			{
				return string.Empty;
			}

			return paragraph.GetText();
		}

	}
}
