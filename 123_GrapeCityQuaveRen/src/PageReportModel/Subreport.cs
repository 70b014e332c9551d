/*
 * Defines a report item that embeds another report by name. It carries a parameter collection, a
 * no-rows expression and a page-name expression. GetExpressions gathers the base item's
 * expressions, then each parameter's Omit and Value, then NoRows and PageName, and drops any
 * nulls. Validate reports an empty report name as an error and checks both expressions. It then
 * appends each parameter's entries and the base item's entries.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
namespace GrapeCity.QuaveRen.PageReportModel
{
	[System.ComponentModel.ToolboxItem(false), GrapeCity.QuaveRen.Core.Rdl.Serialization.DisplayNameKey("SubreportDisplayName")]
	public sealed class Subreport : ReportItem
	{
		private bool _mergeTransactions;

		private bool _substituteTheme;

		private string _reportName = "";

		/// <summary>
		/// Starts as true, which matches the DefaultValue attribute on InheritStyleSheet.
		/// </summary>
		private bool _inheritStyleSheet = true;

		private ExpressionInfo _noRows = ExpressionInfo.EmptyString;

		/// <summary>
		/// Created once and exposed without a setter, so callers change its contents rather than
		/// replace it.
		/// </summary>
		private ParameterCollection _parameters = new ParameterCollection();

		public ExpressionInfo PageName
		{
			get;
			set;
		} = ExpressionInfo.EmptyString;

		

		public Subreport()
		{
		}

		public string ReportName
		{
			get
			{
				return this._reportName;
			}
			set
			{
				// A null name is stored as an empty string, so ReportName never returns null;
				// Validate relies on this when it reads Length.
				if (value == null)
				{
					value = "";
				}
				this._reportName = value;
			}
		}

		public bool MergeTransactions
		{
			get
			{
				return this._mergeTransactions;
			}
			set
			{
				this._mergeTransactions = value;
			}
		}

		public bool SubstituteThemeOnSubreport
		{
			get
			{
				return this._substituteTheme;
			}
			set
			{
				this._substituteTheme = value;
			}
		}


		[DefaultValue(true)]
		public bool InheritStyleSheet
		{
			get
			{
				return this._inheritStyleSheet;
			}
			set
			{
				this._inheritStyleSheet = value;
			}
		}

		public ExpressionInfo NoRows
		{
			get
			{
				return this._noRows;
			}
			set
			{
				this._noRows = value;
			}
		}

		public ParameterCollection Parameters
		{
			get
			{
				return this._parameters;
			}
		}

		public override ExpressionInfo[] GetExpressions()
		{
			List<ExpressionInfo> list = new List<ExpressionInfo>();
			// Base expressions come first, ahead of the parameter, NoRows and PageName entries.
			foreach (ExpressionInfo item in base.GetExpressions())
			{
				list.Add(item);
			}
			foreach (Parameter parameter in this.Parameters)
			{
				list.Add(parameter.Omit);
				list.Add(parameter.Value);
			}
			list.Add(this.NoRows);
			list.Add(this.PageName);
			// Nulls are filtered out, so a parameter whose Omit is null adds only its Value.
			return list.Where((ExpressionInfo x) => x != null).ToArray();
		}

		public string OverflowName { get; set; }

		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			ArrayList entries = new ArrayList();
			// An empty name, including one that was set to null, adds an error entry but does not
			// stop the remaining checks.
			if (this.ReportName.Length < 1)
			{
				ValidationReportException validationReportException = ValidationReportException.MissingRequiredElement("Subreport", "ReportName");
				entries.Add(new ValidationEntry(Severity.Error, validationReportException.Message, validationReportException, this));
			}
			ReportComponentChecks.AddWarning(this.NoRows, entries, context, "InvalidSubreportNoRowsExpression", new object[]
			{
				"Subreport,",
				this.Name,
				this.NoRows
			}, this);
			ReportComponentChecks.AddWarning(this.PageName, entries, context, "InvalidSubreportPageNameExpression", new object[]
			{
				"Subreport,",
				this.Name,
				this.PageName
			}, this);
			foreach (Parameter parameter in this.Parameters)
			{
				entries.AddRange(parameter.Validate(context));
			}
			// Base entries are appended last, after this item's own entries and the parameter
			// entries.
			entries.AddRange(base.Validate(context));
			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}

	}
}
