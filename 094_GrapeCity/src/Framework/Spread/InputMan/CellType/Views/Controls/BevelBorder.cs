/*
 * Draws a bevel frame around its children. The Bevel value sets the border thickness reported to
 * the Border base, which lays children out inside it, and it also sets the strokes painted over
 * the control's full bounds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal class BevelBorder : Border
    {
        #region Fields

        /// <summary>
        /// BorderSize reads only Width from this bevel and uses its absolute value, so a negative
        /// width reserves the same thickness as a positive one.
        /// </summary>
        private Bevel _bevel = new Bevel(SystemColors.Control, 1, 25, -25);

        #endregion

        #region Properties

        public Bevel Bevel
        {
            get
            {
                return _bevel;
            }
            set
            {
                if (_bevel != value)
                {
                    _bevel = value;
                    // A new bevel may change Width and therefore BorderSize, so layout runs before
                    // the repaint.
                    PerformLayout();
                    Refresh();
                }
            }
        }

        public override Padding BorderSize
        {
            get
            {
                return new Padding(Math.Abs(Bevel.Width));
            }
        }

        #endregion

        #region Event Handlers

        protected override void OnPaintControl(PaintEventArgs e)
        {
            base.OnPaintControl(e);

            // Painted over the whole control rather than ClientRectangle, which Border reduces by
            // BorderSize.
            Bevel.Draw(e.Context.GdiplusGraphics, new  Rectangle(Point.Empty, Size));
        }
        #endregion
    }
}
