using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// Report model extensions.
	/// </summary>
	public static class ParameterizedReportExtensions
	{
		/// <summary>
		/// Sets parameter value.
		/// </summary>
		/// <param name="parameterizedReport">Report.</param>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="values">Value(s) of the parameter.</param>
		/// <exception cref="ArgumentException">Thrown when parameter with <paramref name="name"/> is not present in report or
		/// when <paramref name="values"/> contains some disallowed value.</exception>
		public static void SetParameter(
			this IParameterizedReport parameterizedReport, string name, IEnumerable<object> values)
		{
			// Parameter names are matched without regard to case, and the first match wins.
			var parameter = parameterizedReport.Parameters.FirstOrDefault(p =>
				string.Equals(p.Name, name, StringComparison.InvariantCultureIgnoreCase));

			if (parameter == null)
				throw new ArgumentException(string.Format("Report parameter '{0}' does not exist", name));
			if (parameter.MultiValue)
			{
				// Old values are cleared before validation, so an invalid value partway through
				// leaves only the values accepted before it.
				parameter.Values.Clear();
				foreach (var value in values)
				{
					// Each value has to equal the Value of one of the available values; the
					// available value object is stored, not the raw input.
					var pv = parameter.AvailableValues.FirstOrDefault(p => p.Value.Equals(value));
					if (pv == null)
						throw new ArgumentException(string.Format("Report parameter '{0}' has invalid value.", name));
					parameter.Values.Add(pv);
				}
			}
			else
			{
				// A single-value parameter takes only the first value; an empty sequence sets it
				// to null.
				parameter.Value = values.FirstOrDefault();
			}
		}
	}
}
