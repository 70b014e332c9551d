/*
 * Computes the CSS style for an XML node after rewriting vertical margins to imitate CSS margin
 * collapsing. ResolveStyle maps any node to its nearest styled element with
 * DetermineStyledElement. MergeMargins then changes margin properties on that element, its first
 * and last child elements and its next sibling. Finally the owning CssDocument computes the style.
 * The margin changes are written into the document's elements, so they stay in place and affect
 * later style lookups on those elements too. Margins are compared in pixels, and merged values are
 * written back as two-decimal pixel strings.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal class CssStyleResolver
	{
		/// <summary>
		/// Throws InvalidOperationException when the node's document is not a CssDocument, or when
		/// neither the node nor any ancestor is a styled element.
		/// </summary>
		public static ComputedStyle ResolveStyle(XmlNode node, PseudoSelectors pseudoSelectors)
		{
			var element = DetermineStyledElement(node);
			var document = node.OwnerDocument as CssDocument;
			if (element == null)
				throw new InvalidOperationException("could not resolve parent style!");
			// MergeMargins changes the element in place and returns it; it runs first so the style
			// computed below sees the collapsed margins.
			element = MergeMargins(element, pseudoSelectors);

			var styleIfElement = document.GetComputedStyle(element, pseudoSelectors);
			return styleIfElement;
		}

		// Example:
		// A surrounding div has margin-bottom = 3em
		// A p within has margin-bottom = 1em ->  result: 3em 
		// A p within has margin-bottom = 5em ->  result: 5em 

		// projecting to divs: only one margin-bottom should be applied

		// A surrounding div has margin-top = 3em
		// A p within has margin-top = 1em ->  result: 3em 
		// A p within has margin-top = 5em ->  result: 5em 

		// projecting to divs: only one margin-top should be applied
		private static CssStyledElement MergeMargins(CssStyledElement element, PseudoSelectors pseudoSelectors)
		{
			// The element's computed values are read once here and reused by the empty-element
			// check and all three merge steps below.
			var parentComputedStyle = element.GetComputedStyle(pseudoSelectors);

			var parentPosition = parentComputedStyle.GetPropertyCssValue("position");
			var parentFloat = parentComputedStyle.GetPropertyCssValue("float");
			var parentMarginBottom = parentComputedStyle.GetPropertyCssValue("margin-bottom") as CssNumericValue;
			var parentBorder = parentComputedStyle.GetPropertyCssValue("border");
			var parentPadding = parentComputedStyle.GetPropertyCssValue("padding");
			var parentHeight = parentComputedStyle.GetPropertyCssValue("height");
			var parentMinHeight = parentComputedStyle.GetPropertyCssValue("min-height");

			// InnerText is empty when no descendant holds text either, so an element containing
			// only empty child elements also qualifies.
			if (element.InnerText == string.Empty)
			{
				// if no padding & height & min height are set on the parent & parent is empty, reduce margins
				if (NullSafe.IfNotNull(parentBorder, v => v.CssText).Equals("none"))
				{
					if (NullSafe.IfNotNull(parentPadding, v => v.CssText).Equals("0"))
					{
						if (NullSafe.IfNotNull(parentHeight, v => v.CssText).Equals("auto"))
						{
							if (NullSafe.IfNotNull(parentMinHeight, v => v.CssText).Equals("0"))
							{
								element.SetPropertyCssValues("margin-bottom", "0em");
								element.SetPropertyCssValues("margin-top", "0em");
							}
						}
					}
				}
			}

			// merges middle margins over the "parent" element. 

			// merge middle margins, including the scenario where "element" has a firstChild as well as applies margin-bottom: XXem
			var firstChild = element.FirstChild;
			// Only a styled element as the very first child node counts; a leading text or
			// whitespace node blocks this merge.
			if (firstChild != null && firstChild is CssStyledElement child0)
			{
				var firstChildComputedStyle = child0.GetComputedStyle(pseudoSelectors);
				var firstChildMarginTop = firstChildComputedStyle.GetPropertyCssValue("margin-top") as CssNumericValue;
				var parentMarginTop = parentComputedStyle.GetPropertyCssValue("margin-top") as CssNumericValue;
				var firstChildPosition = firstChildComputedStyle.GetPropertyCssValue("position");
				var firstChildFloat = firstChildComputedStyle.GetPropertyCssValue("float");
				var firstChildClear = firstChildComputedStyle.GetPropertyCssValue("clear");

				// Parent and first-child top margins collapse only if neither is absolutely
				// positioned or floated and the child has no clear. The parent must also have no
				// border, padding, explicit height or min-height between the two margins.
				if (!NullSafe.IfNotNull(parentPosition, v => v.CssText).Equals("absolute"))
				{
					if (!NullSafe.IfNotNull(firstChildPosition, v => v.CssText).Equals("absolute"))
					{
						if (NullSafe.IfNotNull(parentFloat, v => v.CssText).Equals("none"))
						{
							if (NullSafe.IfNotNull(firstChildFloat, v => v.CssText).Equals("none"))
							{
								if (NullSafe.IfNotNull(firstChildClear, v => v.CssText).Equals("none"))
								{
									if (NullSafe.IfNotNull(parentBorder, v => v.CssText).Equals("none"))
									{
										if (NullSafe.IfNotNull(parentPadding, v => v.CssText).Equals("0"))
										{
											// the parent can only accomodate one of the margin values
											if (NullSafe.IfNotNull(parentHeight, v => v.CssText).Equals("auto"))
											{
												if (NullSafe.IfNotNull(parentMinHeight, v => v.CssText).Equals("0") && firstChildMarginTop != null && parentMarginTop != null)
												{
													// Margins are compared in pixels, so 1em and 16px
													// count as equal when they render the same.
													var firstChildMarginTopFloat = firstChildMarginTop.GetFloatValue(CssPrimitiveType.Px);
													var parentMarginTopFloat = parentMarginTop.GetFloatValue(CssPrimitiveType.Px);
													// Equal margins, e.g. both 16px: only the child's
													// margin-top is zeroed and the parent keeps its own
													// 16px.
													if (firstChildMarginTopFloat == parentMarginTopFloat)
													{
														child0.SetPropertyCssValues("margin-top", "0em");
													}
													else
													{
														// Example: parent 48px, child 80px gives
														// largestMargin 80; the parent gets "80.00px" and
														// the child 0em, so the space is applied once.
														var largestMargin = parentMarginTop.GetFloatValue(CssPrimitiveType.Px) > firstChildMarginTop.GetFloatValue(CssPrimitiveType.Px)
															? NullSafe.IfNotNull(parentMarginTop, v => v).GetFloatValue(CssPrimitiveType.Px)
															: firstChildMarginTop.GetFloatValue(CssPrimitiveType.Px);
														// InvariantCulture keeps a period as the decimal
														// separator whatever the current culture, so the
														// value stays valid CSS.
														element.SetPropertyCssValues("margin-top", largestMargin.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "px");
														child0.SetPropertyCssValues("margin-top", "0em");
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// merge middle margins relaed to the last element

			var lastChild = element.LastChild;
			// Same merge for the bottom edge with the last child node; a trailing text node
			// prevents it.
			if (lastChild != null && lastChild is CssStyledElement child1)
			{
				var lastChildComputedStyle = child1.GetComputedStyle(pseudoSelectors);
				var lastChildMarginBottom = lastChildComputedStyle.GetPropertyCssValue("margin-bottom") as CssNumericValue;
				var lastChildPosition = lastChildComputedStyle.GetPropertyCssValue("position");
				var lastChildFloat = lastChildComputedStyle.GetPropertyCssValue("float");
				var lastChildClear = lastChildComputedStyle.GetPropertyCssValue("clear");
				// Unlike the top edge, the bottom merge requires max-height to be "none" instead
				// of checking min-height.
				var parentMaxHeight = parentComputedStyle.GetPropertyCssValue("max-height");

				if (!NullSafe.IfNotNull(parentPosition, v => v.CssText).Equals("absolute"))
				{
					if (!NullSafe.IfNotNull(lastChildPosition, v => v.CssText).Equals("absolute"))
					{
						if (NullSafe.IfNotNull(parentFloat, v => v.CssText).Equals("none"))
						{
							if (NullSafe.IfNotNull(lastChildFloat, v => v.CssText).Equals("none"))
							{
								if (NullSafe.IfNotNull(lastChildClear, v => v.CssText).Equals("none"))
								{
									if (NullSafe.IfNotNull(parentBorder, v => v.CssText).Equals("none"))
									{
										if (NullSafe.IfNotNull(parentPadding, v => v.CssText).Equals("0"))
										{
											if (NullSafe.IfNotNull(parentHeight, v => v.CssText).Equals("auto"))
											{
												if (NullSafe.IfNotNull(parentMaxHeight, v => v.CssText).Equals("none") && lastChildMarginBottom != null && parentMarginBottom != null)
												{
													var lastChildMarginBottomFloat = lastChildMarginBottom.GetFloatValue(CssPrimitiveType.Px);
													var parentMarginBottomFloat = parentMarginBottom.GetFloatValue(CssPrimitiveType.Px);

													// Equal bottom margins: the child's margin-bottom is
													// cleared and the parent keeps its own.
													if (lastChildMarginBottomFloat == parentMarginBottomFloat)
													{
														child1.SetPropertyCssValues("margin-bottom", "0em");
													}
													else
													{
														// The larger bottom margin moves onto the parent,
														// e.g. parent 16px and child 40px give the parent
														// "40.00px" and the child 0em.
														var largestMargin = parentMarginBottom?.GetFloatValue(CssPrimitiveType.Px) > lastChildMarginBottom?.GetFloatValue(CssPrimitiveType.Px)
															? NullSafe.IfNotNull(parentMarginBottom, v => v).GetFloatValue(CssPrimitiveType.Px)
															: NullSafe.IfNotNull(lastChildMarginBottom, v => v).GetFloatValue(CssPrimitiveType.Px);
														element.SetPropertyCssValues("margin-bottom", largestMargin.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "px");
														child1.SetPropertyCssValues("margin-bottom", "0em");
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// Collapses the gap between this element's bottom margin and the next sibling's top
			// margin. Only position, float and the sibling's clear are checked here, not border,
			// padding or height.
			var sibling = element.NextSibling;
			if (sibling != null && sibling is CssStyledElement child2)
			{
				var siblingComputedStyle = child2.GetComputedStyle(pseudoSelectors);
				var siblingMarginTop = siblingComputedStyle.GetPropertyCssValue("margin-top") as CssNumericValue;
				var siblingPosition = siblingComputedStyle.GetPropertyCssValue("position");
				var siblingFloat = siblingComputedStyle.GetPropertyCssValue("float");
				var siblingClear = siblingComputedStyle.GetPropertyCssValue("clear");

				// determine the largest margin
				if (
					!NullSafe.IfNotNull(parentPosition, v => v.CssText).Equals("absolute") && !NullSafe.IfNotNull(siblingPosition, v => v.CssText).Equals("absolute") &&
					NullSafe.IfNotNull(parentFloat, v => v.CssText).Equals("none") && NullSafe.IfNotNull(siblingFloat, v => v.CssText).Equals("none") &&
					NullSafe.IfNotNull(siblingClear, v => v.CssText).Equals("none") &&
					parentMarginBottom != null && siblingMarginTop != null)
				{
					var sourceMargin = parentMarginBottom.GetFloatValue(CssPrimitiveType.Px);
					var targetMargin = siblingMarginTop.GetFloatValue(CssPrimitiveType.Px);
					// Equal margins: the element's margin-bottom is dropped and the sibling's
					// margin-top alone spaces them.
					if (sourceMargin == targetMargin)
					{
						element.SetPropertyCssValues("margin-bottom", "0em");
					}
					else
					{
						// Otherwise the larger value goes to the sibling's margin-top, e.g.
						// element 48px and sibling 16px give the sibling "48.00px" and the element
						// 0em.
						var largestMargin = NullSafe.IfNotNull(parentMarginBottom, v => v).GetFloatValue(CssPrimitiveType.Px) > NullSafe.IfNotNull(siblingMarginTop, v => v).GetFloatValue(CssPrimitiveType.Px)
							? NullSafe.IfNotNull(parentMarginBottom, v => v).GetFloatValue(CssPrimitiveType.Px)
							: NullSafe.IfNotNull(siblingMarginTop, v => v).GetFloatValue(CssPrimitiveType.Px);

						element.SetPropertyCssValues("margin-bottom", "0em");

						child2.SetPropertyCssValues("margin-top",
							largestMargin.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "px");
					}
				}
			}

			// Returns the same instance it received.
			return element;
		}

		/// <summary>
		/// Returns the node itself if it is a styled element, otherwise its nearest styled
		/// ancestor, or null if there is none. FontResolver uses the result as its cache key, so
		/// all text nodes inside one element share one cached font.
		/// </summary>
		public static CssStyledElement DetermineStyledElement(XmlNode node)
		{
			var document = node.OwnerDocument as CssDocument;
			// A document node's OwnerDocument is null, so passing the XmlDocument itself throws
			// here.
			if (document == null)
				throw new InvalidOperationException("not a css document!");

			// determine the element for which the style will apply:
			var element = node as CssStyledElement;
			if (element != null)
			{
				// 1. it's the node iself if it's already an element
				return (CssStyledElement)node;
			}

			// also consider comment node, cdatasection etc.
			while (node.ParentNode != null)
			{
				// Text, comment and CDATA nodes, along with any unstyled ancestors, are walked
				// past until a styled element is found.
				if ((node.ParentNode is CssStyledElement))
				{
					// 2. find enclosing fully-fledged element
					return (CssStyledElement)node.ParentNode;
				}

				// 3. try next element with text on top
				node = node.ParentNode;
			}

			// Reached when the walk ends at a node with no parent, such as a detached subtree;
			// ResolveStyle turns this null into an exception.
			return null;
		}
	}
}
