/*
 * Stores a form control's saved settings and rebuilds its group links after a restore.
 * RestoreParent looks names up in the control's worksheet drawing. An option button is put back
 * into the group box named in _groupBoxName. A group box is refilled from _lstOptionButtonNames,
 * and the button at _checkedOptionButtonIndex is checked.
 */
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>
    /// フォームコント ロールの簡易情報
    /// </summary>
    internal class ControlData
    {
        public int? _dropdownLineBackup;
        public int? _largeChangeBackup;
        public int? _smallChangeBackup;
        public int? _maxBackup;
        public int? _minBackup;
        public int? _valueBackup;
        public bool? _lockedTextBackup;
        public bool? _printObjBackup;
        public bool? _display3DBackup;
        public string _linkCellBackup;
        public string _listRangeBackup;
        public string _groupBoxName;
        public SelectionMode? _selectModeBackup;
        public CheckState? _checkStateBackup;
        public List<string> _lstOptionButtonNames;
        public int _checkedOptionButtonIndex;

        public object _backupValue; // 回避値
        public bool _isBackupFormula; // 回避値が数式かどうか


        public ControlData()
        {
            // -1 matches no list position in RestoreParent, so by default no restored button gets
            // checked there.
            _checkedOptionButtonIndex = -1;
        }

        public void RestoreParent(Control control)
        {
            var ws = control.WorksheetDrawing;
            // An option button whose group box is found is added to it and the method returns at
            // once; if not found, control falls through to the group-box check below.
            if (control is OptionButton optionButton)
            {
                // グループ化
                if (!string.IsNullOrEmpty(_groupBoxName) && ws.FindDrawingObject(this._groupBoxName) is ControlShape shape)
                {
                    var groupBox = shape.Control as GroupBox;
                    groupBox.AddOptionButton(optionButton);
                    return;
                }
            }
            if (control is GroupBox groupBox2)
            {
                // OptionButton のリストを以前のデータから復元します。
                if (_lstOptionButtonNames != null)
                {
                    var length = _lstOptionButtonNames.Count;
                    // Names not found as control shapes are skipped, but i still counts every list
                    // entry, so _checkedOptionButtonIndex refers to the position in the saved
                    // list. Example: list [A, B, C], B missing, index 2 → C is added and checked.
                    for (int i = 0; i < length; i++)
                    {
                        if (ws.FindDrawingObject(_lstOptionButtonNames[i]) is ControlShape shape)
                        {
                            var button = shape.Control as OptionButton;
                            groupBox2.AddOptionButton(button);

                            if (_checkedOptionButtonIndex == i)
                                button.Checked = true;
                        }
                    }
                }
            }

        }
    }
}
