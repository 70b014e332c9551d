using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Common;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using TablixMember = GrapeCity.QuaveRen.PageReportModel.TablixMember;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	internal static partial class ReportBuilder
	{
		/// <summary>
		/// The builder for Tablix definition.
		/// </summary>
		private static partial class Tablix
		{
		/// <summary>
		/// Builds a tablix definition from an SSRS-like tablix.
		/// </summary>
		/// <param name="ctx">Context for getting report/section.</param>
		/// <param name="originalTablix">Tablix to build from.</param>
		public static GrapeCity.Enterprise.Data.DataEngine.Def.Region Build(Context ctx , GrapeCity.QuaveRen.PageReportModel.Tablix originalTablix )
		{
			// Later steps read the tablix returned by AddToggleTotals; only sorting is read from
			// the original tablix, and the store keys the new tablix by the original.
			var tablix = AddToggleTotals( originalTablix , ctx.PageReport );
			ctx.ReportStore.Register( originalTablix , tablix );

			// Fields the tablix uses outside its cells, de-duplicated, are merged into the corner
			// content's field list.
			var fields = Concat(
				Fields( tablix ),
				Fields( tablix.NoRows ),
				Fields( tablix.ActionInfo ),
				Fields( tablix.PageName ),
				Fields( tablix.PageBreak ),
				CustomPropsFields( tablix.CustomProperties ) ).Uniq();

			var corner = CollectItems( tablix.TablixCorner ).ToArray( );
			ctx.RegisterTablixTextBoxes( corner.OfType<TextBox>( ).ToArray( ) );
			var topCorner = new Content( fields.Concat( Fields( corner ) ).Uniq( ) , Regions( ctx , corner , false ).ToArray( ) );

			// Member contexts must exist before cell contexts, since each cell context is made
			// from its row leaf and column leaf contexts.
			var rowCtxs = CreateMembersContexts( ctx , tablix.TablixRowHierarchy );
			var colCtxs = CreateMembersContexts( ctx , tablix.TablixColumnHierarchy );
			var cellCtxs = CreateCellsContexts( ctx , rowCtxs , colCtxs , tablix );

			RegisterMembersInteractivity( tablix.TablixRowHierarchy.TablixMembers , rowCtxs );
			RegisterMembersInteractivity( tablix.TablixColumnHierarchy.TablixMembers , colCtxs );

			// Cells are looked up by instance in cellCtxs, so every body cell must have been
			// paired with a leaf member, or the lookup throws.
			var rows = tablix.TablixBody.TablixRows.Select( r => new GrapeCity.Enterprise.Data.DataEngine.Def.TablixRow( r.Cells.Select( c => Cell( cellCtxs[c] , c ) ).ToArray( ) , 0 ) ).ToArray( );
			var rowMembers = tablix.TablixRowHierarchy.TablixMembers.Select( m => Member( m , rowCtxs ) ).ToList( );
			var columnMembers = tablix.TablixColumnHierarchy.TablixMembers.Select( m => Member( m , colCtxs ) ).ToList( );

			// Toggles for cells and the corner are registered only after all members are built, so
			// every member context already holds its header registrations.
			foreach ( var cell in tablix.TablixBody.TablixRows.SelectMany( i => i.Cells ) )
				cellCtxs[cell].RegisterToggles( CollectItems( cell ).ToArray( ) );
			ctx.RegisterToggles( corner );

			(rowCtxs.Concat( colCtxs )).ForEach( p => p.Value.RegisterToggleAndSortItems( p.Key ) );

			return new GrapeCity.Enterprise.Data.DataEngine.Def.Tablix( tablix.Name , Filters( tablix.Filters ) , columnMembers , rowMembers , topCorner , rows , Sort( originalTablix.Sorting ) );
		}

		private static void RegisterMembersInteractivity( IEnumerable<TablixMember> members , Dictionary<TablixMember , Context> ctxs )
		{
			members.ForEach( mbr =>
			{
				var ri = mbr.TablixHeader.IfNotNull( th => th.CellContents )
					.IfNotNull( cc => cc.ReportItem );
				var ctx = ctxs[mbr];
				if ( ri != null && ctx != null )
				{
					// A recursive, self-toggling member registers its header item for toggling and
					// sorting on the group context itself; other headers only have their text
					// boxes registered.
					if ( mbr.IsRecurciveHierarchy( ) && mbr.IsSelfToggled( ) )
						ctx.RegisterToggleAndSort( new[] { ri } );
					else
						ctx.RegisterTablixTextBoxes( new[] { ri }.OfType<TextBox>( ).ToArray( ) );
				}
				RegisterMembersInteractivity( mbr.TablixMembers , ctxs );
			} );
		}

		/// <summary>
		/// Prepares a tablixRow-cell mapping to Context dictionary for further usage in Cell method.
		/// </summary>
		/// <param name="rootCtx">Root context of report.</param>
		/// <param name="rowCtxs">Context dictionary for tablix rows.</param>
		/// <param name="colCtxs">Context dictionary for tablix columns.</param>
		/// <param name="tablix">Tablix to build from.</param>
		/// <returns>Tablix row - cell mapping to their contexts</returns>

		private static IDictionary<TablixCell , Context> CreateCellsContexts(
			Context rootCtx , Dictionary<TablixMember , Context> rowCtxs , Dictionary<TablixMember , Context> colCtxs , GrapeCity.QuaveRen.PageReportModel.Tablix tablix )
		{
			// Leaves are members with no children, taken in the order Flatten yields them, which
			// must match the order of body rows.
			var rowLeafs = tablix.TablixRowHierarchy.TablixMembers
				.Flatten( m => m.TablixMembers ).Where( m => !m.TablixMembers.Any( ) ).ToArray( );
			var colLeafs = tablix.TablixColumnHierarchy.TablixMembers
				.Flatten( m => m.TablixMembers ).Where( m => !m.TablixMembers.Any( ) ).ToArray( );

			// Body rows pair with row leaves and cells with column leaves by position, so the
			// first row maps to the first leaf row member. ToDictionary throws if the same cell
			// appears twice.
			var cellsList =
				tablix.TablixBody.TablixRows
					.ZipEx( rowLeafs , ( row , rm ) => row.Cells.ZipEx( colLeafs , ( cell , cm )
						=> new KeyValuePair<TablixCell , Context>( cell , CreateCellContext( rootCtx , rowCtxs[rm] , colCtxs[cm] , cell ) ) ) )
					.SelectMany( i => i ).ToDictionary( p => p.Key , p => p.Value );
			return cellsList;
		}

		/// <summary>
		/// Prepares a tablix row or column to Context dictionary.
		/// </summary>
		/// <param name="ctx">Root context for building.</param>
		/// <param name="tablix">SSRS tablix hierarchy.</param>
		/// <returns>Row or column to Context dictionary</returns>
		private static Dictionary<TablixMember , Context> CreateMembersContexts( Context ctx , TablixHierarchy tablix )
		{
			var ret = new Dictionary<TablixMember , Context>( );
			CreateContexts( ctx , tablix.TablixMembers , ret );
			return ret;
		}

		/// <summary>
		/// Recurcively creates child contexts
		/// </summary>
		/// <param name="parentCtx">Parent context</param>
		/// <param name="tablixMembers">Tablix members to parse</param>
		/// <param name="ctxs">Target where to insert contexts</param>
		private static void CreateContexts( Context parentCtx , IEnumerable<TablixMember> tablixMembers , IDictionary<TablixMember , Context> ctxs )
		{
			foreach ( var member in tablixMembers )
			{
				// Every member, grouped or not, gets its own child context, so a nested member's
				// context chains through all its ancestors.
				var ctx = parentCtx.MakeChildContext( member.Grouping );
				// Dictionary.Add throws if the same member instance is reached twice in the
				// hierarchy.
				ctxs.Add( member , ctx );
				CreateContexts( ctx , member.TablixMembers , ctxs );
			}
		}

		/// <summary>
		/// Builds a cell content from an SSRS-like cell.
		/// </summary>
		/// <param name="ctx">Context for getting report/section.</param>
		/// <param name="cell">Cell to build the content out of.</param>
		static Content Cell( Context ctx , TablixCell cell )
		{
			var items = CollectItems( cell ).ToArray( );

			// Items are collected before this check, but a cell without contents or a report item
			// always yields Content.Empty.
			if ( cell.CellContents == null || cell.CellContents.ReportItem == null )
				return Content.Empty;

			return new Content( Fields( items ) , Regions( ctx , items , false ).ToArray( ) );
		}

		/// <summary>
		/// Builds a definition for a tablix member out of an SSRS-like member.
		/// </summary>
		/// <param name="member">SSRS tablix member (row, column or group).</param>
		/// <param name="ctxs">Contexts from for Lookup</param>
		/// <returns>The built definition.</returns>
		static GrapeCity.Enterprise.Data.DataEngine.Def.TablixMember Member( GrapeCity.QuaveRen.PageReportModel.TablixMember member , IDictionary<TablixMember , Context> ctxs )
		{
			var itemHeader = member.TablixHeader.IfNotNull( th => th.CellContents ).IfNotNull( cc => cc.ReportItem );
			var ctx = ctxs[member];
			var headerCtx = ctx;
			if ( itemHeader != null && member.Grouping != null && !member.TablixMembers.Any( ) )
			{
				if ( !(member.IsRecurciveHierarchy( ) && member.IsSelfToggled( )) )
				{
					// A leaf group's header gets its own child context so its text boxes are
					// registered apart from the group context; self-toggled recursive members keep
					// the group context.
					headerCtx = ctx.MakeChildContext( string.Empty );
					headerCtx.RegisterTablixTextBoxes( new[] { itemHeader }.OfType<TextBox>( ).ToArray( ) );
				}
			}
			// Sort fields of enclosing groups come first, then this member's own sort fields; both
			// feed the header field set below.
			var sortFields = ctx.GetAllSortFields( member.Grouping ).Append( GetSortFields( member.Sorting ) ).ToArray( );

			var all = Concat(
				GroupFields( member.Grouping ),
				Fields( member.Visibility ),
				itemHeader.MapOrDefault( Fields ),
				sortFields );
			var header = all.Uniq( ).ToArray( );
			// A member with no fields and no header item gets Content.Empty instead of a content
			// with no regions.
			var body = header.Length == 0 && itemHeader == null ? Content.Empty
				: new Content( header , Regions( headerCtx , itemHeader , false , true ).ToArray( ) );

			return new GrapeCity.Enterprise.Data.DataEngine.Def.TablixMember(
				Group( member.Grouping ) , Sort( member.Sorting ) , body ,
				member.TablixMembers.Select( m => Member( m , ctxs ) ) );
		}

		/// <summary>
		/// Collects all report items recursively from the tablix corner.
		/// </summary>
		/// <param name="corner">Tablix corner.</param>
		static IEnumerable<ReportItem> CollectItems( TablixCorner corner )
		{
			// A null corner yields no items; otherwise items come from every corner cell, row by
			// row.
			return corner == null ? Enumerable.Empty<ReportItem>( ) :
				LazyList.ConsOrNil( corner )
					.SelectMany( i => i.TablixCornerRows )
					.SelectMany( i => i.TablixCornerCells )
					.SelectMany( i => CollectItems( i.ReportItem ) );
		}
	}
	}
}
