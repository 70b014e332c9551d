/*
 * Checks a tablix body grid against its parent Tablix. Rows and columns must be present and at
 * least as many as the leaf members of the row and column hierarchies, and each row needs at least
 * that many cells. It then walks the grid cell by cell, tracking which cells another cell's span
 * covers. Covered cells must be empty and uncovered ones need contents. Problems come back as an
 * array of ValidationEntry items, and only a null context throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem( false )]
	public sealed class TablixBody : ReportComponent, IReportComponentContainer, IValidateable
	{
		private readonly IList<TablixColumn> _tablixColumns;
		private readonly TablixItems<TablixRow> _tablixRows;

		public TablixBody()
		{
			_tablixColumns = new List<TablixColumn>();
			// Rows are held in a TablixItems collection created with this body, while columns are
			// a plain list.
			_tablixRows = new TablixItems<TablixRow>( this );
		}

		public IList<TablixColumn> TablixColumns
		{
			get
			{
				return _tablixColumns;
			}
		}

		public TablixItems<TablixRow> TablixRows
		{
			get
			{
				return _tablixRows;
			}
		}

		public ValidationEntry[] Validate( ValidationContext context )
		{
			if( context == null )
			{
				throw new ArgumentNullException( "context" );
			}

			var validationEntries = new ArrayList();
			var tablix = Parent as Tablix;
			if( TablixRows.Count == 0 )
			{
				var message = string.Format( Resources.MissingRequiredElement, "TablixBody", "TablixRows" );
				validationEntries.Add( new ValidationEntry( Severity.Error, message, new InvalidOperationException( message ), this ) );
			}

			if( TablixColumns.Count == 0 )
			{
				var message = string.Format( Resources.MissingRequiredElement, "TablixBody", "TablixColumns" );
				validationEntries.Add( new ValidationEntry( Severity.Error, message, new InvalidOperationException( message ), this ) );
			}

			// A leaf is a hierarchy member with no children, and each leaf needs its own body
			// column, so two root members where one has three children give 1 + 3 = 4 required
			// columns.
			var columnLeafCount = GetLeafCount( tablix.TablixColumnHierarchy, out var dynamicColumns, out _ );
			if( TablixColumns.Count < columnLeafCount )
			{
				var message = string.Format( Resources.InvalidTablixBodyColumnCount );
				validationEntries.Add( new ValidationEntry( Severity.Error, message, this ) );
			}

			foreach( var tablixRow in _tablixRows )
			{
				if( tablixRow.TablixCells.Count < columnLeafCount )
				{
					var message = Resources.InvalidTablixRowCellCount;
					validationEntries.Add( new ValidationEntry( Severity.Error, message, tablixRow ) );
				}
			}

			// The header flag is only taken from the row hierarchy; for columns it is discarded
			// above.
			var rowLeafCount = GetLeafCount( tablix.TablixRowHierarchy, out var dynamicRows, out var hasRowHeaders );
			var rowCount = _tablixRows.Count;
			if( rowCount < rowLeafCount )
			{
				var message = Resources.InvalidTablixBodyRowCount;
				validationEntries.Add( new ValidationEntry( Severity.Error, message, this ) );
			}

			// True when either hierarchy groups dynamically or the rows have headers.
			var hasDynamics = dynamicColumns || hasRowHeaders || dynamicRows;
			// track vertical and horizontal merged cells to ensure no cell contents is defined on them
			var mergedCells = new bool[ rowCount, TablixColumns.Count ];
			var rowIndex = 0;
			while( rowIndex < rowCount )
			{
				var row = _tablixRows[ rowIndex ];
				var colIndex = 0;
				// Cells past the end of a short row are not visited, so a row with fewer cells
				// than columns is checked only as far as its cells go.
				while( colIndex < TablixColumns.Count && colIndex < row.TablixCells.Count )
				{
					var cell = row.TablixCells[ colIndex ];
					if( mergedCells[ rowIndex, colIndex ] )
					{
						if( cell.CellContents != null )
						{
							var message = Resources.InvalidTablixCellCoveredBySpan;
							validationEntries.Add( new ValidationEntry( Severity.Error, message, cell ) );
						}
					}
					else
					{
						if( cell.CellContents == null )
						{
							var message = string.Format( Resources.MissingRequiredElement, "TablixCell", "CellContents" );
							validationEntries.Add( new ValidationEntry( Severity.Error, message, new InvalidOperationException( message ), this ) );
						}
						else
						{
							// Marks every cell covered by the span, limited to the grid.
							for( var lcv = 0 ; lcv < cell.CellContents.RowSpan && rowIndex + lcv < rowCount ; lcv++ )
							{
								for( var col = 0 ; col < cell.CellContents.ColSpan && colIndex + col < TablixColumns.Count ; col++ )
								{
									// Skips offset (0,0) so the origin cell is not flagged as
									// covered; a 2×2 span at (0,0) marks (0,1), (1,0) and (1,1).
									if( lcv > 0 || col > 0 )
									{
										mergedCells[ rowIndex + lcv, colIndex + col ] = true;
									}
								}
							}

							// The page-break warning is raised only for grids with dynamic parts,
							// so a fully static grid reports nothing for page breaks in its cells.
							if( hasDynamics && ReportValidationHelpers.HasPageBreakInDataRegion( cell.CellContents ) )
							{
								var message = Resources.InvalidTablixPageBreaksIgnored;
								validationEntries.Add( new ValidationEntry( Severity.Warning, message, cell ) );
							}
						}
					}

					++colIndex;
				}

				++rowIndex;
			}

			return (ValidationEntry[])validationEntries.ToArray( typeof( ValidationEntry ) );
		}

		/// <summary>
		/// Walks the whole hierarchy depth-first with an explicit stack, counting members with no
		/// children as leaves and setting the flags when any member has a Grouping or a
		/// TablixHeader. Visit order does not matter because only counts and flags are returned.
		/// </summary>
		private static int GetLeafCount( TablixHierarchy tablixHierarchy, out bool hasDynamicGrouping, out bool hasRowHeaders )
		{
			hasDynamicGrouping = false;
			hasRowHeaders = false;
			var leafCount = 0;
			var stack = new Stack<TablixMember>();
			foreach( var tablixMember in tablixHierarchy.TablixMembers )
				stack.Push( tablixMember );
			while( stack.Count > 0 )
			{
				var member = stack.Pop();
				if( member.Grouping != null )
				{
					hasDynamicGrouping = true;
				}

				if( member.TablixHeader != null )
				{
					hasRowHeaders = true;
				}

				if( member.TablixMembers == null || member.TablixMembers.Count == 0 )
				{
					++leafCount;
				}
				else
				{
					foreach( var child in member.TablixMembers )
						stack.Push( child );
				}
			}

			return leafCount;
		}

		public ReportComponentCollection Components
		{
			get
			{
				// Exposes only the rows as child components; columns are not report components
				// here.
				IReportComponent[] components = TablixRows.ToArray();
				return new ReportComponentCollection( components );
			}
		}
	}
}
