using System;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel.Interfaces;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.PageReportModel.IntellisenseSupport;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{

    /// <summary>
    /// Represents a sort expression and the direction in which the sort should occur.
    /// </summary>
    [Serializable]
    public sealed class SortBy : IValidateable
	{
		ExpressionInfo _sortExpression;
		SortByDirection _direction;

		/// <summary>
		/// Initializes a new instance of the <see cref="SortBy"/> class.
		/// </summary>
		public SortBy() : this(ExpressionInfo.EmptyString, SortByDirection.Ascending) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="SortBy"/> class with the specified sort expression and sort direction.
		/// </summary>
		/// <param name="sortExpression">The expression used to sort.</param>
		/// <param name="direction">The direction in which to sort.</param>
		public SortBy(ExpressionInfo sortExpression, SortByDirection direction)
		{
			// Only the constructor rejects null; the SortExpression setter accepts it, which is
			// why Validate checks for null too.
			if (sortExpression == null)
			  throw new ArgumentNullException("sortExpression");
			_sortExpression = sortExpression;
			_direction = direction;
		}
		
		/// <summary>
		/// Gets or sets the expression used to sort.
		/// </summary>
		public ExpressionInfo SortExpression 
		{
			get{return _sortExpression;}
            set{_sortExpression = value;}
		}

		/// <summary>
		/// Gets or sets the direction in which to sort.
		/// </summary>
		public SortByDirection Direction 
		{
			get{return _direction;}
			set{_direction = value;}
		}
		#region Validation
		/// <summary>
		/// Validates the object.
		/// </summary>
		/// <param name="context">The ValidationContext used to run the validation.</param>
		/// <returns>An array of ValidationEntries containing the results.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
		  if (context == null)
			throw new ArgumentNullException("context");

		  var results = new System.Collections.Generic.List<ValidationEntry>();

		  // Null and the empty expression give the same RequiredElement error; only a non-empty
		  // expression is checked further.
		  if (SortExpression == null)
		  {
			string msg = string.Format(AssemblyResources.Resources.LegacyReportRepair_RequiredElement, "SortBy", "SortExpression");
			results.Add(new ValidationEntry(Rdl.Severity.Error, msg, new InvalidOperationException(msg), this));
		  }
		  else if (SortExpression == ExpressionInfo.EmptyString)
		  {
			 string msg = string.Format(AssemblyResources.Resources.LegacyReportRepair_RequiredElement, "SortBy", "SortExpression");
			results.Add(new ValidationEntry(Rdl.Severity.Error, msg, new InvalidOperationException(msg), this));
		  }else
		  {
			ExpressionValidator.ValidateHiddenExpression(
			  SortExpression,
			  results,
			  context,
			  "InvalidUnnamedElementExpression",
			  new object[] { "SortBy", "SortExpressions", SortExpression.Expression },
			  this,
			  false);
			//Test for RunningValue operations
			if(SortExpression.ContainsRunningValueOrRowNumber())
			{
			   string msg = string.Format(AssemblyResources.Resources.LegacyReportRepair_RunningValueInSortExpression, SortExpression.Expression);
			  results.Add(new ValidationEntry (Rdl.Severity.Error, msg, new InvalidOperationException(msg), this));
			} 
		  }

		  return results.ToArray();
		}
		#endregion // IValidateable
	}
}
