namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The result of hit testing a drawing object: what was hit (-1 for nothing, so the point goes to
    /// what lies below; 1 for the object's body; a control's own part codes such as its buttons or a
    /// list item) and the object hit, with the item index for hits on a list item.
    /// </summary>
    public struct HitTestInfo
    {
        /// <summary>
        /// The hit codes every object uses; controls add their own (ScrollBar.HT_BUTTON_INCREASE ...).
        /// </summary>
        public enum Hit
        {
            Transparent = -1,
            Default = 1,
            /// <summary>A part that reacts to the left mouse button (a control's track or area).</summary>
            ReactsOnLeftButton = 8,
        }

        /// <summary>Nothing was hit.</summary>
        public static readonly HitTestInfo Transparent = new HitTestInfo((int)Hit.Transparent, null);

        private readonly int _hitTest;
        private readonly object _target;
        private readonly int _index;

        public HitTestInfo(int hitTest, object target, int index = -1)
        {
            _hitTest = hitTest;
            _target = target;
            _index = index;
        }

        public int HitTest
        {
            get { return _hitTest; }
        }

        /// <summary>Gets the object that was hit.</summary>
        public object Target
        {
            get { return _target; }
        }

        /// <summary>Gets the index of the item hit (list boxes), or -1.</summary>
        public int Index
        {
            get { return _index; }
        }
    }
}
