/*
 * Renders a table of contents as a list whose entries come from the report's document map. The
 * constructor reads the TOC definition, sets up lazily built per-level style programs and level
 * descriptors, and hands them to a TocListImpl that produces the entries. Contents and Levels are
 * forwarded to that implementation, and it is replaced whenever the document map changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using ReportItem = GrapeCity.QuaveRen.Rendering.Components.ReportItem;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC
{
	/// <summary>
	/// Represents a table of contents (TOC).
	/// </summary>
	internal sealed class TocList : ReportItem, ITocList
	{
		internal readonly string LicenseBannerText;

		private ITocList _impl;

		private readonly TableOfContents _definition;

		private Lazy<IItemCollection<StyleProgram>> _levelsStylePrograms;

		public TocList(IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope, string licenseBannerText)
			: base(program, dataScope)
		{
			LicenseBannerText = licenseBannerText;
			var definition = (TableOfContents)program.Definition;
			var context = program.RenderingContext;
			_definition = definition;
			Init(definition, context);
		}

		public TocList(TableOfContents definition, IReportRenderingContext context, IDataScopeInternal dataScope, string licenseBannerText)
			: this(new ReportItemProgram<PageReportModel.ReportItem>(context, definition), dataScope, licenseBannerText)
		{}

		private IItemCollection<StyleProgram> LevelsStylePrograms => _levelsStylePrograms.Value;

		private void Init(TableOfContents definition, IReportRenderingContext context)
		{
			FixedHeight = definition.FixedHeight;
			OverflowName = definition.OverflowName;

			// A definition with no levels still gets one default level, so there is always a level
			// definition to style and to look entries up against.
			var levelDefs = definition.Levels.Count == 0
				? (IList<TableOfContentsLevel>) (new[] {new TableOfContentsLevel()})
				: definition.Levels;

			// Style programs are compiled on first use, which happens when the levels collection
			// below or RequiresRenderingServices is read.
			_levelsStylePrograms = new Lazy<IItemCollection<StyleProgram>>(() => levelDefs
				.Select(lDef => RenderingContext.GetProgram(lDef.Style, this, null)).ToItemCollection());

			// Each level pairs its definition's name and data element name with a style created
			// from the matching program, in definition order.
			var levels =
					new Lazy<IItemCollection<ITocLevel>>(() => LevelsStylePrograms.ZipEx(levelDefs, (program, def) => (ITocLevel)new TocLevel
					{
						Name = def.Name, Style = RenderingContext.CreateStyle(program, this), DataElementName = def.DataElementName
					}).ToItemCollection());

			var report = context.Report;
			var programBase = Program as ProgramBase;
			// When the document map is rebuilt, a new implementation replaces the old one along
			// with its cached contents, so the next Contents read flattens the new map. The same
			// lazy levels are reused.
			context.DocumentMapContext.DocumentMapChanged += (sender, args) =>
			{
				_impl = new TocListImpl(report, this, programBase?.Services, () => context.DocumentMapContext.DocumentMap, levels, LicenseBannerText);
			};

			// This is the first implementation; the map delegate is called only when Contents is
			// first read, not here.
			_impl = new TocListImpl(report, this, programBase?.Services, () => context.DocumentMapContext.DocumentMap, levels, LicenseBannerText);
		}

		/// <summary>
		/// The level style programs are compiled and checked only when the base item needs no
		/// rendering services; if any program needs them, the TOC does too.
		/// </summary>
		public override bool RequiresRenderingServices => base.RequiresRenderingServices ||
			LevelsStylePrograms.Any(x => x.RequiresRenderingServices);

		#region IList

		public bool NewSection => false;

		public string DataSetName => null;

		public string NoRowsMessage { get { return ""; } }

		public bool NoRows => false;

		public ITextBox NoRowsTextBox => null;

		public bool PageBreakAtStart => _definition.PageBreakAtStart;

		public bool PageBreakAtEnd => _definition.PageBreakAtEnd;

		public EndSection EndSection => _definition.NewPage.ToEndSection();

		public bool CanGrowHorizontally => false;

		public string OverflowName { get; private set; }

		public Length FixedWidth => Length.Empty;

		public Length FixedHeight { get; private set; }

		/// <summary>
		/// Define the Contents of the list within TOC.
		/// Reads only.
		/// </summary>
		public IEnumerable<IListContent> Contents => _impl.Contents;

		/// <summary>
		/// Each list content entry is cast to a render component, so the contents serve directly as
		/// the TOC's render components.
		/// </summary>
		public override IEnumerable<IRenderComponent> RenderComponents => Contents.Cast<IRenderComponent>();

		#endregion

		#region ITocList
		class TocLevel : ITocLevel
		{
			public string Name { get; set; }

			public IStyle Style { get; set; }

			public string DataElementName { get; set; }
		}

		public bool ConsumeWhiteSpace => false;

		public IItemCollection<ITocLevel> Levels => _impl.Levels;

		#endregion
	}
}
