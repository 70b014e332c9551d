/*
 * Containing block for a link element that records its href attribute, or an empty string when the
 * attribute is absent. Before layout, PrepareToLayout picks a pseudo-selector from the link state
 * and sets it on this box. It then ORs that selector into the PseudoSelectors of each child,
 * recursing into children that are containers with children of their own.
 */
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
    internal class HyperLinkBox : ContainingBlock
	{
		private string _href;
		private LinkState _linkState;

		public HyperLinkBox(CssXmlElement element, IContainer container, BoxType type, CreateBoxContext context)
			: base(element, container, type,context)
		{
			if (element.HasAttribute("href"))
				_href = element.GetAttribute("href");
			else
				_href = string.Empty;

			_linkState = LinkState.Normal;
		}

		public override void PrepareToLayout()
		{
			DetermineLinkState();

			// Normal, and any state without a case of its own, maps to the Link selector.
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
				case LinkState.Normal:
				default:
					PseudoSelectors = PseudoSelectors.Link;
					break;
			}
			SetChildren(Children, PseudoSelectors);
		}

		static void SetChildren(IList<Box> children, PseudoSelectors selector)
		{
			foreach (Box box in children)
			{
				// The OR keeps any selectors a child already has and adds this link's selector to
				// them.
				box.PseudoSelectors |= selector;
				if (box is IContainer && box.HasChildren)
					SetChildren(((IContainer)box).Children, selector);
			}
		}
		private void DetermineLinkState()
		{
		}

		#region properties

		internal string Href
		{
			get
			{
				return _href;
			}
		}

		#endregion
	}
}
