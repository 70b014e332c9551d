/*
 * Holds the top-level members of a tablix row or column hierarchy and checks that every leaf ends
 * at the same total header size. Sizes come from GetBranchSizes, which sums header sizes along
 * each root-to-leaf path in twips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem( false )]
	public sealed class TablixHierarchy : ReportComponent, IReportComponentContainer, IValidateable
	{
		private readonly TablixItems<TablixMember> _tablixMembers;

		public TablixHierarchy()
		{
			_tablixMembers = new TablixItems<TablixMember>( this );
		}

		public TablixItems<TablixMember> TablixMembers
		{
			get
			{
				return _tablixMembers;
			}
		}

		public ReportComponentCollection Components
		{
			get
			{
				IReportComponent[] components = TablixMembers.ToArray();
				return new ReportComponentCollection( components );
			}
		}

		public ValidationEntry[] Validate( ValidationContext context )
		{
			if( context == null )
			{
				throw new ArgumentNullException( "context" );
			}

			var validationEntries = new ArrayList();
			if( !EnsureHierarchySizeIsSameForAllBranches() )
			{
				string message = Resources.InvalidTablixHierarchySize;
				validationEntries.Add( new ValidationEntry( Severity.Error, message, new InvalidOperationException( message ), this ) );
			}

			return (ValidationEntry[])validationEntries.ToArray( typeof( ValidationEntry ) );
		}

		private bool EnsureHierarchySizeIsSameForAllBranches()
		{
			// Valid when the branch sizes have at most one distinct value: sizes 1080 and 1080
			// pass, 1080 and 720 fail, and a hierarchy with no members yields nothing and passes.
			return !GetBranchSizes( TablixMembers, 0 ).Distinct().Skip( 1 ).Any();
		}

		/// <summary>
		/// Yields, for each leaf, the header sizes summed along its path from the root and rounded
		/// to whole twips, e.g. headers of 720 and 360 give 1080.
		/// </summary>
		private static IEnumerable<int> GetBranchSizes( IEnumerable<TablixMember> tablixMembers, double start )
		{
			foreach( var tablixMember in tablixMembers )
			{
				var nextStart = start;
				if( tablixMember.TablixHeader != null )
					nextStart += tablixMember.TablixHeader.Size.ToTwips();
				// A member with children adds only its header to the running sum; only childless
				// members yield a size.
				if( tablixMember.TablixMembers.Any() )
				{
					foreach( var branchSize in GetBranchSizes( tablixMember.TablixMembers, nextStart ) )
						yield return branchSize;
				}
				else
				{
					// Rounding to whole twips lets sums that differ only by floating-point error
					// compare equal, e.g. 1079.9999 and 1080.0001 both give 1080.
					yield return (int)Math.Round( nextStart );
				}
			}
		}
	}
}
