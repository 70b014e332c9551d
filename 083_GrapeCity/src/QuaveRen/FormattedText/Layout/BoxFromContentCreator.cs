/*
 * Enumerates boxes for a content node and, unless the enumerator is anonymous, for the sibling
 * nodes after it. The constructor moves the start past comment nodes and past elements whose
 * resolved display is none. MoveNext first reports that start, then walks NextSibling with the
 * same skipping. Current builds a box from the current content range for the given container each
 * time it is read. When no usable start exists, mStart stays null and MoveNext returns false at
 * once. Reset rewinds to the start.
 */
using System;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    internal class BoxFromContentCreator : System.Collections.IEnumerator
    {
        #region Fields (5) 

        /// <summary>
        /// The first usable content after skipping; null means there is nothing to enumerate.
        /// </summary>
        private ContentRange mStart;
        private ContentRange mCurrentContent;
        /// <summary>
        /// Stays true until the first MoveNext after construction or Reset, so that call yields the
        /// start without advancing.
        /// </summary>
        private bool mIsReset;
        private IContainer mForContainer;
        /// <summary>
        /// When set, at most one item is produced, and an element start that has no children
        /// produces none.
        /// </summary>
        private bool _isAnonymous;

        #endregion Fields 

        #region Constructors (1) 

        private BoxFromContentCreator(ContentRange startContent, IContainer forContainer, bool isAnonymous)
        {
            if (startContent != null)
            {
                // A non-element node, such as text, ends the scan and becomes the start as it is.
                // A comment or display:none element with no following sibling leaves nothing to
                // enumerate. For example, for the siblings [comment, a span whose display resolves
                // to none, <b>], the start ends up on <b>.
                while (startContent.Element != null)
                {
                    if (startContent.Element.NodeType == XmlNodeType.Comment)
                    {
                        XmlNode nextSibling = startContent.Element.NextSibling;
                        if (nextSibling == null)
                        {
                            startContent = null;
                            break;
                        }
                        startContent = ContentRange.Create(nextSibling);
                        continue;
                    }

                    CssXmlElement xmlElement = startContent.Element as CssXmlElement;
                    if (xmlElement == null)
                    {
                        break;
                    }
                    string display = StyleManager.ResolveStyle(startContent.Element, PseudoSelectors.None).GetPropertyValue("display");
                    // The comparison ignores case and uses the invariant culture, so "None" and
                    // "NONE" are skipped too.
                    if (string.Compare("none", display, true, CultureInfo.InvariantCulture) == 0)
                    {
                        XmlNode nextSibling = startContent.Element.NextSibling;
                        if (nextSibling == null)
                        {
                            startContent = null;
                            break;
                        }
                        startContent = ContentRange.Create(nextSibling);
                        continue;
                    }
                    else
                    {
                        if (startContent.Element.FirstChild == null && isAnonymous)
                        {
                            startContent = null;
                            break;
                        }
                        break;
                    }
                }
            }
            if (startContent == null)
            {
                mStart = null;
                return;
            }
            mForContainer = forContainer;
            _isAnonymous = isAnonymous;
            mStart = startContent;
            mCurrentContent = startContent;
            mIsReset = true;
            if (Content == null) throw new InvalidOperationException();
        }

        #endregion Constructors 

        public static BoxFromContentCreator Create(ContentRange startContent, IContainer forContainer, bool isAnonymous)
        {
            return new BoxFromContentCreator(startContent, forContainer, isAnonymous);
        }
        
        public static BoxFromContentCreator Create(XmlNode node, IContainer forContainer, bool isAnonymous)
        {
            return new BoxFromContentCreator(ContentRange.Create(node), forContainer, isAnonymous);
        }

        /// <summary>
        /// The text is wrapped as an unbound range covering all of it, from 0 to text.Length, and
        /// tied to node.
        /// </summary>
        public static BoxFromContentCreator Create(XmlNode node, IContainer forContainer, string text, bool isAnonymous)
        {
            return new BoxFromContentCreator(new UnboundTextContentRange(text, 0, text.Length, node), forContainer, isAnonymous);
        }

        #region Methods (3) 

        public bool MoveNext()
        {
            if (mStart == null) return false;
            if (Content == null) throw new InvalidOperationException();
            if (mIsReset)
            {
                mIsReset = false;
                return true;
            }
            // An anonymous enumerator stops after its start item.
            if (_isAnonymous)
            {
                return false;
            }
            // Comments and display:none elements are skipped; any other node, text included, ends
            // the scan and becomes the current content. If the siblings run out, false is returned
            // and the current content stays where it was.
            XmlNode sibling = Content.Element.NextSibling;
            while (sibling != null)
            {
                if (sibling.NodeType == XmlNodeType.Comment)
                {
                    sibling = sibling.NextSibling;
                    continue;
                }

                CssXmlElement xmlElement = sibling as CssXmlElement;
                if (xmlElement == null)
                {
                    break;
                }
                string display = StyleManager.ResolveStyle(sibling, PseudoSelectors.None).GetPropertyValue("display");
                if (string.Compare("none", display, true, CultureInfo.InvariantCulture) != 0)
                {
                    break;
                }
                sibling = sibling.NextSibling;
            }
            if (sibling == null) return false;
            if (sibling is XmlText)
            {
                mCurrentContent = ContentRange.Create(sibling);
                return true;
            }
            mCurrentContent = ContentRange.Create(sibling);
            return true;
        }
        
        private ContentRange Content
        {
            get
            {
                return mCurrentContent;
            }
        }
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }
        /// <summary>
        /// Box.Create is called again on every read, so callers should read Current once per step.
        /// </summary>
        public Box Current
        {
            get
            {
                return Box.Create(Content, mForContainer);
            }
        }

        /// <summary>
        /// Returns to the state right after construction, so the next MoveNext yields the start
        /// again. With no start, MoveNext keeps returning false.
        /// </summary>
        public void Reset()
        {
            mIsReset = true;
            mCurrentContent = mStart;
        }

        #endregion Methods 
    }
}
