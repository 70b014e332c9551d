using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Appearance = FarPoint.Win.Spread.Appearance;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>How a cell of this type is edited (with its editing control) and painted (with a shared paint helper control).</summary>
    public partial class GcNumberCellType
    {
        [ThreadStatic]
        private static GcNumberPaintHelperPool _paintHelperPool;

        internal override Type EditType
        {
            get { return typeof(GcNumberEditingControl); }
        }

        private static GcNumberPaintHelperPool PaintHelperPool
        {
            get { return _paintHelperPool ?? (_paintHelperPool = new GcNumberPaintHelperPool()); }
        }

        internal override EditBase GetGcPaintHelper()
        {
            return PaintHelperPool.GetPaintHelper(this);
        }

        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            GcNumberEditingControl control = new GcNumberEditingControl();
            InitializeEditorControl(control, appearance, zoomFactor);
            return control;
        }

        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            GcNumberEditingControl editor = control as GcNumberEditingControl;
            if (editor == null)
                return;
            for (int i = 0; i < _fields.Count; i++)
                _fields[i].InitializeEditingControl(editor.Fields[i]);
            editor.DisplayFields.Clear();
            foreach (NumberDisplayFieldInfo info in _displayFields)
            {
                NumberDisplayField field = (NumberDisplayField)info.CreateEditingControlObject();
                info.InitializeEditingControl(field);
                editor.DisplayFields.Add(field);
            }
            // the bound that keeps MinValue <= MaxValue at each step goes first
            if (_minValue > editor.MaxValue)
            {
                editor.MaxValue = _maxValue;
                editor.MinValue = _minValue;
            }
            else
            {
                editor.MinValue = _minValue;
                editor.MaxValue = _maxValue;
            }
            editor.RecommendedValue = _recommendedValue;
            editor.AcceptsArrowKeys = AcceptsArrowKeys;
            _sideButtons.InitializeEditingControl(editor.SideButtons);
            _dropDownCalculator.InitializeEditingControl(editor.DropDownCalculator);
            base.InitializeEditorControl(control, appearance, zoomFactor);
        }

        /// <summary>Gives the shared paint helper this cell's fields, bounds and value.</summary>
        internal override void InitialPropertyForPaint(EditBase paintHelper, object value, Appearance appearance, float zoomFactor, bool forText)
        {
            GcNumber number = paintHelper as GcNumber;
            if (number == null)
                return;
            base.InitialPropertyForPaint(paintHelper, value, appearance, zoomFactor, forText);
            bool gray = appearance != null && appearance.IsGrayscale;
            for (int i = 0; i < _fields.Count; i++)
                _fields[i].InitializePaintHelper(number.Fields[i], forText, gray);
            _sideButtons.InitializeEditingControl(number.SideButtons);
            for (int i = 0; i < _displayFields.Count && i < number.DisplayFields.Count; i++)
                _displayFields[i].InitializePaintHelper(number.DisplayFields[i], forText, gray);
            number.MinValue = NumberMinLimit;
            number.MaxValue = _maxValue;
            number.MinValue = _minValue;
            number.Value = TryGetNumber(value, out decimal d) && IsValid(d) ? d : (decimal?)null;
        }

        public override object GetEditorValue()
        {
            GcNumber editor = editBox as GcNumber;
            if (editor == null || editor.IsDisposed)
                return null;
            return editor.Value;
        }

        public override void SetEditorValue(object value)
        {
            GcNumber editor = editBox as GcNumber;
            if (editor == null || editor.IsDisposed || !IsValid(value))
                return;
            editor.Value = TryGetNumber(value, out decimal number) ? number : (decimal?)null;
        }

        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            GcNumberEditingControl editor = editBox as GcNumberEditingControl;
            if (editor == null)
                return;
            if (_focusPosition == EditorBaseFocusCursorPosition.Inherit)
                editor.FocusPosition = selectAll ? EditorBaseFocusCursorPosition.SelectAll : EditorBaseFocusCursorPosition.MouseLocation;
            else
                editor.FocusPosition = _focusPosition;
            base.StartEditing(e, selectAll, autoClipboard);
        }
    }
}
