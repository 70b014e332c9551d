/*
 * Maps the Page Up and Page Down keys to the two injected actions and leaves every other key to
 * the base class.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal sealed class ShortcutBehavior : BehaviorBase
    {
        private readonly Action _pageDownAction;
        private readonly Action _pageUpAction;

        public ShortcutBehavior(Action pageDownAction, Action pageUpAction)
        {
            _pageDownAction = pageDownAction;
            _pageUpAction = pageUpAction;
        }

        public override void ProcessCmdKey(BehaviorKeyboardEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            // Assumed handled up front; the default case resets it to false before delegating, so
            // only the two page keys stay consumed.
            e.Handled = true;
            //normal shortcuts for reports
            switch (e.Keys)
            {
                case Keys.Prior:
                    _pageUpAction.Invoke();
                    break;
                case Keys.Next:
                    _pageDownAction.Invoke();
                    break;
                default:
                    e.Handled = false;
                    base.ProcessCmdKey(e);
                    break;
            }
        }
    }
}
