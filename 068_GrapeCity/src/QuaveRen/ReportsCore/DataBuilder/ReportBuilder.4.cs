/*
 * Produces tablix copies that carry extra toggle totals, and turns banded-list custom report items
 * into data-engine region definitions. AddToggleTotals clones a tablix and walks its column
 * hierarchy, then its row hierarchy, recursively. Each qualifying toggled group gets a total, and
 * the shared body cells are cloned to match. GetTablixWithToggleTotals caches that clone in the
 * report store, one per source tablix. BandedList.Build makes a child context, registers toggles
 * and sorts, gathers deduplicated field bindings and builds one data-engine member per grouping,
 * nesting them recursively.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Linq;
using DataEngine = GrapeCity.Enterprise.Data.DataEngine;
using Expressions = GrapeCity.Enterprise.Data.Expressions;
using Json = GrapeCity.Core.Json;
using Sorts = GrapeCity.Enterprise.Data.Culture.Comparing;
using Errors = GrapeCity.QuaveRen.Errors;
using DataEng = GrapeCity.Enterprise.Data.Common;
using PgModel = GrapeCity.QuaveRen.PageReportModel;
using Interactivity = GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.PageReportModel.DataSources;
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	public static partial class ReportBuilder
	{
		/// <summary>
		/// Sets up the shared empty filter, group and sort values and the Level() and RowNumber()
		/// expressions before any builder method runs.
		/// </summary>
		static ReportBuilder()
		{
			NoFilters = new DataEngine.DataDefinitions.Filter[ 0 ];
			NoGroup = new DataEngine.DataDefinitions.Group( null, null, null, null );
			NoSort = new DataEngine.DataDefinitions.Sort[ 0 ];
			LevelExpr = ( Expressions.ExpressionInfo )"=Level()";
			RowNumberExpr = ( Expressions.ExpressionInfo )"=RowNumber()";
		}

		static void AddToggleTotalForMember( QuaveRen.PageReportModel.TablixMember member, IList<TablixMember> parentMembers, IList<TablixMember> indexedMembers, TablixBody body, bool isColumn, int level, Report report )
		{
			// Qualifies only a grouped member with a non-empty toggle item whose group name no
			// other grouped member in the same sibling list also uses.
			if( member.Grouping != null && member.Visibility != null && !string.IsNullOrEmpty( member.Visibility.ToggleItem ) && parentMembers.Where( x => x != member && x.Grouping != null ).All( x => x.Grouping.Name != member.Grouping.Name ) )
			{
				// Column totals pass the report to the body cloning; row totals do not.
				if( isColumn )
					CloneBodyForColumnTotal( body, AddToggleTotal( member, parentMembers, indexedMembers, level ), report );
				else
					CloneBodyForRowTotal( body, AddToggleTotal( member, parentMembers, indexedMembers, level ) );
			}
			// Iterating an array copy keeps the loop independent of changes to TablixMembers made
			// during recursion; members added meanwhile are not visited. Children are processed
			// one level deeper.
			var members = member.TablixMembers.ToArray( );
			for( var i = 0; i < members.Length; i++ )
				AddToggleTotalForMember( members[ i ], member.TablixMembers, indexedMembers, body, isColumn, level + 1, report );
		}

		internal static QuaveRen.PageReportModel.Tablix AddToggleTotals( QuaveRen.PageReportModel.Tablix originalTablix, Report report )
		{
			// All totals are added to the clone, so the passed-in tablix is left unchanged.
			var tablix = Interactivity.ReportComponentCloner.Clone( originalTablix, report );
			AddToggleTotals( tablix.TablixColumnHierarchy, tablix.TablixBody, true, report );
			AddToggleTotals( tablix.TablixRowHierarchy, tablix.TablixBody, false, report );
			return tablix;
		}

		private static void AddToggleTotals( TablixHierarchy tablixHierarchy, TablixBody tablixBody, bool isColumn, Report report )
		{
			// The index is materialized once, before any total is added, so it reflects the
			// hierarchy as it was on entry.
			var indexedMembers = IndexMembers( tablixHierarchy ).ToList( );
			var members = tablixHierarchy.TablixMembers.ToArray( );
			for( var i = 0; i < members.Length; i++ )
				AddToggleTotalForMember( members[ i ], tablixHierarchy.TablixMembers, indexedMembers, tablixBody, isColumn, 0, report );
		}

		internal static QuaveRen.PageReportModel.Tablix GetTablixWithToggleTotals( Rendering.ReportStore reportStore, QuaveRen.PageReportModel.Tablix tx, Report report )
		{
			// The first request for a tablix instance builds and stores the clone; later requests
			// return that same clone, so Add never sees a duplicate key.
			if( !reportStore.TablixClones.TryGetValue( tx, out var txc ) )
			{
				txc = AddToggleTotals( tx, report );
				reportStore.TablixClones.Add( tx, txc );

			}
			return txc;
		}

		private static class BandedList
		{
			public static DataEngine.DataDefinitions.Region Build( Context parent, QuaveRen.PageReportModel.CustomReportItem item, bool topLevel )
			{
				var customData = item.CustomData;
				// Without custom data there is nothing to bind, and the caller gets null instead
				// of a region.
				if( customData == null )
					return null;
				var ctx = parent.MakeChildContext( item );
				// Falls back to the data set inherited from the parent context when the item names
				// none.
				ctx.CurrentDataSet = ( customData.DataSetName ?? ctx.CurrentDataSet );
				var bl = BandedListLoader.FromCustomReportItem( item );
				ctx.RegisterToggleAndSort( item.ReportItems );
				if( bl.Header != null ) ctx.ResolveToggle( bl.Header );
				if( bl.Footer != null ) ctx.ResolveToggle( bl.Footer );
				var bindings = Interactivity.Deduplicator.Uniq( Concat(
					Fields( item ),
					CustomPropsFields( item.CustomProperties ),
					Fields( item.ReportItems )
				) );
				// Lazy: Members runs for each grouping, each with its own child context, only when
				// ToArray enumerates below.
				var regs1 = customData.DataRowGroupings.Select( g => new
				{
					csr = Members( ctx.MakeChildContext( g.Grouping ), g, bl ),
					key = g
				} );
				var regs2 = regs1.SelectMany( len => len.csr, ( g, m ) => m );
				var regions = regs2.ToArray( );
				var content = new DataEngine.DataDefinitions.Content( bindings, Regions( ctx, GetScopeItems( item.ReportItems ), false, true ) );
				// One data-engine row per data row, each cell binding fields from its report items
				// plus the names and values of its data values.
				var rws = customData.DataRows.Select( row => new DataEngine.DataDefinitions.TablixRow(
					row.DataCells.Select( cell => new DataEngine.DataDefinitions.Content(
						Interactivity.Deduplicator.Uniq( Concat(
							Fields( cell.ReportItems ),
							cell.DataValues.SelectMany( it => Concat( Fields( it.Name ), Fields( it.Value ) ) )
						) ),
						Regions( ctx, GetScopeItems( cell.ReportItems ), false, true )
					) ) ) );
				// Banded lists have no column members; all groupings become row-side regions.
				var tx = new DataEngine.DataDefinitions.Tablix( item.Name, Filters( customData.Filters ), Enumerable.Empty<DataEngine.DataDefinitions.TablixMember>( ), regions, content, rws, null );
				// Only a top-level list requests its data set; nested ones rely on the enclosing
				// scope.
				if( topLevel )
					ctx.RequestDataSet( tx, customData.DataSetName, item );
				return tx;
			}

			private static IEnumerable<DataEngine.DataDefinitions.TablixMember> Members( Context ctx, DataGrouping def, QuaveRen.PageReportModel.BandedList bl )
			{
				// Static groupings get no group; a non-static one without a Grouping uses a
				// default Grouping.
				var grp = def.Static ? null : Group( def.Grouping ?? new QuaveRen.PageReportModel.Grouping( ) );
				var srt = Sort( def.Sorting );
				// A missing grouping is matched by a null name here.
				var group = bl.Groups.FirstOrDefault( x => x.Name == def.Grouping?.Name );
				var items = GetScopeItems( def.ReportItems ).ToList( );
				ctx.RegisterToggleAndSort( items );
				// With no banded-list group of that name, the member drives the details band;
				// otherwise it drives the group's header and footer, whichever exist.
				var bands = group == null
					? new[ ] { bl.Details }
					: new[ ] { group.Header, group.Footer }.Where( x => x != null ).ToArray( );
				foreach( var x in bands )
					ctx.ResolveToggle( x );
				var bindings = Interactivity.Deduplicator.Uniq( Concat(
					GroupFields( def.Grouping ),
					Fields( def.Visibility ),
					CustomPropsFields( def.CustomProperties ),
					Fields( def.ReportItems ),
					bands.SelectMany( x => Fields( x.Visibility ) )
				) );
				var regions = Regions( ctx, items, false, true ).ToArray( );
				// Nested groupings recurse, each under a child context of this member's context.
				var rgsr = def.DataGroupings.SelectMany( g => Members( ctx.MakeChildContext( g.Grouping ), g, bl ), ( g, m ) => m ).ToArray( );
				var tm = new DataEngine.DataDefinitions.TablixMember( grp, srt, new DataEngine.DataDefinitions.Content( bindings, regions ), rgsr );
				return new[ ] { tm };
			}
		}
	}
}
