using System.Collections.Generic;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Slicers;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Sets one setting of slicers (the ones given, or the worksheet's selected ones): the style,
    /// caption, number of columns, or button width/height (ColumnWidth/RowHeight). Undo gives each
    /// slicer its old value back.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class SlicerActionsCommand : Command
    {
        private enum Setting { Style, Caption, Columns, ButtonWidth, ButtonHeight }

        private readonly Setting _setting;
        private readonly object _value;
        private Slicer[] _slicers;
        private object[] _oldValues;

        private SlicerActionsCommand(IWorksheet worksheet, Slicer[] slicers, Setting setting, object value)
            : base(worksheet)
        {
            _slicers = slicers;
            _setting = setting;
            _value = value;
            UndoSupport = UndoSupport.Supported;
        }

        /// <summary>Gives the slicers the workbook's table style of that name.</summary>
        public static SlicerActionsCommand Apply(ISlicer[] slicers, string styleName)
        {
            var list = new Slicer[slicers.Length];
            for (int i = 0; i < slicers.Length; i++)
                list[i] = (Slicer)slicers[i];
            IWorksheet worksheet = list.Length > 0 ? (list[0].Shape as GraphicFrame)?.Worksheet : null;
            return new SlicerActionsCommand(worksheet, list, Setting.Style, styleName);
        }

        public static SlicerActionsCommand SlicerCaption(IWorksheet worksheet, string caption) => new SlicerActionsCommand(worksheet, null, Setting.Caption, caption);

        public static SlicerActionsCommand ChangeColumnsCount(IWorksheet worksheet, int count) => new SlicerActionsCommand(worksheet, null, Setting.Columns, count);

        public static SlicerActionsCommand ChangeButtonWidth(IWorksheet worksheet, double width) => new SlicerActionsCommand(worksheet, null, Setting.ButtonWidth, width);

        public static SlicerActionsCommand ChangeButtonHeight(IWorksheet worksheet, double height) => new SlicerActionsCommand(worksheet, null, Setting.ButtonHeight, height);

        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            if (_slicers == null)
            {
                var selected = new List<Slicer>();
                foreach (Shape shape in targetWorksheet.Drawing.GetProcessingDrawingObjects())
                    if (shape is GraphicFrame frame && frame.GraphicObject is Slicer slicer)
                        selected.Add(slicer);
                _slicers = selected.ToArray();
            }
            if (_slicers.Length == 0)
            {
                commandResult = CommandResult.Failed;
                return;
            }
            object value = _value;
            if (_setting == Setting.Style)
            {
                value = targetWorksheet._workbook.TableStyles[(string)_value];
                if (value == null)
                {
                    commandResult = CommandResult.Failed;
                    return;
                }
            }
            _oldValues = new object[_slicers.Length];
            for (int i = 0; i < _slicers.Length; i++)
            {
                _oldValues[i] = Get(_slicers[i]);
                Set(_slicers[i], value);
            }
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            if (_oldValues == null)
                return CommandResult.Failed;
            for (int i = 0; i < _slicers.Length; i++)
                Set(_slicers[i], _oldValues[i]);
            return CommandResult.Succeed;
        }

        private object Get(Slicer slicer)
        {
            switch (_setting)
            {
                case Setting.Style: return slicer.Style;
                case Setting.Caption: return slicer.Caption;
                case Setting.Columns: return slicer.NumberOfColumns;
                case Setting.ButtonWidth: return slicer.ColumnWidth;
                default: return slicer.RowHeight;
            }
        }

        private void Set(Slicer slicer, object value)
        {
            switch (_setting)
            {
                case Setting.Style: slicer.Style = (ITableStyle)value; break;
                case Setting.Caption: slicer.Caption = (string)value; break;
                case Setting.Columns: slicer.NumberOfColumns = (int)value; break;
                case Setting.ButtonWidth: slicer.ColumnWidth = (double)value; break;
                default: slicer.RowHeight = (double)value; break;
            }
        }
    }
}
