/*
 * Maps a TabControl's selected page to a bool. True means the relative-date page at index 1, and
 * false means the specific-date page at index 0. Selecting a page reports the matching bool, and
 * setting the value switches to the matching page.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    public sealed class DateTimeTabControlAdapter : ControlAdapter<bool>
    {
        public const int SpecificDatePageIndex = 0;
        public const int RelativeDatePageIndex = 1;

        private readonly TabControl _tabControl;

        public DateTimeTabControlAdapter(TabControl tabControl)
        {
            if (tabControl == null)
            {
                throw new ArgumentNullException(nameof(tabControl));
            }

            _tabControl = tabControl;
            _tabControl.SelectedIndexChanged += TabControlOnSelectedIndexChanged;
        }

        private void TabControlOnSelectedIndexChanged(object sender, EventArgs args)
        {
            // Any index other than 1 reports false, including 0 and -1 when nothing is selected.
            var isRelative = _tabControl.SelectedIndex == RelativeDatePageIndex;
            OnContentChanged(isRelative);
        }

        protected override void SetValueImpl(bool value)
        {
            var index = value ? RelativeDatePageIndex : SpecificDatePageIndex;
            // Equals compares the two boxed ints by value. Returning early avoids reassigning the
            // index when the page already matches.
            if (Equals(_tabControl.SelectedIndex, index))
                return;
            _tabControl.SelectedIndex = index;
        }

        public override void Dispose()
        {
            _tabControl.SelectedIndexChanged -= TabControlOnSelectedIndexChanged;
        }
    }
}
