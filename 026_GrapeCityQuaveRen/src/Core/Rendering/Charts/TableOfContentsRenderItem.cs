/*
 * Renders a table of contents report item as a list built from the report's document map. The
 * constructor keeps the definition and calls Initialize, which reads sizing settings, prepares
 * lazily created level styles and creates a ListRenderComponent. That component supplies Contents
 * and Levels and is rebuilt whenever the document map changes. Most other ITocList members are
 * constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using TableOfContents = GrapeCity.QuaveRen.PageReportModel.TableOfContents;
using TableOfContentsLevel = GrapeCity.QuaveRen.PageReportModel.TableOfContentsLevel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class TableOfContentsRenderItem : ReportItemRendererBase, ITocList
    {
        #region fields

        private readonly TableOfContents tableOfContents;
        private System.Lazy<IItemCollection<StyleProgram>> levelStylePrograms;
        private string overflowName;
        private Length fixedHeight;
        internal readonly string LicenseBannerText;
        private ITocList tocList;

        #endregion

        #region constructor

        public TableOfContentsRenderItem(
            IReportItemProgram<ReportItem> program,
            IDataScopeInternal dataScope, string licenseBannerText)
            : base(program, dataScope)
        {
            LicenseBannerText = licenseBannerText;
            // The cast throws InvalidCastException if the definition is not a TableOfContents;
            // tableOfContents is set before Initialize, which PageBreakAtStart and PageBreakAtEnd
            // rely on.
            var toc = (TableOfContents)program.Definition;
            var context = program.RenderingContext;

            tableOfContents = toc;
            Initialize(toc, context);
        }

        /// <summary>
        /// Wraps the bare definition in an ItemComponent2 with null for its last two arguments, so
        /// both constructors end in Initialize.
        /// </summary>
        public TableOfContentsRenderItem(TableOfContents definition, IReportRenderingContext context,
            IDataScopeInternal dataScope, string licenseBannerText)
            : this(new ItemComponent2<ReportItem>(context, definition, null, null), dataScope, licenseBannerText)
        {
        }

        #endregion

        /// <summary>
        /// Initializes the TOC Rendering Control
        /// </summary>
        /// <param name="definition">TOC definition of the control</param>
        /// <param name="context">Rendering context</param>
        private void Initialize(TableOfContents definition, IReportRenderingContext context)
        {
            OverflowName = definition.OverflowName;
            FixedHeight = definition.FixedHeight;
            // A definition with zero levels gets one default TableOfContentsLevel, so the style
            // and level collections are never empty.
            var levelDefs = definition.Levels.Count != 0
                ? definition.Levels
                : new[] { new TableOfContentsLevel() };

            levelStylePrograms = new System.Lazy<IItemCollection<StyleProgram>>(() => levelDefs
                .Select(lDef => context.GetProgram(lDef.Style, this))
                .ToItemCollection());

            // Pairs the i-th style program with the i-th definition; both come from levelDefs, so
            // the counts match. Every ListRenderComponent below shares this Lazy, so level styles
            // are built at most once.
            var levels = new System.Lazy<IItemCollection<ITocLevel>>(() =>
                LevelStylePrograms.ZipEx(levelDefs, (program, def) => new TocLevelItem
                {
                    Name = def.Name,
                    Style = context.CreateStyle(program, this),
                    DataElementName = def.DataElementName
                })
                .ToItemCollection<ITocLevel>());

            var report = context.Report;
            var programBase = Program as ProgramBase;
            // Each map change replaces tocList with a new component over the same levels; the map
            // is passed as a delegate, so it is read when the component calls it, not now.
            context.DocumentMapContext.DocumentMapChanged += (sender, args) =>
            {
                tocList = new ListRenderComponent(report, this, programBase?.Services,
                    () => context.DocumentMapContext.DocumentMap, levels, LicenseBannerText);
            };
            // Built right away so Contents and Levels work before any DocumentMapChanged event.
            tocList = new ListRenderComponent(report, this, programBase?.Services,
                () => context.DocumentMapContext.DocumentMap, levels, LicenseBannerText);
        }

        #region properties

        /// <summary>
        /// Reading this forces the lazy style programs to be created.
        /// </summary>
        public override bool RequiresRenderingServices =>
            base.RequiresRenderingServices || LevelStylePrograms.Any(x => x.RequiresRenderingServices);

        /// <summary>
        /// A table of contents never starts a new section, has no data set and never reports empty
        /// rows.
        /// </summary>
        public bool NewSection => false;

        public string DataSetName => null;

        public string NoRowsMessage => "";

        public bool NoRows => false;

        public ITextBox NoRowsTextBox => null;

        private IItemCollection<StyleProgram> LevelStylePrograms => levelStylePrograms.Value;

        public bool PageBreakAtStart => tableOfContents.PageBreakAtStart;

        public bool PageBreakAtEnd => tableOfContents.PageBreakAtEnd;

        public bool CanGrowHorizontally => false;

        public string OverflowName
        {
            get => overflowName;
            private set => overflowName = value;
        }

        /// <summary>
        /// Width is never fixed, while the height comes from the definition.
        /// </summary>
        public Length FixedWidth => Length.Empty;

        public Length FixedHeight
        {
            get => fixedHeight;
            private set => fixedHeight = value;
        }

        public IEnumerable<IListContent> Contents
        {
            get
            {
                return tocList.Contents;
            }
        }

        /// <summary>
        /// A content that is not an IRenderComponent throws InvalidCastException when enumerated.
        /// </summary>
        public override IEnumerable<IRenderComponent> RenderComponents => Contents.Cast<IRenderComponent>();

        public bool ConsumeWhiteSpace => false;

#pragma warning disable 0618
        // The contract's obsolete level count is read from the item's style, where it lives.
        int ITocList.MaxLevel => Style.MaxLevel;
#pragma warning restore 0618

        public IItemCollection<ITocLevel> Levels
        {
            get
            {
                return tocList.Levels;
            }
        }

        private sealed class TocLevelItem : ITocLevel
        {
            private string name;
            private IStyle style;
            private string dataElementName;
            public string Name { get => name; set => name = value; }
            public IStyle Style { get => style; set => style = value; }
            public string DataElementName { get => dataElementName; set => dataElementName = value; }

            // The contract's obsolete level settings are read from the level's style, where they live.
#pragma warning disable 0618
            string ITocLevel.LeadingChar => style?.LeadingChar;
            string ITocLevel.LabelExpression => style?.LabelExpression;
            /// <summary>
            /// With no style, the page number is hidden and the indent is the default Length.
            /// </summary>
            bool ITocLevel.DisplayPageNumber => style?.DisplayPageNumber ?? false;
            Length ITocLevel.TextIndent => style?.TextIndent ?? default(Length);
#pragma warning restore 0618
        }

        #endregion
    }
}
