using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the rounding radius of the corners of an element.
	/// </summary>
	[Serializable]
	public sealed class RoundingRadius : IValidateable
	{
		#region RDL Properties

		/// <summary>
		/// Every radius starts as an empty expression, so a new instance has all five fields set
		/// and none of them is null.
		/// </summary>
		private ExpressionInfo _default = ExpressionInfo.EmptyString;

		private ExpressionInfo _topLeft = ExpressionInfo.EmptyString;

		private ExpressionInfo _topRight = ExpressionInfo.EmptyString;

		private ExpressionInfo _bottomLeft = ExpressionInfo.EmptyString;

		private ExpressionInfo _bottomRight = ExpressionInfo.EmptyString;
		/// <summary>
		/// (Expression, Length) Default rounding radius.
		/// </summary>
		public ExpressionInfo Default
		{
			get
			{
				return _default;
			}
			set
			{
				// The value is checked before it is stored, so if validation throws, the field
				// keeps its previous value.
				ArgumentValidator.ValidateLength(value);
				_default=value;
			}
		}
		/// <summary>
		/// (Expression, Length) Overrides Default for the top left radius.
		/// </summary>
		public ExpressionInfo TopLeft
		{
			get
			{
				return _topLeft;
			}
			set
			{
				ArgumentValidator.ValidateLength(value);
				_topLeft=value;
			}
		}
		/// <summary>
		/// (Expression, Length) Overrides Default for the top right radius.
		/// </summary>
		public ExpressionInfo TopRight
		{
			get
			{
				return _topRight;
			}
			set
			{
				ArgumentValidator.ValidateLength(value);
				_topRight=value;
			}
		}
		/// <summary>
		/// (Expression, Length) Overrides Default for the bottom left radius.
		/// </summary>
		public ExpressionInfo BottomLeft
		{
			get
			{
				return _bottomLeft;
			}
			set
			{
				ArgumentValidator.ValidateLength(value);
				_bottomLeft=value;
			}
		}
		/// <summary>
		/// (Expression, Length) Overrides Default for the bottom right radius.
		/// </summary>
		public ExpressionInfo BottomRight
		{
			get
			{
				return _bottomRight;
			}
			set
			{
				ArgumentValidator.ValidateLength(value);
				_bottomRight=value;
			}
		}


		#endregion

		#region RDL Methods
		/// <summary>
		/// The list order is fixed: Default, then TopLeft, TopRight, BottomLeft, BottomRight. A new
		/// list is built on each call, so changing it does not change this object.
		/// </summary>
		internal IList<ExpressionInfo> GetExpressions()
		{
			return new List<ExpressionInfo>{Default
,TopLeft
,TopRight
,BottomLeft
,BottomRight

};
		}
		#endregion


		#region Validation
		/// <summary>
		/// Check if the RoundingRadius has valid values
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> entries = new List<ValidationEntry>();
			// An invalid radius only adds a warning with the element and property names.
			// Validation carries on, so one call can report all five radii.
			ReportComponentChecks.AddWarning(Default, entries, context, "InvalidUnnamedElementExpression", new object[]{"RoundingRadius", "Default", Default},this);
			ReportComponentChecks.AddWarning(TopLeft, entries, context, "InvalidUnnamedElementExpression", new object[]{"RoundingRadius", "TopLeft", TopLeft},this);
			ReportComponentChecks.AddWarning(TopRight, entries, context, "InvalidUnnamedElementExpression", new object[]{"RoundingRadius", "TopRight", TopRight},this);
			ReportComponentChecks.AddWarning(BottomLeft, entries, context, "InvalidUnnamedElementExpression", new object[]{"RoundingRadius", "BottomLeft", BottomLeft},this);
			ReportComponentChecks.AddWarning(BottomRight, entries, context, "InvalidUnnamedElementExpression", new object[]{"RoundingRadius", "BottomRight", BottomRight},this);

			// The result is empty when no warning was added, and it is never null.
			return entries.ToArray();
		}
		#endregion

	
	}
	/// <summary>
	/// Defines the structure of the Code Module Class elements.
	/// </summary>
	[Serializable]
	public sealed class CodeClass : IValidateable
	{
		#region RDL Properties

		string _className=""; 

		/// <summary>
		/// (string) Name of the class.
		/// </summary>
		public string ClassName
		{
			get
			{
				return _className;
			}
			set
			{
				// A null name is stored as an empty string, so Validate can read Length without a
				// null check.
				if (value == null)
					value = "";

				_className=value;
			}
		}
		string _instanceName=""; 

		/// <summary>
		/// (string) "Instance name based on the class. Used to call methods of the class".
		/// </summary>
		public string InstanceName
		{
			get
			{
				return _instanceName;
			}
			set
			{
				if (value == null)
					value = "";

				_instanceName=value;
			}
		}
		#endregion

		#region Validation
		/// <summary>
		/// Check if the Code has valid values
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");			
			
			ArrayList entries = new ArrayList();
			// Both names are required and both are checked on every call, so a class with neither
			// name gets two Error entries rather than one.
			if (ClassName.Length == 0)
			{
				ValidationReportException re = ValidationReportException.MissingRequiredElement("CodeClass", "ClassName");
				entries.Add(new ValidationEntry(Severity.Error, re.Message, re,this));
			}
			if (InstanceName.Length == 0)
			{
				ValidationReportException re = ValidationReportException.MissingRequiredElement("CodeClass", "InstanceName");
				entries.Add(new ValidationEntry(Severity.Error, re.Message, re,this));
			}
			// Only ValidationEntry objects are added to the untyped list, so the typed ToArray
			// cast holds.
			return (ValidationEntry[]) entries.ToArray(typeof(ValidationEntry));
		}
		#endregion
	}
}
