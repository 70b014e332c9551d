/*
 * Base class for worksheet form controls that normally sit under a ControlShape parent. Geometry,
 * visibility, locking and text are delegated to that shape when it exists, and local fields or
 * fixed defaults are used otherwise. The control's integer value can be bound to a worksheet cell
 * through a ControlExternalVariable, which is registered under a generated name in the workbook's
 * name collection. Writing the value pushes it into the cell, and when the variable is dirtied the
 * cell's number is pulled back and clamped to Min..Max; the variable's _changing counter keeps a
 * control-initiated write from echoing back. Clicks, VML and ctrlProp import/export, and cloning
 * or moving between sheets all pass through this shared binding state.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>
    /// Provides the base class for all FormControls.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class Control : GraphicObject, IControlFormat, IFormControl, IDrawingObject
    {
        internal const string COMPAT_EXT_URI = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}";
        /// <summary>
        /// Bounds that ApplyMaximum and ApplyMinimum clamp a requested Max or Min into, before
        /// checking it against the opposite bound.
        /// </summary>
        private protected const int MAXIMUM_VALID_VALUE = 30000;
        private protected const int MINIMUM_VALID_VALUE = 0;
        /// <summary>
        /// Nested child controls; Add and Remove keep each child's WorksheetDrawing and _parent in
        /// step with membership here, and SetWorksheetDrawing pushes a new drawing down to every
        /// child.
        /// </summary>
        private protected DynamicArray<Control> _children;
        /// <summary>
        /// Link-cell binding; null means unbound. Without a drawing it holds only the raw formula
        /// text in _refersTo, and LoadFormulaBindings turns that text into a parsed binding later.
        /// </summary>
        private protected ControlExternalVariable _linkedValueExtVariable;
        /// <summary>
        /// Cell reference resolved from the link expression; SetValue writes to a cell only while
        /// this is non-empty, and it is re-resolved whenever the expression is adjusted or dirtied.
        /// </summary>
        internal WorksheetReference _linkedValueRef;
        /// <summary>
        /// Raw stored value. Import and RefreshValueFromFormula assign it directly, so those paths
        /// neither write to the linked cell nor raise ValueChanged.
        /// </summary>
        internal int _value;
        /// <summary>
        /// Macro reference, either a bare name or "qualifier!name"; it is resolved by name only
        /// when PerformAction runs.
        /// </summary>
        private protected string _formulaMacro;
        private event EventHandler _click;
        private bool _performActionOnClick;


        private ControlState _state;
        private bool _enabled;
        private bool _display3DShading;
        internal RichText _richText;



        private bool _autoFill;
        private bool _autoLine;

        /// <summary>
        /// Capability hooks that subclasses override; the base answers for a control with no
        /// editable text, Move placement and no auto inset.
        /// </summary>
        internal virtual bool CanEditText => false;
        protected internal virtual Placement AutoPlacement => Placement.Move;
        internal virtual bool DefaultInsetAuto => false;
        /// <summary>
        /// Legacy status is read from the parent drawing object; assignments are discarded.
        /// </summary>
        public override bool IsLegacy { get => _parent.IsLegacy; internal set { } }

        /// <summary>
        /// Defaults: no children, no link, and AutoFill, AutoLine, 3D shading, click action and
        /// Enabled all true. Export writes an element only for a setting that differs from these
        /// defaults.
        /// </summary>
        private protected Control()
        {
            _children = new DynamicArray<Control>(0);
            _linkedValueRef = WorksheetReference.Empty;
            AutoFill = AutoLine = true;
            _display3DShading = true;
            PerformActionOnClick = true;
            Enabled = true;
        }

        internal virtual FormControl FormControlType => FormControl.Unknown;
        private protected virtual string ThreeDElementName => "NoThreeD";
        protected internal virtual bool IsFillHidden() { return false; }
        protected internal virtual bool IsSupportedText() { return true; }
        public virtual bool IsLinkedCellSupported() { return true; }

        /// <summary>
        /// Before a move to another workbook, the link formula is reduced to text so it no longer
        /// depends on the source workbook's name collection; the cached reference is dropped
        /// because it points into the old workbook.
        /// </summary>
        internal override void OnBeforeMoveToOtherWorkbook(Workbook workbook)
        {
            if (_linkedValueExtVariable != null)
            {
                // Must be read before DeleteInternal, because GetFormula unparses the live
                // expression to produce this text.
                var linkedCell = LinkedCell;
                _linkedValueExtVariable.DeleteInternal(deleteFromDefinedNameCollection: false);
                _linkedValueExtVariable._refersTo = linkedCell;
                _linkedValueRef = WorksheetReference.Empty;
            }
        }

        /// <summary>
        /// True for any link variable, including one that holds only unparsed text.
        /// </summary>
        internal bool IsLinkedCellAvailable()
        {
            return _linkedValueExtVariable != null;
        }

        public bool PerformActionOnClick
        {
            get => _performActionOnClick;
            private protected set => _performActionOnClick = value;
        }


        /// <summary>
        /// Gets or sets the VerticalSTTextAlign enumerator that specifies the alignment of the caption in the vertical orientation. The default value is Center.
        /// </summary>
        protected internal VerticalAlignment VerticalTextAlignment
        {
            // Comes from the parent shape's text frame; Center without a ControlShape parent. The
            // setter below is a no-op, so alignment can only be changed on the shape.
            get
            {
                if (Parent is ControlShape shape)
                {
                    return TextFrameImpl.GetVerticalAlignment(shape);
                }

                return VerticalAlignment.Center;
            }
            set { }
        }

        /// <summary>
        /// Gets or sets the HorizontalSTTextAlign enumerator that specifies the alignment of the caption in the horizontal orientation. The default value is Left.
        /// </summary>
        protected internal virtual HorizontalAlignment HorizontalTextAlignment
        {
            // Read from the parent shape's text frame, with Left when there is no ControlShape
            // parent; assignments are ignored.
            get
            {
                if (Parent is ControlShape shape)
                {
                    return TextFrameImpl.GetHorizontalAlignment(shape);
                }

                return HorizontalAlignment.Left;
            }
            set { }
        }

        /// <summary>
        /// Gets or sets whether or not a control's caption can span more than one line. 
        /// Its value is True if the caption can span more than one line; False if the control's caption shows only one line. 
        /// </summary>
        protected internal virtual bool WordWrap
        {
            // Read from the parent shape's text frame, with true when there is no ControlShape
            // parent; assignments are ignored.
            get
            {
                if (Parent is ControlShape shape)
                {
                    return TextFrameImpl.GetWordWrap(shape);
                }

                return true;
            }
            set { }
        }

        /// <summary>
        /// Text is laid out in the whole shape rectangle when the parent ControlShape supports
        /// text; otherwise Empty is returned, meaning no text area.
        /// </summary>
        internal virtual GrapeCity.Drawing.Rectangle GetTextRectangle(GrapeCity.Drawing.IDrawingContext context, GrapeCity.Drawing.Rectangle shapeRect, double zoomScale)
        {
            var shape = Parent as ControlShape;
            if (shape != null && shape.IsSupportedText())
            {
                return shapeRect;
            }
            return GrapeCity.Drawing.Rectangle.Empty;
        }

        internal override void SetWorksheetDrawing(WorksheetDrawing value, bool autoDetectGroupBox = true)
        {
            // Acts only on a real change; children are moved to the new drawing first, then this
            // control through the base.
            if (WorksheetDrawing != value)
            {
                var count = _children._size;
                var items = _children._innerArray;
                for (int i = 0; i < count; i++)
                {
                    items[i].SetWorksheetDrawing(value, autoDetectGroupBox);
                }
                base.SetWorksheetDrawing(value, autoDetectGroupBox);
            }
        }

        #region IControlFormat implement

        /// <summary>
        /// Gets or sets the status of the control, that is, whether the control is Enabled, Disabled or in the Hot state, 
        /// in the Indeterminate state, in the Pressed state, in the Default state, or in the Checked state.
        /// </summary>
        public ControlState State
        {
            // Setting an equal state does nothing. On a change the UI is notified, and the second
            // NotifyUI argument is true only when the control enters or leaves Disabled.
            get => _state;
            set
            {
                if (_state != value)
                {
                    bool flag = value == ControlState.Disabled || _state == ControlState.Disabled;
                    _state = value;
                    NotifyUI(true, flag, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the control is enabled (i.e. whether the user can change its value).
        /// </summary>
        public override bool Enabled { get => _enabled; set => _enabled = value; }

        /// <summary>
        /// Gets or sets whether the user has already selected the control.
        /// </summary>
        public bool Selected
        {
            // False when the parent is not a ControlShape; otherwise the shape's selection flag.
            get
            {
                DrawingObject drawingObject = _parent;
                return drawingObject is ControlShape shape && shape.Selected;
            }
        }

        internal bool IsHovering
        {
            // Hot is tested as a bit, so the control counts as hovering whenever that bit is set
            // together with any other state bits.
            get { return (State & ControlState.Hot) != 0; }
        }

        /// <summary>
        /// Indicates whether the Rotation property is effective.
        /// </summary>
        /// <returns>Always returns False.</returns>
        public override bool ShowRotation { get { return false; } }

        /// <summary>
        /// With a ControlShape parent the font goes into the shape's text format. Without one it
        /// formats the local RichText, which is created on first use.
        /// </summary>
        internal void SetFont(ref Font font)
        {
            var shape = Parent as ControlShape;
            if (shape != null)
            {
                TextEffectFormatImpl.SetTextFormatInfor(shape, TextEffectFormatImpl.UpdateTextEffectFormatType.Font, font);
            }
            else
            {
                if (_richText == null)
                {
                    _richText = new RichText();
                }
                _richText.Format(font);
            }
        }

        /// <summary>
        /// Gets or sets the text of the control.
        /// Setting this property to null will remove the text of the control.
        /// </summary>
        public RichText Text
        {
            // The getter lazily builds RichText from the shape's text body and caches it in
            // _richText. It stays null when there is no shape, drawing or text body.
            get
            {
                var shape = Parent as ControlShape;
                if (_richText == null && shape != null)
                {
                    var drawing = shape.WorksheetDrawing;
                    if (drawing != null)
                    {
                        _richText = shape._txBody?.ToRichText(drawing.Worksheet._workbook);
                    }
                }
                return _richText;
            }

            set
            {
                // Clearing the cache first makes the next read rebuild from the shape's text body
                // instead of returning stale text.
                _richText = null;
                if (value == null)
                {
                    var shape = Parent as ControlShape;
                    if (shape != null)
                    {
                        // Null removes the shape's text body entirely, so a later read through the
                        // getter returns null.
                        shape._txBody = null;
                    }
                    return;
                }
                var _shape = Parent as ControlShape;
                if (_shape != null)
                {
                    // With a shape the text lives only in the text body; _richText stays null and
                    // the getter rebuilds it on demand.
                    _shape._txBody.SetRichText(_shape.WorksheetDrawing.Worksheet.Workbook, value);
                    return;
                }
                // No shape to hold the text, so it is kept locally.
                _richText = value;
            }
        }

        internal void OnMovedToOtherWorksheet(WorksheetDrawing sourceWorksheetDrawing, WorksheetDrawing targetWorksheetDrawing)
        {
            // Only parsed bindings are moved; a text-only binding has no expression and is left as
            // it is.
            var variable = _linkedValueExtVariable;
            if (_linkedValueExtVariable != null && variable._expression != null)
            {
                // When the target is in a different workbook set, a new variable with the same
                // name is created so the source variable stays registered where it was. The
                // binding is then rebuilt from the old variable's expression against the target
                // drawing.
                if (targetWorksheetDrawing != null && targetWorksheetDrawing.Worksheet != null
                    && targetWorksheetDrawing.Worksheet._workbookSet != sourceWorksheetDrawing.Worksheet._workbookSet)
                {
                    _linkedValueExtVariable = new ControlExternalVariable(this);
                    _linkedValueExtVariable.Name = variable.Name;
                }
                CopyFormulaBinding(targetWorksheetDrawing, sourceWorksheetDrawing, variable._expression, ref _linkedValueExtVariable, ref _linkedValueRef, this, "lnkCell");
            }
        }

        /// <summary>
        /// Indicates whether the control's custom text rectangle will be used for autosizing.
        /// </summary>
        /// <returns>Returns False if the control is default and True if the control is custom.</returns>
        internal virtual bool IsCustomizedTextRectangle()
        {
            // The base never uses a custom text rectangle, so CanAutoSize below is true unless a
            // subclass overrides this.
            return false;
        }

        /// <summary>
        /// Indicates whether the control can be automatically sized.
        /// </summary>
        /// <returns>Returns False if a custom text rectangle is used; otherwise True.</returns>
        internal virtual bool CanAutoSize()
        {
            return !IsCustomizedTextRectangle();
        }

        bool IDrawingObject.PrintObject
        {
            // Print flag is read from the parent object; writing it only takes effect when the
            // parent is a ControlShape.
            get
            {
                return _parent.PrintObject;
            }
            set
            {
                var shape = _parent as ControlShape;
                if (shape != null)
                {
                    shape.PrintObject = value;
                }
            }
        }

        bool IDrawingObject.Visible
        {
            // With a ControlShape parent, visibility is the shape's; otherwise the control's own
            // Visible property is used for both read and write.
            get
            {
                if (!(_parent is ControlShape))
                {
                    return Visible;
                }
                return _parent.Visible;
            }
            set
            {
                var shape = _parent as ControlShape;
                if (shape != null)
                {
                    (shape as IDrawingObject).Visible = value;
                }
                else
                {
                    Visible = value;
                }
            }
        }

        Placement IDrawingObject.Placement
        {
            // Placement is read from the parent; writes reach it only through a ControlShape
            // parent.
            get
            {
                return _parent.Placement;
            }
            set
            {
                var shape = _parent as ControlShape;
                if (shape != null)
                {
                    shape.Placement = value;
                }
            }
        }

        bool IDrawingObject.Locked
        {
            // Locked is passed straight through to the parent in both directions, with no
            // ControlShape check.
            get
            {
                return _parent.Locked;
            }
            set { _parent.Locked = value; }
        }

        string IFormControl.Text
        {
            // Plain-string view of the caption taken from the shape's text effect. Reading gives
            // "" without a shape; writing null clears the text frame, and writing without a shape
            // does nothing.
            get
            {
                var shape = _parent as ControlShape;
                if (shape == null)
                {
                    return "";
                }
                return ((IShapeBase)shape).TextEffect.Text;
            }
            set
            {
                var shape = _parent as ControlShape;
                if (shape != null)
                {
                    if (value == null)
                    {
                        ((IShapeBase)shape).TextFrame.DeleteText();
                    }
                    else
                    {
                        ((IShapeBase)shape).TextEffect.Text = value;
                    }
                }
            }
        }

        /// <summary>
        /// Occur when the control is clicked. Note: the click event is fired when the macro is invoked.
        /// </summary>
        public event System.EventHandler Click
        {
            // Explicit accessors over the private delegate, so IsAssignedMacro can test for
            // subscribers and PerformAction can invoke them.
            add
            {
                _click += value;
            }

            remove
            {
                _click -= value;
            }
        }

        /// <summary>
        /// Exposes the macro reference text unchanged. Index is -1 unless a subclass overrides
        /// ResolveIndex.
        /// </summary>
        string IFormControl.OnClick { get => _formulaMacro; set => _formulaMacro = value; }
        int IFormControl.Index => ResolveIndex();
        private protected virtual int ResolveIndex() { return -1; }

        /// <summary>
        /// Invokes the macro associated with the control implicitly.
        /// </summary>
        public void PerformAction()
        {
            // An action fired by the parent shape ends the click here. Otherwise the Click
            // handlers run first and the named macro runs after them, so both can run for one
            // click.
            if (TryFireAssignedAction())
                return;
            EventHandler handler = _click;
            handler?.Invoke(this, EventArgs.Empty);
            if (!string.IsNullOrEmpty(_formulaMacro))
            {
                var len = _formulaMacro.Length;
                // Searches the whole string backwards for its last '!'. For "[1]!Macro1" index is
                // 3, the qualifier is "[1]" and the name is "Macro1"; with no '!' the whole text
                // is the name and the control's own workbook is used.
                var index = _formulaMacro.LastIndexOf('!', len - 1, len);
                var workbook = WorksheetDrawing.Worksheet._workbook;
                Workbook macroWorkbook = workbook;
                string macroName;
                if (index == -1)
                {
                    macroName = _formulaMacro;
                }
                else
                {
                    // With a qualifier the workbook starts as null and is set only for the form
                    // "[n]", where n parses as an integer below the workbook set's count. "[5]!M"
                    // with three workbooks, or "Other!M", passes null to GetMacroFunction.
                    macroWorkbook = null;
                    macroName = _formulaMacro.Substring(0, index);
                    // len is reused here as the qualifier's length for the bracket test.
                    len = macroName.Length;
                    int n;
                    if (len >= 3 && macroName[0] == '[' && macroName[len - 1] == ']' && int.TryParse(macroName.Substring(1, len - 2), out n))
                    {
                        var workbooks = workbook._workbookSet._workbooks;
                        if (n < workbooks.Count)
                        {
                            macroWorkbook = workbooks[n];
                        }
                    }
                    macroName = _formulaMacro.Substring(index + 1);
                }
                // Two delegate shapes are accepted: Action<object, EventArgs>, which receives this
                // control as sender, or a parameterless Action. A lookup returning anything else
                // runs nothing.
                var formulaMacro = workbook.GetMacroFunction(macroWorkbook, macroName);
                if (formulaMacro != null)
                {
                    var formulaMacroWithEventArgs = formulaMacro as Action<object, EventArgs>;
                    if (formulaMacroWithEventArgs != null)
                    {
                        formulaMacroWithEventArgs.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        var formulaMacroWithoutEventArgs = formulaMacro as Action;
                        formulaMacroWithoutEventArgs?.Invoke();
                    }
                }
            }
        }

        public override string Name
        {
            // The name is stored on this object and mirrored to a ControlShape or GraphicFrame
            // parent. The inequality checks mean an unchanged name causes no writes at either
            // level.
            get => _cNvPr._name;
            set
            {
                if (_cNvPr._name != value)
                {
                    _cNvPr._name = value;
                    var shape = _parent as ControlShape;
                    if (shape != null)
                    {
                        if (shape.Name != value)
                        {
                            shape.Name = value;
                        }
                    }
                    else
                    {
                        var graphicFrame = _parent as GraphicFrame;
                        if (graphicFrame != null && graphicFrame.Name != value)
                        {
                            graphicFrame.Name = value;
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Adopting a child gives it this control's drawing and makes this control its parent.
        /// </summary>
        internal void Add(Control obj)
        {
            _children.Add(obj);
            obj.WorksheetDrawing = WorksheetDrawing;
            obj._parent = this;
        }

        internal override void Remove(DrawingObject drawingObject)
        {
            // Non-control objects are ignored; a removed child is detached from both the drawing
            // and this parent.
            Control ctrl = drawingObject as Control;
            if (ctrl != null)
            {
                _children.Remove(ctrl);
                ctrl.WorksheetDrawing = null;
                ctrl._parent = null;
            }
        }

        private void GetTrimmedNameBuilder(StringBuilder builder, string name)
        {
            // Copies ASCII letters and digits and collapses each run of other characters into a
            // single '_'. "Check Box 1" becomes "Check_Box_1", "a--b" becomes "a_b", and " x"
            // becomes "_x", because flag starts true.
            bool flag = true;
            for (int i = 0, len = name.Length; i < len; i++)
            {
                var c = name[i];
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
                {
                    builder.Append(c);
                    flag = true;
                }
                else if (flag)
                {
                    builder.Append('_');
                    flag = false;
                }
            }
        }

        private string GetUniqueNameInWorkbook(WorksheetDrawing drawing, string name)
        {
            // Builds "gc." + trimmed control Name + "." + trimmed prefix; the capacity is only a
            // size hint.
            StringBuilder sb = StringBuilderCache.Acquire(Name.Length + name.Length + 11);
            sb.Append('g');
            sb.Append('c');
            sb.Append('.');
            GetTrimmedNameBuilder(sb, Name);
            sb.Append('.');
            GetTrimmedNameBuilder(sb, name);
            // name now holds the base form, so suffixes replace rather than accumulate. For Name
            // "Check Box 1" and prefix "lnkCell" the candidates are "gc.Check_Box_1.lnkCell", then
            // "...lnkCell1", "...lnkCell2", up to the first one no workbook name uses.
            var value = name = StringBuilderCache.GetStringAndRelease(sb);
            Names names = drawing.Worksheet._workbook._names;
            int i = 1;
            while (names.GetInternal(value, null) != null)
            {
                value = name + i.ToString(SpreadsheetHelper.InvariantCultureInfo);
                i++;
            }
            return value;
        }

        // import
        internal virtual void ImportVmlData(string name, string text)
        {
            // Applies one VML child element by name; unknown names are ignored. Disabled and the
            // NoThreeD elements invert their parsed value because they express the negative of
            // Enabled and Display3DShading.
            switch (name)
            {
                case "FmlaLink":
                    // Goes through SetFormula; while the control has no drawing this only stores
                    // the text for LoadFormulaBindings.
                    LinkedCell = text;
                    break;
                case "FmlaMacro":
                    _formulaMacro = text;
                    break;
                case "Disabled":
                    Enabled = !OpenXmlHelper.ParseBoolean(text, true);
                    break;
                case "NoThreeD":
                case "NoThreeD2":
                    Display3DShading = !OpenXmlHelper.ParseBoolean(text, true);
                    break;
                case "Min":
                    // Min, Max, Inc and Page use int.Parse, so non-numeric text throws here. The
                    // base setters for these are no-ops, so they take effect only in subclasses
                    // that store them.
                    Min = int.Parse(text);
                    break;
                case "Max":
                    Max = int.Parse(text);
                    break;
                case "Inc":
                    SmallChange = int.Parse(text);
                    break;
                case "Page":
                    LargeChange = int.Parse(text);
                    break;
                case "Val":
                    // TryParse leaves _value at 0 on bad text, and the field is written directly,
                    // so there is no cell sync or ValueChanged during import.
                    int.TryParse(text, out _value);
                    break;
                case "AutoFill":
                    AutoFill = OpenXmlHelper.ParseBoolean(text, true);
                    break;
                case "FmlaTxbx":
                    ((ControlShape)Parent)._textLink = text;
                    break;
                case "AutoLine":
                    AutoLine = OpenXmlHelper.ParseBoolean(text, true);
                    break;
                default:
                    break;
            }
        }

        // export
        private protected virtual bool HasTextLinkFormula { get { return false; } }
        internal virtual void ExportVmlData(XmlWriter writer, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
        {
            // Emits only settings that differ from the constructor defaults, plus non-empty
            // formulas. Disabled and the 3D flag go out as empty self-closing elements, and the
            // value elements come last.
            if (!Enabled)
                OpenXmlHelper.WriteSelfCloseElement(writer, "x", "Disabled");
            if (!AutoLine)
                writer.WriteElementString("x", "AutoLine", null, "False");
            if (!AutoFill)
                writer.WriteElementString("x", "AutoFill", null, "False");
            // False in the base, so the text-link formula is written only by subclasses that
            // report one.
            if (HasTextLinkFormula)
            {
                var shape = (ControlShape)Parent;
                string exportedFormula1 = shape.ExportFormula(context);
                if (!string.IsNullOrEmpty(exportedFormula1))
                    writer.WriteElementString("x", "FmlaTxbx", null, exportedFormula1);
            }
            if (!String.IsNullOrEmpty(_formulaMacro))
                writer.WriteElementString("x", "FmlaMacro", null, _formulaMacro);
            // Link formula unparsed relative to the row/column offset the export context gives for
            // this worksheet.
            string linkedValue = GetFormulaInternal(context);
            if (!string.IsNullOrEmpty(linkedValue))
                writer.WriteElementString("x", "FmlaLink", null, linkedValue);
            if (!String.IsNullOrEmpty(_formulaMacro))
                writer.WriteElementString("x", "FmlaMacro", null, _formulaMacro);
            if (!Display3DShading)
                OpenXmlHelper.WriteSelfCloseElement(writer, "x", ThreeDElementName);
            ExportVmlValues(writer);
        }
        private protected virtual void ExportVmlValues(XmlWriter writer)
        {
            // Val, Min and Max are written unconditionally with invariant-culture digits; Inc and
            // Page are written only when nonzero.
            writer.WriteElementString("x", "Val", null, Value.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteElementString("x", "Min", null, Min.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteElementString("x", "Max", null, Max.ToString(SpreadsheetHelper.InvariantCultureInfo));

            var smallChange = SmallChange;
            if (smallChange != 0)
                writer.WriteElementString("x", "Inc", null, smallChange.ToString(SpreadsheetHelper.InvariantCultureInfo));
            var pageValue = GetLargeChangeValue();
            if (pageValue != 0)
                writer.WriteElementString("x", "Page", null, pageValue.ToString(SpreadsheetHelper.InvariantCultureInfo));
        }
        /// <summary>
        /// Get the large change value.
        /// </summary>
        /// <returns>The large change value</returns>
        private int GetLargeChangeValue()
        {
            // Starts from LargeChange. When it is zero and this is a ScrollableControl,
            // GetVerticalScrollBar is run against its bounds and LargeChange is read again
            // afterwards. The result can still be 0, and both exporters then omit the page value.
            int pageValue = LargeChange;
            if (pageValue == 0)
            {
                var scrollableControl = this as ScrollableControl;
                if (scrollableControl != null)
                {
                    var rect = scrollableControl.Bounds;
                    ScrollBar vScrollBar = scrollableControl.GetVerticalScrollBar(ref rect, 1);
                    if (scrollableControl != null)
                        pageValue = scrollableControl.LargeChange;
                }
            }
            return pageValue;
        }

        // export ctrlProps
        internal virtual void ExportCtrlProp(XmlWriter writer, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
        {
            // Writes ctrlProp attributes; lockText is emitted only for text-capable controls whose
            // parent shape locks text.
            if (IsSupportedText() && LockedText)
            {
                writer.WriteAttributeString("lockText", "1");
            }
            if (!Display3DShading)
            {
                writer.WriteAttributeString("noThreeD", "1");
            }
            string linkedValue = GetFormulaInternal(context);
            if (!string.IsNullOrEmpty(linkedValue))
            {
                writer.WriteAttributeString("fmlaLink", linkedValue);
            }
            WriteControlPropValues(writer);
        }

        private protected virtual void WriteControlPropValues(XmlWriter writer)
        {
            // Each attribute is skipped at its default here: inc when 1, and min, val, max and
            // page when 0. The VML writer instead skips Inc only when it is 0.
            CultureInfo invariantCulture = SpreadsheetHelper.InvariantCultureInfo;

            if (SmallChange != 1)
            {
                writer.WriteAttributeString("inc", SmallChange.ToString(invariantCulture));
            }
            if (Min != 0)
            {
                writer.WriteAttributeString("min", Min.ToString(invariantCulture));
            }
            if (_value != 0)
            {
                // The test reads the raw field while the written text uses the possibly overridden
                // Value property.
                writer.WriteAttributeString("val", Value.ToString(invariantCulture));
            }
            if (Max != 0)
            {
                writer.WriteAttributeString("max", Max.ToString(invariantCulture));
            }
            int pageValue = GetLargeChangeValue();
            if (pageValue != 0)
            {
                writer.WriteAttributeString("page", pageValue.ToString(invariantCulture));
            }
        }

        /// <summary>
        /// Gets or sets the integer value that indicating the value of the control.
        /// </summary>
        public virtual int Value
        {
            // Assignments go through SetValue with cell sync on, the undo history kept and
            // ValueChanged raised.
            get
            {
                return _value;
            }
            set
            {
                SetValue(value, true, false, true);
            }
        }

        internal virtual void SetValue(int value, bool syncValueToCell = true, bool clearCommand = true, bool fireEvent = true)
        {
            // An equal value is a complete no-op: no cell write and no event. The cell is written
            // only while a link reference is resolved.
            if (_value != value)
            {
                _value = value;
                if (syncValueToCell && !_linkedValueRef.IsEmpty)
                {
                    SetValueToCellInternal(value, clearCommand);
                }
                if (fireEvent)
                {
                    OnValueChanged();
                }
            }
        }

        internal bool SetLinkCell(string linkedCell)
        {
            // The current value is captured before rebinding so the control keeps its value. After
            // a successful bind, the value is pushed into the cell unless the cell already
            // evaluates to the same integer; the undo history is not cleared.
            var value = _value;
            if (SetFormula(linkedCell))
            {
                var linkedCellSelection = _linkedValueRef;
                if (!linkedCellSelection.IsEmpty)
                {
                    int cellValue;
                    if (!TryGetValueFromLinkedCell(out cellValue) || cellValue != value)
                    {
                        SetValueToCellInternal(value, false);
                    }
                }
                return true;
            }
            // False when the formula fails to parse or does not resolve to a usable reference.
            return false;
        }

        private bool TryGetValueFromLinkedCell(out int value)
        {
            // If the value is not in valid value range, set the value as zero.
            var lnkCell = _linkedValueExtVariable;
            if (lnkCell != null && !lnkCell.IsUndefined())
            {
                // Evaluates the link as a number in the linked sheet's context, or the control's
                // sheet when the reference names none; EnterContext and ExitContext must stay
                // paired around the read.
                var ws = _linkedValueRef.WorksheetInternal ?? this.WorksheetDrawing.Worksheet;
                var ctx = ((Workbook)lnkCell._workbook).EvaluationContext;
                ctx.EnterContext(ws, 0, 0, true);
                double number = lnkCell.Value.GetNumber(ctx, false);
                ctx.ExitContext(true);
                const int valueNegativeInfinity = -2147483648;
                const int valueBeyondInt32Max = 2147483647;
                // Both bounds are exclusive, so exactly -2147483648 and 2147483647 are rejected.
                // The cast truncates toward zero: 3.9 gives 3 and -2.5 gives -2.
                if (!CoreRT.IsInfinityOrNaN(number) && number > valueNegativeInfinity && number < valueBeyondInt32Max)
                {
                    value = (int)number;
                    return true;
                }
            }
            value = 0;
            return false;
        }

        // Clamp the value in 0 ~ 30000.
        private protected void ApplyMaximum(int value)
        {
            // Clamps to 0..30000 (arguments are lower, upper, value), so 40000 becomes 30000 and
            // -5 becomes 0. A result below Min is silently dropped. Example: Min 10, value 50,
            // request 20 sets Max to 20 and lowers the value to 20 through SetValue, which also
            // writes the linked cell.
            int max = MathHelper.Clamp(MINIMUM_VALID_VALUE, MAXIMUM_VALID_VALUE, value);
            if (max >= Min)
            {
                Max = max;
                if (_value > max)
                    SetValue(max, true, false, true);
                NotifyUI(true, true, true);
            }
        }

        private protected void ApplyMinimum(int value)
        {
            // Mirror of ApplyMaximum: clamps to 0..30000 and rejects a result above Max. A value
            // below the new Min is raised to it through SetValue, including the cell write.
            int min = MathHelper.Clamp(MINIMUM_VALID_VALUE, MAXIMUM_VALID_VALUE, value);
            if (min <= Max)
            {
                Min = min;
                if (_value < min)
                    SetValue(min, true, false, true);
                NotifyUI(true, true, true);
            }
        }

        internal virtual bool OnDrawBackground(Workbook workbook, GrapeCity.Drawing.IDrawingContext context, GrapeCity.Drawing.Rectangle rect)
        {
            // Base hook reports true and draws nothing.
            return true;
        }

        private protected bool TrySetValueToCell(ControlExternalVariable lnkCell, ref WorksheetReference lnkCellSelection, int value, bool clearCommand = true)
        {
            // Writes only when there is a variable, a non-empty range and a drawing. The
            // Start/Finish bracket stops the variable's dirty notification from feeding the value
            // straight back into the control while its own write is applied.
            if (lnkCell != null && !lnkCellSelection._range.IsEmpty() && WorksheetDrawing != null)
            {
                lnkCell.StartChangingValue();
                var sheet = lnkCellSelection.WorksheetInternal ?? this.WorksheetDrawing.Worksheet;
                bool result = SetValueToCell(sheet, lnkCellSelection.Row, lnkCellSelection.Column, value);
                lnkCell.FinishChangingValue();
                // Clearing the workbook set's command manager here is what the clearCommand
                // argument controls; Value's setter passes false to keep it.
                if (clearCommand)
                {
                    sheet._workbookSet._commandManager.Clear();
                }
                return result;
            }
            return false;
        }

        internal void SetValueToCellInternal(int value, bool clearCommand = true)
        {
            ControlExternalVariable lnkCell = _linkedValueExtVariable;
            var lnkCellSelection = _linkedValueRef;
            // When the write does not happen or reports false, the control instead re-reads the
            // number from the parsed link formula without a UI notify, so its value follows
            // whatever the cell holds.
            if (!TrySetValueToCell(lnkCell, ref lnkCellSelection, value, clearCommand))
            {
                if (WorksheetDrawing != null)
                {
                    Worksheet sheet = lnkCellSelection.WorksheetInternal ?? this.WorksheetDrawing.Worksheet;
                    if (lnkCell != null && lnkCell._expression != null)
                    {
                        RefreshValueFromFormula(sheet.Workbook.EvaluationContext, lnkCell, false);
                    }
                }
            }
        }

        internal event EventHandler ValueChanged;

        internal virtual void OnValueChanged()
        {
            // Raised by SetValue only; direct field writes from import and formula refresh bypass
            // it.
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void Delete(bool keepFormula = false, bool removeComplete = true)
        {
            // Runs the subclass cleanup, optionally detaches the link variable, then leaves a
            // parent control's child list. _parent itself is not cleared here, unlike Remove.
            DeleteCore();
            if (removeComplete)
            {
                DeleteExternalVariables(keepFormula, true);
            }
            if (_parent != null)
            {
                Control ctrl = _parent as Control;
                if (ctrl != null)
                {
                    ctrl._children.Remove(this);
                }
            }
        }

        protected internal override void DeleteCore()
        {
        }

        /// <summary>
        /// Plain flags; the constructor sets both true, and import/export use them for the AutoFill
        /// and AutoLine elements.
        /// </summary>
        internal virtual bool AutoFill { get => _autoFill; set => _autoFill = value; }

        internal virtual bool AutoLine { get => _autoLine; set => _autoLine = value; }
        bool IFormControl.Display3DShading
        {
            // The interface path notifies the UI only on an actual change; the public property
            // below just stores the flag.
            get
            {
                return Display3DShading;
            }
            set
            {
                if (_display3DShading != value)
                {
                    Display3DShading = value;
                    NotifyUI(true, true, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the background shading style.
        /// </summary>
        public bool Display3DShading
        {
            get
            {
                return _display3DShading;
            }
            set
            {
                _display3DShading = value;
            }
        }

        /// <summary>
        /// Gets or sets the z-order of the control.
        /// </summary>
        public override int ZOrderPosition { get { return _parent is ControlShape shape ? shape.ZOrderPosition : -1; } }

        /// <summary>
        /// Gets or sets the width of the control in points.
        /// </summary>
        public override double Width { get { return _parent is ControlShape shape ? shape.Width : -1.0; } set { if (_parent is ControlShape shape) shape.Width = value; } }

        /// <summary>
        /// Gets or sets the height of the control in points.
        /// </summary>
        public override double Height { get { return _parent is ControlShape shape ? shape.Height : -1.0; } set { if (_parent is ControlShape shape) shape.Height = value; } }

        /// <summary>
        /// Gets or sets the left position of the control in points.
        /// </summary>
        public override double Left { get { return _parent is ControlShape shape ? shape.Left : -1.0; } set { if (_parent is ControlShape shape) shape.Left = value; } }

        /// <summary>
        /// Gets or sets the top position of the control in points.
        /// </summary>
        public override double Top { get { return _parent is ControlShape shape ? shape.Top : -1.0; } set { if (_parent is ControlShape shape) shape.Top = value; } }

        /// <summary>
        /// Gets the top-left anchor cell of the control relative to the its parent.
        /// </summary>
        public IRange TopLeftCell
        {
            // Null when the parent is not a ControlShape; otherwise the shape's anchor cell.
            // BottomRightCell below follows the same rule.
            get
            {
                var shape = _parent as ControlShape;
                return shape != null ? shape.TopLeftCell : null;
            }
        }

        /// <summary>
        /// Gets the bottom-right anchor cell of the control relative to the its parent.
        /// </summary>
        public IRange BottomRightCell
        {
            get
            {
                var shape = _parent as ControlShape;
                return shape != null ? shape.BottomRightCell : null;
            }
        }

        /// <summary>
        /// Fires the executable action assigned to the shape, if any.
        /// </summary>
        private protected bool TryFireAssignedAction()
        {
            // Short-circuits: an action fires only with a ControlShape parent that has an
            // executable action. A false result from FireAction lets PerformAction go on to Click
            // handlers and the macro.
            return _parent is ControlShape shape && shape.IsAssignedExcutableAction() && shape.FireAction(ShapeChangeType.ControlAction);
        }

        #region IControlFormat 接口实现

        string IControlFormat.LinkedCell
        {
            get
            {
                return LinkedCell;
            }
            set
            {
                // After binding, the current value is pushed into the new cell with the undo
                // history cleared, the formula bar is invalidated when the control is selected on
                // the active sheet with a UI manager attached, and the control is redrawn.
                LinkedCell = value;
                SetValueToCellInternal((this as IControlFormat).Value);
                if (Selected)
                {
                    var ws = WorksheetDrawing.Worksheet;
                    // Reference comparison, cast to object so only the identical sheet instance
                    // counts.
                    if ((object)ws == ws._workbook.ActiveSheet)
                    {
                        var workbookSet = ws._workbookSet;
                        if (workbookSet._isUIManagerAttached)
                        {
                            workbookSet._uiManager.Invalidate(ws._workbook, GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar);
                        }
                    }
                }
                NotifyUI(true, true, true);
            }
        }

        internal string LinkedCell
        {
            // Bare binding access with no cell push or UI refresh, unlike the interface setter.
            get => GetFormula();
            set => SetFormula(value);
        }

        private string GetFormulaInternal(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
        {
            // A null context unparses at row and column 0, which is how CopyTo reads the formula
            // text.
            int row = 0;
            int column = 0;
            if (context != null)
            {
                context.GetTranslatedRowsColumns(WorksheetDrawing.Worksheet, out row, out column);
            }
            return GetFormula(true, row, column);
        }

        private string GetFormula(bool? runtime = null, int row = 0, int col = 0)
        {
            // "" when unbound; the stored text when there is no sheet yet or the variable is not
            // defined. Otherwise the expression is looked up by the variable's name in the
            // workbook's external variables and unparsed at the given row/column.
            if (_linkedValueExtVariable == null) return string.Empty;
            var sheet = WorksheetDrawing?.Worksheet;
            if (sheet == null || _linkedValueExtVariable.IsUndefined()) return _linkedValueExtVariable._refersTo;
            return sheet.UnparseFormula(sheet.Workbook._names._externalVariables[_linkedValueExtVariable.Name].Expression, row, col, runtime);
        }

        internal bool SetFormula(string formula)
        {
            return TrySetFormulaText(formula, "lnkCell", ref _linkedValueExtVariable, ref _linkedValueRef);
        }

        private protected bool TrySetFormulaText(string formula, string namePrefix, ref ControlExternalVariable lnkCell, ref WorksheetReference lnkCellSelection)
        {
            // Null or empty text unbinds: the reference is cleared and the variable removed
            // (though not from the defined-name collection) and then dropped. This path returns
            // true.
            if (string.IsNullOrEmpty(formula))
            {
                lnkCellSelection = WorksheetReference.Empty;
                if (lnkCell != null)
                {
                    lnkCell.DeleteInternal(deleteFromDefinedNameCollection: false);
                    lnkCell = null;
                }
            }
            else
            {
                var drawing = WorksheetDrawing;
                if (drawing != null)
                {
                    var sheet = drawing.Worksheet;
                    var workbook = sheet._workbook;
                    var formulaEngine = workbook._formulaEngine;
                    // Parsing happens at row 0, column 0 of the control's sheet, and EnterContext
                    // and ExitContext must be paired. A parse failure returns false and leaves the
                    // existing binding untouched.
                    formulaEngine.EnterContext(sheet, 0, 0);
                    Expression expression;
                    bool parsed = formulaEngine.Parse(formula, out expression, true);
                    formulaEngine.ExitContext();
                    return parsed && SetFormulaInternal(drawing, expression, namePrefix, ref lnkCell, ref lnkCellSelection, this);
                }
                // Without a drawing nothing can be parsed, so any existing variable is replaced by
                // a fresh one holding only the text.
                lnkCell = new ControlExternalVariable(this);
                lnkCell._refersTo = formula;
            }
            return true;
        }

        private bool SetFormulaInternal(WorksheetDrawing drawing, Expression expression, string namePrefix, ref ControlExternalVariable lnkCell, ref WorksheetReference lnkCellSelection, Control control)
        {
            var sheet = drawing.Worksheet;
            // Proceeds when the expression resolves to a source reference, which also updates
            // lnkCellSelection, or when the control is not on a drawing.
            if (WorksheetReference.TryGetSourceReference(expression, ref lnkCellSelection, sheet, false) || control.WorksheetDrawing == null)
            {
                var workbook = sheet._workbook;
                var formulaEngine = workbook._formulaEngine;
                if (lnkCell == null)
                {
                    lnkCell = new ControlExternalVariable(control);
                }
                else if (!lnkCell.IsUndefined())
                {
                    if (workbook == lnkCell._workbook)
                    {
                        lnkCell.SetExpression(workbook._workbookSet._calcEngine, expression);
                        lnkCell.SetDirty(false, true);
                        lnkCell.EnsureEvaluated();
                        return true;
                    }
                    return false;
                }
                // A new or undefined variable keeps its existing name if it has one; otherwise a
                // unique "gc.<control>.<prefix>" name is generated.
                var name = lnkCell.Name;
                if (string.IsNullOrEmpty(name))
                {
                    name = GetUniqueNameInWorkbook(drawing, namePrefix);
                }
                if (workbook._names.AddExternalVariable(sheet, 0, 0, name, lnkCell, null,
                    formulaEngine._isA1Reference, expression, false))
                {
                    if (control.WorksheetDrawing != null)
                    {
                        lnkCell.EnsureEvaluated();
                    }
                }
                else
                {
                    // Registration failure drops the variable but still reports success, leaving
                    // the control unbound.
                    lnkCell = null;
                }
                return true;
            }
            return false;
        }

        internal virtual void OnControlExternalVariableAdjusted(ControlExternalVariable externalVariable)
        {
            // Only the link variable is handled here; after its expression is adjusted, the cached
            // reference is re-resolved on the control's sheet so later writes go to the adjusted
            // cell.
            if (externalVariable == _linkedValueExtVariable)
            {
                WorksheetReference.TryGetSourceReference(externalVariable._expression, ref _linkedValueRef, WorksheetDrawing.Worksheet, false);
            }
        }

        internal virtual void LoadFormulaBindings()
        {
            // Text-only bindings are parsed now through LinkedCell. Parsed ones are marked dirty
            // and evaluated so the control's value catches up with the cell.
            if (_linkedValueExtVariable != null)
            {
                if (_linkedValueExtVariable.Expression == null)
                {
                    LinkedCell = _linkedValueExtVariable._refersTo;
                }
                else
                {
                    _linkedValueExtVariable.SetDirty(true, true);
                    _linkedValueExtVariable.EnsureEvaluated();
                }
            }
        }

        private protected virtual void OnExternalVariableDirty(IEvaluationContext context, ControlExternalVariable variable)
        {
            // The cached reference is re-derived only for a variable not attached to the calc
            // engine; the value is then pulled from the formula with a UI notify.
            if (variable == _linkedValueExtVariable)
            {
                if (!variable.IsAttachedToCalcEngine())
                {
                    WorksheetReference.TryGetSourceReference(variable._expression, ref _linkedValueRef, WorksheetDrawing.Worksheet, false);
                }
                RefreshValueFromFormula(context, variable, true);
            }
        }

        private protected virtual void RefreshValueFromFormula(IEvaluationContext context, ControlExternalVariable variable, bool notifyUI)
        {
            // Non-finite numbers, cast errors and values rejected by CanAcceptValue leave _value
            // unchanged. Otherwise the value is clamped to Min..Max and stored directly: with Min
            // 0 and Max 100, a cell holding 150 yields 100. In the base both bounds are 0, so the
            // result is 0.
            var value = variable.Value;
            var doubleValue = EvaluateNumber(context, value);
            if (!CoreRT.IsInfinityOrNaN(doubleValue))
            {
                int intValue = context.CastToInt(doubleValue);
                if (context.Error == 0 && CanAcceptValue(intValue, notifyUI))
                {
                    _value = MathHelper.Clamp(Min, Max, intValue);
                    if (notifyUI)
                    {
                        NotifyUI(true, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to veto an incoming linked value; the base accepts any.
        /// </summary>
        private protected virtual bool CanAcceptValue(int value, bool notifyUI)
        {
            return true;
        }

        /// <summary>
        /// Hook for how a linked value becomes a number; the base reads it as a number in the given
        /// context.
        /// </summary>
        private protected virtual double EvaluateNumber(IEvaluationContext context, IValue value)
        {
            return value.GetNumber(context, false);
        }

        protected internal virtual bool SetValueToCell(Worksheet worksheet, int row, int column, int value)
        {
            // Writes only when the variable's current number differs, so writing an unchanged
            // value reports false. Success also requires Worksheet.SetValue to succeed and its out
            // value to be null.
            var oldValue = _linkedValueExtVariable.Value.GetNumber(worksheet._workbookSet._calcEngine._evaluationContext, false);
            object oldNewValue;
            return (oldValue != value && worksheet.SetValue(row, column, value, out oldNewValue, 131075) && oldNewValue == null);
        }

        protected internal virtual bool IsAssignedAction()
        {
            // The base counts only macro assignment; subclasses can widen this.
            return IsAssignedMacro();
        }

        internal virtual bool IsAssignedMacro()
        {
            // True when Click has any subscriber or a macro reference is set.
            return _click != null || !string.IsNullOrEmpty(_formulaMacro);
        }

        internal virtual void DeleteExternalVariables(bool keepFormula = false, bool removeComplete = true)
        {
            // Does nothing when removeComplete is false. Otherwise a parsed link is detached,
            // keeping its unparsed text when keepFormula is set or dropping the variable when it
            // is not; a text-only variable is left alone. The cached reference is cleared in every
            // removeComplete case.
            if (removeComplete)
            {
                if (_linkedValueExtVariable != null && _linkedValueExtVariable._expression != null)
                {
                    if (keepFormula)
                    {
                        var linkedCell = LinkedCell;
                        _linkedValueExtVariable.DeleteInternal(deleteFromDefinedNameCollection: false);
                        _linkedValueExtVariable._refersTo = linkedCell;
                    }
                    else
                    {
                        _linkedValueExtVariable.DeleteInternal(deleteFromDefinedNameCollection: false);
                        _linkedValueExtVariable = null;
                    }
                }
                _linkedValueRef = WorksheetReference.Empty;
            }
        }

        /// <summary>
        /// Gets the shape contains the control
        /// </summary>
        public GrapeCity.Spreadsheet.Drawing.IShape Shape
        {
            get
            {
                // Null when the parent is not a ControlShape.
                return _parent as ControlShape;
            }
        }
        #endregion

        #region ScrollableControl

        /// <summary>
        /// The base has no scroll range: SmallChange, LargeChange, Min and Max read 0 and ignore
        /// writes unless a subclass overrides them.
        /// </summary>
        internal virtual int SmallChange
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Interface setters for the scroll properties are empty, so values assigned through
        /// IControlFormat are discarded at this level.
        /// </summary>
        int IControlFormat.SmallChange
        {
            get
            {
                return SmallChange;
            }
            set
            {
            }
        }

        internal virtual int LargeChange
        {
            get { return 0; }
            set { }
        }

        int IControlFormat.LargeChange
        {
            get
            {
                return LargeChange;
            }
            set
            {
            }
        }

        internal virtual int Min
        {
            get { return 0; }
            set { }
        }

        int IControlFormat.Min
        {
            get
            {
                return Min;
            }
            set
            {
            }
        }

        internal virtual int Max
        {
            get { return 0; }
            set { }
        }

        int IControlFormat.Max
        {
            get
            {
                return Max;
            }
            set
            {
            }
        }
        #endregion

        #region ListBox
        /// <summary>
        /// List members are no-ops in the base; each interface wrapper calls the internal member
        /// and then redraws.
        /// </summary>
        internal virtual void AddItem(string text, int index, bool publicAPI) { }

        void IControlFormat.AddItem(string text, int index)
        {
            AddItem(text, index, true);
            NotifyUI(true, true, true);
        }

        internal virtual string[] List(string[] entries) { return null; }

        string[] IControlFormat.List(string[] entries)
        {
            // A null entries argument is a pure query, so the redraw is skipped.
            var removedItems = List(entries);
            if (entries != null)
            {
                NotifyUI(true, true, true);
            }
            return removedItems;
        }

        internal virtual string List(int index, string entry) { return null; }
        string IControlFormat.List(int index, string entry)
        {
            // Likewise, a null entry only reads the item at index and does not redraw.
            var oldValue = List(index, entry);
            if (entry != null)
            {
                NotifyUI(true, true, true);
            }
            return oldValue;
        }

        internal virtual void RemoveAllItems() {; }
        void IControlFormat.RemoveAllItems()
        {
            RemoveAllItems();
            NotifyUI(true, true, true);
        }

        internal virtual void RemoveItem(int index, int count) { }

        void IControlFormat.RemoveItem(int index, int count)
        {
            RemoveItem(index, count);
            NotifyUI(true, true, true);
        }

        internal virtual int DropDownLines { get { return 0; } set { } }

        int IControlFormat.DropDownLines
        {
            get
            {
                return DropDownLines;
            }
            set
            {
                DropDownLines = value;
                NotifyUI(true, true, true);
            }
        }

        internal virtual int ListCount { get { return 0; } }

        int IControlFormat.ListCount
        {
            get
            {
                return ListCount;
            }
        }

        internal virtual string ListFillRange { get { return null; } set { } }

        string IControlFormat.ListFillRange
        {
            get
            {
                return ListFillRange;
            }
            set
            {
                ListFillRange = value;
                NotifyUI(true, true, true);
            }
        }

        /// <summary>
        /// -1 in the base, meaning no selected item; the interface setter discards assignments.
        /// </summary>
        internal virtual int ListIndex { get { return -1; } set { } }

        int IControlFormat.ListIndex
        {
            get
            {
                return ListIndex;

            }
            set { }
        }
        #endregion

        /// <summary>
        /// Gets or sets a bool value that whether or not the control is locked.
        /// </summary>
        public override bool Locked
        {
            // Reports locked when there is no ControlShape parent; writes without one are dropped.
            get
            {
                var shape = _parent as ControlShape;
                return shape == null ? true : shape.Locked;
            }
            set
            {
                var shape = _parent as ControlShape;
                if (shape != null)
                {
                    shape.Locked = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a bool value that whether or not the text in the control is locked.
        /// </summary>
        public override bool LockedText
        {
            // Reports false without a ControlShape parent. The setter acts only for text-capable
            // controls that have one.
            get
            {
                var shape = _parent as ControlShape;
                return shape != null && shape._locksText;
            }
            set
            {
                if (IsSupportedText())
                {
                    var shape = _parent as ControlShape;
                    if (shape != null)
                    {
                        shape._locksText = value;
                    }
                }
            }
        }
        bool IControlFormat.LockedText
        {
            get
            {
                return LockedText;
            }
            set
            {
                LockedText = value;
                NotifyUI(true, true, true);
            }
        }

        bool IFormControl.LockedText
        {
            get
            {
                return LockedText;
            }
            set
            {
                LockedText = value;
                NotifyUI(true, true, true);
            }
        }

        internal virtual SelectionMode MultiSelect
        {
            // The base allows no selection; SelectionMode assignments take effect only in
            // subclasses.
            get { return SelectionMode.None; }
            set { }
        }

        SelectionMode IControlFormat.MultiSelect
        {
            get
            {
                return MultiSelect;
            }
            set
            {
                MultiSelect = value;
                NotifyUI(true, true, true);
            }
        }

        private protected override void CopyTo(DrawingObject drawingObject)
        {
            // Copies the value settings, then the cached reference, then rebinds the copy from
            // this control's formula text unparsed at row/column 0. The rebind re-resolves the
            // reference on the copy's own drawing.
            base.CopyTo(drawingObject);
            var newControl = (Control)drawingObject;
            newControl.Max = Max;
            newControl.LargeChange = LargeChange;
            newControl.SmallChange = SmallChange;
            newControl.Value = Value;
            newControl.Min = Min;
            newControl.Display3DShading = Display3DShading;
            newControl._linkedValueRef = _linkedValueRef;
            newControl.LinkedCell = GetFormulaInternal(null);
            newControl._formulaMacro = _formulaMacro;
            newControl.Enabled = Enabled;
        }

        private protected override DrawingObject CloneCore(WorksheetDrawing sheet, bool sameDrawing, bool copyShapeSheet)
        {
            // Only when cloning to a target drawing with a bound link is the variable set aside.
            // While the base clone runs, this control reports no link, and the variable is
            // restored right after.
            ControlExternalVariable sourceVariable = _linkedValueExtVariable;
            WorksheetDrawing thisSheet = WorksheetDrawing;
            if (sheet != null && sourceVariable != null)
            {
                _linkedValueExtVariable = null;
            }
            else
            {
                sourceVariable = null;
            }
            var drawingObject = (Control)(base.CloneCore(sheet, sameDrawing, copyShapeSheet));
            if (sourceVariable != null)
            {
                _linkedValueExtVariable = sourceVariable;
                if (sourceVariable._expression != null)
                {
                    // A target in another workbook set gets a fresh same-named variable, so this
                    // control's variable stays registered in its own set. The expression is then
                    // rebound on the clone against the target sheet.
                    if (sheet != null && sheet.Worksheet != null && sheet.Worksheet._workbookSet != WorksheetDrawing.Worksheet._workbookSet)
                    {
                        drawingObject._linkedValueExtVariable = new Control.ControlExternalVariable(drawingObject);
                        drawingObject._linkedValueExtVariable.Name = sourceVariable.Name;
                    }
                    CopyFormulaBinding(sheet, thisSheet, sourceVariable._expression, ref drawingObject._linkedValueExtVariable,
                        ref drawingObject._linkedValueRef, drawingObject, "lnkCell");
                }
                else
                {
                    // Unparsed text is handed to the clone as plain text, which parses it if it
                    // has a drawing.
                    drawingObject.LinkedCell = sourceVariable._refersTo;
                }
            }
            return drawingObject;
        }

        private protected void CopyFormulaBinding(WorksheetDrawing target, WorksheetDrawing source, Expression expr,
            ref ControlExternalVariable lnkVariable, ref WorksheetReference lnkSelection, Control control, string name_prefix)
        {
            var sourceSheet = source.Worksheet;
            var targetSheet = target.Worksheet;
            var formulaEngine = targetSheet._workbook._formulaEngine;
            // The expression is deep-cloned with the target sheet as reference source, and the
            // engine's previous source is restored so other parsing is unaffected.
            var old = formulaEngine.ReferenceSource;
            formulaEngine.ReferenceSource = targetSheet;
            expr = expr.CloneDeeply(formulaEngine);
            formulaEngine.ReferenceSource = old;
            // When this flag bit is set, the expression goes through CopyDefinedName and
            // RetargetDefinedNameExpression from the source sheet to the target before it is
            // bound.
            if (((long)expr._exprFlags & 0x80) != 0)
            {
                CalculationEngine.CopyDefinedName(expr, sourceSheet, targetSheet, formulaEngine, false, false, false, null, null);
                expr = CalculationEngine.RetargetDefinedNameExpression(expr, sourceSheet, targetSheet, formulaEngine, false, false, false, null, null);
            }
            SetFormulaInternal(target, expr, name_prefix, ref lnkVariable, ref lnkSelection, control);
        }

        internal void InvalidateLayout()
        {
            DefinedHeight = 0;
        }

        internal virtual bool IsLineSupported() { return false; }

        // An external variable region owned by a form control.
        internal sealed class ControlExternalVariable : GrapeCity.Spreadsheet.Drawing.Shape.ShapeExternalVariable
        {
            /// <summary>
            /// Owning control; it receives the dirty and adjustment callbacks, and its Shape
            /// supplies the base class's shape.
            /// </summary>
            internal Control _controlOwner;
            /// <summary>
            /// Nesting depth of control-initiated cell writes; while above zero, dirtying is
            /// reported as unwanted and OnDirtied skips the owner.
            /// </summary>
            private int _changing;

            public ControlExternalVariable(Control controlOwner)
            {
                SetControlOwner(controlOwner);
            }

            private protected override GrapeCity.Spreadsheet.Drawing.Shape Shape
            {
                get { return (GrapeCity.Spreadsheet.Drawing.Shape)_controlOwner.Shape; }
            }

            internal void SetControlOwner(Control controlOwner)
            {
                _controlOwner = controlOwner;
            }

            protected override bool IsAutoCorrectPreferred()
            {
                // Auto-correct is turned off for link variables.
                return false;
            }

            /// <summary>
            /// Name-change events are not raised for these internal variables.
            /// </summary>
            internal override void RaiseDefinedNameChanged(WorkbookBase workbookBase)
            {
            }

            protected override bool OnDirtying()
            {
                // Reports false while the owner is writing the cell, so that write does not mark
                // the variable dirty.
                return _changing == 0;
            }

            protected internal override void OnDirtied()
            {
                // Outside a write, a dirty link makes the owner re-read its value from the cell.
                if (_changing == 0)
                {
                    _controlOwner.OnExternalVariableDirty(EvaluationContext, this);
                }
            }

            internal void FinishChangingValue()
            {
                // Start and Finish must pair. When the outermost write finishes, the variable is
                // evaluated once to catch up with the cell just written.
                _changing--;
                if (_changing == 0)
                {
                    EnsureEvaluated();
                }
            }

            internal void StartChangingValue()
            {
                _changing++;
            }

            internal override bool AdjustExpression(ref AdjustExpressionData adjustData)
            {
                // Without a drawing no adjustment is made and false is returned. The owner is told
                // to refresh its reference when the base reports a change or the adjusting flag
                // was set.
                var thisSheet = _controlOwner.WorksheetDrawing;
                if (thisSheet != null)
                {
                    // As Camera's: for range-data adjustments the control's worksheet stands in as
                    // the cell source, and the caller's source is put back afterwards.
                    var cellSource = adjustData.CellSource;
                    if (adjustData.Type == AdjustType.RangeData)
                        adjustData.CellSource = thisSheet.Worksheet as ICalcWorksheet;
                    bool result = base.AdjustExpression(ref adjustData);
                    adjustData.CellSource = cellSource;
                    if (result || this._changedWhenAdjusting)
                    {
                        _controlOwner.OnControlExternalVariableAdjusted(this);
                    }
                    return result;
                }
                return false;
            }
        }
    }
}
