using System.Linq;
using System.Windows.Forms;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>The Insert Function dialog, opened and closed in turn by the formula bar's and the ribbon's fx buttons.</summary>
    public static partial class BuiltInDialogs
    {
        /// <summary>
        /// Closes the control's open Insert Function dialog and gives null; with none open, opens one (modeless) on
        /// the function (all categories when null) and gives it.
        /// </summary>
        public static Form ToggleInsertFunction(RalraNo spread, Function function)
        {
            return ToggleInsertFunction(spread, function?.Category, function);
        }

        /// <summary>The same, opened on a category's functions.</summary>
        public static Form ToggleInsertFunction(RalraNo spread, FunctionCategory category)
        {
            return ToggleInsertFunction(spread, category, null);
        }

        private static Form ToggleInsertFunction(RalraNo spread, FunctionCategory? category, Function function)
        {
            InsertFunctionForm open = Application.OpenForms.OfType<InsertFunctionForm>().FirstOrDefault(f => f.Spread == spread);
            if (open != null)
            {
                open.Close();
                return null;
            }
            var form = new InsertFunctionForm(spread, category, function);
            form.Show(spread.TopLevelControl);
            return form;
        }
    }

    /// <summary>
    /// The built-in functions of a category (all when none); OK puts the chosen one with the arguments typed into the
    /// active cell's formula.
    /// </summary>
    internal sealed class InsertFunctionForm : DialogForm
    {
        private readonly ComboBox category = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ListBox functions = new ListBox { Width = 200, Height = 160 };
        private readonly TextBox arguments = new TextBox();

        public InsertFunctionForm(RalraNo spread, FunctionCategory? selectedCategory, Function function) : base("InsertFunction")
        {
            Spread = spread;
            category.Items.Add("All");
            foreach (FunctionCategory value in System.Enum.GetValues(typeof(FunctionCategory)))
                category.Items.Add(value);
            category.SelectedIndexChanged += (s, e) => ListFunctions();
            category.SelectedItem = selectedCategory.HasValue ? (object)selectedCategory.Value : "All";
            AddField("Category", category);
            AddField("Function", functions);
            AddField("Arguments", arguments);
            if (function != null)
                functions.SelectedItem = function.Name;
        }

        public RalraNo Spread { get; }

        private void ListFunctions()
        {
            functions.Items.Clear();
            object selected = category.SelectedItem;
            for (int id = 0; id < Function.BUILTIN_FUNCTION_LENGTH; id++)
            {
                Function f = BuiltInDatas.GetFunction(id);
                if (f?.Name != null && (!(selected is FunctionCategory c) || f.Category == c))
                    functions.Items.Add(f.Name);
            }
        }

        protected override bool Apply()
        {
            SheetView sheet = Spread.ActiveSheet;
            if (functions.SelectedItem == null || sheet == null)
                return false;
            sheet.ActiveCell.Formula = functions.SelectedItem + "(" + arguments.Text + ")";
            return true;
        }
    }
}
