/*
 * Represents one table-of-contents entry as an in-memory text box that also acts as a document map
 * node. The constructor takes a Data record and derives the rest from it: a dotted level path
 * built by FormatLevels, a style that puts the entry's indent into left padding, and tab stops
 * that are built on first use. The tab stops place tabbed label text and a right-aligned page
 * number with a leader. ContentValue evaluates the label expression with a DocumentMap value that
 * describes this entry. A click returns a bookmark link action unless the services report more
 * than one theme.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using CompileContext = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.CompileContext;
using Context = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.Context;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using IContext = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.IContext;
using GrapeCity.QuaveRen.Core.Rendering;

using RdlItem = GrapeCity.QuaveRen.PageReportModel.IReportItem;
using RdlLine = GrapeCity.QuaveRen.ReportsCore.Common.Line;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC
{
    internal sealed class TocItem : MemoryReportItem, ITextBox, IDocumentMapItem, ITocItem, IDocumentMapService
    {
        /// <summary>
        /// Lazy so the StyleImpl wrapper is only built when Style is first read; the Style setter
        /// replaces this field.
        /// </summary>
        private Lazy<IStyle> _style;
        /// <summary>
        /// Dotted level path computed once in the constructor and exposed as Path.
        /// </summary>
        private readonly string _path;

        /// <summary>
        /// Everything needed to build one entry; most text settings are read through LevelDef and
        /// its Style.
        /// </summary>
        public struct Data
        {
            public ITocLevel LevelDef;
            public ExpressionInfo LabelExpression;
            public IExpressionEvaluatorService Evaluator;
            public string Label;
            /// <summary>
            /// One number per nesting level: used for Path, for Level (their sum) and for the
            /// default DataElementName "Level{count}".
            /// </summary>
            public int[] Levels;
            public string Bookmark;
            public Length Indent;
            public bool IsLicenseBanner;
            /// <summary>
            /// Chooses between LevelDef's LeadingChar and a plain space as the fill before the page
            /// number.
            /// </summary>
            public bool displayFillCharacters;

            public string LeadingChar => LevelDef.Style.LeadingChar;
            public string DataElementName => LevelDef.DataElementName;
            public string Name => LevelDef.Name;

            public Length TextIndent => LevelDef.Style.TextIndent;
            public bool DisplayPageNumber => LevelDef.Style.DisplayPageNumber;
        }

        private readonly Data _data;

        private readonly Lazy<IItemCollection<TabStop>> _tabStops;
        private readonly IReport _report;

        private readonly IProgramServices _services;

        /// <summary>
        /// Size and target device are copied from the parent, so the entry fills the parent's box;
        /// index is kept as Index.
        /// </summary>
        public TocItem(IReport report, IReportItem parent, IProgramServices services, Data data, IStyle style, int index)
        {
            TargetDevice = parent.TargetDevice;
            Width = parent.Width;
            Height = parent.Height;
            _report = report;
            _services = services;
            _data = data;
            _style = new Lazy<IStyle>(() => new StyleImpl(style, data.Indent));
            _path = FormatLevels(data.Levels, () => report);
            Index = index;

            // With no positive text indent, the first tab in the label becomes a space, so the
            // label is not split at an indent position.
            if (_data.TextIndent <= Length.Zero)
            {
                var tabIndex = _data.Label.IndexOf('\t');
                if (tabIndex >= 0)
                {
                    var chars = _data.Label.ToCharArray();
                    chars[tabIndex] = ' ';
                    _data.Label = new string(chars);
                }
            }

            // Built on first read of TabStops, after construction, so Width and Style are already
            // set.
            _tabStops = new Lazy<IItemCollection<TabStop>>(() =>
            {
                var tabs = new List<TabStop>();
                // A left stop at TextIndent (in twips) lines up the text that follows a tab in the
                // label.
                if (data.Label != null && data.Label.Any(c => c == '\t'))
                {
                    tabs.Add(new TabStop((int)_data.TextIndent.ToTwips(), " ", TabType.Left));
                }

                // The right stop sits at the inner width. Example: Width 6in, indent 0.5in as
                // PaddingLeft, PaddingRight 0.1in gives 5.4in, which is 7776 twips (1440 per
                // inch).
                if (data.DisplayPageNumber)
                {
                    var indentWidth = Width - Style.PaddingLeft - Style.PaddingRight;
                    var leadingChar = data.displayFillCharacters ? data.LeadingChar : " ";
                    tabs.Add(new TabStop((int)indentWidth.ToTwips(), leadingChar, TabType.Right));
                }

                return tabs.ToItemCollection();
            });
            Name = data.Name ?? "";
            // Falls back to "Level" plus the number of level entries, e.g. "Level3" for three
            // values.
            DataElementName = data.DataElementName ?? $"Level{data.Levels.Length}";
            // Flags that the content is delayed, since ContentValue is evaluated on demand.
            Characteristics = Characteristics.HasDelayedContent;
            Action = new BookmarkLinkActionImpl(data.Bookmark);
        }

        /// <summary>
        /// Every service request goes to the owning report.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            return _report.GetService(serviceType);
        }

        public override IStyle Style
        {
            get => _style.Value;
            // Null is rejected. A replacement style is used as given, without the StyleImpl
            // wrapper, so the indent no longer becomes PaddingLeft.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _style = new Lazy<IStyle>(() => value);
            }
        }

        /// <summary>
        /// Passes most properties through to the wrapped style. PaddingLeft becomes the entry
        /// indent, and shrink, condense, rotation and heading level are fixed.
        /// </summary>
        private class StyleImpl : IStyle
        {
            private readonly IStyle _style;
            private readonly Length _indent;

            public StyleImpl(IStyle style, Length indent)
            {
                _style = style;
                _indent = indent;
            }

            public Length DefaultBorderWidth => _style.DefaultBorderWidth;

            public Length LeftBorderWidth => _style.LeftBorderWidth;

            public Length TopBorderWidth => _style.TopBorderWidth;

            public Length RightBorderWidth => _style.RightBorderWidth;

            public Length BottomBorderWidth => _style.BottomBorderWidth;

            public string DefaultBorderStyle => _style.DefaultBorderStyle;

            public string LeftBorderStyle => _style.LeftBorderStyle;

            public string TopBorderStyle => _style.TopBorderStyle;

            public string RightBorderStyle => _style.RightBorderStyle;

            public string BottomBorderStyle => _style.BottomBorderStyle;

            public string BackgroundColor => _style.BackgroundColor;

            public string DefaultBorderColor => _style.DefaultBorderColor;

            public string LeftBorderColor => _style.LeftBorderColor;

            public string TopBorderColor => _style.TopBorderColor;

            public string RightBorderColor => _style.RightBorderColor;

            public string BottomBorderColor => _style.BottomBorderColor;

            public object BackgroundImageValue => _style.BackgroundImageValue;

            public ImageSource BackgroundImageSource => _style.BackgroundImageSource;

            public string BackgroundImageMimeType => _style.BackgroundImageMimeType;

            public string BackgroundRepeat => _style.BackgroundRepeat;

            public Stream BackgroundImage => _style.BackgroundImage;

            /// <summary>
            /// The indent replaces the base style's left padding; it is not added to it.
            /// </summary>
            public Length PaddingLeft => _indent;

            public Length PaddingTop => _style.PaddingTop;

            public Length PaddingRight => _style.PaddingRight;

            public Length PaddingBottom => _style.PaddingBottom;

            public string WritingMode => _style.WritingMode;

            public string FontFamily => _style.FontFamily;

            public Length FontSize => _style.FontSize;

            public string FontStyle => _style.FontStyle;

            public string TextDecoration => _style.TextDecoration;

            public string FontWeight => _style.FontWeight;

            public string Direction => _style.Direction;

            public string WrapMode => _style.WrapMode;

            public string Color => _style.Color;

            public string TextAlign => _style.TextAlign;

            public string TextJustify => _style.TextJustify;

            public string VerticalAlign => _style.VerticalAlign;

            public string Format => _style.Format;

            public Length LineHeight => _style.LineHeight;

            public string Language => _style.Language;

            public string BackgroundGradientType => _style.BackgroundGradientType;

            public string BackgroundGradientEndColor => _style.BackgroundGradientEndColor;

            public string Calendar => _style.Calendar;

            public string NumeralLanguage => _style.NumeralLanguage;

            public int NumeralVariant => _style.NumeralVariant;

            public Length LineSpacing => _style.LineSpacing;

            public Length CharacterSpacing => _style.CharacterSpacing;

            public Length ShadowOffset => _style.ShadowOffset;

            /// <summary>
            /// Fixed values: no shrink-to-fit, a 100 condense rate, no rotation and heading level
            /// 0, whatever the base style says.
            /// </summary>
            public bool ShrinkToFit => false;

            public int MinCondenseRate => 100;

            public float Angle => 0;

            public int HeadingLevel => 0;

            public int MaxLevel => _style.MaxLevel;

            public string LeadingChar => _style.LeadingChar;

            public string LabelExpression => _style.LabelExpression;
            public bool DisplayPageNumber => _style.DisplayPageNumber;

            public Length TextIndent => _style.TextIndent;
        }

        public override ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            // With more than one theme the click does nothing; otherwise it returns the bookmark
            // link action set in the constructor.
            if (_services != null && _services.ThemeCount > 1)
                return ChangeResult.None;
            return new ChangeResult(Action, ChangeType.Action);
        }

        public Characteristics Characteristics { get; set; }

        /// <summary>
        /// Expression context that adds a "DocumentMap" value describing one entry and passes every
        /// other lookup to the wrapped context.
        /// </summary>
        private class ExpressionContext : IExpressionContext
        {
            private readonly IExpressionContext _context;
            private readonly DocumentMapProperties _documentMap;

            public ExpressionContext(IDocumentMapService documentMap, IExpressionContext context)
            {
                // A null context falls back to NullExpressionContext. A null service gives an
                // empty Path and Label and level 0.
                _context = context ?? NullExpressionContext.Instance;
                _documentMap = new DocumentMapProperties
                {
                    Path = documentMap?.Path ?? string.Empty,
                    Label = documentMap?.Label ?? string.Empty,
                    Level = documentMap?.Level ?? 0,
                };
            }

            public System.Globalization.CultureInfo Culture => _context.Culture;

            public object GetValue(string name)
            {
                // The name is matched case-insensitively, so "documentmap" also returns the
                // entry's properties.
                if (string.Equals(name, "DocumentMap", StringComparison.OrdinalIgnoreCase))
                {
                    return _documentMap;
                }

                // Other names go to the wrapped context through IDynamicObject, so that context
                // must implement it.
                return ((IDynamicObject)_context).GetValue(name);
            }

            public object Invoke(string name, object[] args)
            {
                return ((IDynamicObject)_context).Invoke(name, args);
            }
        }

        /// <summary>
        /// Stand-alone context that uses the current culture and returns null for every lookup and
        /// call.
        /// </summary>
        private class NullExpressionContext : IExpressionContext
        {
            public static readonly IExpressionContext Instance = new NullExpressionContext();

            private NullExpressionContext()
            {
            }

            public System.Globalization.CultureInfo Culture => System.Globalization.CultureInfo.CurrentCulture;

            public object GetValue(string name)
            {
                return null;
            }

            public object Invoke(string name, object[] args)
            {
                return null;
            }
        }

        /// <summary>
        /// Joins the converted level numbers with dots. Each value uses the report's numbering
        /// style for its 1-based position. A value that converts to an empty string is dropped with
        /// its dot: if only the second of three converts to empty, the result holds the first and
        /// third joined by a single dot. An empty array gives an empty string.
        /// </summary>
        internal static string FormatLevels(int[] numerics, Func<IReport> getReport)
        {
            var report = getReport();
            return string.Join(".", numerics
                .Select((v, i) =>
                {
                    var style = report.GetLevelNumberingStyle(i + 1);
                    var converted = ConvertNumber.ToString(v, style);
                    return converted;
                })
                .Where(s => !string.IsNullOrEmpty(s))
                .ToArray());
        }

        public string Path => _path;
        public int Index { get; private set; }

        /// <summary>
        /// The document map label is the label after the constructor's tab-to-space change.
        /// </summary>
        string IDocumentMapService.Label => _data.Label;
        public string Key => string.Empty;
        public DataElementStyle DataElementStyle => DataElementStyle.AttributeNormal;
        public object Value => _data.Label;
        /// <summary>
        /// Evaluated on each read, with this entry supplying the DocumentMap path, label and level.
        /// </summary>
        public string ContentValue => EvaluateExpression(this);

        //ITextBox
        public IItemCollection<TabStop> TabStops => _tabStops.Value;
        /// <summary>
        /// Both grow and shrink are allowed, so the entry height follows its text.
        /// </summary>
        public bool CanGrow => true;
        public bool CanShrink => true;
        public string ValueExpression => null;

        //ITocItem
        public string Text => _data.Label;
        public string LeadingChar => _data.LeadingChar;
        /// <summary>
        /// Empty Levels gives 0. Otherwise the result is the depth, the sum of the level steps.
        /// </summary>
        public int Level => _data.Levels.Sum();
        public ITocLevel TocLevel => _data.LevelDef;
        public bool IsLicenceBanner => _data.IsLicenseBanner;

        /// <summary>
        /// Returns "" when no evaluator was supplied. Otherwise it compiles the label expression on
        /// every call and runs it against an empty record set. The context combines info's document
        /// map values with the evaluator's own context. The result is converted to a string with
        /// the invariant culture.
        /// </summary>
        internal string EvaluateExpression(IDocumentMapService info)
        {
            if (_data.Evaluator == null)
            {
                return "";
            }

            var expression = _data.LabelExpression;
            var evaluator = Eval.Compile(expression, (CompileContext)null);
            return Convert.ToString(evaluator.Invoke(new Context(RecordSet.Empty, new ExpressionContext(info, GetExpressionContext()))).ToObject(), System.Globalization.CultureInfo.InvariantCulture);
        }

        private IExpressionContext GetExpressionContext()
        {
            // Gives null when the evaluator is not an IDataScopeInternal; ExpressionContext then
            // uses NullExpressionContext.
            return (_data.Evaluator as IDataScopeInternal)?.EvaluationContext;
        }
    }
}
