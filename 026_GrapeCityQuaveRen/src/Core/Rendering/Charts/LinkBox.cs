/*
 * Maps a hyperlink element's link state to a CSS pseudo-class before layout and pushes that
 * pseudo-class down into every descendant box. The constructor records href, empty when the
 * attribute is absent, and starts in Normal. PrepareToLayout calls UpdateLinkState, converts the
 * state to a PseudoSelectors value, assigns it to the link box and ORs it into all nested boxes.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  using System.Collections.Generic;
  using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
  using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom;
  using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
  using GrapeCity.QuaveRen.FormattedText.Layout;

  internal class LinkBox : LayoutBox2
    {
      private string href;
      private LinkState linkState;

      public LinkBox(StyledElement element, ContainerBox container, BoxType type, RenderContext2 context) : base(element, container, type, context)
      {
        if (element.HasAttribute("href"))
          {
            href = element.GetAttribute("href");
          }
        else
          {
            href = string.Empty;
          }
        linkState = LinkState.Normal;
      }

      /// <summary>
      /// Normal and any state not listed fall to Link through the default label.
      /// </summary>
      public override void PrepareToLayout()
        {
          UpdateLinkState();

          switch (linkState)
            {
              case LinkState.Active:
                PseudoState = PseudoSelectors.Active;
                break;
              case LinkState.Visited:
                PseudoState = PseudoSelectors.Visited;
                break;
              case LinkState.Hover:
                PseudoState = PseudoSelectors.Hover;
                break;
              case LinkState.Focus:
                PseudoState = PseudoSelectors.Focus;
                break;
              default:
              case LinkState.Normal:
                PseudoState = PseudoSelectors.Link;
                break;
            }

          // Descendants receive the selector by OR rather than assignment, so pseudo-states they
          // already carry stay set.
          ApplyPseudoState(Children, PseudoState);
        }

      /// <summary>
      /// Every box in the list gets the flag; only a ContainerBox that has children is descended
      /// into, so leaves and empty containers end the recursion.
      /// </summary>
      private static void ApplyPseudoState(IList<LayoutBox> children, PseudoSelectors selector)
        {
          foreach (LayoutBox box in children)
            {
              box.PseudoState |= selector;
              if (!(box is ContainerBox))
                {
                  continue;
                }
              if (!box.HasChildren)
                {
                  continue;
                }
              ApplyPseudoState(((ContainerBox)box).Children, selector);
            }
        }

      private void UpdateLinkState()
        {
        }

      internal string Href
        {
          get { return href; }
        }
    }
}
