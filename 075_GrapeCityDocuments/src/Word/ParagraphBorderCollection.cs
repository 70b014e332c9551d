/*
 * Extends the base border collection with an Inside border, built on first read and stored under
 * the root key joined with "Inside". CreateChildBorders makes a collection for another parent that
 * starts with this one's formatting. In test mode, Inside returns null when the store is a
 * FormattedContentObject or ConditionalStyle, and GetBorders appends Inside for other stores.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Contains all of the border lines for the paragraph.
    /// </summary>
    public class ParagraphBorderCollection : BorderCollection
    {
        private Border _insideHBorder;
        /// <summary>
        /// Line at the horizontal center of a paragraph.
        /// </summary>
        [ApiMember]
        public Border Inside
        {
            get
            {
                if (BrabeVelDocument.TestMode)
                {
                    if(Store is FormattedContentObject || Store is ConditionalStyle)
                        return null;
                }

                if (_insideHBorder == null)
                {
                    // Cached after the first read, so later reads return the same Border bound to
                    // Store.
                    _insideHBorder = new Border(Store, ConcateKeys(RootKey, "Inside"));
                }
                return _insideHBorder;
            }
        }

        internal ParagraphBorderCollection(IFormattingSource2 parent, string rootKey)
            :base(parent, rootKey)
        {
        }

        /// <summary>
        /// Clears paragraph border formattings.
        /// </summary>
        public override void ClearFormatting()
        {
            base.ClearFormatting();
        }

        internal ParagraphBorderCollection CreateChildBorders(IFormattingSource2 parent, string rootKey)
        {
            var pbc = new ParagraphBorderCollection(parent, rootKey);
            CopyFormattingTo(pbc);
            return pbc;
        }

        internal override List<Border> GetBorders()
        {
            // The base call is left to fill _borders when it has not been built yet.
            if (_borders == null)
                base.GetBorders();
            if (BrabeVelDocument.TestMode && !(Store is FormattedContentObject))
                _borders.Add(Inside);
            return _borders;
        }

        #region Test support
        internal bool HasInsideBorder
        {
            get
            {
                // Reading Inside once makes this true even without direct formatting.
                return _insideHBorder != null || HasDirectFormatting(ConcateKeys(RootKey, "Inside"), "Border");
            }
        }
        #endregion
    }
}
