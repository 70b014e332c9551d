/*
 * Tracks the current clip rectangle, where null means no clip, plus a stack of saved rectangles
 * for nesting. Callers push before narrowing with IntersectClipRect and pop to restore the saved
 * clip, and IsRectOutside tests elements against the current clip.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
    public sealed class ClippingStack
    {
        private RectangleF? m_clipRect;
        private readonly Stack<RectangleF> ClipStack = new Stack<RectangleF>();

        internal ClippingStack()
        { }

        /// <summary>
        /// Saves nothing when no clip is set, so a following PopClipRect with an empty stack resets
        /// the clip to null.
        /// </summary>
        public void PushClipRect()
        {

            if (m_clipRect!=null)
                ClipStack.Push((RectangleF) m_clipRect);

        }

        public void PopClipRect()
        {
            if (ClipStack.Count > 0)
                m_clipRect=ClipStack.Pop();
            else
                m_clipRect = null;
        }

        public void IntersectClipRect(RectangleF intersectClip)
        {
            if (m_clipRect != null)
                m_clipRect = RectangleF.Intersect(m_clipRect.Value, intersectClip);
            else
                m_clipRect = intersectClip;
        }

        public void IntersectClipRect(float x, float y, float width, float height)
        {
            IntersectClipRect(new RectangleF(x, y, width, height));
        }

        /// <summary>
        /// Touching edges count as inside because the tests use &gt;= and &lt;=; an element with
        /// negative width or height is never reported outside.
        /// </summary>
        private static bool OutsideRect(RectangleF pcr, float elementX, float elementY, float elementWidth, float elementHeight)
        {
            if (elementWidth < 0f || elementHeight < 0f)
                return false;
            return !(((elementX + elementWidth >= pcr.Left) && 
                    (elementX <= pcr.Right) && ((elementY + elementHeight) >= pcr.Top) && (elementY <= pcr.Bottom)));
        }

        public bool IsRectOutside(float x, float y, float width, float height)
        {
            if (m_clipRect == null)
                return false;
            return OutsideRect((RectangleF) m_clipRect, x, y, width, height);
        }

        public bool IsRectOutside( RectangleF rect)
        {
            return IsRectOutside( rect.X, rect.Y, rect.Width, rect.Height);
         }


    }
}
