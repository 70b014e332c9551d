using GrapeCity.QuaveRen.Core.Rdl.Extensibility.Configuration;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Properties;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using System;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.I;
using GrapeCity.Enterprise.Data.DataEngine;

namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
	/// <summary>
	/// Represents the state of the data available to the report parameter.
	/// </summary>
	public enum ParameterState
	{
		/// <summary>
		/// Indicates that the parameter has a valid value, which may be different from the current non-null parameter value.
		/// </summary>
		HasValidValue,
		/// <summary>
		/// Indicates that the value is invalid and the parameter has no valid value.
		/// </summary>
		MissingValidValue,
		/// <summary>
		/// Delineates a state where the valid values of the parameter are dependent on non-validated (outstanding) parameters.
		/// </summary>
		HasOutstandingDependencies,
		/// <summary>
		/// Delineates a state where the valid value of the parameter are retrieved from the remote data source and the data source is unavailable.
		/// </summary>
		DynamicValuesUnavailable
	}

	/// <summary>
	/// Defines the parameter data type.
	/// </summary>
	public enum ParameterType
	{
		/// <summary>
		/// Indicates that the Default type of the parameter is "Boolean."
		/// </summary>
		Boolean,
		/// <summary>
		/// Indicates that the Default type of the parameter is "System.DateTime".
		/// </summary>
		DateTime,
		/// <summary>
		/// Indicates that the Default type of the parameter is "Integer."
		/// </summary>
		Integer,
		/// <summary>
		/// Indicates that the Default type of the parameter is "Float."
		/// </summary>
		Float,
		/// <summary>
		/// Indicates that the Default type of the parameter is "String."
		/// </summary>
		String
	}
}
