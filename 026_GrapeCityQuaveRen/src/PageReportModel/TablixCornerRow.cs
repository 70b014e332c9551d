/*
 * Validates one row of the tablix corner. It must hold at least one corner cell, and at least as
 * many as the deepest chain of headers in the enclosing Tablix's row hierarchy. Cells live in a
 * TablixItems collection created with this row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using SystemMath = System.Math;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem( false )]
	public sealed class TablixCornerRow : ReportComponent, IReportComponentContainer, IValidateable
	{
		private readonly TablixItems<TablixCornerCell> _tablixCornerCell;

		public TablixCornerRow()
		{
			_tablixCornerCell = new TablixItems<TablixCornerCell>( this );
		}

		public TablixItems<TablixCornerCell> TablixCornerCell
		{
			get
			{
				return _tablixCornerCell;
			}
		}

		public ValidationEntry[] Validate( ValidationContext context )
		{
			if( context == null )
			{
				throw new ArgumentNullException( "context" );
			}

			ArrayList validationEntries = new ArrayList();
			if( TablixCornerCell.Count < 1 )
			{
				var message = string.Format( Resources.MissingRequiredElement, "TablixCornerRow", "TablixCornerCell" );
				validationEntries.Add( new ValidationEntry( Severity.Error, message, new InvalidOperationException( message ), this ) );
			}
			else
			{
				Tablix tablix = null;
				IReportComponentContainer parent;
				// Walks up from the direct parent, testing each container in turn and stopping at
				// the first Tablix; the loop body is empty because all work happens in the loop
				// header.
				for( parent = Parent ; parent != null && tablix == null ; tablix = parent as Tablix, parent = parent.Parent ) { }
				var maxHeaderCount = 0;
				foreach( var rootTablixMember in tablix.TablixRowHierarchy.TablixMembers )
				{
					maxHeaderCount = SystemMath.Max( maxHeaderCount, GetHeaderCount( rootTablixMember ) );
				}
				if( maxHeaderCount > TablixCornerCell.Count )
				{
					var message = Resources.InvalidTablixCornerCellCount;
					validationEntries.Add( new ValidationEntry( Severity.Error, message, new InvalidOperationException( message ), this ) );
				}
			}

			return (ValidationEntry[])validationEntries.ToArray( typeof( ValidationEntry ) );
		}

		/// <summary>
		/// Returns the largest number of headers met on any path from this member down to a leaf:
		/// its own header counts one, plus the maximum over its children. Take a headed member with
		/// two children, one headed child that itself has a headed child and one bare leaf: it
		/// gives 1 + max(2, 0) = 3.
		/// </summary>
		private static int GetHeaderCount( TablixMember tablixMember )
		{
			var headerCount = 0;
			if( tablixMember != null && tablixMember.TablixHeader != null )
			{
				headerCount++;
			}
			if( tablixMember == null || tablixMember.TablixMembers == null )
				return headerCount;
			var maxSubHeaderCount = 0;
			foreach( var childTablixMember in tablixMember.TablixMembers )
			{
				maxSubHeaderCount = SystemMath.Max( maxSubHeaderCount, GetHeaderCount( childTablixMember ) );
			}
			headerCount += maxSubHeaderCount;

			return headerCount;
		}

		public ReportComponentCollection Components
		{
			get
			{
				IReportComponent[] components = TablixCornerCell.ToArray();
				return new ReportComponentCollection( components );
			}
		}
	}
}
