/*
 * Wraps one PDF form-field dictionary and keeps a tree of such fields, each with its child fields
 * and its widget annotations. ParseField builds the tree from a loaded dictionary and picks a
 * subclass from the field's own or inherited type and flags. Edits go either straight into the
 * dictionary or into cached converted values. SyncWidgetTree, which consults the document's write
 * settings, drops redundant inherited entries, merges a lone widget into the field dictionary or
 * splits it back out, rebuilds Kids and flushes the cached values. Type, flags and justification
 * are inherited by walking Parent, and static helpers format numbers, percents and dates to match
 * the JavaScript format actions the internal Set*2 methods install.
 */
namespace GrapeCity.Documents.Pdf.AcroForms
{
    using GrapeCity.Documents.Pdf.Actions;
    using GrapeCity.Documents.Pdf.Annotations;
    using GrapeCity.Documents.Pdf.Spec;
    using GrapeCity.Documents.Pdf.Wrappers;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using GrapeCity.Documents.Common;
    using GrapeCity.Documents.Pdf.Localization;
    using GrapeCity.Documents.OpenType;

    /// <summary>
    /// Base wrapper for every field kind; subclasses override the conversion, merge and signature
    /// hooks declared here.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Field : PdfDictWrapper, IOwnedObject, ActionHide.ILinkedObject, ActionFieldsBase.IFieldDef
    {
        #region Events
        /// <summary>
        /// Indexed by the integer value of NumberSeparatorStyle, so the order of the five entries
        /// must follow that enum.
        /// </summary>
        internal static readonly System.Globalization.NumberFormatInfo[]
            SeparatorFormats = new NumberFormatInfo[5];

        static Field()
        {
            // CommaDot: "," groups and "." marks decimals, giving 1,234.50.
            SeparatorFormats[0] = CreateNumberFormat(",", ".");
            // Dot uses a pattern without grouping (see GetNumberFormatPattern), so only the "."
            // decimal separator shows: 1234.50.
            SeparatorFormats[1] = CreateNumberFormat(",", ".");
            // DotComma: "." groups and "," marks decimals, giving 1.234,50.
            SeparatorFormats[2] = CreateNumberFormat(".", ",");
            // Comma is also formatted without grouping, so only the "," decimal separator shows:
            // 1234,50.
            SeparatorFormats[3] = CreateNumberFormat(".", ",");
            // ApostropheDot: "'" groups and "." marks decimals, giving 1'234.50.
            SeparatorFormats[4] = CreateNumberFormat("'", ".");
        }

        /// <summary>
        /// Starts from a clone of the invariant format so that only the two separators differ and
        /// the shared invariant instance is not modified.
        /// </summary>
        internal static NumberFormatInfo CreateNumberFormat(string groupSeparator, string decimalSeparator)
        {
            var fmt = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            fmt.NumberDecimalSeparator = decimalSeparator;
            fmt.NumberGroupSeparator = groupSeparator;
            return fmt;
        }

        /// <summary>
        /// JavaScript actions run by a viewer for this field. Each property reads and writes one
        /// key through the base indexer: K, F, V or C.
        /// </summary>
        public class TriggerEvents : GrapeCity.Documents.Pdf.TriggerEvents
        {
            internal TriggerEvents(Field field) : base(field)
            {
            }

            /// <summary>
            /// Key K. The Set*Format2 methods put the keystroke script here.
            /// </summary>
            public ActionJavaScript KeyPress
            {
                get => (ActionJavaScript) this[PdfName.Std.K];
                set => this[PdfName.Std.K] = value;
            }

            /// <summary>
            /// Key F. The Set*Format2 methods put the display-format script here.
            /// </summary>
            public ActionJavaScript FormatValue
            {
                get => (ActionJavaScript) this[PdfName.Std.F];
                set => this[PdfName.Std.F] = value;
            }

            public ActionJavaScript ValueChanged
            {
                get => (ActionJavaScript) this[PdfName.Std.V];
                set => this[PdfName.Std.V] = value;
            }

            public ActionJavaScript RecalculateValue
            {
                get => (ActionJavaScript) this[PdfName.Std.C];
                set => this[PdfName.Std.C] = value;
            }
        }

        #endregion Events

        #region Object model

        /// <summary>
        /// Document id, pushed down to the whole subtree by SetDocId.
        /// </summary>
        private protected int m_DocID;
        /// <summary>
        /// The collection holding this field. Parent, Doc and AcroForm are all read through it, so
        /// they are null until the field is added somewhere.
        /// </summary>
        private FieldCollection m_Owner;
        private TriggerEvents m_event;
        private FieldCollection m_children;
        private FieldWidgetCollection m_widgets;
        private protected string m_Name;
        /// <summary>
        /// Backing store of CalculationIndex. It is only stored here.
        /// </summary>
        internal int CalcIndex;
        private object m_userData;
        /// <summary>
        /// The widget that shares this field's dictionary (a merged field and widget). It is set by
        /// SyncWidgetTree and cleared by ClearWidgetLinks.
        /// </summary>
        internal WidgetAnnotation Widget2;
        /// <summary>
        /// Value converted by ConvertFromPdf, or assigned through Value. CustomValueParsed and
        /// CustomValueChanged say whether it is current and whether it is still unwritten.
        /// </summary>
        private protected object m_CustomValue;
        private protected object m_CustomDefaultValue;

        /// <summary>
        /// Each field owns its child collection, widget collection and event wrapper from
        /// construction, so these are not null unless replaced.
        /// </summary>
        private protected Field(IPdfDict dict)
            : base(dict)
        {
            m_children = new FieldCollection(this);
            m_widgets = new FieldWidgetCollection(this);
            m_event = new TriggerEvents(this);
        }

        public Field() : this(new PdfDictObject())
        {
        }

        /// <summary>
        /// Recurses depth first, so a whole subtree is moved to one document id in one call.
        /// </summary>
        internal void SetDocId(int docId)
        {
            m_DocID = docId;
            foreach (var child in m_children)
            {
                child.SetDocId(docId);
            }
        }

        internal override int DocID => m_DocID;

        /// <summary>
        /// Merge hook: when this returns false, CopyFromForMerge drops V, DV and the cached values.
        /// </summary>
        private protected virtual bool KeepsValueOnMerge()
        {
            return true;
        }

        /// <summary>
        /// The null dictionary is replaced in CopyFromForMerge, which assigns m_PdfObject from the
        /// copied source.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            return new Field(null);
        }

