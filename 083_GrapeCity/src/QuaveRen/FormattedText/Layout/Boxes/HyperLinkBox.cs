/*
 * A box for a link element that keeps its href and, before layout, turns its link state into a
 * pseudo-selector. It sets that selector on itself and ORs it into every descendant box, so link
 * styles such as hover or visited can resolve for nested content.
 */
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	internal class HyperLinkBox : ContainingBlock
	{
		private string _href;
		private LinkState _linkState;

		public HyperLinkBox(CssXmlElement element, IContainer container, BoxType type)
			: base(element, container, type)
		{
			// A missing href attribute gives an empty Href rather than null.
			if (element.HasAttribute("href"))
				_href = element.GetAttribute("href");
			else
				_href = string.Empty;

			_linkState = LinkState.Normal;
		}

		public override void PrepareToLayout()
		{
			DetermineLinkState();
			switch (_linkState)
			{
				case LinkState.Active:
					PseudoSelectors = PseudoSelectors.Active;
					break;
				case LinkState.Visited:
					PseudoSelectors = PseudoSelectors.Visited;
					break;
				case LinkState.Hover:
					PseudoSelectors = PseudoSelectors.Hover;
					break;
				case LinkState.Focus:
					PseudoSelectors = PseudoSelectors.Focus;
					break;
				default:
					// Normal, and any state not listed above, maps to Link.
					PseudoSelectors = PseudoSelectors.Link;
					break;
			}
			SetChildren(Children, PseudoSelectors);
		}

		private static void SetChildren(BoxCollection children, PseudoSelectors selector)
		{
			foreach (Box box in children)
			{
				// OR keeps any selectors a child already has; recursion goes only into containers
				// that report children.
				box.PseudoSelectors |= selector;
				if (box is IContainer && box.HasChildren)
					SetChildren(((IContainer)box).Children, selector);
			}
		}

		private void DetermineLinkState()
		{
		}

		internal string Href => _href;
	}
}
