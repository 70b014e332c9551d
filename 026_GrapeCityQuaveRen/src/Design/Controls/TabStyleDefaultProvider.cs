/*
 * Draws classic flat tabs. Each tab outline is three sides of its rectangle, left open on the side
 * that faces the page. GetTabRect adjusts the base bounds before they are used: the selected tab
 * grows outward and sideways by a pixel or two, and unselected tabs lose one pixel on their outer
 * edge, so the selection stands out. The result then passes through the base
 * EnsureFirstTabIsInView. The constructor turns on focus tracking and sets a small radius and
 * padding, and the string format keeps labels on one line.
 */
using System.Drawing;
using System.Windows.Forms;



using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.QuaveRen.Design.Controls
{
	using TabAlignment = System.Windows.Forms.TabAlignment;

    internal class TabStyleDefaultProvider : TabStyleProvider
    {

        public TabStyleDefaultProvider(CustomTabControl tabControl)
            : base(tabControl)
        {
            _FocusTrack = true;
            _Radius = 2;
            Padding = new Point(6, 4);
        }

        /// <summary>
        /// The side of the tab that touches the page is never added. For Top the bottom edge is
        /// left out, for Bottom the top edge, for Left the right edge and for Right the left edge.
        /// The lines run in order, so the path forms one open U shape.
        /// </summary>
        public override void AddTabBorder(GraphicsPath path, Rectangle tabBounds)
        {
            switch (_TabControl.Alignment)
            {
                case TabAlignment.Top:
                    path.AddLine(tabBounds.X, tabBounds.Bottom, tabBounds.X, tabBounds.Y);
                    path.AddLine(tabBounds.X, tabBounds.Y, tabBounds.Right, tabBounds.Y);
                    path.AddLine(
                        tabBounds.Right, tabBounds.Y, tabBounds.Right, tabBounds.Bottom);
                    break;
                case TabAlignment.Bottom:
                    path.AddLine(tabBounds.Right, tabBounds.Y, tabBounds.Right, tabBounds.Bottom);
                    path.AddLine(tabBounds.Right, tabBounds.Bottom, tabBounds.X, tabBounds.Bottom);
                    path.AddLine(tabBounds.X, tabBounds.Bottom, tabBounds.X, tabBounds.Y);
                    break;
                case TabAlignment.Left:
                    path.AddLine(tabBounds.Right, tabBounds.Bottom, tabBounds.X, tabBounds.Bottom);
                    path.AddLine(tabBounds.X, tabBounds.Bottom, tabBounds.X, tabBounds.Y);
                    path.AddLine(tabBounds.X, tabBounds.Y, tabBounds.Right, tabBounds.Y);
                    break;
                case TabAlignment.Right:
                    path.AddLine(tabBounds.X, tabBounds.Y, tabBounds.Right, tabBounds.Y);
                    path.AddLine(
                        tabBounds.Right, tabBounds.Y, tabBounds.Right, tabBounds.Bottom);
                    path.AddLine(
                        tabBounds.Right, tabBounds.Bottom, tabBounds.X, tabBounds.Bottom);
                    break;
            }
        }

        public override Rectangle GetTabRect(int index)
        {
            // A negative index, such as no selection, yields an empty rectangle.
            if (index < 0)
            {
                return new Rectangle();
            }

            Rectangle tabBounds = base.GetTabRect(index);
            // The first tab in a row only widens on its far side, so it does not shift past the
            // row's starting edge.
            bool first = _TabControl.IsFirstTabInRow(index);
            if (index == _TabControl.SelectedIndex)
            {
                switch (_TabControl.Alignment)
                {
                    case TabAlignment.Top:
                        // The selected top tab rises by one pixel only while it is below the
                        // control's top. For example, a tab that is not first in its row at
                        // X=50,Y=2,W=60,H=20 becomes X=49,Y=1,W=62,H=21.
                        if (tabBounds.Y > 0)
                        {
                            tabBounds.Y -= 1;
                            tabBounds.Height += 1;
                        }
                        if (first)
                        {
                            tabBounds.Width += 1;
                        }
                        else
                        {
                            tabBounds.X -= 1;
                            tabBounds.Width += 2;
                        }
                        break;
                    case TabAlignment.Bottom:
                        // The tab grows downward only while its bottom is above the control's
                        // Bottom value.
                        if (tabBounds.Bottom < _TabControl.Bottom)
                        {
                            tabBounds.Height += 1;
                        }
                        if (first)
                        {
                            tabBounds.Width += 1;
                        }
                        else
                        {
                            tabBounds.X -= 1;
                            tabBounds.Width += 2;
                        }
                        break;
                    case TabAlignment.Left:
                        // Same idea for the side layouts: the tab grows outward only while it
                        // stays inside the control's edge.
                        if (tabBounds.X > 0)
                        {
                            tabBounds.X -= 1;
                            tabBounds.Width += 1;
                        }
                        if (first)
                        {
                            tabBounds.Height += 1;
                        }
                        else
                        {
                            tabBounds.Y -= 1;
                            tabBounds.Height += 2;
                        }
                        break;
                    case TabAlignment.Right:
                        if (tabBounds.Right < _TabControl.Right)
                        {
                            tabBounds.Width += 1;
                        }
                        if (first)
                        {
                            tabBounds.Height += 1;
                        }
                        else
                        {
                            tabBounds.Y -= 1;
                            tabBounds.Height += 2;
                        }
                        break;
                }
            }
            else
            {
                // Unselected tabs lose one pixel on the edge away from the page. For example, a
                // top tab at Y=2,H=20 becomes Y=3,H=19, which leaves it one pixel lower than the
                // selected tab.
                switch (_TabControl.Alignment)
                {
                    case TabAlignment.Top:
                        {
                            tabBounds.Y += 1;
                            tabBounds.Height -= 1;
                            break;
                        }
                    case TabAlignment.Bottom:
                        {
                            tabBounds.Height -= 1;
                            break;
                        }
                    case TabAlignment.Left:
                        {
                            tabBounds.X += 1;
                            tabBounds.Width -= 1;
                            break;
                        }
                    case TabAlignment.Right:
                        {
                            tabBounds.Width -= 1;
                            break;
                        }
                }
            }
            EnsureFirstTabIsInView(ref tabBounds, index);
            return tabBounds;
        }

        /// <summary>
        /// Text bounds are used exactly as computed, with no offset.
        /// </summary>
        protected override Rectangle GetAlignedTextBounds(Rectangle textRect)
        {
            return textRect;
        }

        /// <summary>
        /// Starts from the base format and adds NoWrap with no trimming, so labels stay on a single
        /// line and are not shortened with an ellipsis.
        /// </summary>
        protected override StringFormat GetStringFormat()
        {
            StringFormat _SF = base.GetStringFormat();
            _SF.FormatFlags |= StringFormatFlags.NoWrap;
            _SF.Trimming = StringTrimming.None;
            return _SF;
        }
    }
}
