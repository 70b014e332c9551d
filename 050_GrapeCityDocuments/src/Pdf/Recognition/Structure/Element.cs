using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.TextMap;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
	/// <summary>
	/// Represents a logical structure element.
	/// </summary>
	public class Element : LogicalStructureItem, IStructureTreeNode
	{
		private IStructureTreeNode m_Parent;
		private List<LogicalStructureItem> m_Items;
		private ReadOnlyListWrapper<LogicalStructureItem, Element> m_Children;
		private ReadOnlyListWrapper<LogicalStructureItem, ContentItemBase> m_ContentItems;
		/// <summary>
		/// Paragraph and image results are cached weakly, so they are rebuilt after collection.
		/// </summary>
		private WeakReference<IList<TextMap.ITextParagraph>> m_TextParagraphs;
		private WeakReference<ImageCollection> m_Images;

		internal Element(IStructureTreeNode parent, StructElement structElement)
		{
			m_Parent = parent;
			m_StructureItem = structElement;
			// Starts as an empty weak reference, so TryGetParagraphs returns false until
			// GetParagraphs runs.
			m_TextParagraphs = new WeakReference<IList<TextMap.ITextParagraph>>(null);
		}

		/// <summary>
		/// Reports cached paragraphs only and never triggers recognition.
		/// </summary>
		internal bool TryGetParagraphs(out IList<TextMap.ITextParagraph> textParagraphs)
		{
			if( m_TextParagraphs == null)
			{
				textParagraphs = null;
				return false;
			}

			return m_TextParagraphs.TryGetTarget(out textParagraphs);
		}


		/// <summary>
		/// Gets the type of this element in the logical structure tree.
		/// </summary>
		public string Type
		{
			get
			{
				var se = StructElement;
				if( se != null)
				{
					return se.Type;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the parent of this element in the logical structure tree.
		/// </summary>
		public Element Parent => m_Parent as Element;

		/// <summary>
		/// Gets the logical structure tree this element belongs to.
		/// </summary>
		public LogicalStructure LogicalStructure => m_Parent?.GetStructureTree();

		/// <summary>
		/// Gets the underlying <see cref="StructElement"/>.
		/// </summary>
		public StructElement StructElement => (StructElement)m_StructureItem;

		/// <summary>
		/// Indicates if this element has child items (elements and content items).
		/// </summary>
		public bool HasItems => m_Items != null && m_Items.Count > 0;

		/// <summary>
		/// Gets a collection containing this element's child items (elements and content items).
		/// </summary>
		public List<LogicalStructureItem> Items
		{
			get
			{
				if (m_Items == null)
				{
					m_Items = new List<LogicalStructureItem>();
				}
				return m_Items;
			}
		}

		/// <summary>
		/// Indicates if this element has child elements.
		/// </summary>
		public bool HasChildren => m_Items != null && LogicalStructure.ContainsItemOfType<Element>(m_Items);

		/// <summary>
		/// Gets a collection containing this element's child elements.
		/// </summary>
		public IReadOnlyList<Element> Children
		{
			get
			{
				if( m_Children == null)
				{
					// The wrapper is built over m_Items as it is at first access; if m_Items is
					// still null then, the wrapper keeps that null even after Items later creates
					// the list.
					m_Children = new ReadOnlyListWrapper<LogicalStructureItem, Element>(m_Items);
				}

				return m_Children;
			}
		}

		/// <summary>
		/// Indicates if this element has child content items.
		/// </summary>
		public bool HasContentItems => m_Items != null && LogicalStructure.ContainsItemOfType<ContentItemBase>(m_Items);

		/// <summary>
		/// Gets a collection containing this element's child content items.
		/// </summary>
		public IReadOnlyList<ContentItemBase> ContentItems
		{
			get
			{
				if (m_ContentItems == null)
				{
					m_ContentItems = new ReadOnlyListWrapper<LogicalStructureItem, ContentItemBase>(m_Items);
				}

				return m_ContentItems;
			}
		}

		/// <summary>
		/// Searches this element's child content items for the first that matches the given conditions.
		/// </summary>
		/// <param name="callback">Delegate that defines the conditions of the content item to search for.</param>
		/// <param name="recursive">Indicates if child elements will be searched recursively.</param> 
		/// <returns>
		/// The first content item that matches the given conditions, if found; otherwise, a null reference.
		/// </returns>
		public ContentItemBase FindContentItem(Func<ContentItemBase, bool> callback, bool recursive = true)
		{
			(Func<ContentItemBase, bool> callback, bool recursive) parms = (callback, recursive);
			// The tuple is passed by ref so deep recursion doesn't copy the delegate and flag per
			// level.
			return FindContentItem(this, ref parms);
		}

		/// <summary>
		/// Searches this element's child elements for element that matches the given conditions.
		/// </summary>
		/// <param name="callback">Delegate that defines the conditions of the element to search for.</param>
		/// <param name="recursive">Indicates if child elements will be searched recursively.</param> 
		/// <returns>
		/// The element that matches the given conditions, if found; otherwise, a null reference.
		/// </returns>
		public Element FindChild(Func<Element, bool> callback, bool recursive = true)
		{
			(Func<Element, bool> callback, bool recursive) parms = (callback, recursive);
			// Only descendants are tested, never this element itself.
			if (!HasItems)
			{
				return null;
			}
			return FindChild(m_Items, ref parms);
		}

		/// <summary>
		/// Returns the list of  <see cref="PdfImageInfo"/>  describing images in the content item referenced by this element.
		/// </summary>
		/// <returns>The list of  <see cref="PdfImageInfo"/> </returns>
		public IList<PdfImageInfo> GetImages()
		{
			if (m_Images != null && m_Images.TryGetTarget(out ImageCollection ii))
			{
				return ii;
			}

			ii = StructureRecognizer.CollectImages(this);
			m_Images = new WeakReference<ImageCollection>(ii);
			return ii;
		}

		/// <summary>
		/// Returns the list of <see cref="ITextParagraph"/> objects in the content item referenced by this element.
		/// </summary>
		/// <returns>The list of  <see cref="ITextParagraph"/></returns>
		public IList<TextMap.ITextParagraph> GetParagraphs()
		{
			if (m_TextParagraphs != null && m_TextParagraphs.TryGetTarget(out IList<TextMap.ITextParagraph> tp))
			{
				return tp;
			}

			tp = StructureRecognizer.RecognizeParagraphs(this);
			m_TextParagraphs = new WeakReference<IList<TextMap.ITextParagraph>>(tp);
			return tp;
		}

		/// <summary>
		/// Returns the text of the content item referenced by this element.
		/// </summary>
		/// <returns>The full text of the content item referenced by this element</returns>
		public string GetText()
		{
			IList<TextMap.ITextParagraph> paragraphs = GetParagraphs();
			if(paragraphs == null)
			{
				return string.Empty;
			}

			var sb = new System.Text.StringBuilder();

			// Empty paragraphs are skipped; the rest are joined with one line break between, never
			// leading or trailing.
			foreach(var tp in paragraphs)
			{
				string paragraph = tp.GetText();
				if(!string.IsNullOrEmpty(paragraph))
				{
					if (sb.Length > 0)
					{
						sb.AppendLine();
					}
					sb.Append(paragraph);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns the full type path of the element in the logical structure tree.
		/// E.g. the return value "Document.Figure" describes a Figure element that belongs to the Document element.
		/// </summary>
		/// <returns>The full type path of the element in the logical structure tree.</returns>
		public string GetFullType()
		{
			// Prepends each ancestor's type up to the root, e.g. Figure under Sect under Document
			// gives "Document.Sect.Figure"; an untyped element contributes an empty segment.
			string s = Type;
			for (Element parent = Parent; parent != null; parent = parent.Parent)
			{
				s = parent.Type + "." + s;
			}

			return s;
		}

		/// <summary>
		/// Child order follows the structure element's items; links whose content can't be resolved
		/// are dropped, so Items can be shorter than the source.
		/// </summary>
		internal static Element BuildTree(IStructureTreeNode parent, StructElement structElement, StructureRecognizer recognitionContext)
		{
			Element element = new Element(parent, structElement);

			if (structElement.HasItems)
			{
				foreach (var item in structElement.Items)
				{
					if (item is ContentItemLink link)
					{
						var content = ContentItemBase.Create(element, link, recognitionContext);
						if (content == null)
						{
							continue;
						}

						element.Items.Add(content);
					}
					else if (item is StructElement se)
					{
						var childElement = Element.BuildTree(element, se, recognitionContext);
						if (childElement != null)
						{
							element.Items.Add(childElement);
						}
					}
				}
			}

			return element;
		}

		/// <summary>
		/// Delegates up the parent chain; only the LogicalStructure root answers, so a detached
		/// element gives null.
		/// </summary>
		LogicalStructure IStructureTreeNode.GetStructureTree()
		{
			return m_Parent?.GetStructureTree();
		}

		private static ContentItemBase FindContentItem(Element element, ref (Func<ContentItemBase, bool> callback, bool recursive) parms)
		{
			if (element.HasItems)
			{
				foreach (var item in element.m_Items)
				{
					if (item is ContentItemBase contentItem)
					{
						if (parms.callback(contentItem))
						{
							return contentItem;
						}
						// Content items are leaves; only elements can be descended into.
						continue;
					}
					Element childElement = item as Element;
					if (childElement == null)
					{
						continue;
					}
					if (parms.recursive)
					{
						var result = FindContentItem(childElement, ref parms);
						if(result != null)
						{
							return result;
						}
					}
				}
			}
			return null;
		}

		private static Element FindChild(List<LogicalStructureItem> list, ref (Func<Element, bool> callback, bool recursive) parms)
		{
			foreach (var i in list)
			{
				Element element = i as Element;
				if (element == null)
				{
					continue;
				}

				// Depth-first pre-order: a parent is tested before its descendants, and the first
				// match anywhere wins.
				if (parms.callback(element))
				{
					return element;
				}

				if (parms.recursive && element.HasItems)
				{
					var result = FindChild(element.m_Items, ref parms);
					if( result != null)
					{
						return result;
					}
				}
			}

			return null;
		}
	}
}
