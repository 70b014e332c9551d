/*
 * Presents one document map or table-of-contents entry as an in-memory text box whose text, tab
 * stops, style and click action come from a Data record. The constructor copies size and target
 * device from the parent item, builds a dotted path from the level numbers, and sets up a lazily
 * built style and tab stops. The style wrapper puts the entry's indent in the left padding, and
 * the page-number tab position is computed from that padding. The displayed content comes from
 * evaluating the label expression in a context that exposes a DocumentMap object (Path, Label,
 * Level) and forwards all other names to the data scope's context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using DataElementStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;
using Variant = GrapeCity.Enterprise.Data.Expressions.Evaluation.Variant;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal sealed class DocumentMapPath : MemoryReportItem, ITextBox, IDocumentMapItem, ITocItem, IDocumentMapEntry
    {
        /// <summary>
        /// Dotted path built once in the constructor from data.Levels and the report's level
        /// numbering styles.
        /// </summary>
        private readonly string path;
        /// <summary>
        /// Lazy so the wrapper is created on first use of Style; the Style setter swaps in a new
        /// Lazy holding the given style.
        /// </summary>
        private Lazy<IStyle> baseStyle;
        /// <summary>
        /// Own copy of the entry settings, since Data is a struct; edits made to it here do not
        /// reach the caller.
        /// </summary>
        private readonly Data data;
        private readonly Lazy<IItemCollection<TabStop>> tabStops;
        private readonly IReport reportItem;
        private readonly IProgramServices services;
        private Characteristics _characteristics;
        private int index;

#pragma warning disable SA1306 // FieldNamesMustBeginWithLowerCaseLetter

        /// <summary>
        /// Only Width, Height and TargetDevice are taken from parent; the report serves GetService
        /// calls and supplies numbering styles for the path.
        /// </summary>
        public DocumentMapPath(IReport report, IReportItem parent, IProgramServices services, Data data, IStyle style, int index)
        {
            this.TargetDevice = parent.TargetDevice;
            this.Width = parent.Width;
            this.Height = parent.Height;
            this.reportItem = report;
            this.services = services;

            this.data = data;
            this.baseStyle = new Lazy<IStyle>(() => new Style_(style, data.Indent));
            this.path = MakeDocumentMapPath(data.Levels, () => report);
            this.index = index;

            // With no positive text indent, the first tab in the label becomes a space. Only the
            // first one is replaced, e.g. "A\tB\tC" becomes "A B\tC".
            if (this.data.TextIndent <= Length.Zero)
            {
                var indexOfTab = this.data.Label.IndexOf('\t');
                if (indexOfTab >= 0)
                {
                    var res = this.data.Label.ToCharArray();
                    res[indexOfTab] = ' ';
                    this.data.Label = new string(res);
                }
            }

            // Built on the first read of TabStops, after construction, so this.Width and
            // this.Style are read as they stand at that time, including a style set through the
            // setter.
            this.tabStops = new Lazy<IItemCollection<TabStop>>(
                () =>
                {
                    List<TabStop> passedTabStops = new List<TabStop>();

                    // A label holding a tab gets a left tab stop at the text indent in twips,
                    // truncated to an int, with a space as leader.
                    if (data.Label != null && data.Label.Any(c => c == '\t'))
                    {
                        passedTabStops.Add(
                            new TabStop(
                                (int)this.data.TextIndent.ToTwips(),
                                " ",
                                TabType.Left));
                    }

                    if (data.DisplayPageNumber)
                    {
                        // This.Style is the wrapper unless replaced, so its left padding is the
                        // entry's indent. For example, a width of 6in, an indent of 0.5in and a
                        // right padding of 0.1in give 5.4in, which is 7776 twips for a
                        // right-aligned tab filled with LeadingChar.
                        var maxTabWidth = this.Width - this.Style.PaddingLeft - this.Style.PaddingRight;
                        passedTabStops.Add(
                            new TabStop(
                                (int)maxTabWidth.ToTwips(),
                                this.LeadingChar,
                                TabType.Right));
                    }

                    return passedTabStops.ToItemCollection();
                }
            );
            this.Name = data.Name ?? "";
            // Without a name from the level definition, the element is named by depth, e.g. three
            // levels give "Level3".
            this.DataElementName = data.DataElementName ?? ("Level" + data.Levels.Length);
            this.Characteristics = Characteristics.HasDelayedContent;
            // This action carries the entry's bookmark; OnClick returns it.
            this.Action = new BookmarkAction2(data.Bookmark);
        }

#pragma warning restore SA1306 // FieldNamesMustBeginWithLowerCaseLetter

        /// <summary>
        /// Service lookups are answered by the report, not by the parent item.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            return this.reportItem.GetService(serviceType);
        }

        public override IStyle Style
        {
            get => this.baseStyle.Value;

            // Null is rejected so that the Style getter and the tab stop width never see a missing
            // style.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                this.baseStyle = new Lazy<IStyle>(() => value);
            }
        }

        public string Key => string.Empty;

        public DataElementStyle DataElementStyle => DataElementStyle.AttributeNormal;

        /// <summary>
        /// Value is the stored label text. ContentValue runs the label expression on every read and
        /// gives an empty string when no evaluator is set.
        /// </summary>
        public object Value => this.data.Label;

        public string ContentValue => this.Evaluate(this);

        public IItemCollection<TabStop> TabStops => this.tabStops.Value;

        public bool CanGrow => true;

        public bool CanShrink => true;

        public Characteristics Characteristics
        {
            get => this._characteristics;
            set => this._characteristics = value;
        }

        public string ValueExpression => null;

        /// <summary>
        /// Gets the value of document map.
        /// </summary>
        /// <value>The value of document map.</value>
        public string Text => this.data.Label;

        public string LeadingChar => this.data.LeadingChar;

        /// <summary>
        /// An empty level array gives level 0; otherwise the depth, the sum of the level steps.
        /// </summary>
        public int Level => this.data.Levels.Sum();

        public ITocLevel TocLevel => this.data.LevelDef;

        bool ITextBox.ShrinkToFit => this.Style.ShrinkToFit;

        float ITextBox.Angle => this.Style.Angle;

        public bool IsLicenceBanner => this.data.IsLicenseBanner;

        public int Index
        {
            get => this.index;
            private set => this.index = value;
        }

        /// <summary>
        /// Carries an entry's settings. The computed members read LevelDef and its Style, so
        /// LevelDef must be set before they are used.
        /// </summary>
        public struct Data
        {
            public ITocLevel LevelDef;

            public string LeadingChar => this.LevelDef.Style.LeadingChar;

            public string DataElementName => this.LevelDef.DataElementName;

            public string Name => this.LevelDef.Name;

            [SuppressMessage(
                "Microsoft.Maintainability",
                "CA1506:AvoidExcessiveClassCoupling",
                Justification = "Reviewed.")]
            public Length TextIndent => this.LevelDef.Style.TextIndent;

            public bool DisplayPageNumber => this.LevelDef.Style.DisplayPageNumber;

            /// <summary>
            /// Compiled by Evaluate on each ContentValue read, and only when Evaluator is not null.
            /// </summary>
            public ExpressionInfo LabelExpression;

            /// <summary>
            /// Besides enabling evaluation, it provides the data scope context when it is an
            /// IDataScopeInternal.
            /// </summary>
            public IExpressionEvaluatorService Evaluator;

            public string Label;

            /// <summary>
            /// One number per depth. Path formats them and Level sums them.
            /// </summary>
            public int[] Levels;

            public string Bookmark;

            /// <summary>
            /// Becomes the left padding of the wrapped style, which also narrows the page-number
            /// tab position.
            /// </summary>
            public Length Indent;

            public bool IsLicenseBanner;
        }

        /// <summary>
        /// When services are present and report more than one theme, the click changes nothing.
        /// Otherwise the bookmark action is returned as an Action change.
        /// </summary>
        public override ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            if (this.services != null && this.services.ThemeCount > 1)
            {
                return ChangeResult.None;
            }

            return new ChangeResult(this.Action, ChangeType.Action);
        }

        /// <summary>
        /// The entry passed in is this item itself, so DocumentMap.Path, Label and Level in the
        /// expression refer to this entry.
        /// </summary>
        private string Evaluate(IDocumentMapEntry info)
        {
            if (this.data.Evaluator == null)
            {
                return "";
            }

            // The expression is compiled on every call and runs over an empty record set. Names
            // are resolved through DocumentMapDynamicObject, which wraps the data scope's context.
            Variant label = Eval.Compile(this.data.LabelExpression, null)(
                new Eval.Context(RecordSet.Empty, new DocumentMapDynamicObject(info, this.GetDataScopeExpressionEvaluationContext())));

            // Invariant culture keeps number and date formatting of the result independent of the
            // thread's culture.
            return Convert.ToString(label.ToObject(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns null when the evaluator is not an IDataScopeInternal, and
        /// DocumentMapDynamicObject then falls back to DefaultContext.
        /// </summary>
        private IExpressionContext GetDataScopeExpressionEvaluationContext()
        {
            IDataScopeInternal dataScope = this.data.Evaluator as IDataScopeInternal;
            return dataScope?.EvaluationContext;
        }

        /// <summary>
        /// Adds a single name, DocumentMap, on top of another expression context and forwards every
        /// other lookup and function call to it.
        /// </summary>
        private class DocumentMapDynamicObject : IExpressionContext
        {
            private readonly IExpressionContext innerContext;
            private readonly DocumentMapProperties documentMapProperties;

            public DocumentMapDynamicObject(IDocumentMapEntry documentMap, IExpressionContext context)
            {
                // Path, Label and Level are copied once here. A null entry gives empty strings and
                // level 0.
                this.innerContext = context ?? DefaultContext.Instance;
                this.documentMapProperties = new DocumentMapProperties
                {
                    Path = documentMap?.Path ?? string.Empty,
                    Label = documentMap?.Label ?? string.Empty,
                    Level = documentMap?.Level ?? 0,
                };
            }

            public CultureInfo Culture => this.innerContext.Culture;

            public object GetValue(string name)
            {
                // The match ignores case, so "documentmap" also returns the properties.
                if (string.Equals(name, "DocumentMap", StringComparison.OrdinalIgnoreCase))
                {
                    return this.documentMapProperties;
                }

                return this.innerContext.GetValue(name);
            }

            public object Invoke(string name, object[] args)
            {
                return this.innerContext.Invoke(name, args);
            }
        }

        /// <summary>
        /// Shared fallback context in which every name resolves to null, every function call
        /// returns null, and the culture is the current culture.
        /// </summary>
        private class DefaultContext : IExpressionContext
        {
            public static readonly IExpressionContext Instance = new DefaultContext();

            private DefaultContext()
            {
            }

            public CultureInfo Culture => CultureInfo.CurrentCulture;

            public object GetValue(string name) => null;

            public object Invoke(string name, object[] args) => null;
        }

        /// <summary>
        /// Passes every style value through from the wrapped style, except the left padding and the
        /// fixed text-fitting and heading values below.
        /// </summary>
        private class Style_ : IStyle
        {
            private readonly IStyle style;
            private readonly Length indent;

            public Style_(IStyle style, Length indent)
            {
                this.style = style;
                this.indent = indent;
            }

            public Length DefaultBorderWidth => this.style.DefaultBorderWidth;

            public Length LeftBorderWidth => this.style.LeftBorderWidth;

            public Length TopBorderWidth => this.style.TopBorderWidth;

            public Length RightBorderWidth => this.style.RightBorderWidth;

            public Length BottomBorderWidth => this.style.BottomBorderWidth;

            public string DefaultBorderStyle => this.style.DefaultBorderStyle;

            public string LeftBorderStyle => this.style.LeftBorderStyle;

            public string TopBorderStyle => this.style.TopBorderStyle;

            public string RightBorderStyle => this.style.RightBorderStyle;

            public string BottomBorderStyle => this.style.BottomBorderStyle;

            public string BackgroundColor => this.style.BackgroundColor;

            public string DefaultBorderColor => this.style.DefaultBorderColor;

            public string LeftBorderColor => this.style.LeftBorderColor;

            public string TopBorderColor => this.style.TopBorderColor;

            public string RightBorderColor => this.style.RightBorderColor;

            public string BottomBorderColor => this.style.BottomBorderColor;

            public object BackgroundImageValue => this.style.BackgroundImageValue;

            public ImageSource BackgroundImageSource => this.style.BackgroundImageSource;

            public string BackgroundImageMimeType => this.style.BackgroundImageMimeType;

            public string BackgroundRepeat => this.style.BackgroundRepeat;

            public Stream BackgroundImage => this.style.BackgroundImage;

            /// <summary>
            /// The entry's indent replaces the wrapped style's left padding, which shifts the text
            /// right by its depth indent.
            /// </summary>
            public Length PaddingLeft => this.indent;

            public Length PaddingTop => this.style.PaddingTop;

            public Length PaddingRight => this.style.PaddingRight;

            public Length PaddingBottom => this.style.PaddingBottom;

            public string WritingMode => this.style.WritingMode;

            public string FontFamily => this.style.FontFamily;

            public Length FontSize => this.style.FontSize;

            public string FontStyle => this.style.FontStyle;

            public string TextDecoration => this.style.TextDecoration;

            public string FontWeight => this.style.FontWeight;

            public string Direction => this.style.Direction;

            public string WrapMode => this.style.WrapMode;

            public string Color => this.style.Color;

            public string TextAlign => this.style.TextAlign;

            public string TextJustify => this.style.TextJustify;

            public string VerticalAlign => this.style.VerticalAlign;

            public string Format => this.style.Format;

            public Length LineHeight => this.style.LineHeight;

            public string Language => this.style.Language;

            public string BackgroundGradientType => this.style.BackgroundGradientType;

            public string BackgroundGradientEndColor => this.style.BackgroundGradientEndColor;

            public string Calendar => this.style.Calendar;

            public string NumeralLanguage => this.style.NumeralLanguage;

            public int NumeralVariant => this.style.NumeralVariant;

            public Length LineSpacing => this.style.LineSpacing;

            public Length CharacterSpacing => this.style.CharacterSpacing;

            public Length ShadowOffset => this.style.ShadowOffset;

            /// <summary>
            /// Shrinking, condensing (100 means none), rotation and heading level are fixed, so the
            /// entry is always drawn upright at full size and never as a heading.
            /// </summary>
            public bool ShrinkToFit => false;

            public int MinCondenseRate => 100;

            public float Angle => 0;

            public int HeadingLevel => 0;

            public int MaxLevel => this.style.MaxLevel;

            public string LeadingChar => this.style.LeadingChar;

            public string LabelExpression => this.style.LabelExpression;

            public bool DisplayPageNumber => this.style.DisplayPageNumber;

            public Length TextIndent => this.style.TextIndent;
        }

        public string Path
        {
            get
            {
                return this.path;
            }
        }

        string IDocumentMapEntry.Label
        {
            get { return this.data.Label; }
        }

        /// <summary>
        /// GetReport is called once, before formatting. Each number is formatted with the numbering
        /// style of its 1-based level, i.e. index 0 uses level 1.
        /// </summary>
        internal static string MakeDocumentMapPath(int[] numerics, Func<IReport> getReport)
        {
            var report = getReport();
            // Parts that format to null or empty are dropped before joining. For example, {3, 1}
            // gives "3.1" when both styles yield text, and "3" when level 2's style yields an
            // empty string.
            return string.Join(".", numerics.Select((v, i) => ConvertNumber.ToString(v, ReportMapExtensions.GetLevelNumberingStyle(report, i + 1))).Where(s => !string.IsNullOrEmpty(s)).ToArray());
        }
    }
}
