/*
 * Models the sections of a banded report, a style wrapper and a stylesheet list, and adds a lookup
 * class for barcode error strings. Each section class fixes its kind in the base constructor and
 * sets a starting height. Its properties read and write fields declared on Section, so they add no
 * storage of their own. Style stores nothing itself: every getter and setter goes straight to one
 * wrapped MivoVia rule, with null standing for "inherit". StyleSheet exposes the report's MivoVia
 * stylesheet as a list, hands out a new Style on each indexer read, and raises Changed after most
 * mutations.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.SectionReportModel {
    [DescriptionRes("Desc_ReportHeader")]
    public class ReportHeader : Section {
        /// <summary>
        /// The height is set through the Height property, so the base setter's logic runs.
        /// GroupHeader and GroupFooter instead write m_height directly and bypass it.
        /// </summary>
        public ReportHeader() : base(GrapeCity.QuaveRen.Document.Section.SectionType.ReportHeader) {
            Height = SectionCollection.DEFAULT_REPORTHF_HEIGHT;
        }

        [DescriptionRes("Desc_ReportHeader_NewPage")]
        [Category("Data")]
        [DefaultValue(NewPage.None)]
        public NewPage NewPage {
            get { return m_newPage; }
            set { m_newPage = value; }
        }

        /// <summary>
        /// This hides base.Height only to give it a resource-keyed default attribute and a Layout
        /// category. Get and set forward to the base, so the value is stored in the same place for
        /// every section type.
        /// </summary>
        [GrapeCity.QuaveRen.General.ResDefaultValue("DefaultReportHeaderFooterHeight", typeof(float))]
        [Category("Layout")]
        [DescriptionRes("Desc_Section_Height")]
        public new float Height {
            get { return base.Height; }
            set { base.Height = value; }
        }
    }

    [DescriptionRes("Desc_ReportFooter")]
    public class ReportFooter : Section {
        /// <summary>
        /// Like ReportHeader, this sets the starting height through the property rather than the
        /// field.
        /// </summary>
        public ReportFooter() : base(GrapeCity.QuaveRen.Document.Section.SectionType.ReportFooter) {
            Height = SectionCollection.DEFAULT_REPORTHF_HEIGHT;
        }

        [Category("Data")]
        [DefaultValue(NewPage.None)]
        [DescriptionRes("Desc_ReportFooter_NewPage")]
        public NewPage NewPage {
            get { return m_newPage; }
            set { m_newPage = value; }
        }

        /// <summary>
        /// This flag is stored in a base field; the section class only exposes it to the designer.
        /// </summary>
        [DefaultValue(false)]
        [DescriptionRes("Desc_ReportFooter_PrintAtBottom")]
        [Category("Behavior")]
        public bool PrintAtBottom {
            get { return m_bPrintAtBottom; }
            set { m_bPrintAtBottom = value; }
        }

        [DefaultValue(false)]
        [DescriptionRes("Desc_ReportFooter_KeepTogether")]
        [Category("Behavior")]
        public bool KeepTogether {
            get { return m_bKeepTogether; }
            set { m_bKeepTogether = value; }
        }

        [Category("Layout")]
        [GrapeCity.QuaveRen.General.ResDefaultValue("DefaultReportHeaderFooterHeight", typeof(float))]
        [DescriptionRes("Desc_Section_Height")]
        public new float Height {
            get { return base.Height; }
            set { base.Height = value; }
        }
    }

    [DescriptionRes("Desc_GroupHeader")]
    public class GroupHeader : Section {
        public GroupHeader() : base(GrapeCity.QuaveRen.Document.Section.SectionType.GroupHeader) {
            // This writes the base field directly, so the base Height setter's logic does not run
            // for the starting value, unlike ReportHeader and PageHeader.
            m_height = SectionCollection.DEFAULT_GROUPHF_HEIGHT;
        }

        [DescriptionRes("Desc_GroupHeader_NewPage")]
        [Category("Data")]
        [DefaultValue(NewPage.None)]
        public NewPage NewPage {
            get { return m_newPage; }
            set { m_newPage = value; }
        }

        /// <summary>
        /// The designer default is given as a type plus the string "None", which the attribute
        /// converts to the enum value.
        /// </summary>
        [DescriptionRes("Desc_GroupHeader_GroupKeepTogether")]
        [Category("Behavior")]
        [DefaultValue(typeof(GroupKeepTogether), "None")]
        public GroupKeepTogether GroupKeepTogether {
            get { return m_grpKeepTogether; }
            set { m_grpKeepTogether = value; }
        }

        [DescriptionRes("Desc_GroupHeader_ColumnGroupKeepTogether")]
        [Category("Behavior")]
        [DefaultValue(false)]
        public bool ColumnGroupKeepTogether {
            get { return m_columnGrpKeepTogether; }
            set { m_columnGrpKeepTogether = value; }
        }

        [Category("Data")]
        [DescriptionRes("Desc_GroupHeader_NewColumn")]
        [DefaultValue(NewColumn.None)]
        public NewColumn NewColumn {
            get { return m_newColumn; }
            set { m_newColumn = value; }
        }

        [Category("Behavior")]
        [DescriptionRes("Desc_GroupHeader_RepeatStyle")]
        [DefaultValue(typeof(RepeatStyle), "None")]
        public RepeatStyle RepeatStyle {
            get { return m_repeatStyle; }
            set { m_repeatStyle = value; }
        }

        /// <summary>
        /// There is no setter, so this only reflects whatever the base m_bIsRepeating field holds.
        /// Browsable(false) keeps it out of the property grid.
        /// </summary>
        [Browsable(false)]
        public bool IsRepeating {
            get { return m_bIsRepeating; }
        }

        /// <summary>
        /// The converter is named by an assembly-qualified string rather than a typeof, so the
        /// design-time type is only resolved when a designer asks for it. A null field name is the
        /// declared default.
        /// </summary>
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DefaultValue((string)null)]
        [DescriptionRes("Desc_GroupHeader_DataField")]
        [Category("Data")]
        public string DataField {
            get { return m_dataField; }
            set { m_dataField = value; }
        }

        [Category("Behavior")]
        [DefaultValue(false)]
        [DescriptionRes("Desc_GroupHeader_UnderlayNext")]
        public bool UnderlayNext {
            get { return m_bUnderlayNext; }
            set { m_bUnderlayNext = value; }
        }

        /// <summary>
        /// This defaults to true, unlike the other boolean flags in this class, which default to
        /// false.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [DescriptionRes("Desc_GroupHeader_ColumnLayout")]
        public bool ColumnLayout {
            get { return m_bColumnLayout; }
            set { m_bColumnLayout = value; }
        }

        [Category("Behavior")]
        [DefaultValue(false)]
        [DescriptionRes("Desc_GroupHeader_KeepTogether")]
        public bool KeepTogether {
            get { return m_bKeepTogether; }
            set { m_bKeepTogether = value; }
        }

        [GrapeCity.QuaveRen.General.ResDefaultValue("DefaultGroupHeaderFooterHeight", typeof(float))]
        [DescriptionRes("Desc_Section_Height")]
        [Category("Layout")]
        public new float Height {
            get { return base.Height; }
            set { base.Height = value; }
        }
    }

    public class GroupFooter : Section {
        public GroupFooter() : base(GrapeCity.QuaveRen.Document.Section.SectionType.GroupFooter) {
            // This sets the field directly, bypassing the Height setter, in the same way as
            // GroupHeader.
            m_height = SectionCollection.DEFAULT_GROUPHF_HEIGHT;
        }

        /// <summary>
        /// Unlike in the header classes, NewPage here is listed under Behavior rather than Data.
        /// Only the designer grouping differs; the storage is the same base field.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(NewPage.None)]
        [DescriptionRes("Desc_GroupFooter_NewPage")]
        public NewPage NewPage {
            get { return m_newPage; }
            set { m_newPage = value; }
        }

        [Category("Behavior")]
        [DescriptionRes("Desc_GroupFooter_NewColumn")]
        [DefaultValue(NewColumn.None)]
        public NewColumn NewColumn {
            get { return m_newColumn; }
            set { m_newColumn = value; }
        }

        [Category("Behavior")]
        [DefaultValue(false)]
        [DescriptionRes("Desc_GroupFooter_PrintAtBottom")]
        public bool PrintAtBottom {
            get { return m_bPrintAtBottom; }
            set { m_bPrintAtBottom = value; }
        }

        [Category("Behavior")]
        [DescriptionRes("Desc_GroupFooter_ColumnLayout")]
        [DefaultValue(true)]
        public bool ColumnLayout {
            get { return m_bColumnLayout; }
            set { m_bColumnLayout = value; }
        }

        [Category("Behavior")]
        [DescriptionRes("Desc_GroupFooter_KeepTogether")]
        [DefaultValue(false)]
        public bool KeepTogether {
            get { return m_bKeepTogether; }
            set { m_bKeepTogether = value; }
        }

        [GrapeCity.QuaveRen.General.ResDefaultValue("DefaultGroupHeaderFooterHeight", typeof(float))]
        [Category("Layout")]
        [DescriptionRes("Desc_Section_Height")]
        public new float Height {
            get { return base.Height; }
            set { base.Height = value; }
        }
    }

    [DescriptionRes("Desc_PageHeader")]
    public class PageHeader : Section {
        /// <summary>
        /// The page header and footer share one height constant, which is different from the report
        /// and group constants.
        /// </summary>
        public PageHeader() : base(GrapeCity.QuaveRen.Document.Section.SectionType.PageHeader) {
            Height = SectionCollection.DEFAULT_PAGEHF_HEIGHT;
        }

        [GrapeCity.QuaveRen.General.ResDefaultValue("DefaultPageHeaderFooterHeight", typeof(float))]
        [Category("Layout")]
        [DescriptionRes("Desc_Section_Height")]
        public new float Height {
            get { return base.Height; }
            set { base.Height = value; }
        }
    }

    [DescriptionRes("Desc_PageFooter")]
    public class PageFooter : Section {
        public PageFooter() : base(GrapeCity.QuaveRen.Document.Section.SectionType.PageFooter) {
            Height = SectionCollection.DEFAULT_PAGEHF_HEIGHT;
        }

        [GrapeCity.QuaveRen.General.ResDefaultValue("DefaultPageHeaderFooterHeight", typeof(float))]
        [Category("Layout")]
        [DescriptionRes("Desc_Section_Height")]
        public new float Height {
            get { return base.Height; }
            set { base.Height = value; }
        }
    }

    [DescriptionRes("Desc_Detail")]
    public class Detail : Section {
        /// <summary>
        /// No height is assigned here, so a Detail keeps whatever height the base constructor
        /// leaves.
        /// </summary>
        public Detail() : base(GrapeCity.QuaveRen.Document.Section.SectionType.Detail) { }

        [DefaultValue(false)]
        [Category("Behavior")]
        [DescriptionRes("Desc_Detail_KeepTogether")]
        public bool KeepTogether {
            get { return m_bKeepTogether; }
            set { m_bKeepTogether = value; }
        }

        [Category("Behavior")]
        [DescriptionRes("Desc_Detail_RepeatToFill")]
        [DefaultValue(false)]
        public bool RepeatToFill {
            // This is the only property in this group backed by a field named with a leading
            // underscore rather than the m_ prefix.
            get { return _repeatToFill; }
            set { _repeatToFill = value; }
        }

        [Category("Data")]
        [DescriptionRes("Desc_Detail_NewPage")]
        [DefaultValue(NewPage.None)]
        public NewPage NewPage {
            get { return m_newPage; }
            set { m_newPage = value; }
        }

        [Category("Data")]
        [DescriptionRes("Desc_Detail_NewColumn")]
        [DefaultValue(NewColumn.None)]
        public NewColumn NewColumn {
            get { return m_newColumn; }
            set { m_newColumn = value; }
        }

        [Category("Data")]
        [DescriptionRes("Desc_Detail_ColumnCount")]
        [DefaultValue(1)]
        public int ColumnCount {
            get { return m_columnCount; }
            set {
                // Values below 1 are rejected with an exception rather than clamped. For example,
                // 0 throws, and 3 is stored as is.
                if (value < 1)
                    throw new ArgumentOutOfRangeException(Resources.SectionException4);
                m_columnCount = value;
            }
        }

        [Category("Behavior")]
        [DefaultValue(ColumnDirection.DownAcross)]
        [DescriptionRes("Desc_Detail_ColumnDirection")]
        public ColumnDirection ColumnDirection {
            get { return m_colDirection; }
            set { m_colDirection = value; }
        }

        [DefaultValue(0f)]
        [Category("Data")]
        [DescriptionRes("Desc_Detail_ColumnSpacing")]
        public float ColumnSpacing {
            get { return m_columnSpacing; }
            set {
                // Negative spacing is clamped instead of rejected, which differs from ColumnCount.
                // For example, setting -5 stores 0, and 12.5 is stored unchanged.
                if (value < 0f) {
                    m_columnSpacing = 0f;
                    return;
                }
                m_columnSpacing = value;
            }
        }
    }

    /// <summary>
    /// The nullable object properties follow one pattern: a null result means the rule inherits
    /// that setting, and assigning null switches the rule back to inheriting. Most members cast the
    /// rule to MivoVia.StyleSheetRule, so the wrapped rule must be of that concrete type or those
    /// casts throw.
    /// </summary>
    public class Style {
        private readonly MivoVia.IStyleSheetRule m_rule;

        internal Style(MivoVia.IStyleSheetRule rule) {
            m_rule = rule;
        }

        /// <summary>
        /// A new wrapper is built on each read, so two reads of Parent are never the same
        /// reference. The root rule returns null.
        /// </summary>
        public Style Parent {
            get {
                if (m_rule.ParentStyleSheetRule != null)
                    return new Style(m_rule.ParentStyleSheetRule);
                return null;
            }
        }

        public string Name {
            get { return m_rule.ClassName; }
        }

        public string Value {
            get { return m_rule.CSSText; }
            set { m_rule.CSSText = value; }
        }

        public object FontName {
            get {
                // Null is returned only when the rule is flagged as inheriting the family. The
                // setter takes the value with an "as string" cast, so any non-string value is
                // passed on as null.
                if (((MivoVia.StyleSheetRule)m_rule).InheritsFontFamily)
                    return null;
                return m_rule.FontFamily;
            }
            set { m_rule.FontFamily = value as string; }
        }

        public object FontSize {
            get {
                if (((MivoVia.StyleSheetRule)m_rule).InheritsFontSize)
                    return null;
                return m_rule.FontSize;
            }
            // Null turns on the inherit flag instead of clearing the size. Otherwise the value is
            // unboxed as float, so a boxed double or int throws InvalidCastException even when the
            // number would fit.
            set {
                MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
                if (value == null) {
                    rule.InheritsFontSize = true;
                    return;
                }
                m_rule.FontSize = (float)value;
            }
        }

        public object FontBold {
            get {
                if (((MivoVia.StyleSheetRule)m_rule).InheritsFontWeight)
                    return null;
                // This is true only for the Bold weight; any other explicit weight reads as false.
                return m_rule.FontWeight == MivoVia.ddFontWeightTypes.Bold;
            }
            set {
                MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
                if (value == null) {
                    rule.FontWeight = MivoVia.ddFontWeightTypes.Inherit;
                    return;
                }
                // Setting false writes Normal, so any other weight the rule held is replaced.
                rule.FontWeight = (bool)value ? MivoVia.ddFontWeightTypes.Bold : MivoVia.ddFontWeightTypes.Normal;
            }
        }

        public object FontItalic {
            get {
                if (((MivoVia.StyleSheetRule)m_rule).InheritsFontStyle)
                    return null;
                // This tests only the Italic bit of the style flags. The setter replaces the whole
                // FontStyle value, so any other bits are lost when it writes.
                return (m_rule.FontStyle & MivoVia.ddFontStyleTypes.Italic) != 0;
            }
            set {
                MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
                if (value == null) {
                    rule.FontStyle = MivoVia.ddFontStyleTypes.Inherit;
                    return;
                }
                rule.FontStyle = (bool)value ? MivoVia.ddFontStyleTypes.Italic : MivoVia.ddFontStyleTypes.Normal;
            }
        }

        /// <summary>
        /// Underline and strikethrough share the rule's single TextDecoration value and its single
        /// inherit flag. Setting either property to null therefore makes both inherit.
        /// </summary>
        public object FontUnderline {
            get {
                if (((MivoVia.StyleSheetRule)m_rule).InheritsTextDecoration)
                    return null;
                return (m_rule.TextDecoration & MivoVia.ddTextDecorationTypes.Underline) != 0;
            }
            set {
                MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
                if (value == null) {
                    rule.TextDecoration = MivoVia.ddTextDecorationTypes.Inherit;
                    return;
                }
                // The current strikethrough bit is read first and carried over, so changing
                // underline leaves strikethrough alone. For example, with Underline|Linethrough
                // set, assigning false gives None, then adds Linethrough back, and Linethrough is
                // stored.
                MivoVia.ddTextDecorationTypes current = m_rule.TextDecoration;
                MivoVia.ddTextDecorationTypes decoration = (bool)value ? MivoVia.ddTextDecorationTypes.Underline : MivoVia.ddTextDecorationTypes.None;
                if ((current & MivoVia.ddTextDecorationTypes.Linethrough) != 0)
                    decoration |= MivoVia.ddTextDecorationTypes.Linethrough;
                rule.TextDecoration = decoration;
            }
        }

        public object FontStrikeThrough {
            get {
                if (((MivoVia.StyleSheetRule)m_rule).InheritsTextDecoration)
                    return null;
                return (m_rule.TextDecoration & MivoVia.ddTextDecorationTypes.Linethrough) != 0;
            }
            set {
                MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
                if (value == null) {
                    rule.TextDecoration = MivoVia.ddTextDecorationTypes.Inherit;
                    return;
                }
                // This mirrors FontUnderline: the underline bit is carried over. For example, with
                // only Underline set, assigning true gives Linethrough|Underline.
                MivoVia.ddTextDecorationTypes current = m_rule.TextDecoration;
                MivoVia.ddTextDecorationTypes decoration = (bool)value ? MivoVia.ddTextDecorationTypes.Linethrough : MivoVia.ddTextDecorationTypes.None;
                if ((current & MivoVia.ddTextDecorationTypes.Underline) != 0)
                    decoration |= MivoVia.ddTextDecorationTypes.Underline;
                rule.TextDecoration = decoration;
            }
        }

        public object FontVertical {
            get {
                if (((MivoVia.StyleSheetRule)m_rule).InheritsFontVertical)
                    return null;
                // This reads as true only for the True marker; the False marker reads as false.
                return m_rule.DdVerticalFont == MivoVia.ddVerticalFontStyles.True;
            }
            set {
                MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
                if (value == null) {
                    rule.DdVerticalFont = MivoVia.ddVerticalFontStyles.Inherit;
                    return;
                }
                rule.DdVerticalFont = (bool)value ? MivoVia.ddVerticalFontStyles.True : MivoVia.ddVerticalFontStyles.False;
            }
        }

        public object BackColor {
            get {
                MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
                if (rule.InheritsBackColor)
                    return null;
                // The getter returns a boxed Color. The setter turns null into Color.Empty rather
                // than setting an inherit flag, and unboxes anything else as Color, so other types
                // throw.
                return rule.BackColor;
            }
            set { m_rule.BackColor = value == null ? Color.Empty : (Color)value; }
        }

        public object ForeColor {
            get {
                MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
                if (rule.InheritsForeColor)
                    return null;
                return rule.ForeColor;
            }
            // Like BackColor, a null assignment stores Color.Empty, and a non-null value must be a
            // boxed Color.
            set { m_rule.ForeColor = value == null ? Color.Empty : (Color)value; }
        }

        public object Alignment {
            get {
                MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
                if (rule.InheritsTextAlign)
                    return null;
                // Center, Right and Justify map one to one. Left and any other stored value fall
                // to the default branch and read as Left.
                switch (rule.TextAlign) {
                    case MivoVia.ddTextAlignTypes.Center:
                        return GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
                    case MivoVia.ddTextAlignTypes.Right:
                        return GrapeCity.QuaveRen.Drawing.TextAlignment.Right;
                    case MivoVia.ddTextAlignTypes.Justify:
                        return GrapeCity.QuaveRen.Drawing.TextAlignment.Justify;
                    default:
                        return GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
                }
            }
            set {
                if (value == null) {
                    m_rule.TextAlign = MivoVia.ddTextAlignTypes.Inherit;
                    return;
                }
                // The value must be a boxed TextAlignment. Any member outside the four cases
                // leaves TextAlign unchanged rather than throwing.
                switch ((GrapeCity.QuaveRen.Drawing.TextAlignment)value) {
                    case GrapeCity.QuaveRen.Drawing.TextAlignment.Left:
                        m_rule.TextAlign = MivoVia.ddTextAlignTypes.Left;
                        break;
                    case GrapeCity.QuaveRen.Drawing.TextAlignment.Right:
                        m_rule.TextAlign = MivoVia.ddTextAlignTypes.Right;
                        break;
                    case GrapeCity.QuaveRen.Drawing.TextAlignment.Center:
                        m_rule.TextAlign = MivoVia.ddTextAlignTypes.Center;
                        break;
                    case GrapeCity.QuaveRen.Drawing.TextAlignment.Justify:
                        m_rule.TextAlign = MivoVia.ddTextAlignTypes.Justify;
                        break;
                }
            }
        }

        public object VerticalAlignment {
            get {
                MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
                if (rule.InheritsVerticalAlign)
                    return null;
                // Middle and Bottom map directly. Top and any other stored value read as Top.
                switch (rule.VerticalAlign) {
                    case MivoVia.ddVerticalAlignTypes.Middle:
                        return GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Middle;
                    case MivoVia.ddVerticalAlignTypes.Bottom:
                        return GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Bottom;
                    default:
                        return GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top;
                }
            }
            set {
                if (value == null) {
                    m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Inherit;
                    return;
                }
                // The value must be a boxed VerticalTextAlignment. Values outside the three cases
                // leave the rule untouched.
                switch ((GrapeCity.QuaveRen.Drawing.VerticalTextAlignment)value) {
                    case GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top:
                        m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Top;
                        break;
                    case GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Middle:
                        m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Middle;
                        break;
                    case GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Bottom:
                        m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Bottom;
                        break;
                }
            }
        }

        public object CharacterSet {
            get {
                byte charset;
                // If the stored text does not parse as a byte, the getter falls back to 1. For
                // example, "abc" and "300" both read as 1, and "128" reads as 128.
                if (!byte.TryParse(((MivoVia.StyleSheetRule)m_rule).DdCharset, out charset))
                    charset = 1;
                return charset;
            }
            set {
                // Null is ignored here, so there is no way to return the charset to inherit
                // through this property. The value is unboxed as byte, so a boxed int throws. A
                // byte of 128 is stored as the text "128".
                if (value != null) {
                    int charset = (byte)value;
                    m_rule.DdCharset = charset.ToString();
                }
            }
        }
    }

    /// <summary>
    /// This wraps the stylesheet object taken from the report at construction, and every call goes
    /// to that object. Enumeration, CopyTo and the IList indexer work with raw MivoVia rules, while
    /// the public indexers return new Style wrappers.
    /// </summary>
    public sealed class StyleSheet : System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable {
        private readonly MivoVia.StyleSheet m_styles;

        internal StyleSheet(SectionReport report) {
            m_styles = report._styleSheet;
        }

        internal MivoVia.StyleSheet Styles {
            get { return m_styles; }
        }

        public Style this[int index] {
            get {
                // The index is checked against Count before the underlying indexer runs, so an
                // out-of-range index throws with the localized messages.
                if (index < 0 || index >= m_styles.Count)
                    throw new ArgumentOutOfRangeException(Resources.StyleException1, Resources.StyleException2);
                return new Style(m_styles[index]);
            }
        }

        public Style this[string name] {
            get {
                // Lookup is by class name. A missing name throws ArgumentException rather than
                // returning null.
                MivoVia.StyleSheetRule rule = m_styles.GetRuleByClassName(name);
                if (rule == null)
                    throw new ArgumentException(Resources.StyleException3, Resources.StyleException4);
                return new Style(rule);
            }
        }

        public int Count {
            get { return m_styles.Count; }
        }

        public bool IsReadOnly {
            get { return false; }
        }

        /// <summary>
        /// This explicit indexer does no range check and returns the raw rule. Its setter stores
        /// null for anything that is not a MivoVia rule, and it is the one mutating member that
        /// does not raise Changed.
        /// </summary>
        object System.Collections.IList.this[int index] {
            get { return m_styles[index]; }
            set { m_styles[index] = value as MivoVia.StyleSheetRule; }
        }

        /// <summary>
        /// Changed is raised only after the underlying call returns, so if that call throws, no
        /// event fires.
        /// </summary>
        public void RemoveAt(int index) {
            m_styles.RemoveAt(index);
            OnChanged();
        }

        public void Insert(int index, object value) {
            m_styles.Insert(index, value);
            OnChanged();
        }

        /// <summary>
        /// The object is passed through unchecked to the underlying Remove.
        /// </summary>
        void System.Collections.IList.Remove(object value) {
            m_styles.Remove(value);
            OnChanged();
        }

        /// <summary>
        /// Lookups such as this and IndexOf work on the underlying rules and raise no event.
        /// </summary>
        public bool Contains(object value) {
            return m_styles.Contains(value);
        }

        public void Clear() {
            m_styles.Clear();
            OnChanged();
        }

        public int IndexOf(object value) {
            return m_styles.IndexOf(value);
        }

        /// <summary>
        /// A value that is not a MivoVia rule is added as null, because of the "as" cast.
        /// </summary>
        int System.Collections.IList.Add(object value) {
            int index = m_styles.Add((object)(value as MivoVia.StyleSheetRule));
            OnChanged();
            return index;
        }

        public bool IsFixedSize {
            get { return false; }
        }

        public bool IsSynchronized {
            get { return false; }
        }

        /// <summary>
        /// The array is filled with raw rules, not Style wrappers.
        /// </summary>
        public void CopyTo(System.Array array, int index) {
            m_styles.CopyTo(array, index);
        }

        /// <summary>
        /// This returns null, so callers cannot lock on this object to guard the collection.
        /// </summary>
        public object SyncRoot {
            get { return null; }
        }

        /// <summary>
        /// Enumeration yields the underlying rules, not Style wrappers.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator() {
            return m_styles.GetEnumerator();
        }

        /// <summary>
        /// This event is raised after Insert, both RemoveAt and Remove forms, Clear and all Add
        /// overloads, but not by the IList indexer setter.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// After the range check, the rule is removed by its class name rather than by position.
        /// </summary>
        public void Remove(int index) {
            if (index < 0 || index >= m_styles.Count)
                throw new ArgumentOutOfRangeException(Resources.StyleException1);
            m_styles.RemoveRule(m_styles[index].ClassName);
            OnChanged();
        }

        public void Remove(string name) {
            // The name is looked up first, so a missing name throws instead of being passed
            // through to RemoveRule.
            if (m_styles.GetRuleByClassName(name) == null)
                throw new ArgumentException(Resources.StyleException3, Resources.StyleException4);
            m_styles.RemoveRule(name);
            OnChanged();
        }

        public void Add(string name) {
            // The new rule starts with a copy of the first rule's CSS text, or empty text when the
            // sheet has no rules. For example, if index 0 holds CSS text X, Add("Heading") creates
            // Heading with X. Unlike the two-argument overload, this does not check for an
            // existing name.
            m_styles.Add(name, m_styles.Count == 0 ? "" : m_styles[0].CSSText);
            OnChanged();
        }

        public void Add(string name, string nameOfParent) {
            MivoVia.StyleSheetRule rule = m_styles.GetRuleByClassName(name);
            // The new name must not exist yet, and the parent must exist. Each check throws its
            // own ArgumentException.
            if (rule != null)
                throw new ArgumentException(Resources.StyleException3, Resources.StyleException5);
            rule = m_styles.GetRuleByClassName(nameOfParent);
            if (rule == null)
                throw new ArgumentException(Resources.StyleException6, Resources.StyleException7);
            m_styles.Add(name, "");
            // This links the last element to the parent, which relies on Add having appended the
            // new rule at the end.
            m_styles[m_styles.Count - 1].ParentStyleSheetRule = rule;
            OnChanged();
        }

        /// <summary>
        /// The rule is added without a duplicate-name check, and the index returned by the
        /// underlying Add is passed back.
        /// </summary>
        public int Add(MivoVia.StyleSheetRule value) {
            int index = m_styles.Add((object)value);
            OnChanged();
            return index;
        }

        private void OnChanged() {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}

namespace GrapeCity.QuaveRen.BarCodes.Resources {
    /// <summary>
    /// This lazily builds one ResourceManager for the named resource base in this assembly, and
    /// each property looks its key up at call time. A null Culture lets the lookup use the current
    /// UI culture, and a missing key yields null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created on first use only and then reused. There is no locking
                // around this check.
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.BarCodes.Resources.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Each property below fetches its string on every access, so changing Culture affects
        /// later reads immediately.
        /// </summary>
        internal static string Error_BadValue { get { return ResourceManager.GetString("Error_BadValue", resourceCulture); } }
        internal static string Error_Code128Selector { get { return ResourceManager.GetString("Error_Code128Selector", resourceCulture); } }
        internal static string Error_Code49GroupNo { get { return ResourceManager.GetString("Error_Code49GroupNo", resourceCulture); } }
        internal static string Error_DataMatrixFileIdentifier { get { return ResourceManager.GetString("Error_DataMatrixFileIdentifier", resourceCulture); } }
        internal static string Error_DataMatrixStructureNumber { get { return ResourceManager.GetString("Error_DataMatrixStructureNumber", resourceCulture); } }
        internal static string Error_HaveNoValue { get { return ResourceManager.GetString("Error_HaveNoValue", resourceCulture); } }
        internal static string Error_IncorrectValueLength { get { return ResourceManager.GetString("Error_IncorrectValueLength", resourceCulture); } }
        internal static string Error_MicroPDF417CompactionMode { get { return ResourceManager.GetString("Error_MicroPDF417CompactionMode", resourceCulture); } }
        internal static string Error_MicroPDF417FileID { get { return ResourceManager.GetString("Error_MicroPDF417FileID", resourceCulture); } }
        internal static string Error_MicroPDF417SegmentCount { get { return ResourceManager.GetString("Error_MicroPDF417SegmentCount", resourceCulture); } }
        internal static string Error_MicroPDF417SegmentIndex { get { return ResourceManager.GetString("Error_MicroPDF417SegmentIndex", resourceCulture); } }
        internal static string Error_MicroPDF417SegmentIndexCount { get { return ResourceManager.GetString("Error_MicroPDF417SegmentIndexCount", resourceCulture); } }
        internal static string Error_NoMoreConnection { get { return ResourceManager.GetString("Error_NoMoreConnection", resourceCulture); } }
        internal static string Error_NoMoreGroup { get { return ResourceManager.GetString("Error_NoMoreGroup", resourceCulture); } }
        internal static string Error_OverConnection { get { return ResourceManager.GetString("Error_OverConnection", resourceCulture); } }
        internal static string Error_ParameterError { get { return ResourceManager.GetString("Error_ParameterError", resourceCulture); } }
        internal static string Error_PDF417Col { get { return ResourceManager.GetString("Error_PDF417Col", resourceCulture); } }
        internal static string Error_PDF417ErrorLevel { get { return ResourceManager.GetString("Error_PDF417ErrorLevel", resourceCulture); } }
        internal static string Error_PDF417Row { get { return ResourceManager.GetString("Error_PDF417Row", resourceCulture); } }
        internal static string Error_QRCodeConnectionNo { get { return ResourceManager.GetString("Error_QRCodeConnectionNo", resourceCulture); } }
        internal static string Error_QRCodeModel1Version { get { return ResourceManager.GetString("Error_QRCodeModel1Version", resourceCulture); } }
        internal static string Error_QRCodeModel2Version { get { return ResourceManager.GetString("Error_QRCodeModel2Version", resourceCulture); } }
        internal static string Error_RSSExpandedStackedCount { get { return ResourceManager.GetString("Error_RSSExpandedStackedCount", resourceCulture); } }
        internal static string Error_TooBigValue { get { return ResourceManager.GetString("Error_TooBigValue", resourceCulture); } }
        internal static string ForceEan13BarcodeChecksumCaption { get { return ResourceManager.GetString("ForceEan13BarcodeChecksumCaption", resourceCulture); } }
    }
}