        private protected override void CopyFromForMerge(PdfWrapperBase src, MergeDocumentsData data)
        {
            var srcField = (Field) src;
            bool keepValues = KeepsValueOnMerge();
            // Kids and Parent are skipped because the tree is rebuilt below from cloned children
            // and written back by SyncWidgetTree. V and DV are skipped only when values are not
            // kept.
            m_PdfObject = srcField.m_PdfObject.CopyForMerge(data, (key, value) =>
            {
                if (key == PdfName.Std.Kids || key == PdfName.Std.Parent)
                    return false;
                if (!keepValues && (key == PdfName.Std.V || key == PdfName.Std.DV))
                    return false;
                return true;
            });
            m_children.Clear();
            foreach (Field child in srcField.m_children)
            {
                // A child the merge data declines to clone comes back null and is left out of the
                // new tree.
                Field newChild = data.CloneMergedObject<Field>(child);
                if (newChild != null)
                {
                    // Renames the clone if needed so that merged siblings do not collide, before
                    // it is added.
                    data.EnsureUniqueFieldName(newChild, m_children);
                    m_children.Add(newChild);
                }
            }
            // The cached values and their parsed and changed bits follow the same keepValues rule
            // as V and DV, so a dropped value cannot be written back later by ApplyCustomValues.
            m_CustomValue = keepValues ? srcField.m_CustomValue : null;
            m_CustomDefaultValue = keepValues ? srcField.m_CustomDefaultValue : null;
            m_Name = srcField.m_Name;
            CustomValueParsed = keepValues && srcField.CustomValueParsed;
            CustomDefaultValueParsed = keepValues && srcField.CustomDefaultValueParsed;
            CustomValueChanged = keepValues && srcField.CustomValueChanged;
            CustomDefaultValueChanged = keepValues && srcField.CustomDefaultValueChanged;
            WasMixedWithAnnotation = srcField.WasMixedWithAnnotation;
            NameParsed = srcField.NameParsed;
        }

        /// <summary>
        /// The merged widget shares this field's dictionary, so it is marked loaded together with
        /// the field.
        /// </summary>
        internal override void ResetContentChanged(EldeRaDocument doc)
        {
            if (Widget2 != null)
                Widget2.MarkLoaded(doc);
            base.ResetContentChanged(doc);
        }

