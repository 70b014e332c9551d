/*
 * Holds a hierarchy member's header, made of its size and its cell contents. Validation reports
 * missing contents as an error and, when contents exist, a page break inside them as a warning.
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
	public sealed class TablixHeader : ReportComponent, IReportComponentContainer, IValidateable
	{
		private Length _size;
		private CellContents _cellContents;

		public Length Size
		{
			get
			{
				return _size;
			}
			set
			{
				// Size is stored as given, with no length check, unlike column widths and row
				// heights.
				_size = value;
			}
		}

		public CellContents CellContents
		{
			get
			{
				return _cellContents;
			}
			set
			{
				// Clears the Parent of the contents being replaced before attaching the new value,
				// so the old contents no longer point at this header.
				if( _cellContents != null )
					_cellContents.Parent = null;
				_cellContents = value;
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
			if( CellContents == null )
			{
				var message = string.Format( Resources.MissingRequiredElement, "TablixHeader", "CellContents" );
				validationEntries.Add( new ValidationEntry( Severity.Error, message, new InvalidOperationException( message ), this ) );
			}
			else if( ReportValidationHelpers.HasPageBreakInDataRegion( CellContents ) )
			{
				var message = Resources.InvalidTablixPageBreaksIgnored;
				validationEntries.Add( new ValidationEntry( Severity.Warning, message, this ) );
			}

			return (ValidationEntry[])validationEntries.ToArray( typeof( ValidationEntry ) );
		}

		public ReportComponentCollection Components
		{
			get
			{
				// A fresh collection of zero or one component is built on each read.
				return _cellContents == null
					? new ReportComponentCollection( new IReportComponent[ 0 ] )
					: new ReportComponentCollection( new IReportComponent[] { CellContents } );
			}
		}
	}
}
