using System;
using System.Windows.Forms;
using Appearance = FarPoint.Win.Spread.Appearance;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>How a cell of this type is edited (with its editing control) and painted (with a shared paint helper control).</summary>
    public partial class GcMaskCellType
    {
        [ThreadStatic]
        private static GcMaskPaintHelperPool _paintHelperPool;

        internal override Type EditType
        {
            get { return typeof(GcMaskEditingControl); }
        }

        private static GcMaskPaintHelperPool PaintHelperPool
        {
            get { return _paintHelperPool ?? (_paintHelperPool = new GcMaskPaintHelperPool()); }
        }

        internal override EditBase GetGcPaintHelper()
        {
            return PaintHelperPool.GetPaintHelper(this);
        }

        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            GcMaskEditingControl control = new GcMaskEditingControl();
            InitializeEditorControl(control, appearance, zoomFactor);
            return control;
        }

        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            GcMaskEditingControl editor = control as GcMaskEditingControl;
            if (editor == null)
                return;
            _fields.InitializeEditingControl(editor.Fields);
            int defaultIndex = _defaultActiveField == null ? -1 : _fields.IndexOf(_defaultActiveField);
            editor.DefaultActiveField = defaultIndex < 0 ? null : editor.Fields[defaultIndex];
            editor.RecommendedValue = _recommendedValue;
            editor.AcceptsArrowKeys = AcceptsArrowKeys;
            _sideButtons.InitializeEditingControl(editor.SideButtons);
            editor.Spin.AllowSpin = _spin.AllowSpin;
            editor.Spin.Increment = _spin.Increment;
            editor.Spin.SpinOnKeys = _spin.SpinOnKeys;
            editor.Spin.SpinOnWheel = _spin.SpinOnWheel;
            editor.Spin.Wrap = _spin.Wrap;
            base.InitializeEditorControl(control, appearance, zoomFactor);
        }

        /// <summary>Gives the shared paint helper this cell's fields and value.</summary>
        internal override void InitialPropertyForPaint(EditBase paintHelper, object value, Appearance appearance, float zoomFactor, bool forText)
        {
            GcMask mask = paintHelper as GcMask;
            if (mask == null)
                return;
            base.InitialPropertyForPaint(paintHelper, value, appearance, zoomFactor, forText);
            bool gray = appearance != null && appearance.IsGrayscale;
            for (int i = 0; i < _fields.Count && i < mask.Fields.Count; i++)
                _fields[i].InitializePaintHelper(mask.Fields[i], forText, gray);
            _sideButtons.InitializeEditingControl(mask.SideButtons);
            mask.Value = IsValid(value) && value != null && value != DBNull.Value ? Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture) : string.Empty;
        }

        public override object GetEditorValue()
        {
            GcMask editor = editBox as GcMask;
            if (editor == null || editor.IsDisposed)
                return null;
            return string.IsNullOrEmpty(editor.Value) ? null : editor.Value;
        }

        public override void SetEditorValue(object value)
        {
            GcMask editor = editBox as GcMask;
            if (editor == null || editor.IsDisposed || !IsValid(value))
                return;
            editor.Value = value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
        }

        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            GcMaskEditingControl editor = editBox as GcMaskEditingControl;
            if (editor == null)
                return;
            editor.FocusPosition = _focusPosition;
            base.StartEditing(e, selectAll, autoClipboard);
        }
    }
}