        /// <summary>
        /// Chooses the appearance renderer singleton from the inherited type and flags. For buttons
        /// Pushbutton wins over Radio, and the remaining case is a check box. A text field uses the
        /// comb renderer only when it is a TextField with MaxLen above zero and the Comb flag set.
        /// For choices Combo wins over list box. A field with no type at all gets None.
        /// </summary>
        internal AppearanceRendererBase GetFieldKind()
        {
            FieldType? fieldType = GetFieldType();
            if (fieldType == null)
                return AppearanceRendererBase.None;
            FieldFlags flags = GetFlags() ?? FieldFlags.None;
            switch (fieldType.Value)
            {
                case FieldType.Btn:
                    if ((flags & FieldFlags.Pushbutton) != FieldFlags.None)
                        return PushButtonAppearanceRenderer.Instance;
                    if ((flags & FieldFlags.Radio) != FieldFlags.None)
                        return ChoiceOptionsHelper.Instance;
                    return CheckBoxStates.Instance;
                case FieldType.Tx:
                    int maxLen = this is TextField textField ? textField.MaxLen : 0;
                    if (maxLen > 0 && (flags & FieldFlags.Comb) != FieldFlags.None)
                        return CombTextAppearanceRenderer.Instance;
                    return ValueFormatter.Instance;
                case FieldType.Ch:
                    if ((flags & FieldFlags.Combo) != FieldFlags.None)
                        return Appearances.DefaultAppearance2;
                    return ListBoxAppearanceRenderer.Instance;
                case FieldType.Sig:
                    return SignatureAppearanceRenderer.Instance;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Hook run at the end of ParseField after kids and widgets are attached. It does nothing
        /// here.
        /// </summary>
        private protected virtual void LoadSignature()
        {
        }

        /// <summary>
        /// Builds a field and its subtree from a dictionary. Example: a kid with no FT and no Ff
        /// under a parent with FT Btn and the Radio flag becomes a RadioButtonField.
        /// </summary>
        internal static Field ParseField(EldeRaDocument doc, IPdfDict dict, Field parent)
        {
            EldeRaDocument.ParserLog?.BeginParseValue(typeof(Field), dict);
            FieldType? ownType = dict.GetEnum<FieldType>(PdfName.Std.FT, null);
            FieldFlags? ownFlags = null;
            if (dict.TryGetInt(PdfName.Std.Ff, out int ff))
                ownFlags = (FieldFlags) ff;

            FieldType? fieldType = ownType;
            if (fieldType == null && parent != null)
                fieldType = parent.GetFieldType();
            FieldFlags? flags = ownFlags;
            // Flags are inherited only when the dictionary has no Ff of its own. With none
            // anywhere they default to None, so the flag tests below can use flags.Value.
            if (flags == null)
            {
                if (parent != null)
                    flags = parent.GetFlags();
                if (flags == null)
                    flags = FieldFlags.None;
            }

            Field field;
            switch (fieldType)
            {
                case FieldType.Btn:
                    if ((flags.Value & FieldFlags.Pushbutton) != FieldFlags.None)
                        field = new PushButtonField(dict);
                    else if ((flags.Value & FieldFlags.Radio) != FieldFlags.None)
                        field = new RadioButtonField(dict);
                    else
                        field = new CheckBoxField(dict);
                    break;
                case FieldType.Ch:
                    if ((flags.Value & FieldFlags.Combo) != FieldFlags.None)
                        field = new ComboBoxField(dict);
                    else
                        field = new ListBoxField(dict);
                    break;
                case FieldType.Sig:
                    field = new SignatureField(dict);
                    break;
                case FieldType.Tx:
                    if ((flags.Value & FieldFlags.Comb) != FieldFlags.None)
                        field = new CombTextField(dict);
                    else
                        field = new TextField(dict);
                    break;
                // An unknown or missing type yields a plain Field.
                default:
                    field = new Field(dict);
                    break;
            }

            // Bound before the kids are parsed, so references to this dictionary met while parsing
            // them resolve to this wrapper.
            doc.BindObjectId(dict, field);
            // Attached without the name check because loaded files may hold duplicate sibling
            // names. It is attached before the kids are walked because IsAncestorDict follows
            // Parent, which comes from the owning collection.
            if (parent != null)
                parent.Children.AddWithoutNameCheck(field);

            bool hasWidgetKids = false;
            if (dict.TryGetRefArray(PdfName.Std.Kids, out IPdfRef[] kids, false))
            {
                for (int i = 0; i < kids.Length; i++)
                {
                    if (kids[i].TryResolve(out IPdfDict kidDict, out bool _, true))
                    {
                        // A kid with FT is a field. Without FT it is a widget only if its Subtype
                        // is Widget; any other kid is parsed as a child field.
                        bool isWidget = false;
                        if (!kidDict.TryGet(PdfName.Std.FT, out PdfName kidName, true))
                            isWidget = kidDict.TryGet(PdfName.Std.Subtype, out kidName, true) && kidName == PdfName.Std.Widget;
                        if (!isWidget)
                        {
                            // Skips a kid whose object is this field or one of its ancestors,
                            // which would otherwise make the recursion endless on a cyclic Kids
                            // array.
                            if (!IsAncestorDict(field, kids[i]))
                                ParseField(doc, kidDict, field);
                        }
                        else
                        {
                            var widget = PdfResolveHelpers.ResolveWrapperInline<AnnotationBase, IPdfDict>(doc, kids[i], AnnotationBase.Create) as WidgetAnnotation;
                            if (widget != null)
                            {
                                // A widget already owned by another field is not added again, but
                                // it still counts as a widget kid.
                                if (widget.Field == null)
                                    field.m_widgets.Add(widget);
                                hasWidgetKids = true;
                            }
                        }
                    }
                }
            }

            // With no widget kids, a Subtype on the field's own dictionary means the field and its
            // widget share one dictionary. The widget wraps that same dictionary, and
            // WasMixedWithAnnotation records the merge for SyncWidgetTree.
            if (!hasWidgetKids && dict.TryGet<PdfName>(PdfName.Std.Subtype, out _, true))
            {
                field.WasMixedWithAnnotation = true;
                var widget = new WidgetAnnotation(dict);
                field.m_widgets.Add(widget);
                ((PdfWrapperBase) widget).IsLoaded = true;
            }

            field.LoadSignature();
            ((PdfWrapperBase) field).IsLoaded = true;
            EldeRaDocument.ParserLog?.EndOperation();
            return field;
        }

        #endregion Object model

        #region public

        public object UserData
        {
            get => m_userData;
            set => m_userData = value;
        }

        /// <summary>
        /// Own Q entry only. Assigning an equal value writes nothing; any other value invalidates
        /// widget appearances so they are rebuilt with the new alignment.
        /// </summary>
        public VariableTextJustification? Justification
        {
            get
            {
                var i = m_PdfObject.GetInt(PdfName.Std.Q);
                return i == null ? (VariableTextJustification?) null : (VariableTextJustification) i.Value;
            }
            set
            {
                if (Justification == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.Q, value == null ? (int?) null : (int) value.Value);
                RefreshWidgets();
            }
        }

        /// <summary>
        /// Walks up Parent until a field has its own Q. At the root with none it falls back to
        /// LeftJustified.
        /// </summary>
        public VariableTextJustification ActualJustification
        {
            get
            {
                if (Justification != null)
                    return Justification.Value;
                if (Parent is null)
                    return VariableTextJustification.LeftJustified;
                return Parent.ActualJustification;
            }
        }

        public FieldCollection Children => m_children;

        public Field Parent => m_Owner?.Field;

        public EldeRaDocument Doc => m_Owner?.Doc;

        public AcroForm AcroForm => m_Owner?.AcroForm;

        public FieldCollection Owner => m_Owner;

        public FieldWidgetCollection Widgets => m_widgets;

        /// <summary>
        /// The getter reads T once and caches it under NameParsed. The setter ignores an unchanged
        /// name and rejects null or empty names and names the owning collection already finds, then
        /// writes T and the cache together.
        /// </summary>
        public string Name
        {
            get
            {
                if (!NameParsed)
                {
                    NameParsed = true;
                    m_Name = m_PdfObject.GetString(PdfName.Std.T);
                }

                return m_Name;
            }

            set
            {
                if (Name == value)
                    return;
                if (string.IsNullOrEmpty(value))
                    throw new Exception(string.Format(Strings.NameCanNotBeEmpty, GetType().Name));
                if (m_Owner?.FindByName(value) != null)
                    throw new Exception(string.Format(Strings.NameAlreadyExists, typeof(Field).Name, value));
                m_PdfObject.SetStringNotEmpty(PdfName.Std.T, value);
                m_Name = value;
                NameParsed = true;
            }
        }

        public string AlternateName
        {
            get { return m_PdfObject.GetString(PdfName.Std.TU); }
            set
            {
                if (AlternateName == value)
                    return;
                m_PdfObject.SetStringNotEmpty(PdfName.Std.TU, value);
            }
        }

        public string MappingName
        {
            get { return m_PdfObject.GetString(PdfName.Std.TM); }
            set
            {
                if (MappingName == value)
                    return;
                m_PdfObject.SetStringNotEmpty(PdfName.Std.TM, value);
            }
        }

        public TriggerEvents Events
        {
            get
            {
                if (m_event == null)
                    m_event = new TriggerEvents(this);
                return m_event;
            }
        }

        /// <summary>
        /// Raw V entry. Setting it through SetPdfValueAndRefresh clears the cached-value bits, so
        /// the next Value read converts again.
        /// </summary>
        public IPdfObject PdfValue
        {
            get => m_PdfObject.Get<IPdfObject>(PdfName.Std.V);
            set
            {
                if (PdfValue == value)
                    return;
                SetPdfValueAndRefresh(value);
            }
        }

        /// <summary>
        /// Converted view of V. The subclass ConvertFromPdf and ConvertToPdf decide the object
        /// type.
        /// </summary>
        public object Value
        {
            get => GetCustomValue();
            set => SetCustomValue(value);
        }

        /// <summary>
        /// Raw DV entry. Setting it skips RefreshWidgets, since the default value is not drawn.
        /// </summary>
        public IPdfObject PdfDefaultValue
        {
            get => m_PdfObject.Get<IPdfObject>(PdfName.Std.DV);
            set
            {
                if (PdfDefaultValue == value)
                    return;
                SetPdfDefaultValue(value);
            }
        }

        public object DefaultValue
        {
            get => GetCustomDefaultValue();
            set => SetCustomDefaultValue(value);
        }

        /// <summary>
        /// ReadOnly, Required and Export read the effective inherited flags. Setting any of them
        /// writes a full own Ff (see SetFlag).
        /// </summary>
        public bool ReadOnly
        {
            get => HasFlag(FieldFlags.ReadOnly);
            set => SetFlag(FieldFlags.ReadOnly, value);
        }

        public bool Required
        {
            get => HasFlag(FieldFlags.Required);
            set => SetFlag(FieldFlags.Required, value);
        }

        /// <summary>
        /// Inverted view of the NoExport bit.
        /// </summary>
        public bool Export
        {
            get => !HasFlag(FieldFlags.NoExport);
            set => SetFlag(FieldFlags.NoExport, !value);
        }

        public int CalculationIndex
        {
            get => CalcIndex;
            set => CalcIndex = value;
        }

        /// <summary>
        /// True only if a GcProps dictionary exists and has entries. Unlike GcProps, it never
        /// creates one.
        /// </summary>
        public bool HasGcProps
        {
            get
            {
                IPdfDict dict;
                return m_PdfObject.TryGet(PdfName.Std.GcProps, out dict, true) && dict.Count() > 0;
            }
        }

        /// <summary>
        /// Reading this adds an empty GcProps dictionary to the field when none exists, so check
        /// HasGcProps first to leave the field unchanged.
        /// </summary>
        public PdfDict GcProps
        {
            get
            {
                PdfDict dict;
                if (!m_PdfObject.TryGet(PdfName.Std.GcProps, out dict, true))
                {
                    dict = new PdfDict();
                    m_PdfObject.Set(PdfName.Std.GcProps, dict);
                }
                return dict;
            }
        }

        /// <summary>
        /// The "%" in the .NET format multiplies by 100. Example: 0.256 with 1 place and CommaDot
        /// gives pattern "#,0.0%" and the text "25.6%". Places outside 0..10 throw.
        /// </summary>
        public static string FormatPercentValue(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle)
        {
            if (decimalPlaces < 0 || decimalPlaces > 10)
                throw new ArgumentException();
            string format = GetNumberFormatPattern(decimalPlaces, separatorStyle) + "%";
            return value.ToString(format, SeparatorFormats[(int) separatorStyle]);
        }

        /// <summary>
        /// Example: -1234.5, 2 places, CommaDot, ShowParentheses, "$", BeforeNoSpace. The sign is
        /// removed, "#,0.00" gives "1,234.50", the symbol makes "$1,234.50" and the wrap gives
        /// "($1,234.50)". Without ShowParentheses the minus stays and the result is "$-1,234.50".
        /// </summary>
        public static string FormatNumberValue(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle,
            NumberNegativeStyle negativeStyle, string currencySymbol, CurrencySymbolStyle currencySymbolStyle)
        {
            if (decimalPlaces < 0 || decimalPlaces > 10)
                throw new ArgumentException();
            bool parentheses = value < 0d && (negativeStyle & NumberNegativeStyle.ShowParentheses) != 0;
            if (parentheses)
                value = Math.Abs(value);
            string format = GetNumberFormatPattern(decimalPlaces, separatorStyle);
            string text = value.ToString(format, SeparatorFormats[(int) separatorStyle]);
            // A null or empty symbol skips the switch, so currencySymbolStyle has no effect then.
            if (!string.IsNullOrEmpty(currencySymbol))
            {
                switch (currencySymbolStyle)
                {
                    case CurrencySymbolStyle.AfterNoSpace:
                        text += currencySymbol;
                        break;
                    case CurrencySymbolStyle.BeforeNoSpace:
                        text = currencySymbol + text;
                        break;
                    case CurrencySymbolStyle.AfterWithSpace:
                        text = text + " " + currencySymbol;
                        break;
                    case CurrencySymbolStyle.BeforeWithSpace:
                        text = currencySymbol + " " + text;
                        break;
                }
            }
            if (parentheses)
                text = "(" + text + ")";
            return text;
        }

        /// <summary>
        /// Swaps the case of every m, so callers write m for month and M for minute while .NET
        /// reads them the other way round. Example: "mm/dd/yyyy HH:MM" becomes "MM/dd/yyyy HH:mm".
        /// Other letters pass through as .NET format characters.
        /// </summary>
        public static string FormatDateTimeValue(DateTime value, string format)
        {
            var sb = new StringBuilder(format);
            for (int i = 0; i < sb.Length; i++)
            {
                if (sb[i] == 'm')
                    sb[i] = 'M';
                else if (sb[i] == 'M')
                    sb[i] = 'm';
            }
            format = sb.ToString();
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Set by the owning collection. It drives Parent, Doc and AcroForm, and the cast throws if
        /// the value is not a FieldCollection.
        /// </summary>
        object IOwnedObject.Owner
        {
            get => m_Owner;
            set => m_Owner = (FieldCollection) value;
        }

        /// <summary>
        /// Where FormatNumberValue and SetNumberFormat2 put the currency symbol and whether a space
        /// separates it.
        /// </summary>
        public enum CurrencySymbolStyle
        {
            BeforeWithSpace = 0,
            BeforeNoSpace = 1,
            AfterWithSpace = 2,
            AfterNoSpace = 3,
        }

        /// <summary>
        /// The two bits combine: ShowParentheses wraps negatives, and UseRedText makes
        /// SetNumberValue2 draw negatives in red.
        /// </summary>
        [Flags]
        public enum NumberNegativeStyle
        {
            None = 0,
            ShowParentheses = 1,
            UseRedText = 2,
        }

        /// <summary>
        /// The integer values index SeparatorFormats and are passed as numbers in the generated
        /// JavaScript arguments.
        /// </summary>
        public enum NumberSeparatorStyle
        {
            CommaDot = 0,
            Dot = 1,
            DotComma = 2,
            Comma = 3,
            ApostropheDot = 4,
        }

        /// <summary>
        /// Passed as its integer value to the special format and keystroke scripts.
        /// </summary>
        public enum SpecialFormat
        {
            ZipCode = 0,
            ZipCode4 = 1,
            Phone = 2,
            SSN = 3,
        }

        #endregion public

        #region internal

        /// <summary>
        /// Writes the field tree back into its dictionaries. A field with widgets gets an explicit
        /// FT (its inherited one, or Tx when none is found). A field without widgets drops an FT
        /// equal to its parent's effective type.
        /// </summary>
        internal virtual void SyncWidgetTree()
        {
            FieldType? fieldType;
            if (m_widgets.Count > 0)
            {
                fieldType = GetFieldType();
                if (fieldType == null)
                    fieldType = FieldType.Tx;
            }
            else
            {
                fieldType = OwnFieldType;
                if (fieldType != null && Parent != null && fieldType == Parent.GetFieldType())
                    fieldType = null;
            }
            OwnFieldType = fieldType;

            // An own Ff equal to the parent's effective flags is removed; the inherited value is
            // the same, so the effective flags do not change.
            FieldFlags? flags = OwnFlags;
            if (flags != null && Parent != null && flags == Parent.GetFlags())
                flags = null;
            OwnFlags = flags;

            m_PdfObject.SetSilent(PdfName.Std.Parent, Parent);

            // Only widgets the document will write take part in merging and in Kids.
            List<WidgetAnnotation> filteredKids = m_widgets.Where(kid => Doc.ShouldWriteObject(kid)).ToList();
            // The widget that should share this dictionary now, and below, the one that already
            // does.
            Widget2 = FindMergedWidget(filteredKids);
            WidgetAnnotation oldWidget = filteredKids.FirstOrDefault(kid => ReferenceEquals(kid.PdfObject, PdfObject));

            if (!ReferenceEquals(Widget2, oldWidget))
            {
                // Splits a previously merged pair. The old widget gets a fresh dictionary holding
                // the moved annotation keys; when there is no old widget, those keys are only
                // stripped from the field.
                if (WasMixedWithAnnotation)
                {
                    if (oldWidget != null)
                    {
                        var dict = new PdfDictObject();
                        SetExtProps(dict);
                        oldWidget.PdfObject = dict;
                    }
                    else
                        RemoveExtProps();
                }

                // Merges the chosen widget: its entries are copied into the field dictionary, and
                // the widget is pointed at that same dictionary.
                if (Widget2 != null)
                {
                    CopyPropsIntoMergedWidget(Widget2.PdfDict);
                    Widget2.PdfObject = m_PdfObject;
                }
            }

            // The merged widget is the field's own dictionary, so it is not listed in Kids.
            if (Widget2 != null)
                filteredKids.Remove(Widget2);

            bool valueChanged = false;
            int count = 0;
            IPdfArray kidsArr;
            // Kids is kept when it already lists exactly the children, then the widgets, in
            // increasing positions. Example: Kids [c1, w1] with child c1 and widget w1 gives
            // indices 0 then 1, so it stays. Kids [w1, c1] gives c1 at 1 and then w1 at 0, so it
            // is rebuilt.
            if (m_PdfObject.TryGet(PdfName.Std.Kids, out kidsArr, true))
            {
                count = kidsArr.Count();
                valueChanged = count != filteredKids.Count + m_children.Count;
                if (!valueChanged)
                {
                    int prevIndx = -1;
                    foreach (var child in m_children)
                    {
                        int indx = IndexOf(child);
                        if (indx == -1 || indx <= prevIndx)
                        {
                            valueChanged = true;
                            break;
                        }

                        prevIndx = indx;
                    }

                    if (!valueChanged)
                        foreach (var widget in filteredKids)
                        {
                            int indx = IndexOf(widget);
                            if (indx == -1 || indx <= prevIndx)
                            {
                                valueChanged = true;
                                break;
                            }

                            prevIndx = indx;
                        }
                }
            }
            else
                valueChanged = filteredKids.Count + m_children.Count > 0;

            if (valueChanged)
            {
                if (kidsArr == null)
                {
                    kidsArr = new PdfArray();
                    m_PdfObject.Set(PdfName.Std.Kids, kidsArr);
                }

                // The rebuilt order is children first, then widgets, which is the order the check
                // above expects.
                kidsArr.Clear();
                foreach (Field child in m_children)
                {
                    kidsArr.Add(child);
                }
                foreach (WidgetAnnotation widget in filteredKids)
                {
                    kidsArr.Add(widget);
                }
            }

            // Flushes pending Value and DefaultValue assignments before the children are synced.
            ApplyCustomValues();

            // apply to kids
            foreach (var child in m_children)
            {
                child.SyncWidgetTree();
            }

            // Matches an entry that is either the wrapper itself or a reference with the same
            // object id. It scans only the first count entries, the length taken before any
            // rebuild.
            int IndexOf(PdfDictWrapper a)
            {
                for (int i = 0; i < count; i++)
                {
                    var val = kidsArr.GetItem(i);
                    if (val == a || val is IPdfRef aRef && aRef.Ref.ObjID == a.ObjID)
                        return i;
                }
                return -1;
            }
        }

        /// <summary>
        /// Records whether each field in the subtree was merged, then drops the link, so the next
        /// SyncWidgetTree knows a split may be needed.
        /// </summary>
        internal void ClearWidgetLinks()
        {
            WasMixedWithAnnotation = Widget2 != null;
            Widget2 = null;
            foreach (Field child in m_children)
            {
                child.ClearWidgetLinks();
            }
        }

        /// <summary>
        /// Makes every widget of this field regenerate its appearance after a value or layout
        /// change.
        /// </summary>
        private protected void RefreshWidgets()
        {
            foreach (WidgetAnnotation widget in m_widgets)
                widget.InvalidateAppearance();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string GetDefaultAppearance()
        {
            return m_PdfObject.GetString(PdfName.Std.DA);
        }

        /// <summary>
        /// False when the field has no AA dictionary at all.
        /// </summary>
        internal bool HasAdditionalAction(PdfName name)
        {
            if (!m_PdfObject.TryGet(PdfName.Std.AA, out IPdfDict aa, true))
                return false;
            return aa.ContainsKey(name);
        }

        internal void ClearPages()
        {
            foreach (WidgetAnnotation widget in m_widgets)
                widget.Pages.Clear();
        }

        /// <summary>
        /// Tests the effective flags, own or inherited. With none anywhere every bit reads as
        /// unset.
        /// </summary>
        internal bool HasFlag(FieldFlags flag)
        {
            FieldFlags? flags = GetFlags();
            if (flags == null)
                return false;
            return (flags.Value & flag) != 0;
        }

        /// <summary>
        /// Builds the new own Ff from the effective flags, so inherited bits are copied into the
        /// field. Example: parent Ff ReadOnly, child with no Ff, then Required set to true gives
        /// the child ReadOnly|Required.
        /// </summary>
        internal void SetFlag(FieldFlags flag, bool value)
        {
            FieldFlags flags = GetFlags() ?? FieldFlags.None;
            if (value)
                OwnFlags = flags | flag;
            else
                OwnFlags = flags & ~flag;
        }

        /// <summary>
        /// The nearest FT found walking from this field up through Parent, or null when no ancestor
        /// has one.
        /// </summary>
        internal FieldType? GetFieldType()
        {
            Field field = this;
            FieldType? fieldType = field.OwnFieldType;
            while (fieldType == null && field.Parent != null)
            {
                field = field.Parent;
                fieldType = field.OwnFieldType;
            }
            return fieldType;
        }

        /// <summary>
        /// The nearest Ff found the same way. Null means no field in the chain sets flags.
        /// </summary>
        internal FieldFlags? GetFlags()
        {
            Field field = this;
            FieldFlags? flags = field.OwnFlags;
            while (flags == null && field.Parent != null)
            {
                field = field.Parent;
                flags = field.OwnFlags;
            }
            return flags;
        }

        /// <summary>
        /// Hook for subclasses. The base field has no custom object.
        /// </summary>
        internal virtual IPdfObject GetCustomObject()
        {
            return null;
        }

        /// <summary>
        /// Writes back values assigned through Value or DefaultValue. SetPdfValue and
        /// SetPdfDefaultValue clear both bits, so a value is written once and the next read
        /// converts again from the PDF object.
        /// </summary>
        internal void ApplyCustomValues()
        {
            if (CustomValueChanged)
            {
                IPdfObject value = ConvertToPdf(m_CustomValue);
                SetPdfValue(value);
            }
            if (CustomDefaultValueChanged)
            {
                IPdfObject value = ConvertToPdf(m_CustomDefaultValue);
                SetPdfDefaultValue(value);
            }
        }

        private protected virtual object ConvertFromPdf(IPdfObject value)
        {
            return value;
        }

        /// <summary>
        /// Null gives null, which leaves V or DV without a value. A PDF object passes through
        /// unchanged, and anything else goes through IPdfObjectExt.FromObject.
        /// </summary>
        private protected virtual IPdfObject ConvertToPdf(object value)
        {
            if (value == null)
                return null;
            if (value is IPdfObject pdfObject)
                return pdfObject;
            return IPdfObjectExt.FromObject(value);
        }

        /// <summary>
        /// Clears both cached-value bits so a stale converted value is neither returned nor written
        /// back over this one.
        /// </summary>
        internal void SetPdfValue(IPdfObject value)
        {
            m_PdfObject.Set(PdfName.Std.V, value);
            CustomValueParsed = false;
            CustomValueChanged = false;
        }

        private protected virtual void SetPdfValueAndRefresh(IPdfObject value)
        {
            SetPdfValue(value);
            RefreshWidgets();
        }

        private protected virtual void SetPdfDefaultValue(IPdfObject value)
        {
            m_PdfObject.Set(PdfName.Std.DV, value);
            CustomDefaultValueParsed = false;
            CustomDefaultValueChanged = false;
        }

        /// <summary>
        /// Converts V lazily on the first read and caches the result until V is set again.
        /// </summary>
        private protected object GetCustomValue()
        {
            if (!CustomValueParsed)
            {
                m_CustomValue = ConvertFromPdf(PdfValue);
                CustomValueParsed = true;
            }
            return m_CustomValue;
        }

        /// <summary>
        /// The bits are set after the write because SetPdfValueAndRefresh clears them. The result
        /// is that the assigned object is returned as-is and is written again by ApplyCustomValues
        /// during SyncWidgetTree.
        /// </summary>
        private protected void SetCustomValue(object value)
        {
            m_CustomValue = value;
            IPdfObject pdfValue = ConvertToPdf(value);
            SetPdfValueAndRefresh(pdfValue);
            CustomValueParsed = true;
            CustomValueChanged = true;
        }

        private protected object GetCustomDefaultValue()
        {
            if (!CustomDefaultValueParsed)
            {
                m_CustomDefaultValue = ConvertFromPdf(PdfDefaultValue);
                CustomDefaultValueParsed = true;
            }
            return m_CustomDefaultValue;
        }

        /// <summary>
        /// Same order as SetCustomValue, but without refreshing widgets.
        /// </summary>
        private protected void SetCustomDefaultValue(object value)
        {
            m_CustomDefaultValue = value;
            IPdfObject pdfValue = ConvertToPdf(value);
            SetPdfDefaultValue(pdfValue);
            CustomDefaultValueParsed = true;
            CustomDefaultValueChanged = true;
        }

        /// <summary>
        /// Subclasses map the given values to an export value. The base field has none.
        /// </summary>
        internal virtual bool TryGetExportValue(IList<string> values, out IPdfObject value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Installs format and keystroke scripts with arguments "places, style". Example: 2 places
        /// with CommaDot give "AFPercent_Format(2, 0);". Places outside 0..10 throw.
        /// </summary>
        internal void SetPercentFormat2(int decimalPlaces, NumberSeparatorStyle separatorStyle)
        {
            if (decimalPlaces < 0 || decimalPlaces > 10)
                throw new ArgumentException();
            string args = string.Format("{0}, {1}", decimalPlaces, (int) separatorStyle);
            Events.FormatValue = new ActionJavaScript("AFPercent_Format(" + args + ");");
            Events.KeyPress = new ActionJavaScript("AFPercent_Keystroke(" + args + ");");
        }

        internal void SetPercentValue2(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle,
            Action<Field, WidgetAnnotation, string, Color?> drawWidget)
        {
            SetPercentFormat2(decimalPlaces, separatorStyle);
            // V stores the raw fraction with two extra places in Dot style, enough to keep every
            // displayed percent digit. Example: 0.256 with 1 place gives pattern "0.000" and V
            // "0.256", which shows as "25.6%".
            string pdfText = value.ToString(GetNumberFormatPattern(decimalPlaces + 2, NumberSeparatorStyle.Dot), SeparatorFormats[(int) NumberSeparatorStyle.Dot]);
            PdfValue = new PdfString(pdfText);
            // Each flag is cleared only if set, because SetFlag writes a full own Ff and would
            // otherwise copy inherited flags into this field.
            if (HasFlag(FieldFlags.Multiline))
                SetFlag(FieldFlags.Multiline, false);
            if (HasFlag(FieldFlags.RadiosInUnison))
                SetFlag(FieldFlags.RadiosInUnison, false);
            string text = FormatPercentValue(value, decimalPlaces, separatorStyle);
            // Each widget is drawn with the formatted text, then marked so its appearance is not
            // rebuilt automatically over that drawing.
            foreach (WidgetAnnotation widget in m_widgets)
            {
                drawWidget(this, widget, text, null);
                widget.AutoBuildAppearance = false;
            }
        }

        /// <summary>
        /// Folds the space of the With-space styles into the symbol and passes whether it comes
        /// first. Example: "$" with BeforeWithSpace gives "$ " and the arguments 2, 0, 1, 0, "$ ",
        /// true for 2 places, CommaDot, ShowParentheses.
        /// </summary>
        internal void SetNumberFormat2(int decimalPlaces, NumberSeparatorStyle separatorStyle, NumberNegativeStyle negativeStyle,
            string currencySymbol, CurrencySymbolStyle currencySymbolStyle)
        {
            if (decimalPlaces < 0 || decimalPlaces > 10)
                throw new ArgumentException();
            bool prepend = false;
            if (!string.IsNullOrEmpty(currencySymbol))
            {
                prepend = currencySymbolStyle == CurrencySymbolStyle.BeforeNoSpace || currencySymbolStyle == CurrencySymbolStyle.BeforeWithSpace;
                if (currencySymbolStyle == CurrencySymbolStyle.AfterWithSpace || currencySymbolStyle == CurrencySymbolStyle.BeforeWithSpace)
                {
                    if (prepend)
                        currencySymbol += " ";
                    else
                        currencySymbol = " " + currencySymbol;
                }
            }
            // The symbol is escaped so a quote or backslash in it cannot end the JavaScript
            // string. A null symbol formats as an empty string inside the quotes.
            string args = string.Format("{0}, {1}, {2}, 0, \"{3}\", {4}",
                decimalPlaces, (int) separatorStyle, (int) negativeStyle, EscapeJsString(currencySymbol), prepend ? "true" : "false");
            Events.FormatValue = new ActionJavaScript("AFNumber_Format(" + args + ");");
            Events.KeyPress = new ActionJavaScript("AFNumber_Keystroke(" + args + ");");
        }

        internal void SetNumberValue2(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle, NumberNegativeStyle negativeStyle,
            string currencySymbol, CurrencySymbolStyle currencySymbolStyle, Action<Field, WidgetAnnotation, string, Color?> drawWidget)
        {
            SetNumberFormat2(decimalPlaces, separatorStyle, negativeStyle, currencySymbol, currencySymbolStyle);
            // V holds a plain number: Dot style, no parentheses and no symbol. Example: -1234.5
            // with 2 places gives "-1234.50", while the widgets show the fully styled text.
            string pdfText = FormatNumberValue(value, decimalPlaces, NumberSeparatorStyle.Dot, NumberNegativeStyle.None, null, CurrencySymbolStyle.AfterNoSpace);
            PdfValue = new PdfString(pdfText);
            if (HasFlag(FieldFlags.Multiline))
                SetFlag(FieldFlags.Multiline, false);
            if (HasFlag(FieldFlags.RadiosInUnison))
                SetFlag(FieldFlags.RadiosInUnison, false);
            string text = FormatNumberValue(value, decimalPlaces, separatorStyle, negativeStyle, currencySymbol, currencySymbolStyle);
            Color? textColor = null;
            // Red is chosen only for a negative value with UseRedText; otherwise the drawing
            // callback gets null.
            if (value < 0d && (negativeStyle & NumberNegativeStyle.UseRedText) != 0)
                textColor = Color.Red;
            foreach (WidgetAnnotation widget in m_widgets)
            {
                drawWidget(this, widget, text, textColor);
                widget.AutoBuildAppearance = false;
            }
        }

        /// <summary>
        /// An empty format throws. The format is escaped and quoted as the single script argument,
        /// with the same string in both scripts.
        /// </summary>
        internal void SetDateFormat2(string format)
        {
            if (string.IsNullOrEmpty(format))
                throw new ArgumentException();
            string args = "\"" + EscapeJsString(format) + "\"";
            Events.FormatValue = new ActionJavaScript("AFDate_FormatEx(" + args + ");");
            Events.KeyPress = new ActionJavaScript("AFDate_KeystrokeEx(" + args + ");");
        }

        /// <summary>
        /// V holds the formatted text itself, produced with the m and M swap of
        /// FormatDateTimeValue.
        /// </summary>
        internal void SetDateValue2(DateTime value, string format, Action<Field, WidgetAnnotation, string, Color?> drawWidget)
        {
            SetDateFormat2(format);
            string text = FormatDateTimeValue(value, format);
            PdfValue = new PdfString(text);
            if (HasFlag(FieldFlags.Multiline))
                SetFlag(FieldFlags.Multiline, false);
            if (HasFlag(FieldFlags.RadiosInUnison))
                SetFlag(FieldFlags.RadiosInUnison, false);
            foreach (WidgetAnnotation widget in m_widgets)
            {
                drawWidget(this, widget, text, null);
                widget.AutoBuildAppearance = false;
            }
        }

        internal void SetTimeFormat2(string format)
        {
            if (string.IsNullOrEmpty(format))
                throw new ArgumentException();
            string args = "\"" + EscapeJsString(format) + "\"";
            Events.FormatValue = new ActionJavaScript("AFTime_FormatEx(" + args + ");");
            Events.KeyPress = new ActionJavaScript("AFTime_KeystrokeEx(" + args + ");");
        }

        internal void SetTimeValue2(DateTime value, string format, Action<Field, WidgetAnnotation, string, Color?> drawWidget)
        {
            SetTimeFormat2(format);
            string text = FormatDateTimeValue(value, format);
            PdfValue = new PdfString(text);
            if (HasFlag(FieldFlags.Multiline))
                SetFlag(FieldFlags.Multiline, false);
            if (HasFlag(FieldFlags.RadiosInUnison))
                SetFlag(FieldFlags.RadiosInUnison, false);
            foreach (WidgetAnnotation widget in m_widgets)
            {
                drawWidget(this, widget, text, null);
                widget.AutoBuildAppearance = false;
            }
        }

        /// <summary>
        /// Example: Phone gives "AFSpecial_Format(2);" and "AFSpecial_Keystroke(2);".
        /// </summary>
        internal void SetSpecialFormat2(SpecialFormat format)
        {
            string args = string.Format("{0}", (int) format);
            Events.FormatValue = new ActionJavaScript("AFSpecial_Format(" + args + ");");
            Events.KeyPress = new ActionJavaScript("AFSpecial_Keystroke(" + args + ");");
        }

        /// <summary>
        /// The value is stored and drawn exactly as given. Only the scripts carry the special
        /// format.
        /// </summary>
        internal void SetSpecialValue(string value, SpecialFormat format, Action<Field, WidgetAnnotation, string, Color?> drawWidget)
        {
            SetSpecialFormat2(format);
            PdfValue = new PdfString(value);
            if (HasFlag(FieldFlags.Multiline))
                SetFlag(FieldFlags.Multiline, false);
            if (HasFlag(FieldFlags.RadiosInUnison))
                SetFlag(FieldFlags.RadiosInUnison, false);
            foreach (WidgetAnnotation widget in m_widgets)
            {
                drawWidget(this, widget, value, null);
                widget.AutoBuildAppearance = false;
            }
        }

        /// <summary>
        /// Own FT entry only, with no inheritance. Assigning an equal value writes nothing.
        /// </summary>
        internal FieldType? OwnFieldType
        {
            get => m_PdfObject.GetEnum<FieldType>(PdfName.Std.FT, null);
            set
            {
                if (OwnFieldType == value)
                    return;
                m_PdfObject.SetEnumName<FieldType>(PdfName.Std.FT, value, null);
            }
        }

        /// <summary>
        /// Own Ff entry only, with no inheritance. Null means the field inherits its flags.
        /// </summary>
        internal FieldFlags? OwnFlags
        {
            get
            {
                var i = m_PdfObject.GetInt(PdfName.Std.Ff);
                return i == null ? (FieldFlags?) null : (FieldFlags) i.Value;
            }
            set
            {
                if (OwnFlags == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.Ff, value == null ? (int?) null : (int) value.Value);
            }
        }

        /// <summary>
        /// MaxLen read with 0 as the default when the entry is absent. A change refreshes the
        /// widgets' appearances.
        /// </summary>
        internal int MaxLength
        {
            get => m_PdfObject.GetInt(PdfName.Std.MaxLen, 0);
            set
            {
                if (MaxLength == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.MaxLen, value, 0);
                RefreshWidgets();
            }
        }

        #endregion internal

        #region private

        /// <summary>
        ///     set to true when m_Name is retrieved from PdfObject.
        /// </summary>
        private protected bool NameParsed
        {
            get => BitFlags.Get(m_PdfFlags, c_flgNameParsed);
            set => BitFlags.Set(ref m_PdfFlags, c_flgNameParsed, value);
        }

        /// <summary>
        /// These bits live in m_PdfFlags, which the base class owns. The constants below choose the
        /// bits.
        /// </summary>
        private protected bool CustomValueParsed
        {
            get => BitFlags.Get(m_PdfFlags, c_flgCustomValueParsed);
            set => BitFlags.Set(ref m_PdfFlags, c_flgCustomValueParsed, value);
        }

        private protected bool CustomDefaultValueParsed
        {
            get => BitFlags.Get(m_PdfFlags, c_flgCustomDefaultValueParsed);
            set => BitFlags.Set(ref m_PdfFlags, c_flgCustomDefaultValueParsed, value);
        }

        private protected bool CustomValueChanged
        {
            get => BitFlags.Get(m_PdfFlags, c_flgCustomValueChanged);
            set => BitFlags.Set(ref m_PdfFlags, c_flgCustomValueChanged, value);
        }

        private protected bool CustomDefaultValueChanged
        {
            get => BitFlags.Get(m_PdfFlags, c_flgCustomDefaultValueChanged);
            set => BitFlags.Set(ref m_PdfFlags, c_flgCustomDefaultValueChanged, value);
        }

        private protected bool WasMixedWithAnnotation
        {
            get => BitFlags.Get(m_PdfFlags, c_flgWasMixedWithAnnotation);
            set => BitFlags.Set(ref m_PdfFlags, c_flgWasMixedWithAnnotation, value);
        }

        /// <summary>
        /// One bit per state. Field does not use 0x0001 here.
        /// </summary>
        private protected const int c_flgCustomValueParsed = 0x0002;
        private protected const int c_flgCustomDefaultValueParsed = 0x0004;
        private protected const int c_flgCustomValueChanged = 0x0008;
        private protected const int c_flgCustomDefaultValueChanged = 0x0010;
        private protected const int c_flgWasMixedWithAnnotation = 0x0020;
        private protected const int c_flgNameParsed = 0x0040;
        /// <summary>
        /// Equal to the highest bit Field takes. Further bits in m_PdfFlags must lie above it.
        /// </summary>
        private protected const int c_flgMax = 0x0040;

        
        /// <summary>
        /// Annotation keys moved between a merged field dictionary and a separate widget dictionary
        /// when the pair is split.
        /// </summary>
        private static readonly PdfName[] s_propsToMove = new PdfName[]
        {
            PdfName.Std.Type, PdfName.Std.Subtype, PdfName.Std.Rect, PdfName.Std.Contents, PdfName.Std.NM, PdfName.Std.F,
            PdfName.Std.C,
            PdfName.Std.AS, PdfName.Std.StructParent, PdfName.Std.AF, PdfName.Std.AP, PdfName.Std.Border, PdfName.Std.BS, PdfName.Std.CA,
            PdfName.Std.Rotate, PdfName.Std.M, PdfName.Std.OC, PdfName.Std.P, PdfName.Std.H, PdfName.Std.MK,
            PdfName.Std.A, PdfName.Std.DA, PdfName.Std.Q
        };

        /// <summary>
        /// Annotation event keys inside AA that move with the widget. The field trigger keys K, F,
        /// V and C are not listed, so they stay with the field.
        /// </summary>
        private static readonly PdfName[] s_eventProps = new PdfName[]
            { PdfName.Std.E, PdfName.Std.X, PdfName.Std.D, PdfName.Std.U, 
                PdfName.Std.Fo, PdfName.Std.Bl,  PdfName.Std.PO, PdfName.Std.PC, PdfName.Std.PV, PdfName.Std.PI };

        /// <summary>
        /// Merges only outside linearized saves and only with exactly one written widget. A widget
        /// not yet loaded qualifies; a loaded one qualifies only if it already has this field's
        /// object id.
        /// </summary>
        private WidgetAnnotation FindMergedWidget(List<WidgetAnnotation> widgets)
        {
            if (Doc.IsLinearizedSave)
                return null;
            if (widgets.Count != 1)
                return null;
            WidgetAnnotation widget = widgets[0];
            if (!((PdfWrapperBase) widget).IsLoaded)
                return widget;
            if (!(ObjID == widget.ObjID))
                return null;
            return widget;
        }

        /// <summary>
        /// Used when there is no separate widget to receive the annotation keys, so they are simply
        /// dropped from the field.
        /// </summary>
        private void RemoveExtProps()
        {
            foreach (PdfName name in s_propsToMove)
                m_PdfObject.Remove(name);
            if (m_PdfObject.TryGet(PdfName.Std.AA, out IPdfDict aa, true))
            {
                foreach (PdfName name in s_eventProps)
                    aa.Remove(name);
            }
        }

        /// <summary>
        /// Moves each present annotation key, and each annotation event in AA, out of the field
        /// into the given dictionary. The target AA is created only when the first event is found.
        /// </summary>
        private void SetExtProps(IPdfDict dict)
        {
            foreach (PdfName name in s_propsToMove)
            {
                if (m_PdfObject.TryGetValue(name, out IPdfObject value))
                {
                    dict.Set(name, value);
                    m_PdfObject.Remove(name);
                }
            }
            if (m_PdfObject.TryGet(PdfName.Std.AA, out IPdfDict aa, true))
            {
                IPdfDict targetAA = null;
                foreach (PdfName name in s_eventProps)
                {
                    if (aa.TryGetValue(name, out IPdfObject value))
                    {
                        if (targetAA == null)
                        {
                            targetAA = dict.Get<IPdfDict>(PdfName.Std.AA, true);
                            if (targetAA == null)
                            {
                                targetAA = new PdfDict();
                                dict.Set(PdfName.Std.AA, targetAA);
                            }
                        }
                        targetAA.Set(name, value);
                        aa.Remove(name);
                    }
                }
            }
        }

        /// <summary>
        /// Widget entries overwrite field entries, except AA, which is merged key by key so the
        /// field's own trigger actions survive.
        /// </summary>
        private void CopyPropsIntoMergedWidget(IPdfDict dict)
        {
            foreach (KeyValuePair<PdfName, IPdfObject> entry in dict.Dict)
            {
                if (entry.Key != PdfName.Std.AA)
                    m_PdfObject.Set(entry.Key, entry.Value);
            }
            if (dict.TryGet(PdfName.Std.AA, out IPdfDict srcAA, true))
            {
                IPdfDict aa = m_PdfObject.Get<IPdfDict>(PdfName.Std.AA, true);
                if (aa == null)
                {
                    aa = new PdfDict();
                    m_PdfObject.Set(PdfName.Std.AA, aa);
                }
                foreach (KeyValuePair<PdfName, IPdfObject> entry in srcAA.Dict)
                    aa.Set(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// Grouping only for the styles that have a group separator. Example: 2 places with
        /// CommaDot give "#,0.00", and with Dot give "0.00".
        /// </summary>
        private static string GetNumberFormatPattern(int decimalPlaces, NumberSeparatorStyle separatorStyle)
        {
            string pattern = "0";
            switch (separatorStyle)
            {
                case NumberSeparatorStyle.CommaDot:
                case NumberSeparatorStyle.DotComma:
                case NumberSeparatorStyle.ApostropheDot:
                    pattern = "#,0";
                    break;
            }
            if (decimalPlaces > 0)
                pattern = pattern + "." + new string('0', decimalPlaces);
            return pattern;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslash added before each
        /// quote is not doubled in turn. Example: a"b\c becomes a\"b\\c. Null stays null.
        /// </summary>
        private static string EscapeJsString(string text)
        {
            return text?.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Compares object ids from the field itself up to the root, so a kid that points back into
        /// its own ancestry is detected.
        /// </summary>
        private static bool IsAncestorDict(Field field, IPdfRef kidRef)
        {
            for (Field f = field; f != null; f = f.Parent)
            {
                if (f.ObjID == kidRef.Ref.ObjID)
                    return true;
            }
            return false;
        }

        #endregion private
    }
}
