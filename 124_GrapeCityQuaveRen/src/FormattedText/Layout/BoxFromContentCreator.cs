using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	/// <summary>
	/// Goes through each Sibling to create a "simple flattened list" of boxes.
	/// </summary>
	internal class BoxFromContentCreator : IEnumerator
	{
		/// <summary>
		/// Null when no visible start node was found; MoveNext then always returns false and the
		/// other fields stay unset.
		/// </summary>
		private ContentRange mStart;
		private ContentRange mCurrentContent;
		private bool mIsReset;
		private IContainer mForContainer;
		private bool _isAnonymous;
		private CreateBoxContext _context;

		private BoxFromContentCreator(ContentRange startContent, IContainer forContainer, bool isAnonymous, CreateBoxContext context)
		{
			// Goto the first content which is visible
			if (startContent != null)
			{
				// Skips leading comments and display:none elements; any other node type, including
				// processing instructions, is accepted as the start.
				while (startContent.Element != null)
				{
					if (startContent.Element.NodeType == XmlNodeType.Comment)
					{
						XmlNode relatedNode = startContent.Element.NextSibling;
						if (relatedNode == null)
						{
							startContent = null;
							break;
						}
						startContent = ContentRange.Create(relatedNode);
					}
					else if (startContent.Element is CssXmlElement)
					{
						string display = StyleManager.ResolveStyle(startContent.Element, PseudoSelectors.None, true)
													.GetPropertyValue("display");

						// CSS Display is none, move to next xml node
						if ("none".Equals(display, StringComparison.InvariantCultureIgnoreCase))
						{
							XmlNode relatedNode = startContent.Element.NextSibling;
							if (relatedNode == null)
							{
								startContent = null;
								break;
							}
							startContent = ContentRange.Create(relatedNode);
						}
						else
						{
							// Did we get lucky and have a start with actuall content ?
							if (startContent.Element.FirstChild == null && isAnonymous)
							{
								startContent = null;
								break;
							}
							else
							{
								break;
							}
						}
					}
					else
					{
						break;
					}
				}
			}


			if (startContent == null)
			{
				mStart = null;
			}
			else
			{
				mForContainer = forContainer;
				_isAnonymous = isAnonymous;
				mStart = startContent;
				mCurrentContent = startContent;
				// Set so the first MoveNext returns the start content itself instead of advancing
				// past it.
				mIsReset = true;
				_context = context;

				if (Content == null)
				{
					throw new InvalidOperationException();
				}
			}
		}

		public static BoxFromContentCreator Create(ContentRange startContent, IContainer forContainer, bool isAnonymous, CreateBoxContext context)
		{
			return new BoxFromContentCreator(startContent, forContainer, isAnonymous, context);
		}

		public static BoxFromContentCreator Create(XmlNode node, IContainer forContainer, bool isAnonymous, CreateBoxContext context)
		{
			return new BoxFromContentCreator(ContentRange.Create(node), forContainer, isAnonymous, context);
		}

		public static BoxFromContentCreator Create(XmlNode node, IContainer forContainer, string text, bool isAnonymous, CreateBoxContext context)
		{
			return new BoxFromContentCreator(new UnboundTextContentRange(text, 0, text.Length, node), forContainer, isAnonymous, context);
		}

		public bool MoveNext()
		{
			if (mStart == null)
			{
				return false;
			}
			if (Content == null)
			{
				throw new InvalidOperationException();
			}

			if (mIsReset)
			{
				mIsReset = false;
				return true;
			}

			// Anonymous creators stop after the start node and never walk siblings.
			if (_isAnonymous)
			{
				return false;
			}

			var currentSibbling = Content.Element;
			var relatedNode = currentSibbling.NextSibling;

			// Unlike the constructor, this loop also skips processing instructions.
			while (relatedNode != null)
			{
				if (relatedNode.NodeType == XmlNodeType.Comment)
				{
					relatedNode = relatedNode.NextSibling;
					continue;
				}

				// Ignore display none elements
				if (relatedNode is CssXmlElement)
				{
					var sibblingElement = (CssXmlElement)relatedNode;

					string display = StyleManager.ResolveStyle(sibblingElement, PseudoSelectors.None, true)
												.GetPropertyValue("display");

					// Yes: ignore
					if ("none".Equals(display, StringComparison.InvariantCultureIgnoreCase))
					{
						relatedNode = relatedNode.NextSibling;
						continue;
					}
				}
				else if (relatedNode is XmlProcessingInstruction)
				{
					relatedNode = relatedNode.NextSibling;
					continue;
				}

				break;
			}

			if (relatedNode == null)
			{
				return false;
			}

			// Only the current node changes; mStart stays fixed so Reset can return to it.
			mCurrentContent = (ContentRange.Create(relatedNode));
			return true;

		}

		private ContentRange Content
		{
			get
			{
				return mCurrentContent;
			}
		}

		#region IEnumerator Members

		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}

		/// <summary>
		/// Builds a new Box on every read, so repeated reads of Current do not return the same
		/// instance.
		/// </summary>
		public Box Current
		{
			get
			{
				return Box.Create(Content, mForContainer, _context);
			}
		}

		/// <summary>
		/// After Reset the next MoveNext returns true without moving, yielding mStart again.
		/// </summary>
		public void Reset()
		{
			mIsReset = true;
			mCurrentContent = mStart;
		}
		#endregion
	}
}
