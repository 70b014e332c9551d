using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using DataDefinitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	public static partial class ReportBuilder
	{
		/// <summary>
		/// Represents page report context used to create report dataset collection in helper methods.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public sealed partial class Context
		{
			/// <summary>
			/// Upper limit for subreport nesting depth; SubreportsDeep is copied into every child
			/// context.
			/// </summary>
			internal const int MaxSubreportsDeep = 10;
			internal int SubreportsDeep;
			internal readonly SubreportService SubreportService;
			internal readonly ReportStore ReportStore;
			/// <summary>
			/// Shared by reference with every child context, so all scopes register into one
			/// case-insensitive map.
			/// </summary>
			internal readonly IDictionary<string, IList<DataDefinitions.Region>> DataSetRefs;
			internal readonly PageReportModel.Report Report;
			private readonly PageReportModel.DataSetCollection _dataSets;
			internal readonly ResourceLocator ResourceLocator;
			/// <summary>
			/// Containing parent context.
			/// </summary>
			private Context _parent;
			/// <summary>
			/// Identifier
			/// </summary>
			private string _name;
			internal string ReportInternalName { get; set; }
			/// <summary>
			/// Parent context
			/// </summary>
			private Context _secondParent;
			/// <summary>
			/// Identifies datasets scopes.
			/// Datasets defined in the report root do not have container.
			/// Datasets defined for the texboxes, tables, chart, gauge, subreport in the scope: group, report root, tablix, tablix  group and etc.
			/// With this scope property we can link the dataset with special data source in order to avoid dataset name conflict.
			/// </summary>
			private bool _isTablixDataScope;
			/// <summary>
			/// Current data set
			/// </summary>
			internal string CurrentDataSet;
			/// <summary>
			/// TextBox collection used for caching expression as sort expression
			/// in hierarchical scopes, e.g. in tablix.
			/// @see <see cref="Context.RegisterSort"/>
			/// @see <see cref="Context.RegisterToggleAndSort"/> 
			/// </summary>
			internal readonly List<PageReportModel.TextBox> TextBoxes = new List<PageReportModel.TextBox>();
			/// <summary>
			/// UserSort collection used for linking Textbox with UserSort.
			/// Correct linking between textbox and user sort is performed in MakeChildContext().
			/// @see Context.UserSort
			/// @see Context.RegisterToggle
			/// @see Context.RegisterToggleAndSort
			/// @see Context.MakeChildContext
			/// </summary>
			internal readonly List<PageReportModel.UserSort> UserSorts = new List<PageReportModel.UserSort>();

			/// <summary>
			/// Constructor.
			/// </summary>
			public Context(PageReportModel.Report report, ResourceLocator resourceLocator, ReportStore reportStore, SubreportService subreportService = null)
			{
				Report = report ?? throw new ArgumentNullException(nameof(report));
				ResourceLocator = resourceLocator ?? throw new ArgumentNullException(nameof(resourceLocator));
				_dataSets = Report.DataSets;
				SubreportService = subreportService;
				ReportStore = reportStore ?? throw new ArgumentNullException(nameof(reportStore));
				// Dataset names are looked up without regard to case.
				DataSetRefs = new Dictionary<string, IList<DataDefinitions.Region>>(StringComparer.InvariantCultureIgnoreCase);
			}

			/// <summary>
			/// Initialise a new instance of context class.
			/// </summary>
			private Context(Context parent)
			{
				// A child shares the parent's report, stores, services and dataset map and
				// inherits its current dataset. Text boxes and user sorts start empty in each
				// child.
				Report = parent.Report;
				ReportInternalName = parent.ReportInternalName;
				_dataSets = parent._dataSets;
				ReportStore = parent.ReportStore;
				SubreportService = parent.SubreportService;
				DataSetRefs = parent.DataSetRefs;
				CurrentDataSet = parent.CurrentDataSet;
				ResourceLocator = parent.ResourceLocator;
				SubreportsDeep = parent.SubreportsDeep;
			}

			/// <summary>
			/// Search the specified sortTarget in current scope or it's parents in the scope hierarchy.
			/// </summary>
			private static bool HasSortTargetInParents(Context context, string sortTarget)
			{
				// An empty target never matches. Otherwise the search walks from this context up
				// to the root by _parent, comparing names without regard to case.
				if (string.IsNullOrEmpty(sortTarget)) return false;
				for (var ctx = context; ctx != null; ctx = ctx._parent)
				{
					if (string.Equals(sortTarget, ctx._name, StringComparison.InvariantCultureIgnoreCase))
						return true;
				}
				return false;
			}

			/// <summary>
			/// Datasets count
			/// </summary>
			internal int DataSetsCount => _dataSets.Count;

			/// <summary>
			/// Makes tablix data scope child context.
			/// </summary>
			internal Context MakeScopeChildContext(string name, Context secondCtx = null)
			{
				// Marks the new context as a tablix data scope, so ScopeContext stops at it.
				var ctx = MakeChildContext(name, secondCtx);
				ctx._isTablixDataScope = true;
				return ctx;
			}

			/// <summary>
			/// Nearest context, starting with this one, that is a tablix data scope, or null when
			/// none is found.
			/// </summary>
			internal Context ScopeContext => this.Flatten(c => c._parent).FirstOrDefault(c => c._isTablixDataScope);

			/// <summary>
			/// Makes child context.
			/// </summary>
			/// <param name="name">Container name.</param>
			/// <param name="secondCtx"></param>
			/// <returns>Child context.</returns>
			internal Context MakeChildContext(string name, Context secondCtx = null)
			{
				var ctx = new Context(this)
				{
					_parent = this,
					_name = name,
					_secondParent = secondCtx,
				};

				// Add UserSort to context from parents because TextBox Extractor iterates textBoxes for current ctx
				foreach (var t in UserSorts
					.Where(t => string.IsNullOrEmpty(t.SortTarget) || HasSortTargetInParents(ctx, t.SortTarget)))
				{
					ctx.UserSorts.Add(t);
				}
				return ctx;
			}

			internal Context MakeChildContext(PageReportModel.ReportItem item)
			{
				// A tablix opens a new data scope, while other items only nest a context. Toggles
				// are resolved on the child.
				var ctx = item is PageReportModel.Tablix ? MakeScopeChildContext(item.Name) : MakeChildContext(item.Name);
				ctx.ResolveToggle(item);
				return ctx;
			}

			/// <summary>
			/// Makes child context for current grouping.
			/// </summary>
			/// <param name="grp">Grouping.</param>
			/// <returns>Grouping context.</returns>
			internal Context MakeChildContext(PageReportModel.Grouping grp)
			{
				// A missing grouping still adds a level named by an empty string, but that level
				// is not a data scope.
				return grp == null ? MakeChildContext("") : MakeScopeChildContext(grp.Name);
			}

			/// <summary>
			/// Collects texttbox.
			/// </summary>
			internal void RegisterTextBoxes(PageReportModel.TextBox[] textBoxes)
			{
				// Text boxes kept here are the ones used for sort expressions in this scope.
				TextBoxes.AddRange(textBoxes);
				RegisterCumulatives(textBoxes);
			}

			/// <summary>
			/// Collects textbox in scope(TablixContext)
			///  for providing a caching sort expression.
			/// </summary>
			/// <param name="textBoxes"></param>
			internal void RegisterTablixTextBoxes(PageReportModel.TextBox[] textBoxes)
			{
				RegisterSort(textBoxes);
				// Text boxes are stored on the nearest data scope, not on this context. This
				// throws when no scope context exists.
				ScopeContext.RegisterTextBoxes(textBoxes);
				RegisterCumulatives(textBoxes);
			}

			internal void RegisterToggleAndSort(IList<PageReportModel.ReportItem> items)
			{
				// Only text boxes take part in sorting, while toggles are registered for every
				// item.
				var textBoxes = items.OfType<PageReportModel.TextBox>().ToArray();
				RegisterTextBoxes(textBoxes);
				RegisterSort(textBoxes);
				RegisterToggles(items);
			}
		}
	}
}
