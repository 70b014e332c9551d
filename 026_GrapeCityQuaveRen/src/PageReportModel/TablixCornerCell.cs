/*
 * Holds the optional contents of one corner cell and validates them only for page breaks: an empty
 * corner cell produces no entries, while contents containing a page break draw a warning.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem( false )]
	public sealed class TablixCornerCell : ReportComponent, IReportComponentContainer, IValidateable
	{
		private CellContents _cellContents;

		public CellContents CellContents
		{
			get
			{
				return _cellContents;
			}
			set
			{
				_cellContents = value;
				// Points the new contents back at this cell so parent walks from within them reach
				// it; null is stored without touching anything.
				if( _cellContents != null )
					_cellContents.Parent = this;
			}
		}

		public ValidationEntry[] Validate( ValidationContext context )
		{
			if( context == null )
			{
				throw new ArgumentNullException( "context" );
			}

			var validationEntries = new ArrayList();

			if( CellContents != null )
			{
				if( ReportValidationHelpers.HasPageBreakInDataRegion( CellContents ) )
				{
					var message = Resources.InvalidTablixPageBreaksIgnored;
					validationEntries.Add( new ValidationEntry( Severity.Warning, message, this ) );
				}
			}

			return (ValidationEntry[])validationEntries.ToArray( typeof( ValidationEntry ) );
		}

		public ReportComponentCollection Components
		{
			get
			{
				// Returns a fresh collection of zero or one component on each read.
				return _cellContents == null
					? new ReportComponentCollection( new IReportComponent[ 0 ] )
					: new ReportComponentCollection( new IReportComponent[] { _cellContents } );
			}
		}
	}
}
