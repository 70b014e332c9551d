/*
 * Text item that copies an adapter's text and bounds when constructed, so later changes to the
 * underlying canvas item do not show through.
 */
using System;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    internal sealed class SearchableItem : TextItem
    {
        private readonly string _text;

        public SearchableItem(int itemIndex, ITextItemAdapter textItemAdapter)
            : base(itemIndex, GetBounds(textItemAdapter))
        {
            _text = textItemAdapter.Text;
        }

        public override string Text
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// Runs in the base constructor call, so a null adapter throws before its text is read.
        /// </summary>
        private static Common.Rect GetBounds(ITextItemAdapter textItemAdapter)
        {
            if(textItemAdapter == null)
            {
                throw new ArgumentNullException("textItemAdapter");
            }
            return textItemAdapter.Bounds;
        }
    }
}
