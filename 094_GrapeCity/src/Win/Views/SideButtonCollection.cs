using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The side buttons of an input control. Adding and removing report the button; clearing
    /// reports a Refresh with the removed buttons, so the owner can detach from each of them.
    /// </summary>
    public class SideButtonCollection : CollectionBase<SideButtonBase>
    {
        private SideButtonBase[] _clearing;

        protected override void OnClear()
        {
            List<SideButtonBase> buttons = new List<SideButtonBase>();
            foreach (SideButtonBase button in List)
                buttons.Add(button);
            _clearing = buttons.ToArray();
            base.OnClear();
        }

        protected override void OnCollectionChanged(CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Refresh && e.Element == null && _clearing != null)
            {
                SideButtonBase[] removed = _clearing;
                _clearing = null;
                base.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, removed));
                return;
            }
            base.OnCollectionChanged(e);
        }
    }
}
