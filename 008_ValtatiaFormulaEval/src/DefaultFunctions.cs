/*
 * Registers the evaluator's built-in functions with a FunctionManager under their formula names,
 * each as a typed delegate whose signature carries the parameter and return types. Int is added
 * once per numeric type, and NewDate and NewTimeSpan once per argument count. The implementations
 * are static methods over the VisualBasic runtime and the System date and time types.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.FormulaEval
{
	/// <summary>
	/// Abstract with a private constructor, so it is used only through UploadFunctions.
	/// </summary>
	internal abstract class DefaultFunctions
	{
        private DefaultFunctions()
        {

        }

        public static void UploadFunctions(FunctionManager fmManager)
		{
			// Seven overloads share the name Int, one for each numeric type in the conversion
			// tables.
			fmManager.Add("Int", new FuncIntDecimal      (FuncIntDecimalImpl));
			fmManager.Add("Int", new FuncIntSingle       (FuncIntSingleImpl));
			fmManager.Add("Int", new FuncIntDouble       (FuncIntDoubleImpl));
			fmManager.Add("Int", new FuncIntByte         (FuncIntByteImpl));
			fmManager.Add("Int", new FuncIntShort        (FuncIntShortImpl));
			fmManager.Add("Int", new FuncIntInteger      (FuncIntIntegerImpl));
			fmManager.Add("Int", new FuncIntLong         (FuncIntLongImpl));

			fmManager.Add("NewDate", new FuncNewDate3    (FuncNewDate3Impl));
			fmManager.Add("NewDate", new FuncNewDate6    (FuncNewDate6Impl));

			fmManager.Add("NewTimeSpan", new FuncNewTimeSpan3    (FuncNewTimeSpan3Impl));
			fmManager.Add("NewTimeSpan", new FuncNewTimeSpan4    (FuncNewTimeSpan4Impl));
			
			fmManager.Add("DateOf", new FuncDateOf       (FuncDateOfImpl));
			fmManager.Add("TimeOf", new FuncTimeOf       (FuncTimeOfImpl));
			fmManager.Add("DatePart", new FuncDatePart   (FuncDatePartImpl));
		}

		private delegate decimal FuncIntDecimal(decimal v);
		/// <summary>
		/// Conversion.Int rounds toward negative infinity and keeps the argument's type: 2.7 gives
		/// 2 and -2.5 gives -3.
		/// </summary>
		private static decimal FuncIntDecimalImpl(decimal v) { return Microsoft.VisualBasic.Conversion.Int(v); }
		private delegate float FuncIntSingle(float v);
		private static float FuncIntSingleImpl(float v) { return Microsoft.VisualBasic.Conversion.Int(v); }
		private delegate double FuncIntDouble(double v);
		private static double FuncIntDoubleImpl(double v) { return Microsoft.VisualBasic.Conversion.Int(v); }
		private delegate byte FuncIntByte(byte v);
		/// <summary>
		/// Integer types are already whole, so these overloads return the argument unchanged.
		/// </summary>
		private static byte FuncIntByteImpl(byte v) { return v; }
		private delegate short FuncIntShort(short v);
		private static short FuncIntShortImpl(short v) { return v; }
		private delegate int FuncIntInteger(int v);
		private static int FuncIntIntegerImpl(int v) { return v; }
		private delegate long FuncIntLong(long v);
		private static long FuncIntLongImpl(long v) { return v; }
		
		private delegate DateTime FuncNewDate3(int intYear, int intMonth, int intDay);
		/// <summary>
		/// DateTime's constructor throws ArgumentOutOfRangeException for impossible parts such as
		/// month 13; the three-argument form gives midnight of that day.
		/// </summary>
		private static DateTime FuncNewDate3Impl(int intYear, int intMonth, int intDay) { return new DateTime(intYear, intMonth, intDay); }
		private delegate DateTime FuncNewDate6(int intYear, int intMonth, int intDay, int intHour, int intMinute, int intSecond);
		private static DateTime FuncNewDate6Impl(int intYear, int intMonth, int intDay, int intHour, int intMinute, int intSecond) { return new DateTime(intYear, intMonth, intDay, intHour, intMinute, intSecond); }

		private delegate TimeSpan FuncNewTimeSpan3(int intHours, int intMinutes, int intSeconds);
		/// <summary>
		/// TimeSpan's constructor carries overflowing parts into larger units, so 0 hours, 90
		/// minutes and 0 seconds give 1:30:00.
		/// </summary>
		private static TimeSpan FuncNewTimeSpan3Impl(int intHours, int intMinutes, int intSeconds) { return new TimeSpan(intHours, intMinutes, intSeconds); }
		private delegate TimeSpan FuncNewTimeSpan4(int intDays, int intHours, int intMinutes, int intSeconds);
		private static TimeSpan FuncNewTimeSpan4Impl(int intDays, int intHours, int intMinutes, int intSeconds) { return new TimeSpan(intDays, intHours, intMinutes, intSeconds); }
		
		private delegate DateTime FuncDateOf(DateTime dDate);
		/// <summary>
		/// Date keeps the day and sets the time to midnight; TimeOf gives the time elapsed since
		/// that midnight.
		/// </summary>
		private static DateTime FuncDateOfImpl(DateTime dDate) { return dDate.Date; }
		private delegate TimeSpan FuncTimeOf(DateTime dDate);
		private static TimeSpan FuncTimeOfImpl(DateTime dDate) { return dDate.TimeOfDay; }

		private delegate int FuncDatePart(string strPart, DateTime dDate);
		/// <summary>
		/// Chooses one component of dDate by a one-letter code: s, m, h, d and y in either case
		/// give second, minute, hour, day and year, while only uppercase M gives month. Any other
		/// text, such as "w" or "mm", throws ArgumentException.
		/// </summary>
		private static int FuncDatePartImpl(string strPart, DateTime dDate)
		{
			// Uppercase M is kept as it is so it stays distinct from minute; everything else is
			// lowered, so "S" still matches second and "D" day.
			string strLPart = strPart == "M" ? strPart : strPart.ToLower();

			// CompareString with false compares binary and case-sensitively, which is why M and m
			// remain distinct after the lowering above.
			if (Operators.CompareString(strLPart, "s", false) == 0) return dDate.Second;
			else if (Operators.CompareString(strLPart, "m", false) == 0) return dDate.Minute;
			else if (Operators.CompareString(strLPart, "h", false) == 0) return dDate.Hour;
			else if (Operators.CompareString(strLPart, "d", false) == 0) return dDate.Day;
			else if (Operators.CompareString(strLPart, "M", false) == 0) return dDate.Month;
			else if (Operators.CompareString(strLPart, "y", false) == 0) return dDate.Year;
			else throw new ArgumentException("Unrecognised date part definition calling DatePart");
		}
	}
}
