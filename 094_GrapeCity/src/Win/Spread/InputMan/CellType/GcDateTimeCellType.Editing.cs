using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Appearance = FarPoint.Win.Spread.Appearance;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>How a cell of this type is edited (with its editing control) and painted (with a shared paint helper control).</summary>
    public partial class GcDateTimeCellType
    {
        [ThreadStatic]
        private static GcDateTimePaintHelperPool _paintHelperPool;

        internal override Type EditType
        {
            get { return typeof(GcDateTimeEditingControl); }
        }

        private static GcDateTimePaintHelperPool PaintHelperPool
        {
            get { return _paintHelperPool ?? (_paintHelperPool = new GcDateTimePaintHelperPool()); }
        }

        internal override EditBase GetGcPaintHelper()
        {
            return PaintHelperPool.GetPaintHelper(this);
        }

        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            GcDateTimeEditingControl control = new GcDateTimeEditingControl();
            InitializeEditorControl(control, appearance, zoomFactor);
            return control;
        }

        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            GcDateTimeEditingControl editor = control as GcDateTimeEditingControl;
            if (editor == null)
                return;
            editor.Fields.Clear();
            foreach (DateFieldInfo info in _fields)
            {
                DateField field = (DateField)info.CreateEditingControlObject();
                info.InitializeEditingControl(field);
                editor.Fields.Add(field);
            }
            editor.DisplayFields.Clear();
            foreach (DateDisplayFieldInfo info in _displayFields)
            {
                DateDisplayField field = (DateDisplayField)info.CreateEditingControlObject();
                info.InitializeEditingControl(field);
                editor.DisplayFields.Add(field);
            }
            // the bound that keeps MinDate <= MaxDate at each step goes first
            if (_minDate > editor.MaxDate)
            {
                editor.MaxDate = _maxDate;
                editor.MinDate = _minDate;
            }
            else
            {
                editor.MinDate = _minDate;
                editor.MaxDate = _maxDate;
            }
            editor.RecommendedValue = _recommendedValue;
            int defaultIndex = _defaultActiveField == null ? -1 : _fields.IndexOf(_defaultActiveField);
            editor.DefaultActiveField = defaultIndex < 0 ? null : editor.Fields[defaultIndex];
            _sideButtons.InitializeEditingControl(editor.SideButtons);
            _dropDownCalendar.InitializeEditingControl(editor.DropDownCalendar);
            base.InitializeEditorControl(control, appearance, zoomFactor);
        }

        /// <summary>Gives the shared paint helper this cell's fields, bounds and value.</summary>
        internal override void InitialPropertyForPaint(EditBase paintHelper, object value, Appearance appearance, float zoomFactor, bool forText)
        {
            GcDateTime dateTime = paintHelper as GcDateTime;
            if (dateTime == null)
                return;
            base.InitialPropertyForPaint(paintHelper, value, appearance, zoomFactor, forText);
            bool gray = appearance != null && appearance.IsGrayscale;
            if (_displayFields.Count > 0)
            {
                for (int i = 0; i < _displayFields.Count && i < dateTime.DisplayFields.Count; i++)
                    _displayFields[i].InitializePaintHelper(dateTime.DisplayFields[i], forText, gray);
            }
            else
            {
                for (int i = 0; i < _fields.Count && i < dateTime.Fields.Count; i++)
                    _fields[i].InitializePaintHelper(dateTime.Fields[i], forText, gray);
            }
            _sideButtons.InitializeEditingControl(dateTime.SideButtons);
            dateTime.MinDate = DateTime.MinValue;
            dateTime.MaxDate = _maxDate;
            dateTime.MinDate = _minDate;
            dateTime.Value = TryGetDate(value, out DateTime date) && IsValid(date) ? date : (DateTime?)null;
        }

        public override object GetEditorValue()
        {
            GcDateTime editor = editBox as GcDateTime;
            if (editor == null || editor.IsDisposed)
                return null;
            return editor.Value;
        }

        public override void SetEditorValue(object value)
        {
            GcDateTime editor = editBox as GcDateTime;
            if (editor == null || editor.IsDisposed || !IsValid(value))
                return;
            editor.Value = TryGetDate(value, out DateTime date) ? date : (DateTime?)null;
        }

        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            GcDateTimeEditingControl editor = editBox as GcDateTimeEditingControl;
            if (editor == null)
                return;
            editor.FocusPosition = _focusPosition;
            base.StartEditing(e, selectAll, autoClipboard);
        }
    }
}
