/*
 * Assigns values to a report parameter found by case-insensitive name, checking multi-value
 * entries against the parameter's available values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
	public static class ParameterizedReportExtensions
	{
		public static void SetParameter( this IParameterizedReport parameterizedReport, string name, IEnumerable<object> values )
		{
			var parameter = parameterizedReport.Parameters.FirstOrDefault(
								p => String.Equals( p.Name, name, StringComparison.InvariantCultureIgnoreCase ) );
			if ( parameter == null )
				throw new ArgumentException( String.Format( "Report parameter '{0}' does not exist", name ) );

			// Each supplied value must equal the Value of some AvailableValues entry; an unmatched
			// one throws after Values has already been cleared and partly refilled.
			if ( parameter.MultiValue )
			{
				parameter.Values.Clear();
				foreach ( var v in values )
				{
					var value = v;
					var pv = parameter.AvailableValues.FirstOrDefault( p => p.Value.Equals( value ) );
					if ( pv == null )
						throw new ArgumentException( String.Format( "Report parameter '{0}' has invalid value.", name ) );

					parameter.Values.Add( pv );
				}
			}
			else
			{
				// A single-value parameter takes the first element, or null when the sequence is
				// empty, without any check against available values.
				parameter.Value = values.FirstOrDefault();
			}
		}
	}
}
