/*
 * Presents a table report definition to the renderer as header and footer rows, nested group and
 * detail components, and columns, all derived from the table's data scope. Header, Footer,
 * TableGroups and Details are rebuilt on every read, while Columns is cached. CreateFillRows also
 * builds blank filler rows from the last full-width details row. It reads the RowNumber values
 * already evaluated for the last rendered detail row and returns a function producing rows
 * evaluated in a HollowScope. There, ExpressionContext continues RowNumber from those values and
 * passes every other call through to the table's evaluation context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Table;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components.Table
{
	sealed class Table : TableBase, ITable
	{
		/// <summary>
		/// Filled on the first read of Columns when MyProgram.Columns is null and kept for the life
		/// of the component.
		/// </summary>
		private IItemCollection<ITableColumn> _columns;

		public Table(TableProgram program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}

		/// <summary>
		/// Throws InvalidCastException if Program is not a TableProgram.
		/// </summary>
		private new TableProgram MyProgram => (TableProgram) Program;

		public new global::GrapeCity.QuaveRen.PageReportModel.Table Definition => (global::GrapeCity.QuaveRen.PageReportModel.Table) ReportItemDefinition;

		/// <summary>
		/// Each read creates new row programs and row components, so RenderComponents and
		/// FrozenRows each work on their own instances.
		/// </summary>
		public ITableHeaderFooterRows Header => CreateHeaderFooter(Definition.Header, DataScope);

		public ITableHeaderFooterRows Footer => CreateHeaderFooter(Definition.Footer, DataScope);

		/// <summary>
		/// Starts at group level 0; the cast throws if DataScope is not a DataGroupScope.
		/// </summary>
		public IItemCollection<ITableGroup> TableGroups => CreateGroups((DataGroupScope) DataScope, 0);

		/// <summary>
		/// Yields one TableGroupComponent per member of data for the given level, created lazily on
		/// enumeration; once groupIndex reaches the number of defined groups it returns empty, e.g.
		/// with two TableGroups index 2 gives nothing.
		/// </summary>
		public IItemCollection<ITableGroup> CreateGroups(DataGroupScope data, int groupIndex)
		{
			if (groupIndex >= Definition.TableGroups.Count)
				return ItemCollectionExtensions.Empty<ITableGroup>();

			var rdlGroup = Definition.TableGroups[groupIndex];
			return data.GetMembers().Select(scope => (ITableGroup) new TableGroupComponent(this, groupIndex, scope)).ToLazyItemCollection();
		}

		public IItemCollection<ITableDetail> Details
		{
			get
			{
				// When groups exist, details come from each top-level group's Details and are
				// flattened; otherwise they come straight from the table scope.
				var groups = TableGroups;
                
				//if at least 1 group is defined then we should have collection
				//of ITableGroups at first level.
				if (groups.Any())
					return groups.SelectMany(x => x.Details).ToLazyItemCollection();

				return CreateDetails((DataGroupScope) DataScope);
			}
		}

		/// <summary>
		/// Returns empty when the definition has no Details section; a recursive grouping (Parent
		/// set) takes the hierarchy path, any other case takes one detail per member.
		/// </summary>
		public IItemCollection<ITableDetail> CreateDetails(DataGroupScope data)
		{
			var details = Definition.Details;
			if (details == null)
				return ItemCollectionExtensions.Empty<ITableDetail>();

			if (details.Grouping != null && !details.Grouping.Parent.IsNullOrEmpty())
			{
				// Each scope is paired with the one after it; the flag is true when there is no
				// next scope or the next is not its direct child. For members A, A1 (child of A),
				// B: A gets false, A1 true, B true.
				return data.GetHierarchyMembers().SelectWithNext((scope, nextScope) =>
								(ITableDetail) new TableDetailComponent(this, details, scope,
											nextScope == null || nextScope.ParentLevel != scope))
							.ToItemCollection();
			}

			return data.GetMembers().Select(scope =>
							(ITableDetail) new TableDetailComponent(this, details, scope, false))
						.ToLazyItemCollection();
		}

		/// <summary>
		/// NoOutput when the table has no Details section, whatever DetailDataElementOutput says.
		/// </summary>
		public DataElementOutput DetailDataElementOutput =>
			Definition.Details != null ? RenderTools.ConvertRdlDataElementOutput(Definition.DetailDataElementOutput, Definition) : DataElementOutput.NoOutput;

		public string DetailDataCollectionName
		{
			get
			{
				// An explicit name wins; otherwise a details grouping with at least one group
				// expression named "G1" gives "G1_Collection", anything else gives
				// "Detail_Collection".
				var result = Definition.DetailDataCollectionName;

				if (string.IsNullOrEmpty(result))
				{
					var details = Definition.Details;
					if (details?.Grouping != null && details.Grouping.GroupExpressions.Count > 0)
						result = details.Grouping.Name + "_Collection";
					else
						result = "Detail_Collection";
				}

				return result;
			}
		}

		public string DetailDataElementName
		{
			get
			{
				// Same fallback as DetailDataCollectionName without the suffix: the grouping name,
				// e.g. "G1", or "Detail".
				var result = Definition.DetailDataElementName;
				if (string.IsNullOrEmpty(result))
				{
					var details = Definition.Details;

					if (details?.Grouping != null && details.Grouping.GroupExpressions.Count > 0)
						result = details.Grouping.Name;
					else
						result = "Detail";
				}
				return result;
			}
		}


		public bool NewGroupingSection
		{
			get
			{
				// The loop body runs at most once because details is set to null after the first
				// pass; the result is the grouping's NewSection when Details and its Grouping
				// exist, otherwise false.
				for (var details = Definition.Details; details != null; details = null)
				{
					if (Definition.Details.Grouping != null)
						return Definition.Details.Grouping.NewSection;
				}
				return false;
			}
		}

		/// <summary>
		/// Columns already held by the program take precedence over the cached ones built from the
		/// definition.
		/// </summary>
		public IItemCollection<ITableColumn> Columns =>
				//from MyProgram first
				MyProgram.Columns ??
				//fill cached _columns
				_columns ??
				(_columns = Definition.TableColumns.
					Cast<TableColumn>().
					Select(col => (ITableColumn) new MyCell(this, col, DataScope)).
					ToItemCollection());

		/// <summary>
		/// Always true for this table kind.
		/// </summary>
		bool ITable.CanGrowHorizontally => true;

		[Obsolete("This property is obsolete. Use RepeatBlankRows instead.")]
		bool ITable.RepeatToFill => Definition.RepeatToFill;

		public RepeatBlankRows RepeatBlankRows => Definition.RepeatBlankRows;

		public bool PreventOrphanedFooter => Definition.PreventOrphanedFooter;

		/// <summary>
		/// Order is header cells, then detail components, then footer cells; the TableRowComponent
		/// casts hold because CreateRows builds only that type.
		/// </summary>
		public override IEnumerable<IRenderComponent> RenderComponents
		{
			get
			{
				//let table header cells references.
				foreach (var row in Header.Cast<TableRowComponent>())
					foreach (var cell in row.Cells)
						yield return cell;

				//let table details references.
				var details = Details.Cast<TableDetailComponent>();
				foreach (var detail in details)
					yield return detail;

				//let table footer cells references
				foreach (var row in Footer.Cast<TableRowComponent>())
					foreach (var cell in row.Cells)
						yield return cell;
			}
		}

		/// <summary>
		/// Rows and programs are matched by position; Zip stops at the shorter sequence, and both
		/// come from the same row collection here, so counts match.
		/// </summary>
		public IEnumerable<ITableRow> CreateRows(TableRowCollection rows, IEnumerable<TableRowProgram> programs, IDataScopeInternal dataScope)
		{
			// important - zip realizes that there are 2 enumerators and they are to be 
			// iterated simultaneously.
			return rows.Zip(programs, (row, program) =>
				(ITableRow) new TableRowComponent(this, row, program, dataScope));
		}

		/// <summary>
		/// Lazy Select: every enumeration creates new TableRowProgram instances.
		/// </summary>
		public IEnumerable<TableRowProgram> CreateRowsPrograms(TableRowCollection rows)
		{
			return rows.Select(x => new TableRowProgram(x, Definition, MyProgram));
		}

		public ITableHeaderFooterRows CreateHeaderFooter(HeaderFooter definition, IDataScopeInternal dataScope)
		{
			var programs = CreateRowsPrograms(definition.TableRows);
			return new TableHeaderFooterRowsComponent(definition, CreateRows(definition.TableRows, programs, dataScope));
		}

		public int FrozenRows
		{
			get
			{
				// Clamped to visible header rows, e.g. FrozenRows 3 with two visible header rows
				// gives 2.
				return Math.Min(Definition.FrozenRows, Header.Count(r => !r.Hidden));
			}
		}

		public int FrozenColumns
		{
			get
			{
				// Clamped to the column count, e.g. 5 frozen with 4 columns gives 4.
				return Definition.FrozenColumns <= Definition.TableColumns.Count ? Definition.FrozenColumns : Definition.TableColumns.Count;
			}
		}

		/// <summary>
		/// Returns null when there is no Details section or no details row spans every column;
		/// otherwise returns a function from a zero-based filler index to a row.
		/// </summary>
		public Func<int, ITableRow> CreateFillRows(ITableGroup group)
		{
			TableRow fillRowDef = null;

			if (Definition.Details is Details details)
				fillRowDef = details.TableRows.LastOrDefault(d => d.TableCells.Sum(c => c.ColSpan) == Columns.Count);

			if (fillRowDef == null)
				return null;

			ITableRow lastRowLastGroup = null;
			// Without a group the search covers the whole table; with one it stays inside that
			// group's subgroups and details.
			if (group == null)
			{
				lastRowLastGroup = LastDetailRow(TableGroups, () => Details);
			}
			else
			{
				lastRowLastGroup = LastDetailRow(group.SubGroups, () => group.Details);
			}


			IReadOnlyDictionary<string, int> scopedRowNumbers;
			// With no rendered row, only the unqualified RowNumber is known and starts at 0, so
			// the first filler row reports 1.
			if (lastRowLastGroup == null)
				scopedRowNumbers = new Dictionary<string, int>() { { string.Empty, 0 } };
			else
				scopedRowNumbers = ExtractRowNumberValues(((TableRowComponent) lastRowLastGroup).DataScope);

			var fillRowFn = HollowTableRow.Create(fillRowDef, RenderingContext);

			// Index 0 is passed as row offset 1, so the first filler continues one past the last
			// real row number.
			return index => fillRowFn(CreateHollowScope(scopedRowNumbers, index));
		}

		private HollowScope CreateHollowScope(IReadOnlyDictionary<string, int> scopedRowNumbers, int index)
		{
			return new HollowScope(
				new ExpressionContext(this.DataScope.EvaluationContext, scopedRowNumbers, index + 1));
		}

		/// <summary>
		/// Maps each unqualified RowNumber call among the scope's data content fields to its
		/// evaluated value, keyed by its constant scope argument, or "" when there is none or it is
		/// not a constant string.
		/// </summary>
		private static IReadOnlyDictionary<string, int> ExtractRowNumberValues(IDataScopeInternal lastDataScope)
		{
			var scopedRowNumbers = new Dictionary<string, int>();

			// search for RowNumber calls by inspecting data engine expression tables,
			// usually there's already been evaluated expressions logging data engine calls used to evaluate
			// their values - RowNumber is pure and is the only one TableRow uses when evaluated within the scope
			// of currently rendered row - therefore we can tell its current value
			foreach (var (expr, i) in lastDataScope.DataContent.Fields.Select((expr, i) => (expr, i)))
			{
				if (expr is FunctionExpressionInfo callRowNumber)
				{
					if (callRowNumber.Qualifier == null &&
						string.Equals(callRowNumber.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase))
					{
						// The value is read from the field at the same position as the expression.
						var scopeRowNumber = Convert.ToInt32(lastDataScope.GetFieldValue(i));
						var scope = callRowNumber.Arguments.Length switch
						{
							0 => string.Empty,
							_ => callRowNumber.Arguments[0].EvalConstString() ?? string.Empty
						};

						// Dictionary.Add throws if two RowNumber fields resolve to the same scope
						// key.
						scopedRowNumbers.Add(scope, scopeRowNumber);
					}
				}
			}

			return scopedRowNumbers;
		}

		/// <summary>
		/// Descends to the deepest groups; with subgroups, only the last subgroup's result is used,
		/// and that can be null even if earlier subgroups have a full-width row.
		/// </summary>
		private ITableRow LastDetailRow(IItemCollection<ITableGroup> subGroups, Func<IItemCollection<ITableDetail>> detailsFn)
		{
			if (subGroups.Any())
				return
					subGroups.Select(s => LastDetailRow(s.SubGroups, () => s.Details)).
						LastOrDefault();

			// Flattens every detail's rows and keeps the last one whose cell ColSpans cover all
			// columns.
			return detailsFn.Invoke().
				SelectMany(d => d.Rows, (d, r) => new { d, r }).
				Where(a => a.r.Cells.Sum(c => c.ColSpan) == Columns.Count).
				Select(a => a.r).
				LastOrDefault();
		}

		/// <summary>
		/// Filler row that is always visible and has no toggle, label or action and cannot shrink.
		/// </summary>
		private class HollowTableRow : ITableRow
		{
			/// <summary>
			/// The first report item of each cell and its ReportItemProgram are built once; First
			/// throws when a cell holds no report items. The returned function only wraps them with
			/// the given data scope.
			/// </summary>
			public static Func<IDataScopeInternal, HollowTableRow> Create(TableRow originalDef, GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext ctx)
			{
				var cellsFns = originalDef.TableCells.Select(rdlCell => new
				{
					rdlCell,
					originalCellItem = rdlCell.ReportItems.First()
				})
				.Select(a => new
				{
					a,
					program = new ReportItemProgram<ReportItem>(ctx, a.originalCellItem, GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content.Empty, null, true)
				})
				.Select(a => new Func<IDataScopeInternal, ITableCell>(
						dataScope => new HollowCell(
							a.a.rdlCell, new HollowItem(
								a.a.originalCellItem, ctx, dataScope, a.program)))
				)
				.ToArray();

				// Cells is a lazy Select, so each enumeration creates new HollowCell and
				// HollowItem objects.
				return dataScope => new HollowTableRow(
					cellsFns.Select(fn => fn(dataScope))
							, originalDef.Height);
			}

			public HollowTableRow(IEnumerable<ITableCell> cells, Length height)
			{
				Cells = cells;
				Height = height;
			}

			public string ToggleItem => null;

			public bool Hidden => false;

			public string Label => null;

			public IAction Action => EmptyAction.Instance;

			public IEnumerable<ITableCell> Cells { get; }

			public Length Height { get; }

			public bool CanShrink => false;
		}

		/// <summary>
		/// Keeps span and merge settings from the original cell and exposes exactly one item.
		/// </summary>
		private class HollowCell : ITableCell
		{
			private readonly TableCell _originalDef;
			private readonly IReportItem _item;

			public HollowCell(TableCell originalDef, IReportItem item)
			{
				_originalDef = originalDef;
				_item = item;
			}

			public object GetService(Type serviceType)
			{
				return null;
			}

			public IEnumerable<IRenderComponent> RenderComponents => Enumerable.Empty<IRenderComponent>();
			public IEnumerable<IReportItem> ReportItems => new[] { _item };
			public MergePolicy AutoMerge => _originalDef.AutoMergeMode;
			public int ColSpan => _originalDef.ColSpan;
			public int RowSpan => _originalDef.RowSpan;
		}

		/// <summary>
		/// Text item for filler cells: named with a "#filler" prefix, zero layout lengths, no data
		/// output, always visible, clicks change nothing.
		/// </summary>
		public class HollowItem : ITextItem, IReportItemInternal
		{
			private readonly ReportItem _originalDef;
			private readonly GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext _ctx;
			private readonly IDataScopeInternal _dataScope;
			private IStyle _style;

			public HollowItem(ReportItem originalDef, GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext ctx, IDataScopeInternal dataScope, IReportItemProgram<ReportItem> program)
			{
				_originalDef = originalDef;
				_ctx = ctx;
				_dataScope = dataScope;
				TargetDevice = RomUtils.GetTargetDevice(_originalDef);
				Program = program;
			}

			public object GetService(Type serviceType)
			{
				return null;
			}

			public IEnumerable<IRenderComponent> RenderComponents => Enumerable.Empty<IRenderComponent>();
			public string Label => null;
			public string Name => "#filler" + _originalDef.Name;
			public string DataElementName => _originalDef.DataElementName;
			public DataElementOutput DataElementOutput => DataElementOutput.NoOutput;
			public Length Top => Length.Empty;
			public Length Left => Length.Empty;
			public Length Width => Length.Empty;
			public Length Height => Length.Empty;
			public string Bookmark => null;
			public string ToolTip => null;
			public int ZIndex => _originalDef.ZIndex;
			/// <summary>
			/// Style is created on first read from the program's style in this item's scope, then
			/// reused.
			/// </summary>
			public IStyle Style => _style ?? (_style = _ctx.CreateStyle(Program.Style, _dataScope));
			public bool Hidden => false;
			public IAction Action => EmptyAction.Instance;
			public string ToggleItem => null;

			public void Initialize(IDataScope dataContext, GrapeCity.QuaveRen.Extensibility.Rendering.IPropertyBag properties)
			{
			}

			public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
			{
				return ChangeResult.None;
			}

			public bool IsDynamicallyHidden => false;

			public string StyleName => (string) _originalDef.Style.StyleName;

			public TargetDeviceKind TargetDevice { get; }

			public bool KeepTogether => _originalDef.KeepTogether;

			public DataElementStyle DataElementStyle { get; }

			public object Value { get; }
			public string ContentValue { get; }
			public IDataScopeInternal DataScope => _dataScope;

			public IReportItemProgram<ReportItem> Program { get; }
			public ReportItem ReportItemDefinition => _originalDef;

			public ReportItemKey ReportItemKey { get; }

			public bool RequiresRenderingServices => Program.RequiresRenderingServices;

			/// <summary>
			/// The fork shares the definition, context and program and only swaps the data scope.
			/// </summary>
			public HollowItem Fork(IDataScopeInternal dataScope)
			{
				return new HollowItem(_originalDef, _ctx, dataScope, Program);
			}
		}

		/// <summary>
		/// Evaluation context for filler rows that answers RowNumber itself and forwards everything
		/// else to the wrapped context.
		/// </summary>
		private class ExpressionContext : IEvaluationContext
		{
			private readonly IEvaluationContext _globalCtx;
			private readonly IReadOnlyDictionary<string, int> _rowNumbers;
			private readonly int _rowNumber;

			public ExpressionContext(IEvaluationContext globalCtx, IReadOnlyDictionary<string, int> rowNumbers, int rowNumber)
			{
				_globalCtx = globalCtx;
				_rowNumbers = rowNumbers;
				_rowNumber = rowNumber;
			}

			public object GetValue(string name)
			{
				return _globalCtx.GetValue(name);
			}

			/// <summary>
			/// The scope key is "" for no argument or a single null argument, otherwise
			/// args[0].ToString(); e.g. a last RowNumber of 7 with offset 1 gives 8. Unknown scopes
			/// return null.
			/// </summary>
			public object Invoke(string name, object[] args)
			{
				if (string.Equals(name, "RowNumber", StringComparison.OrdinalIgnoreCase))
				{
					if (_rowNumbers.TryGetValue(args.Length == 0
						|| (args.Length == 1 && args[0] == null) ? string.Empty : args[0].ToString(), out var val))
					{
						return val + _rowNumber;
					}

					return null;
				}

				// pass through any other expressions
				// RowNumber is the only one that can't be passed through, must be evaluated the hollow way.

				return _globalCtx.Invoke(name, args);
			}

			public System.Globalization.CultureInfo Culture => _globalCtx.Culture;

			/// <summary>
			/// The fork keeps the captured row numbers and offset, so RowNumber stays consistent in
			/// forked contexts.
			/// </summary>
			public IEvaluationContext Fork(GrapeCity.QuaveRen.Core.Rendering.RenderingContext renderingContext)
			{
				return new ExpressionContext(_globalCtx.Fork(renderingContext), _rowNumbers, _rowNumber);
			}
		}

		/// <summary>
		/// Scope without data: no parents, empty content, null field values and regions, every
		/// expression valid; expressions evaluate only through the given context.
		/// </summary>
		public class HollowScope : IDataScopeInternal
		{
			public HollowScope(IEvaluationContext ctx)
			{
				EvaluationContext = ctx;
			}

			public string Name { get; }
			public IDataScope[] Parents => Array.Empty<IDataScope>();
			public int Id { get; }
			public bool IsValid(ExpressionInfo expression)
			{
				return true;
			}

			public GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.Scope Scope => null;
			public GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content DataContent => GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content.Empty;
			public object GetFieldValue(int index)
			{
				return null;
			}

			public IEvaluationContext EvaluationContext { get; }
			public IDataScopeInternal GetRegion(string name)
			{
				return null;
			}

			public object Evaluate(ExpressionInfo expr)
			{
				// A null expression yields null instead of evaluating.
				return (expr == null ? (Variant?) null : expr.Evaluate(EvaluationContext))?.ToObject();
			}
		}
	}

}
