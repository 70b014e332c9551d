using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>A dialog that edits a value: after OK, the edited value. Written from its caller (the design server's scroll bar buttons handler).</summary>
    public interface IEditorForm
    {
        object EditValue { get; }
    }

    public static partial class BuiltInDialogs
    {
        /// <summary>
        /// The scroll bar buttons editor: the parts a scroll bar shows, in order, by name, separated by commas (as the button
        /// collection is made); after OK its EditValue is the new collection.
        /// </summary>
        public static Form ScrollBarButtonsEditor(FpScrollBarButtonCollection buttons) => new ScrollBarButtonsEditorForm(buttons);

        private sealed class ScrollBarButtonsEditorForm : DialogForm, IEditorForm
        {
            private readonly TextBox names;

            public ScrollBarButtonsEditorForm(FpScrollBarButtonCollection buttons) : base("ScrollBarButtonsEditor")
            {
                names = AddField("Buttons", new TextBox { Text = buttons == null ? string.Empty : string.Join(",", buttons) });
            }

            public object EditValue { get; private set; }

            protected override bool Apply()
            {
                EditValue = new FpScrollBarButtonCollection(names.Text);
                return true;
            }
        }
    }
}
