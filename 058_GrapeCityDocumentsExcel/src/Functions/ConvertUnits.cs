/*
 * Evaluates CONVERT(number, from, to). An empty unit name on either side gives #N/A. Temperature
 * pairs among Celsius, Fahrenheit and Kelvin are matched by exact, case-sensitive names and worked
 * out inline. Any other pair is offered to each unit table in a fixed order, with the metric
 * prefix table for every table except area, and the first table whose call succeeds supplies the
 * result. If none succeeds, the function returns #N/A.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class ConvertUnits : NumberFunction
	{
		public ConvertUnits()
			: base("CONVERT")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Text),
				new Operand(ArgumentValueFlags.Text)
				);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double number = engine.GetNumberAt(instance, 0);
			string text = engine.GetTextAt(instance, 1);
			string text2 = engine.GetTextAt(instance, 2);
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text2))
			{
				instance.Error = CalcError.NA;
				return 0.0;
			}
			double num = number;
			// A pair on the same scale returns the number unchanged, and this includes mixed
			// spellings such as C to cel.
			if ((text == "C" || text == "cel") && (text2 == "C" || text2 == "cel"))
			{
				return num;
			}
			if ((text == "F" || text == "fah") && (text2 == "F" || text2 == "fah"))
			{
				return num;
			}
			if ((text == "K" || text == "kel") && (text2 == "K" || text2 == "kel"))
			{
				return num;
			}
			// For example, 100 C to F is 100 * 9 / 5 + 32 = 212.
			if ((text == "C" || text == "cel") && (text2 == "F" || text2 == "fah"))
			{
				return num * 9.0 / 5.0 + 32.0;
			}
			// For example, 212 F to C is (212 - 32) * 5 / 9 = 100.
			if ((text == "F" || text == "fah") && (text2 == "C" || text2 == "cel"))
			{
				return (num - 32.0) * 5.0 / 9.0;
			}
			if ((text == "F" || text == "fah") && (text2 == "K" || text2 == "kel"))
			{
				// Kelvin is reached through Celsius by adding the offset held in
				// EngineeringFunctions.KelvinOffset.
				return (num - 32.0) * 5.0 / 9.0 + EngineeringFunctions.KelvinOffset;
			}
			// This reverses the F to K branch: the Kelvin offset is removed to give Celsius, which
			// is then scaled to Fahrenheit.
			if ((text == "K" || text == "kel") && (text2 == "F" || text2 == "fah"))
			{
				return (num - EngineeringFunctions.KelvinOffset) * 9.0 / 5.0 + 32.0;
			}
			// For example, 0 C to K is 0 + EngineeringFunctions.KelvinOffset, and the K to C
			// branch below subtracts the same offset.
			if ((text == "C" || text == "cel") && (text2 == "K" || text2 == "kel"))
			{
				return num + EngineeringFunctions.KelvinOffset;
			}
			if ((text == "K" || text == "kel") && (text2 == "C" || text2 == "cel"))
			{
				return num - EngineeringFunctions.KelvinOffset;
			}
			// When a table's call returns false, the next table is tried. If a unit name appears
			// in more than one table, the earliest table in this order wins. The host culture's
			// formats are passed to every call.
			double result = 0.0;
			InvariantFormats formats = engine.Host.Culture;
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.ForceUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.VolumeUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			// Area is tried with a null prefix table, so prefixed area names are not expanded
			// here.
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.AreaUnits, null, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.PowerUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.MagneticFluxUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.EnergyUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.TimeUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.PressureUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.MassUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.LengthUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.DataUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (EngineeringFunctions.ConvertUnits(EngineeringFunctions.SpeedUnits, EngineeringFunctions.MetricPrefixes, text, text2, num, ref result, formats))
			{
				return result;
			}
			// This is reached only when every table call has returned false.
			instance.Error = CalcError.NA;
			return 0.0;
		}
	}
}
