/*
 * Binds a two-page TabControl to a bool: true selects the relative-date page at index 1, false the
 * specific-date page at index 0. Each tab change reports whether the relative page is selected.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    /// <summary>
    /// Represents an adapter of the <see cref="TabPage"/> control.
    /// </summary>
    internal sealed class DateTimeTabControlAdapter : ControlAdapter<bool>
    {
        internal const int SpecificDatePageIndex = 0;
        internal const int RelativeDatePageIndex = 1;
        private readonly TabControl _tabControl;

        public DateTimeTabControlAdapter(TabControl tabControl)
        {
            if (tabControl == null) throw new ArgumentNullException(nameof(tabControl));
            _tabControl = tabControl;
            _tabControl.SelectedIndexChanged += TabControlOnSelectedIndexChanged;
        }

        private void TabControlOnSelectedIndexChanged(object sender, EventArgs args)
        {
            // Any index other than 1, including -1 for no selection, reports false.
            var isRelativeSelected = _tabControl.SelectedIndex == RelativeDatePageIndex;
            OnContentChanged(isRelativeSelected);
        }

        protected override void SetValueImpl(bool value)
        {
            var index = value ? RelativeDatePageIndex : SpecificDatePageIndex;
            // Skipping an unchanged index avoids raising SelectedIndexChanged, which would report
            // the value back again.
            if (Equals(_tabControl.SelectedIndex, index)) return;
            _tabControl.SelectedIndex = index;
        }

        public override void Dispose()
        {
            _tabControl.SelectedIndexChanged -= TabControlOnSelectedIndexChanged;
        }
    }
}
