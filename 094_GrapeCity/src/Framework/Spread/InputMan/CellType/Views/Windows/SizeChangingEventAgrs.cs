/*
 * Event data carrying four mutable edge values, Left, Top, Right and Bottom; Empty is one shared
 * all-zero instance.
 */
using System;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    internal class SizeChangingEventAgrs : EventArgs
    {
        public static readonly EventArgs Empty = new SizeChangingEventAgrs();

        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>
        /// The parameters come in the order left, right, top, bottom, which is not the order of the
        /// fields.
        /// </summary>
        public SizeChangingEventAgrs(int left, int right, int top, int bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        public SizeChangingEventAgrs() : this(0,0,0,0)
        {
        }
    }
}
