/*
 * Draws an item by index and selection state into the given bounds, and reacts through Picked.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Win.Support {
	using Graphics = System.Drawing.Graphics;
    internal interface IOwnerDrawItem {
        void DrawItem(Graphics g, Rectangle bounds, int index, bool selected);
        void Picked();
    }
}
