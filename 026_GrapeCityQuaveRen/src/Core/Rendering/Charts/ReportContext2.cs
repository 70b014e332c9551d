/*
 * Holds the rendering state of one report or subreport and builds the style programs, item
 * programs, styles, actions and subreport contexts that rendering asks for. The public constructor
 * makes the main context from a ReportStore. GetOrCreateSubreportContext makes child contexts and
 * registers each in its parent's dictionary, keyed by data scope id and definition. CloneContext
 * makes a copy that shares the style cache, lock and child dictionary. Report must be assigned
 * before GetProgram(Style, ...) or StyleSheetService run, because both call through it.
 * CreateSubreportReport resolves a subreport definition, binds its parameters from the current
 * SubreportDataScope and hands the child context to the createSubreport delegate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
// The theme types (ITheme) are built in GrapeCity.QuaveRen.Expressions.
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interactivity;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using FixedPage = GrapeCity.QuaveRen.PageReportModel.FixedPage;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using Subreport = GrapeCity.QuaveRen.PageReportModel.Subreport;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;
using CheckBox = GrapeCity.QuaveRen.PageReportModel.CheckBox;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// One object answers as service provider, style factory, style evaluator factory, program
    /// services and rendering context, so every program built here receives this same instance.
    /// </summary>
    internal sealed class ReportContext2 : IServiceProvider, IStyleEvaluatorFactory, IProgramServices, IStyleFactory, IReportRenderingContext
	{
		private readonly IRenderReportItemFactory itemFactory;
		/// <summary>
		/// Called by CreateSubreportReport with the child context, the resolved definition, the
		/// bound parameters and a data snapshot, and returns the built report. Clones and subreport
		/// contexts reuse the same delegate.
		/// </summary>
		private readonly Func<ReportContext2, Report, IEnumerable<DataParameter>, ReportDataSnapshot, IReport> createSubreport;
		/// <summary>
		/// Readonly, yet the copy constructor assigns it from the source, so a clone locks the same
		/// object as the context whose style cache it shares.
		/// </summary>
		private readonly object syncRoot = new object();
		private IReport report;
		private SubreportService subreportService;
		/// <summary>
		/// Created on first read of SubreportsReportRenderingContext. The copy constructor copies
		/// this field, not the property, so if it is still null at clone time the clone and the
		/// source later create separate dictionaries.
		/// </summary>
		private IDictionary<ReportContext2.SubreportKey2, ReportContext2> subreportContexts;
		private readonly DocumentMapProvider documentMapProvider;
		private readonly DocumentMapProvider parentDocumentMapProvider;
		private readonly IDictionary<ReportContext2.StyleKey, StyleProgram> stylePrograms = new Dictionary<ReportContext2.StyleKey, StyleProgram>();
		/// <summary>
		/// Items are matched with ObjectRefComparer rather than their own Equals. The copy
		/// constructor does not copy this dictionary, so a clone starts with an empty item program
		/// cache.
		/// </summary>
		private readonly IDictionary<ReportItem, IReportItemProgram<ReportItem>> itemPrograms = new Dictionary<ReportItem, IReportItemProgram<ReportItem>>(new GrapeCity.QuaveRen.Rendering.Tools.ObjectRefComparer<ReportItem>());
		private string reportInternalName;
		private Report reportDefinition;
		private InteractiveStateStore interactivity;
		private IReportRenderingContext rootReportRenderingContext;
		private readonly bool isSubreport;
		private IExpressionEvaluatorService constEvaluator;
		/// <summary>
		/// Fallback data scope for the CreateStyle overloads when no scope can be taken from the
		/// caller; being internal, it is assigned from outside this class.
		/// </summary>
		internal IDataScopeInternal defaultDataScope;
		private ReportStore reportStore;
		private readonly ResourceLocator resourceLocator;

		/// <summary>
		/// The null check sits inside the first assignment, so RootReport is never read from a null
		/// store. rootReportRenderingContext stays null here; subreport contexts rely on that to
		/// treat this context as the root.
		/// </summary>
		internal ReportContext2(ReportStore reportStore, IExpressionEvaluatorService reportEvaluator, IRenderReportItemFactory reportItemFactory, Func<ReportContext2, Report, IEnumerable<DataParameter>, ReportDataSnapshot, IReport> createSubreport, System.Tuple<List<string>, Dictionary<int, Dictionary<string, int>>> subreports, InteractiveStateStore interactiveStateStore = null)
		{
			this.ReportStore = ((reportStore == null) ? throw new ArgumentNullException("reportStore") : reportStore);
			this.ReportDefinition = reportStore.RootReport;
			this.resourceLocator = reportStore.ResourceLocator;
			this.createSubreport = createSubreport;
			this.itemFactory = reportItemFactory;
			this.isSubreport = false;
			this.ConstEvaluator = (reportEvaluator ?? ReportEval.MakeEvaluator(null));
			this.subreportService = new SubreportService(this.ReportDefinition, this.ReportStore, subreports);
			// GetReport reads Report at call time, so the document map works even though Report is
			// assigned after construction.
			this.documentMapProvider = new DocumentMapProvider(new Func<IReport>(this.GetReport), null);
			this.Interactivity = (interactiveStateStore ?? new InteractiveStateStore());
		}

		internal ReportContext2 CloneContext()
		{
			return new ReportContext2(this);
		}

		/// <summary>
		/// Shares nearly every reference with the source. Parent is not copied, so it is null on a
		/// clone even when the source is a subreport context.
		/// </summary>
		private ReportContext2(ReportContext2 reportRenderingContext)
		{
			this.ReportStore = reportRenderingContext.ReportStore;
			this.ReportDefinition = reportRenderingContext.ReportDefinition;
			this.resourceLocator = reportRenderingContext.resourceLocator;
			this.createSubreport = reportRenderingContext.createSubreport;
			this.itemFactory = reportRenderingContext.itemFactory;
			this.ConstEvaluator = reportRenderingContext.ConstEvaluator;
			this.subreportService = reportRenderingContext.subreportService;
			this.report = reportRenderingContext.report;
			this.Interactivity = reportRenderingContext.Interactivity;
			this.ReportInternalName = reportRenderingContext.ReportInternalName;
			this.isSubreport = reportRenderingContext.IsSubreport;
			this.parentDocumentMapProvider = reportRenderingContext.parentDocumentMapProvider;
			this.RootReportRenderingContext = reportRenderingContext.RootReportRenderingContext;
			this.subreportContexts = reportRenderingContext.subreportContexts;
			this.stylePrograms = reportRenderingContext.stylePrograms;
			this.defaultDataScope = reportRenderingContext.defaultDataScope;
			this.syncRoot = reportRenderingContext.syncRoot;
			// The clone gets its own document map provider, bound to its own report field, so
			// assigning Report on either side later does not change the other's map.
			this.documentMapProvider = new DocumentMapProvider(new Func<IReport>(this.GetCopiedReport), null);
		}

		/// <summary>
		/// Only this constructor sets isSubreport to true; it is reached only through
		/// GetOrCreateSubreportContext.
		/// </summary>
		private ReportContext2(Report reportDef, ResourceLocator resourceLocator, ReportContext2 parent, int scopeId)
		{
			ReportContext2.ParentLink parentLink = new ReportContext2.ParentLink();
			parentLink.parent = parent;
			this.Parent = parent;
			parentLink.Context = this;
			this.ReportDefinition = ((reportDef == null) ? throw new ArgumentNullException("reportDef") : reportDef);
			this.isSubreport = true;
			this.createSubreport = parentLink.parent.createSubreport;
			this.subreportService = parentLink.parent.subreportService;
			this.itemFactory = parentLink.parent.itemFactory;
			this.resourceLocator = resourceLocator;
			this.ReportStore = parentLink.parent.ReportStore;
			this.ConstEvaluator = parentLink.parent.ConstEvaluator;
			this.parentDocumentMapProvider = parentLink.parent.documentMapProvider;
			this.Interactivity = parentLink.parent.Interactivity;
			// Registration happens during construction, so the next GetOrCreateSubreportContext
			// call with the same scope id and definition returns this instance instead of building
			// another.
			parentLink.parent.SubreportsReportRenderingContext[new ReportContext2.SubreportKey2(scopeId, reportDef)] = this;
			// A child of the main context gets the parent itself as root, because the main
			// context's root field is null; deeper children inherit that same root.
			this.RootReportRenderingContext = (parentLink.parent.RootReportRenderingContext ?? parentLink.parent);
			Func<IReport> resolveReport = new Func<IReport>(parentLink.ResolveReport);
			DocumentMapProvider rootDocumentMapContext = this.RootReportRenderingContext.DocumentMapContext as DocumentMapProvider;
			// ParentLink.ResolveReport returns this context's Report and falls back to the
			// parent's until this one is assigned. Anchors are shared with the root's map when the
			// root uses a DocumentMapProvider.
			this.documentMapProvider = new DocumentMapProvider(resolveReport, (rootDocumentMapContext != null) ? rootDocumentMapContext.Anchors : null);
		}

		/// <summary>
		/// The same definition under two data scopes, say ids 3 and 7, gets two contexts. The
		/// resource locator is forked by subreportId only when a new context is made.
		/// </summary>
		internal ReportContext2 GetOrCreateSubreportContext(string subreportId, Report reportDef, int scopeId)
		{
			ReportContext2 context;
			return this.SubreportsReportRenderingContext.TryGetValue(new ReportContext2.SubreportKey2(scopeId, reportDef), out context) ? context : new ReportContext2(reportDef, this.ResourceLocator.Fork(subreportId), this, scopeId);
		}

		public InteractiveStateStore Interactivity
		{
			get
			{
				return this.interactivity;
			}
			private set
			{
				this.interactivity = value;
			}
		}

		public IReportRenderingContext RootReportRenderingContext
		{
			get
			{
				return this.rootReportRenderingContext;
			}
			private set
			{
				this.rootReportRenderingContext = value;
			}
		}

		public IDocumentMapProvider DocumentMapContext
		{
			get
			{
				return this.documentMapProvider;
			}
		}

		public IDocumentMapProvider ParentDocumentMapContext
		{
			get
			{
				return this.parentDocumentMapProvider;
			}
		}

		public bool IsSubreport
		{
			get
			{
				return this.isSubreport;
			}
		}

		public IDictionary<ReportContext2.SubreportKey2, ReportContext2> SubreportsReportRenderingContext
		{
			get
			{
				IDictionary<ReportContext2.SubreportKey2, ReportContext2> result;
				// The lazy creation is not locked; the first reader creates the dictionary.
				if ((result = this.subreportContexts) == null)
				{
					result = (this.subreportContexts = new Dictionary<ReportContext2.SubreportKey2, ReportContext2>());
				}
				return result;
			}
		}

		public string ReportLanguage
		{
			get
			{
				// Evaluated on each read, because Language is an expression and not a stored
				// string.
				return this.ConstEvaluator.Evaluate<string>(this.ReportDefinition.Language);
			}
		}

		public LocalizationResource LocalizationResources
		{
			get
			{
				// An empty or null language means no localization resources; otherwise the
				// evaluated language string indexes the definition's resource collection.
				if (string.IsNullOrEmpty(this.ReportLanguage))
				{
					return null;
				}
				return this.ReportDefinition.LocalizationResources[this.ReportLanguage];
			}
		}

		IReportRenderingContext IProgramServices.RenderingContext
		{
			get
			{
				return this;
			}
		}

		int IProgramServices.ThemeCount
		{
			get
			{
				return this.ReportDefinition.Themes.Count;
			}
		}

		public IExpressionEvaluatorService ConstEvaluator
		{
			get
			{
				return this.constEvaluator;
			}
			private set
			{
				this.constEvaluator = value;
			}
		}

		/// <summary>
		/// The scope is taken first from an ExpressionItem, then from defaultDataScope, then from
		/// the item's services. A program already compiled on the ExpressionItem is used as is, and
		/// then the style argument is not consulted.
		/// </summary>
		public IStyle CreateStyle(Style style, IServiceProvider item)
		{
			ExpressionItem expressionItem = item as ExpressionItem;
			IDataScopeInternal dataScope = (expressionItem != null) ? expressionItem.DataScope : null;
			if (dataScope == null)
			{
				dataScope = (this.defaultDataScope ?? item.GetService<IDataScopeInternal>());
			}
			StyleProgram program = (expressionItem != null) ? expressionItem.Program.Style : null;
			if (program == null)
			{
				program = GetProgram(style, dataScope);
			}
			return CreateStyle(program, dataScope);
		}

		public IStyle CreateStyle(StyleProgram program, IDataScopeInternal dataScope)
		{
			// A static style has no data dependent values, so one ScopedStyle instance is built
			// and then shared by all later callers of this program.
			if (program.IsStatic)
			{
				IStyle staticInstance = program.StaticInstance;
				if (staticInstance != null)
				{
					// Only the assignment below is locked, so two callers that both find no
					// instance each build one, and the last assignment is kept.
					return program.StaticInstance;
				}
			}
			ScopedStyle programStyle = new ScopedStyle(program, dataScope);
			if (program.IsStatic)
			{
				lock (this.syncRoot)
				{
					program.StaticInstance = programStyle;
				}
			}
			return programStyle;
		}

		public IStyle CreateStyle(Style style, IExpressionEvaluatorService expressionEvaluator)
		{
			// An evaluator that is itself a data scope serves as the scope; otherwise
			// defaultDataScope is used. If both are null, GetProgram throws for dataScope.
			IDataScopeInternal dataScopeInternal = expressionEvaluator as IDataScopeInternal;
			if (style == null)
			{
				throw new ArgumentNullException("style");
			}
			// Builds a new ScopedStyle on each call and does not check the program's static
			// instance.
			return new ScopedStyle(GetProgram(style, dataScopeInternal ?? this.defaultDataScope, null), dataScopeInternal ?? this.defaultDataScope);
		}

		public IStyle CreateStyleEvaluator(Style style, IExpressionEvaluatorService expressionEvaluator)
		{
			return CreateStyle(style, expressionEvaluator);
		}

		IStyle IStyleFactory.Create(Style style, IExpressionEvaluatorService expressionEvaluator)
		{
			return CreateStyle(style, expressionEvaluator);
		}

		/// <summary>
		/// Programs are cached per Style plus resolved external style name. If a style's name
		/// expression gives Header in one row and Footer in another, keys (style, Header) and
		/// (style, Footer) yield two programs. A program is built with the first caller's
		/// DataContent and then reused for later callers in any scope.
		/// </summary>
		public StyleProgram GetProgram(Style style, IDataScopeInternal dataScope, IExpressionEvaluatorService expressionEvaluator = null)
		{
			if (style == null)
			{
				throw new ArgumentNullException("style");
			}
			if (dataScope == null)
			{
				throw new ArgumentNullException("dataScope");
			}
			if (expressionEvaluator == null)
			{
				expressionEvaluator = dataScope;
			}
			StyleProgram styleProgram;
			Style style2 = null;
			Style newStyle = style;
			// Throws if Report has not been assigned.
			IStyleSheetService service = this.Report.GetService<IStyleSheetService>();
			if (service != null && service.StyleHasDynamicStyleName(style))
			{
				// A dynamic name must be resolved before the lookup because the resolved name is
				// part of the key.
				style2 = ReportContext2.ResolveExternalStyle(service, ref newStyle, expressionEvaluator);
			}
			// A static style name yields an empty name in the key, so every caller with this style
			// shares one entry.
			ReportContext2.StyleKey key = new ReportContext2.StyleKey(style, (style2 != null) ? style2.Name : string.Empty);
			// The lookup runs under syncRoot, so no thread reads the dictionary while another
			// adds to it, and two threads cannot both add the same key, which would make
			// Dictionary.Add throw.
			lock (this.syncRoot)
			{
				if (!this.stylePrograms.TryGetValue(key, out styleProgram))
				{
					// For a static name the external style is resolved only when the program is
					// first built, then kept in the cache.
					if (service != null && style2 == null)
					{
						style2 = ReportContext2.ResolveExternalStyle(service, ref newStyle, expressionEvaluator);
					}
					// newStyle may have been replaced through the ref argument of
					// ResolveExternalStyle, and the merge uses that replaced value.
					styleProgram = new StyleProgram(this, Style.Merge(newStyle, style2), dataScope.DataContent);
					this.stylePrograms.Add(key, styleProgram);
				}
			}
			return styleProgram;
		}

		/// <summary>
		/// Each expression is evaluated with the given evaluator and turned into text with ToString
		/// before the style sheet service sees it. The style is passed by ref so the service can
		/// replace it.
		/// </summary>
		private static Style ResolveExternalStyle(IStyleSheetService styleSheetService, ref Style style, IExpressionEvaluatorService expressionEvaluator)
		{
			Func<ExpressionInfo, string> evalExpr = new Func<ExpressionInfo, string>(new ReportContext2.ExpressionStringAdapter
			{
				expressionEvaluator = expressionEvaluator
			}.EvaluateToString);
			return styleSheetService.GetExternalStyle(ref style, evalExpr, true, false);
		}

		/// <summary>
		/// A second lookup under the lock keeps two threads from both adding the same item.
		/// </summary>
		public IReportItemProgram<ReportItem> GetProgram(ReportItem item, IDataScopeInternal dataScope)
		{
			IReportItemProgram<ReportItem> reportItemProgram;
			if (!this.itemPrograms.TryGetValue(item, out reportItemProgram))
			{
				lock (this.syncRoot)
				{
					if (!this.itemPrograms.TryGetValue(item, out reportItemProgram))
					{
						reportItemProgram = this.CreateItemProgram(item, (dataScope != null) ? dataScope.DataContent : null);
						// In fixed page reports a program is cached only when the scope has
						// non-empty data; otherwise a new program is built on each call.
						if (!this.ReportDefinition.IsFixedPageReport || (dataScope != null && dataScope.DataContent != null && !dataScope.DataContent.IsEmpty))
						{
							this.itemPrograms.Add(item, reportItemProgram);
						}
					}
				}
			}
			return reportItemProgram;
		}

		/// <summary>
		/// Checks run in order and the first match wins, so a type deriving from one tested earlier
		/// is taken by the earlier branch. Anything unmatched gets ItemComponent2.
		/// </summary>
		private IReportItemProgram<ReportItem> CreateItemProgram(ReportItem item, Content content)
		{
			TextBox textBox = item as TextBox;
			if (textBox != null)
			{
				return new TextBoxProgram(this, textBox, content, null);
			}
			CheckBox checkBox = item as CheckBox;
			if (checkBox != null)
			{
				return new CheckBoxProgram(this, checkBox, content);
			}
			TextItem textItem = item as TextItem;
			if (textItem != null)
			{
				return new TextItemProgram<TextItem>(this, textItem, content, null);
			}
			Image image = item as Image;
			if (image != null)
			{
				return new ImageProgram(this, image, content);
			}
			Table table = item as Table;
			if (table != null)
			{
				return new TableComponent(this, table, content);
			}
			FixedPage fixedPage = item as FixedPage;
			if (fixedPage != null)
			{
				return new GrapeCity.QuaveRen.Rendering.Components.FixedPage.ProgramImpl(this, fixedPage, content);
			}
			DataRegion dataRegion = item as DataRegion;
			if (dataRegion != null)
			{
				return new ProgramBase2<DataRegion>(this, dataRegion, content);
			}
			Subreport subreport = item as Subreport;
			if (subreport != null)
			{
				return new SubreportProgram(this, subreport, content);
			}
			Container container = item as Container;
			if (container != null)
			{
				return new ContainerProgram(this, container, content);
			}
			return new ItemComponent2<ReportItem>(this, item, content, null);
		}

		public IReportItem CreateReportItem(ReportItem item, IDataScopeInternal dataScope)
		{
			return this.itemFactory.Create(this, item, dataScope);
		}

		/// <summary>
		/// A null scope gives an empty sequence. The query is deferred, so CreateReportItem runs
		/// again on each enumeration, and items the factory returns null for are dropped.
		/// </summary>
		public IEnumerable<IReportItem> CreateReportItems(IEnumerable<ReportItem> items, IDataScopeInternal dataScope)
		{
			if (dataScope != null)
			{
				return from Item in items
					select new
					{
						Item,
						ReportItem = this.CreateReportItem(Item, dataScope)
					} into b
					where b.ReportItem != null
					select b.ReportItem;
			}
			return Enumerable.Empty<IReportItem>();
		}

		public IAction CreateAction(IReportItem owner, GrapeCity.QuaveRen.PageReportModel.Action action, IDataScopeInternal dataScope, IExpressionEvaluatorService evaluator = null)
		{
			// An empty action gives null. Otherwise a new ActionProgram is built on each call,
			// reading dataScope.DataContent, so dataScope must not be null.
			if (!action.IsEmpty())
			{
				return new ActionProgram(this, action, dataScope.DataContent).Create(dataScope, evaluator);
			}
			return null;
		}

		public Color[] CreateColorPalette(string name, CustomPaletteColorsCollection customPalette, IExpressionEvaluatorService expressionEvaluator)
		{
			// The theme is null when no report is assigned or the report supplies none, and is
			// passed on as it is.
			ITheme theme = GetService(typeof(ITheme)) as ITheme;
			return ChartPaletteHelper.CreateColorPalette(name, customPalette, theme, expressionEvaluator);
		}

		public object GetService(Type serviceType)
		{
			// Resource locator and report are answered here; every other type goes to the report,
			// and null is returned before Report is assigned.
			if (serviceType == typeof(ResourceLocator))
			{
				return this.ResourceLocator;
			}
			if (serviceType == typeof(IReport))
			{
				return this.Report;
			}
			if (this.report != null)
			{
				return this.report.GetService(serviceType);
			}
			return null;
		}

		public IReport Report
		{
			get
			{
				return this.report;
			}
			set
			{
				// Rejects null, so once assigned the report cannot be cleared.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.report = value;
			}
		}

		private Report ResolveSubreport(Subreport subreportItem)
		{
			if (subreportItem == null)
			{
				throw new ArgumentNullException("subreportItem");
			}
			// For a subreport context this uses the locator forked in GetOrCreateSubreportContext,
			// so nested names resolve relative to the containing subreport.
			return this.subreportService.ResolveSubreport(subreportItem, this.ResourceLocator);
		}

		public ReportStore ReportStore
		{
			get
			{
				return this.reportStore;
			}
			private set
			{
				this.reportStore = value;
			}
		}

		public string ReportInternalName
		{
			get
			{
				return this.reportInternalName;
			}
			set
			{
				this.reportInternalName = value;
			}
		}

		private Report ReportDefinition
		{
			get
			{
				return this.reportDefinition;
			}
			set
			{
				this.reportDefinition = value;
			}
		}

		public IReport CreateSubreportReport(Subreport subreportItem, IDataScopeInternal dataScope, CultureInfo language = null)
		{
			ReportContext2.SubreportParameterBinder binder = new ReportContext2.SubreportParameterBinder();
			Report report = this.ResolveSubreport(subreportItem);
			Report report2 = report;
			if (report2 == null)
			{
				throw new InvalidOperationException(string.Format("Unable to resolve subreport {0}", subreportItem.ReportName));
			}
			// When the subreport's constant language is empty and a culture is given, the culture
			// name is written into the resolved definition object itself.
			if (string.IsNullOrEmpty(Convert.ToString(GrapeCity.Enterprise.Data.Expressions.Evaluation.ExpressionExtensions.EvalConst(report2.Language, false), CultureInfo.InvariantCulture)))
			{
				if (language != null)
				{
					report2.Language = language.Name;
				}
			}
			// The cast throws InvalidCastException for any scope that is not a SubreportDataScope.
			binder.data = (SubreportDataScope)dataScope;
			if (binder.data.ReportData == null)
			{
				throw new InvalidOperationException("No data tree for current subreport.");
			}
			ParameterCollection parameters = subreportItem.Parameters;
			DataTree<object>.Snapshot dataTreeSnapshot = new DataTree<object>.Snapshot(binder.data.Definition.Report, binder.data.ReportData);
			// Deferred: each parameter value is evaluated in the scope only when the
			// createSubreport delegate enumerates the sequence.
			IEnumerable<DataParameter> dataParameters = from p in parameters
			select new DataParameter(p.Name, binder.data.Evaluate(p.Value));
			ReportDataSnapshot reportDataSnapshot = new ReportDataSnapshot(binder.data.Definition.Report, null, dataTreeSnapshot, null, 1);
			// The context is keyed by the scope id, so each data scope instance of the subreport
			// reuses its own context.
			return this.createSubreport(this.GetOrCreateSubreportContext(subreportItem.ReportName, report2, binder.data.Scope.Id), report2, dataParameters, reportDataSnapshot);
		}

		public ResourceLocator ResourceLocator
		{
			get
			{
				return this.resourceLocator;
			}
		}

		public ToggleMap ToggleMap
		{
			get
			{
				return this.ReportStore.ToggleMap;
			}
		}

		public IStyleSheetService StyleSheetService
		{
			get
			{
				return this.Report.GetService<IStyleSheetService>();
			}
		}

		IReportItem IReportRenderingContext.CreateCustomReportItem(CustomReportItem def, IDataScopeInternal dataScope, IReportItemProgram<ReportItem> program)
		{
			return this.itemFactory.CreateCustomReportItem(this, def, dataScope, program);
		}

		public void ApplyInteractivity(ActionKey[] interactiveActions)
		{
			// The store is shared with clones and subreport contexts, so applied actions are
			// visible to all of them.
			this.Interactivity.ApplyMany(this.ReportStore, interactiveActions);
		}

		private IReport GetReport()
		{
			return this.Report;
		}

		/// <summary>
		/// Same body as GetReport, but this delegate is bound to the clone, so it reads the clone's
		/// report.
		/// </summary>
		private IReport GetCopiedReport()
		{
			return this.Report;
		}

		/// <summary>
		/// Cache key for stylePrograms. externalStyleName is never null here, because GetProgram
		/// passes an empty string when no external style was found.
		/// </summary>
		private sealed class StyleKey
		{
			private readonly Style style;
			private readonly string externalStyleName;

			public StyleKey(Style style, string externalStyleName)
			{
				this.style = style;
				this.externalStyleName = externalStyleName;
			}

			public override bool Equals(object obj)
			{
				ReportContext2.StyleKey other;
				return (other = (obj as ReportContext2.StyleKey)) != null && this.style.Equals(other.style) && this.externalStyleName.Equals(other.externalStyleName);
			}

			public override int GetHashCode()
			{
				return this.style.GetHashCode() ^ this.externalStyleName.GetHashCode();
			}
		}

		/// <summary>
		/// Key for subreport contexts. reportDef must be non-null for Equals and GetHashCode; the
		/// subreport constructor rejects a null definition before the key is made.
		/// </summary>
		internal struct SubreportKey2 : IEquatable<ReportContext2.SubreportKey2>
		{
			private readonly int scopeId;
			private readonly Report reportDef;

			public SubreportKey2(int scopeId, Report reportDef)
			{
				this.reportDef = reportDef;
				this.scopeId = scopeId;
			}

			public bool Equals(ReportContext2.SubreportKey2 other)
			{
				return this.scopeId == other.scopeId && this.reportDef.Equals(other.reportDef);
			}

			public override bool Equals(object obj)
			{
				return obj is ReportContext2.SubreportKey2 && this.Equals((ReportContext2.SubreportKey2)obj);
			}

			public override int GetHashCode()
			{
				return this.scopeId ^ this.reportDef.GetHashCode();
			}
		}

		/// <summary>The context of the report that holds this subreport; null for the main report.</summary>
		public IProgramServices Parent { get; }

		/// <summary>
		/// Holds the child context and its parent so the document map delegate can find a report
		/// lazily, after construction.
		/// </summary>
		private sealed class ParentLink
		{
			public ReportContext2 Context;
			public ReportContext2 parent;

			internal IReport ResolveReport()
			{
				IReport result;
				if ((result = this.Context.Report) == null)
				{
					ReportContext2 parentContext = this.parent;
					result = ((parentContext != null) ? parentContext.Report : null);
				}
				return result;
			}
		}

		private sealed class ExpressionStringAdapter
		{
			public IExpressionEvaluatorService expressionEvaluator;

			internal string EvaluateToString(ExpressionInfo x)
			{
				return this.expressionEvaluator.Evaluate(x).ToString();
			}
		}

		/// <summary>
		/// Holds the scope read by the parameter query in CreateSubreportReport; the query reads
		/// data when it is enumerated, not when it is built.
		/// </summary>
		private sealed class SubreportParameterBinder
		{
			public SubreportDataScope data;
		}
	}
}
