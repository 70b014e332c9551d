using System.Linq;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>The Review and Formulas tabs' dialogs: protect sheet, protect workbook, name manager and new name.</summary>
    public static partial class BuiltInDialogs
    {
        /// <summary>Protects the active sheet with the password given (typed twice).</summary>
        public static void ProtectSheet(RalraNo spread)
        {
            using (var form = new PasswordForm("ProtectSheet"))
                if (form.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                    ((ISheet)spread.AsWorkbook().ActiveSheet).Protect(form.Password);
        }

        /// <summary>Protects the workbook's structure with the password given; true when it is protected.</summary>
        public static bool ProtectWorkbook(RalraNo spread)
        {
            using (var form = new PasswordForm("ProtectWorkbook"))
                return form.ShowDialog(spread.TopLevelControl) == DialogResult.OK && spread.AsWorkbook().Protect(WorkbookLocks.Structure, form.Password);
        }

        /// <summary>The workbook's defined names (name, refers to, comment); the selected ones can be deleted.</summary>
        public static Form NameManager(RalraNo spread)
        {
            return new NameManagerForm(spread.AsWorkbook());
        }

        /// <summary>A new defined name; it refers to the selection unless changed.</summary>
        public static Form NewName(RalraNo spread)
        {
            return new NewNameForm(spread.AsWorkbook());
        }
    }

    /// <summary>A password typed twice; OK only when both agree.</summary>
    internal sealed class PasswordForm : DialogForm
    {
        private readonly TextBox password, confirm;

        public PasswordForm(string name) : base(name)
        {
            password = AddField("Password", new TextBox { UseSystemPasswordChar = true });
            confirm = AddField("ConfirmPassword", new TextBox { UseSystemPasswordChar = true });
        }

        public string Password => password.Text.Length == 0 ? null : password.Text;

        protected override bool Apply() => password.Text == confirm.Text;
    }

    internal sealed class NameManagerForm : DialogForm
    {
        private readonly IWorkbook workbook;
        private readonly ListView list = new ListView { View = View.Details, FullRowSelect = true, Width = 420, Height = 200 };

        public NameManagerForm(IWorkbook workbook) : base("NameManager")
        {
            this.workbook = workbook;
            list.Columns.Add("Name", 120);
            list.Columns.Add("RefersTo", 180);
            list.Columns.Add("Comment", 100);
            AddField(null, list);
            var delete = AddField(null, new Button { Text = "Delete", AutoSize = true });
            delete.Click += (s, e) =>
            {
                foreach (ListViewItem item in list.SelectedItems)
                    ((IName)item.Tag).Delete();
                Fill();
            };
            Fill();
        }

        private void Fill()
        {
            list.Items.Clear();
            foreach (IName name in workbook.Names.GetNames())
                list.Items.Add(new ListViewItem(new[] { name.Name, "=" + name.GetRefersTo(0, 0), name.Comment }) { Tag = name });
        }
    }

    internal sealed class NewNameForm : DialogForm
    {
        private readonly IWorkbook workbook;
        private readonly TextBox name, comment, refersTo;

        public NewNameForm(IWorkbook workbook) : base("NewName")
        {
            this.workbook = workbook;
            IRange selection = workbook.ActiveSheet.Selection;
            name = AddField("Name", new TextBox());
            comment = AddField("Comment", new TextBox());
            refersTo = AddField("RefersTo", new TextBox { Text = "=" + selection.Address(true, true, ReferenceStyle.A1, true) });
        }

        protected override bool Apply()
        {
            if (name.Text.Trim().Length == 0 || workbook.Names.Get(name.Text.Trim()) != null)
                return false;
            workbook.Names.Add(name.Text.Trim(), refersTo.Text, comment.Text.Length == 0 ? null : comment.Text);
            return true;
        }
    }
}
