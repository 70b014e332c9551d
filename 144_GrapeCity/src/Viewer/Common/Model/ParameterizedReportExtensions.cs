using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
    public static class ParameterizedReportExtensions
    {
        /// <summary>
        /// Sets value(s) for specified report parameter
        /// </summary>
        /// <param name="parameterizedReport">Parameterized report</param>
        /// <param name="name">Name of parameter to set values of</param>
        /// <param name="values">Values to set, should contain either 1 (for single-valued parameter) or more values</param>
        /// <exception cref="ArgumentException">
        /// - if parameter with specified name doesn't exist or
        /// - if specified values are not valid for parameter (if exists within list of predefined)
        /// </exception>
        public static void SetParameter(this IParameterizedReport parameterizedReport, string name, IEnumerable<object> values)
        {
            // The name is matched ignoring case; if several parameters match, the first one wins.
            var p = parameterizedReport.Parameters.FirstOrDefault(
                parameter => string.Equals(parameter.Name, name, StringComparison.InvariantCultureIgnoreCase));
            if (p == null)
                throw new ArgumentException(string.Format("Report parameter '{0}' does not exist", name));
            if (p.MultiValue)
            {
                // Existing selections are cleared before validation, so an invalid value leaves
                // the parameter partly filled with only the values added before it.
                p.Values.Clear();
                foreach (var value in values)
                {
                    // Each value must equal an AvailableValues entry's Value under Equals, so a
                    // string "1" does not match an int 1.
                    var v = p.AvailableValues.FirstOrDefault(_ => _.Value.Equals(value));
                    if (v == null) throw new ArgumentException(string.Format("Report parameter '{0}' has invalid value.", name));
                    p.Values.Add(v);
                }
            }
            else
            {
                // A single-valued parameter takes the first value unchecked; an empty sequence
                // sets null.
                p.Value = values.FirstOrDefault();
            }
        }
    }
}
