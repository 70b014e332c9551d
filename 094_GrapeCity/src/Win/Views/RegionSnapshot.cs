/*
 * Groups the content rectangles, the header rectangles and an inner rectangle; the lists are
 * stored as given, without copying.
 */
using System.Drawing;
using System.Collections.Generic;

namespace GrapeCity.Win.Views
{
    internal class RegionSnapshot
    {
        private List<Rectangle> _lstContentsRectangle;
        private List<Rectangle> _lstHeaderRectangle;
        private Rectangle _innerRectangle;

        public List<Rectangle> LstContentsRectangle { get { return _lstContentsRectangle; } set { _lstContentsRectangle = value; } }
        public List<Rectangle> LstHeaderRectangle { get { return _lstHeaderRectangle; } set { _lstHeaderRectangle = value; } }
        public Rectangle InnerRectangle { get { return _innerRectangle; } set { _innerRectangle = value; } }

        public RegionSnapshot(List<Rectangle> lstContentsRectangle, List<Rectangle> lstHeaderRectangle, Rectangle innerRectangle)
        {
            this.LstContentsRectangle = lstContentsRectangle;
            this.LstHeaderRectangle = lstHeaderRectangle;
            this.InnerRectangle = innerRectangle;
        }
    }
}
