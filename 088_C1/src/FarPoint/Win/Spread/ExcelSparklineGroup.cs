using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

namespace FarPoint.Win.Spread
{
    /// <summary>How a sparkline shows the empty cells of its data.</summary>
    public enum EmptyValueStyle
    {
        Gap,
        Zero,
        Line
    }

    /// <summary>The Excel settings of a sparkline group that the grid's dialogs edit.</summary>
    public class ExcelSparklineSetting
    {
        public EmptyValueStyle DisplayEmptyCellsAs { get; set; }

        public bool DisplayHidden { get; set; }
    }

    /// <summary>The renderer of line sparklines (the grid paints no sparklines: README).</summary>
    public class LineSparklineRenderer
    {
    }

    /// <summary>
    /// A sparkline group of a sheet as the grid's dialogs see it. The group itself is held by the sheet's worksheet
    /// (SheetView.AsWorksheet()), which 154 evaluates; this reads its settings.
    /// </summary>
    public class ExcelSparklineGroup
    {
        private readonly ISparklineGroup group;

        public ExcelSparklineGroup(ISparklineGroup group)
        {
            this.group = group;
        }

        /// <summary>The renderer of the group's kind: a LineSparklineRenderer for line sparklines, else null (no other is written).</summary>
        public object Renderer => group.Type == SparkType.Line ? new LineSparklineRenderer() : null;

        /// <summary>The group's empty-cell and hidden-data settings.</summary>
        public ExcelSparklineSetting GetExcelSetting()
        {
            EmptyValueStyle empty = group.DisplayBlanksAs == DisplayBlanksAs.Zero ? EmptyValueStyle.Zero
                : group.DisplayBlanksAs == DisplayBlanksAs.Interpolated ? EmptyValueStyle.Line : EmptyValueStyle.Gap;
            return new ExcelSparklineSetting { DisplayEmptyCellsAs = empty, DisplayHidden = group.DisplayHidden };
        }

        /// <summary>
        /// The form (not yet shown) that asks for the data range and the location of new sparklines of a kind, named as
        /// its function ("LINESPARKLINE" ...). OK adds a sparkline group for the line, column and win/loss kinds, and
        /// writes the function over the data into the location's first cell for the others. No caller shows what the
        /// flag means (all pass false); it is not used.
        /// </summary>
        public static Form ShowSelectDataForm(Form owner, RalraNo spread, string kind, bool flag)
        {
            return new SelectSparklineDataForm(spread, kind) { Owner = owner };
        }

        private sealed class SelectSparklineDataForm : Dialogs.DialogForm
        {
            private readonly RalraNo spread;
            private readonly string kind;
            private readonly TextBox data, location;

            public SelectSparklineDataForm(RalraNo spread, string kind) : base(kind)
            {
                this.spread = spread;
                this.kind = kind;
                data = AddField("DataRange", new TextBox());
                location = AddField("LocationRange", new TextBox { Text = spread.AsWorkbook().ActiveSheet.Selection.Address() });
            }

            protected override bool Apply()
            {
                if (data.Text.Length == 0)
                    return false;
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                SparkType type;
                switch (kind)
                {
                    case "LINESPARKLINE": type = SparkType.Line; break;
                    case "COLUMNSPARKLINE": type = SparkType.Column; break;
                    case "WINLOSSSPARKLINE": type = SparkType.ColumnStacked100; break;
                    default:
                        IRange target = worksheet.Range(location.Text);
                        if (target == null)
                            return false;
                        spread.ActiveSheet.SetFormula(target.Row, target.Column, kind + "(" + data.Text + ")");
                        return true;
                }
                var command = SparklineCommand.AddSparklineGroup(worksheet, type, data.Text, location.Text);
                return command != null && spread.UndoManager.Execute(command).Success;
            }
        }
    }
}
