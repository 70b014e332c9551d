/*
 * Builds the render-time model of a matrix data region from its report definition and its tablix
 * data scope. The constructor runs Init once, which looks up the internal matrix definition and
 * pairs the row and column hierarchy definitions with their data scopes to build MatrixMember2
 * trees. It then collects the leaf members of each axis, takes the body layout, and creates the
 * cell collection last, once the rest of the matrix is set up. The cell size and grouping lists
 * are built on first read and kept as cached read-only lists.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Matrix
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Core.Rendering;
	using Enterprise.Data.DataEngine;
	using Enterprise.Data.DataEngine.DataProcessing;
	using Enterprise.Data.DataEngine.Extensions;
	using Extensibility.Rendering.Components;
	using Extensibility.Rendering.Components.Matrix;
	using PageReportModel;
	using Core.Rendering.Charts;

	internal sealed class Matrix : DataRegionItemBase, IMatrix
	{
		public Matrix(IReportItemProgram<PageReportModel.ReportItem> program, TablixDataScope data) : base(program, data)
		{
			Init(data);
		}

		/// <summary>
		/// The base class keeps the data scope passed to the constructor, so this cast succeeds for
		/// any matrix built through that constructor.
		/// </summary>
		public TablixDataScope Data => (TablixDataScope) DataScope;

		public PageReportModel.Matrix MatrixDefinition => (PageReportModel.Matrix) ReportItemDefinition;
		
		public IItemCollection<IMatrixMember> RowMemberCollection { get; private set; }

		public IItemCollection<IMatrixMember> ColumnMemberCollection { get; private set; }
		
		public IMatrixCellCollection CellCollection { get; private set; }

		public IMatrixCellCollection DataCells { get; private set; }

		/// <summary>
		/// This counts the leaf row members after data expansion, so it follows the data. Rows
		/// counts only the rows of the definition.
		/// </summary>
		public int CellRows => RowLeafs.Count();

		public int CellColumns => ColumnLeafs.Count();

		IList<Length> _cellWidths;

		/// <summary>
		/// The list is computed on first read and then reused. Body is always set by Init during
		/// construction, so it is available here.
		/// </summary>
		public IList<Length> CellWidths => _cellWidths ?? (_cellWidths = Body.Columns.Select(col => col.Width).ToList().AsReadOnly());

		IList<Length> _cellHeights;

		public IList<Length> CellHeights => _cellHeights ?? (_cellHeights = Body.Rows.Select(row => row.Height).ToList().AsReadOnly());

		IList<MatrixGroupingDefinition> _rowGroupings;

		/// <summary>
		/// Each row grouping becomes one MatrixGroupingDefinition built from four values. These are
		/// its width, whether it has static rows (StaticRows is non-null and non-empty), whether
		/// its dynamic rows have a subtotal, and the toggle item of their visibility. For example,
		/// a grouping with two static rows and no subtotal yields hasStatic true and hasTotal
		/// false.
		/// </summary>
		public IList<MatrixGroupingDefinition> RowGroupings => _rowGroupings ??
		                                                (_rowGroupings = MatrixDefinition.RowGroupings
			                                                .Select(g => new { g, hasStatic = g.StaticRows != null && g.StaticRows.Count > 0 })
			                                                .Select(b => new { b, hasTotal = b.g.DynamicRows.Subtotal != null})
			                                                .Select(b => new { b, toggleItemName = b.b.g.DynamicRows.Visibility.ToggleItem })
			                                                .Select(b => new MatrixGroupingDefinition((string)b.b.b.g.Width, b.b.b.hasStatic, b.b.hasTotal, b.toggleItemName))
			                                                .ToList().AsReadOnly());
		
		IList<MatrixGroupingDefinition> _columnGroupings;

		/// <summary>
		/// This mirrors RowGroupings for the column axis, using Height and the DynamicColumns
		/// settings.
		/// </summary>
		public IList<MatrixGroupingDefinition> ColumnGroupings => _columnGroupings ??
		                                                    (_columnGroupings = MatrixDefinition.ColumnGroupings
			                                                    .Select(g => new { g, hasStatic = g.StaticColumns != null && g.StaticColumns.Count > 0 })
			                                                    .Select(b => new { b, hasTotal = b.g.DynamicColumns.Subtotal != null})
			                                                    .Select(b => new { b, toggleItemName = b.b.g.DynamicColumns.Visibility.ToggleItem })
			                                                    .Select(b => new MatrixGroupingDefinition((string)b.b.b.g.Height, b.b.b.hasStatic, b.b.hasTotal, b.toggleItemName))
			                                                    .ToList().AsReadOnly());

		public int Rows => MatrixDefinition.MatrixRows.Count;

		public int Columns => MatrixDefinition.MatrixColumns.Count;

		// Doc: CellsBeforeRowHeaders alias to GroupsBeforeRowHeaders
		public int CellsBeforeRowHeaders => MatrixDefinition.GroupsBeforeRowHeaders;

		public int GroupsBeforeRowHeaders => MatrixDefinition.GroupsBeforeRowHeaders;

		/// <summary>
		/// This returns null when the corner holds no report items. Otherwise only the first corner
		/// item is rendered, bound to the corner data scope.
		/// </summary>
		public IReportItem Corner
		{
			get
			{
				var corner = MatrixDefinition.Corner;

				if (corner.ReportItems.Count == 0)
					return null;

				var item = corner.ReportItems[0];
				return RenderingContext.CreateReportItem(item, Data.Corner);
			}
		}
		
		public LayoutDirection LayoutDirection => MatrixDefinition.LayoutDirection;

		public IDictionary<int, MatrixMember2> RowLeafs { get; private set; }

		public IList<MatrixMember2> ColumnLeafs { get; private set; }

		public MatrixLayout2 Body { get; private set; }
		
		private void Init(TablixDataScope data)
		{
			var d = MatrixMember.GetMatrixDef(MatrixDefinition, RomUtils.GetReportFromComponent(MatrixDefinition));

			// Without the internal definition there are no hierarchies or body to build from, so
			// construction fails here.
			if (d == null) throw new InvalidDefinitionException("Not found the internal definition.");
				
			RowMemberCollection = CreateMembers(d.RowHierarchy, data.RowMembers).ToItemCollection();
			ColumnMemberCollection = CreateMembers(d.ColumnHierarchy, data.ColumnMembers).ToItemCollection();

			// Row leaves are keyed by DataMemberId. ToDictionary throws if two leaves share an id.
			RowLeafs = CollectRowLeafs(RowMemberCollection);
			ColumnLeafs = CollectLeafs(ColumnMemberCollection);
				
			Body = d.Body;

			CellCollection = new MatrixCellCollection2(this);
			// DataCells and CellCollection refer to the same instance.
			DataCells = CellCollection;
		}

		private static IList<MatrixMember2> CollectLeafs(IEnumerable<IMatrixMember> members)
		{
			return members.Cast<MatrixMember2>().CollectLeafNodes((MatrixMember2 t) => t.IsLeaf, (MatrixMember2 t) => t.Children.Cast<MatrixMember2>(), false).ToList();
		}
		
		private static IDictionary<int, MatrixMember2> CollectRowLeafs(IEnumerable<IMatrixMember> members)
		{
			return members.Cast<MatrixMember2>().CollectLeafNodes((MatrixMember2 t) => t.IsLeaf, (MatrixMember2 t) => t.Children.Cast<MatrixMember2>(), true).ToDictionary((MatrixMember2 m) => m.DataMemberId);
		}

		private IEnumerable<IMatrixMember> CreateMembers(IEnumerable<MatrixMember> members, IEnumerable<TablixMemberScope> data, IMatrixMember parent = null)
		{
			// Each definition is paired with its data scope, and each pair yields an array of
			// members. These arrays are flattened into one sequence in order.
			return members.ZipEx(data, (d, m) => CreateMember(d, m, parent).ToArray()).SelectMany(a => a);
		}

		private IEnumerable<IMatrixMember> CreateMember(MatrixMember def, TablixMemberScope data, IMatrixMember parent)
		{
			// A collection scope yields one MatrixMember2 per data instance, all sharing the same
			// definition. For example, a group with three instances gives three members. Children
			// come through a factory that receives the new member as parent, so each child is
			// built from def.Children and that instance's own child scopes.
			if (data.IsCollection)
				return data.Members.Select(m => new MatrixMember2(this, def, m, parent, member => CreateMembers(def.Children, m.Members, member)));

			// A scope that is not a collection yields a single member. Its children are built from
			// the scope's own Members.
			return new MatrixMember2[]
			{
				new MatrixMember2(this, def, data, parent, member => CreateMembers(def.Children, data.Members, member))
			};
		}
	}
}
