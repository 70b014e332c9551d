/*
 * Base for adapters that expose one canvas item type's text and bounds. Attach must be called
 * before any member is read, since _canvasItem starts null. Defaults report no hyperlink and a
 * null link; Bounds is converted from BoundsF on every read.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    internal abstract class TextItemAdapter<T> : ITextItemAdapter where T : CanvasItem
    {
        protected T _canvasItem;

        public abstract string Text
        {
            get;
        }

        public abstract RectangleF BoundsF
        {
            get;
        }

        public virtual bool IsHyperLink
        {
            get
            {
                return false;
            }
        }

        public virtual string Link
        {
            get
            {
                return null;
            }
        }

        public Common.Rect Bounds
        {
            get
            {
                return BoundsF.ToRect();
            }
        }

        /// <summary>
        /// Rebinds the adapter; a later call replaces the earlier item.
        /// </summary>
        public void Attach(T canvasItem)
        {
            if(canvasItem == null)
            {
                throw new ArgumentNullException("canvasItem");
            }
            _canvasItem = canvasItem;
        }
    }
}
