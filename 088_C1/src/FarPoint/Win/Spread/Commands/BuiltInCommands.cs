using System.Windows.Forms;
using FarPoint.Win.Spread.Dialogs;

namespace FarPoint.Win.Spread.Commands
{
    /// <summary>The grid's own command objects that the ribbon runs on it.</summary>
    public static class BuiltInCommands
    {
        /// <summary>Renames the active sheet (the sheet tabs' name editing, when the tab strip is editable).</summary>
        public static readonly ICommand EditSheetName = new EditSheetNameCommand();

        private sealed class EditSheetNameCommand : ICommand
        {
            public bool CanExecute(object parameter, RalraNo spread)
            {
                return spread.TabStrip.Editable && spread.ActiveSheet != null;
            }

            /// <summary>Asks for the active sheet's new name; OK gives it to the sheet.</summary>
            public void Execute(object parameter, RalraNo spread)
            {
                SheetView sheet = spread.ActiveSheet;
                if (sheet == null)
                    return;
                using (var form = new SheetNameForm(spread, sheet))
                    if (form.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                        spread.Invalidate();
            }
        }
    }

    /// <summary>One text box with the sheet's name; an empty name or another sheet's keeps the dialog open.</summary>
    internal sealed class SheetNameForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly SheetView sheet;

        public SheetNameForm(RalraNo spread, SheetView sheet) : base("EditSheetName")
        {
            this.spread = spread;
            this.sheet = sheet;
            NameBox = AddField("SheetName", new TextBox { Text = sheet.SheetName });
        }

        public TextBox NameBox { get; }

        protected override bool Apply()
        {
            string text = NameBox.Text.Trim();
            SheetView other = spread.Sheets.Find(text);
            if (text.Length == 0 || (other != null && other != sheet))
                return false;
            sheet.SheetName = text;
            return true;
        }
    }
}
