using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Appearance = FarPoint.Win.Spread.Appearance;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The base of the input cell types: a cell type whose editor is one of the input controls (an
    /// <see cref="EditBase"/>). The cell type keeps the settings, hands them to the editing control
    /// when a cell is edited and to a shared paint helper control when a cell is painted or measured.
    /// </summary>
    [Serializable]
    public abstract class InputManCellTypeBase : EditBaseCellType
    {
        private const int _saveVersion = 0;

        /// <summary>The editing control of the cell being edited, or null.</summary>
        [NonSerialized]
        internal EditBase editBox;

        /// <summary>The zoom applied to the editing control while it edits; disposing it undoes the zoom.</summary>
        [NonSerialized]
        internal IDisposable _editorZoomPackage;

        private bool _paintByControl;
        private FarPoint.Win.SuperEdit.AcceptsArrowKeys _acceptsArrowKeys = FarPoint.Win.SuperEdit.AcceptsArrowKeys.EditRight;

        internal InputManCellTypeBase()
        {
        }

        protected InputManCellTypeBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            info.GetInt32("InputManCellTypeBase_saveVersion");
            _paintByControl = info.GetBoolean("_paintByControl");
            _acceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)info.GetValue("_acceptsArrowKeys", typeof(FarPoint.Win.SuperEdit.AcceptsArrowKeys));
        }

        /// <summary>Which arrow keys the editing control keeps for itself instead of leaving the cell.</summary>
        [CellTypeSRDescription("InputManCellTypeBase.AcceptsArrowKeys")]
        public FarPoint.Win.SuperEdit.AcceptsArrowKeys AcceptsArrowKeys
        {
            get { return _acceptsArrowKeys; }
            set { _acceptsArrowKeys = value; }
        }

        /// <summary>Whether the cell is painted by the input control itself rather than as plain text.</summary>
        internal bool PaintByControlInternal
        {
            get { return _paintByControl; }
            set { _paintByControl = value; }
        }

        /// <summary>The type of the editing control; a control of this type can edit another cell of this type.</summary>
        internal virtual Type EditType
        {
            get { return null; }
        }

        private ShortcutDictionary _shortcutKeys;

        /// <summary>The editing control's shortcut keys and the names of its methods they run; starts with GetDefaultShortcuts.</summary>
        public ShortcutDictionary ShortcutKeys
        {
            get
            {
                if (_shortcutKeys == null)
                {
                    _shortcutKeys = new ShortcutDictionary(EditType);
                    foreach (System.Collections.Generic.KeyValuePair<Keys, string> shortcut in GetDefaultShortcuts())
                        _shortcutKeys.Add(shortcut.Key, shortcut.Value);
                }
                return _shortcutKeys;
            }
        }

        /// <summary>The shortcut keys a new cell type of this kind starts with.</summary>
        protected virtual System.Collections.Generic.Dictionary<Keys, string> GetDefaultShortcuts()
        {
            return new System.Collections.Generic.Dictionary<Keys, string>();
        }

        /// <summary>The side buttons the cell's editor shows; the base shows none.</summary>
        internal virtual SideButtonCollectionInfo GetSideButtons()
        {
            return new SideButtonCollectionInfo();
        }

        /// <summary>The shared control that paints and measures cells of this cell type; null paints the text.</summary>
        internal virtual EditBase GetGcPaintHelper()
        {
            return null;
        }

        [NonSerialized]
        private EditBasePaintHelper _paintHelper;

        /// <summary>
        /// The text cell renderer the cell types measure their formatted text with (their distributed and justified
        /// alignments): an <see cref="EditBasePaintHelper"/>, which shows the FormatText it is given.
        /// </summary>
        internal EditBaseCellType PaintHelper
        {
            get { return _paintHelper ?? (_paintHelper = new EditBasePaintHelper()); }
        }

        /// <summary>What a conditional format adds to the drawing of the cell being measured; none unless it is set.</summary>
        [field: NonSerialized]
        internal ExtraRendererSettings ExtraRendererSettings { get; set; }

        /// <summary>
        /// The part of a cell's rectangle inside its padding, the padding scaled by the zoom; with rightToLeft the left
        /// and right padding change sides.
        /// </summary>
        internal static Rectangle GetContentRectangle(CellPadding padding, Rectangle rectangle, float zoomFactor, bool rightToLeft)
        {
            if (padding == null)
                return rectangle;
            int left = (int)Math.Ceiling((rightToLeft ? padding.Right : padding.Left) * zoomFactor);
            int right = (int)Math.Ceiling((rightToLeft ? padding.Left : padding.Right) * zoomFactor);
            int top = (int)Math.Ceiling(padding.Top * zoomFactor);
            int bottom = (int)Math.Ceiling(padding.Bottom * zoomFactor);
            return new Rectangle(rectangle.X + left, rectangle.Y + top,
                Math.Max(0, rectangle.Width - left - right), Math.Max(0, rectangle.Height - top - bottom));
        }

        /// <summary>A content size with the cell's padding, scaled by the zoom, added back.</summary>
        internal static Size GetIncludeCellPaddingPreferredSize(Size size, CellPadding padding, float zoomFactor)
        {
            if (padding == null)
                return size;
            return new Size(size.Width + (int)Math.Ceiling(padding.Left * zoomFactor) + (int)Math.Ceiling(padding.Right * zoomFactor),
                size.Height + (int)Math.Ceiling(padding.Top * zoomFactor) + (int)Math.Ceiling(padding.Bottom * zoomFactor));
        }

        /// <summary>Gives the paint helper the appearance of the cell; the subclasses add their settings and the value.</summary>
        internal virtual void InitialPropertyForPaint(EditBase paintHelper, object value, Appearance appearance, float zoomFactor, bool forText)
        {
            if (paintHelper == null || appearance == null || forText)
                return;
            paintHelper.Font = appearance.Font ?? Control.DefaultFont;
            paintHelper.ForeColor = GetPaintForeground(value, appearance.ForeColor, appearance.IsGrayscale);
            paintHelper.BackColor = appearance.IsGrayscale ? FarPoint.Win.ElementWindowless.ToGrayscale(appearance.BackColor) : appearance.BackColor;
            paintHelper.RightToLeft = appearance.RightToLeft;
        }

        /// <summary>The colour the value is painted in: the cell's colour, in gray on a gray sheet.</summary>
        internal virtual Color GetPaintForeground(object value, Color foreColor, bool isGrayScale)
        {
            return isGrayScale ? FarPoint.Win.ElementWindowless.ToGrayscale(foreColor) : foreColor;
        }

        /// <summary>Zooms an editing control or paint helper; disposing the package undoes it. The base does not zoom.</summary>
        internal virtual IDisposable CreateZoomPackage(object wraperObj, float zoomFactor, float downScaleFactor, bool isEditor, float touchDropDownScale)
        {
            return null;
        }

        /// <summary>The flags that draw or measure a cell's text with the given alignment.</summary>
        internal virtual TextFormatFlags CreateGdiTextFormatFlags(CellHorizontalAlignment horizontal, CellVerticalAlignment vertical)
        {
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
            flags |= horizontal == CellHorizontalAlignment.Right ? TextFormatFlags.Right
                : horizontal == CellHorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
            flags |= vertical == CellVerticalAlignment.Top ? TextFormatFlags.Top
                : vertical == CellVerticalAlignment.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter;
            return flags;
        }

        /// <summary>The grid's alignment of the cell's text: Right and Center as they are, any other as Left (as CreateGdiTextFormatFlags).</summary>
        internal virtual FarPoint.Win.HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            return alignment == CellHorizontalAlignment.Right ? FarPoint.Win.HorizontalAlignment.Right
                : alignment == CellHorizontalAlignment.Center ? FarPoint.Win.HorizontalAlignment.Center : FarPoint.Win.HorizontalAlignment.Left;
        }

        /// <summary>Raised when the cell type has cancelled editing (FireEditingCanceled).</summary>
        [field: NonSerialized]
        public event EventHandler EditingCanceled;

        /// <summary>Raised when the cell type has stopped editing (FireEditingStopped).</summary>
        [field: NonSerialized]
        public event EventHandler EditingStopped;

        protected void FireEditingCanceled()
        {
            EditingCanceled?.Invoke(this, EventArgs.Empty);
        }

        protected void FireEditingStopped()
        {
            EditingStopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The error the grid reports for an input the editing control refused.</summary>
        internal static FarPoint.Win.SuperEdit.UserErrorCode GetErrorCode(EventArgs e)
        {
            InvalidInputEventArgs args = e as InvalidInputEventArgs;
            if (args == null)
                return FarPoint.Win.SuperEdit.UserErrorCode.None;
            if (args.ValueOutOfRange)
                return FarPoint.Win.SuperEdit.UserErrorCode.OutOfRange;
            if (args.MeetsLengthLimit)
                return FarPoint.Win.SuperEdit.UserErrorCode.MaxLengthExceeded;
            if (args.HasInvalidChar)
                return FarPoint.Win.SuperEdit.UserErrorCode.InvalidInput;
            return FarPoint.Win.SuperEdit.UserErrorCode.InvalidValue;
        }

        public override bool IsReusable(Control control)
        {
            return control != null && EditType != null && control.GetType() == EditType;
        }

        /// <summary>Gives the editing control the cell's appearance and zoom.</summary>
        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            base.InitializeEditorControl(control, appearance, zoomFactor);
            editBox = control as EditBase;
            if (_editorZoomPackage != null)
            {
                _editorZoomPackage.Dispose();
                _editorZoomPackage = null;
            }
            if (editBox != null)
            {
                if (appearance != null)
                    editBox.RightToLeft = appearance.RightToLeft;
                _editorZoomPackage = CreateZoomPackage(editBox, zoomFactor, 1f, true, appearance == null ? 0f : appearance.TouchDropDownScale);
            }
        }

        /// <summary>Gives the editing control the focus; selectAll selects all its text.</summary>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            if (editBox == null || editBox.IsDisposed)
                return;
            editBox.Focus();
            if (selectAll)
                editBox.SelectAll();
        }

        /// <summary>Ends editing: the zoom is undone and the editing control let go.</summary>
        public override bool StopEditing()
        {
            ReleaseEditor();
            return true;
        }

        public override void CancelEditing()
        {
            ReleaseEditor();
        }

        private void ReleaseEditor()
        {
            if (_editorZoomPackage != null)
            {
                _editorZoomPackage.Dispose();
                _editorZoomPackage = null;
            }
            editBox = null;
        }

        /// <summary>
        /// Paints the cell: with PaintByControl the paint helper control draws itself into the cell
        /// (PaintCellByControl), otherwise the formatted text is drawn with the cell's appearance
        /// (PaintHighPerfermance). Both steps are the subclasses' to adjust (alignment, images).
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            if (appearance == null || r.Width <= 0 || r.Height <= 0)
                return;
            EditBase helper = PaintByControlInternal ? GetGcPaintHelper() : null;
            if (helper != null)
            {
                PaintCellByControl(helper, g, r, value, appearance, zoomFactor, true);
                return;
            }
            PaintHighPerfermance(g, r, appearance, value, isSelected, isLocked, zoomFactor, true);
        }

        /// <summary>The paint helper control, given the cell's appearance and value, draws itself into the cell.</summary>
        internal virtual void PaintCellByControl(EditBase paintHelper, Graphics g, Rectangle bounds, object value, Appearance appearance, float zoomFactor, bool toscreen)
        {
            InitialPropertyForPaint(paintHelper, value, appearance, zoomFactor, false);
            paintHelper.Bounds = new Rectangle(Point.Empty, bounds.Size);
            using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
            {
                paintHelper.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bounds.Size));
                g.DrawImage(bitmap, bounds.Location);
            }
        }

        /// <summary>The formatted value is drawn as text in the cell's appearance.</summary>
        internal virtual void PaintHighPerfermance(Graphics g, Rectangle contentBounds, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, bool toscreen)
        {
            Appearance textAppearance = new Appearance(appearance.BackColor, GetPaintForeground(value, appearance.ForeColor, appearance.IsGrayscale),
                appearance.Font, appearance.HorizontalAlignment, appearance.VerticalAlignment);
            base.PaintCell(g, contentBounds, textAppearance, value, isSelected, isLocked, zoomFactor);
        }

        public override bool Equals(object obj)
        {
            InputManCellTypeBase other = obj as InputManCellTypeBase;
            return other != null && other.GetType() == GetType()
                && other._paintByControl == _paintByControl
                && other._acceptsArrowKeys == _acceptsArrowKeys
                && other.ExcelExportFormat == ExcelExportFormat;
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("InputManCellTypeBase_saveVersion", _saveVersion);
            info.AddValue("_paintByControl", _paintByControl);
            info.AddValue("_acceptsArrowKeys", _acceptsArrowKeys);
        }

        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            SerializeHelper.Serialize(w, _paintByControl, "PaintByControl");
            SerializeHelper.Serialize(w, _acceptsArrowKeys, "AcceptsArrowKeys");
            return true;
        }

        /// <summary>Reads the base settings; AcceptsArrowKeys, written last, ends the base part.</summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            while (r.Read())
            {
                if (r.NodeType != XmlNodeType.Element)
                    continue;
                if (r.Name == "PaintByControl")
                    _paintByControl = SerializeHelper.DeserializeSimpleType<bool>(r);
                else if (r.Name == "AcceptsArrowKeys")
                {
                    _acceptsArrowKeys = SerializeHelper.DeserializeSimpleType<FarPoint.Win.SuperEdit.AcceptsArrowKeys>(r);
                    return true;
                }
            }
            return true;
        }

        /// <summary>A copy with its own settings; the copy edits no cell yet.</summary>
        public override object Clone()
        {
            InputManCellTypeBase clone = (InputManCellTypeBase)base.Clone();
            clone.editBox = null;
            clone._editorZoomPackage = null;
            clone.EditingCanceled = null;
            clone.EditingStopped = null;
            return clone;
        }
    }
}
