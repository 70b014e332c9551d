using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

/// <summary>
/// Provides methods for view updating.
/// </summary>
internal class _ViewUtility
{

	/// <summary>
	/// Gets a number corresponding to a ratio in the range [0,1], from a and b, relating to the ratio c.
	/// A missing a or b is treated as 0.
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <param name="c">Represents the ratio of the result between a(when 0) and b(when 1).</param>
	/// <returns></returns>
	public static double lerpNumber(double? a, double? b, double c) {
		a = a == null ? 0 : a;
		b = b == null ? 0 : b;
		return (double)a + ((double)b - (double)a) * c;
	}

	/// <summary>
	/// Gets a text in which each number matched in b is interpolated from the corresponding number found in a, relating to the ratio c.
	/// A missing number in a is treated as 0.
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <param name="c">Represents the ratio of the result between a(when 0) and b(when 1).</param>
	/// <returns>The interpolated text.</returns>
	public static string lerpColor(string a, string b, double c) {
		var regexColorHex = new RegExp("#([a-fA-F0-9]{2})([a-fA-F0-9]{2})([a-fA-F0-9]{2})", "g");

		var index = 0;
		var domainList = parseNumbers(a);

		return b.replace(regexColorHex, (matchString, matchPattern)=> {
			double? value = index < domainList.Count ? domainList[index] : null;
			index++;
			if (value == null) {
				value = 0;
			}

			var rawDigits = 0.0;

			if (c == 1) {
				rawDigits = matchPattern == null ? 0 : matchPattern.Length - 1;
			} else {
				var aDigits = _ViewUtility.getDecimalDigits(value.Value);
				var bDigits = matchPattern == null ? 0 : matchPattern.Length - 1;
				rawDigits = aDigits > bDigits ? aDigits : bDigits;
			}

			return _ViewUtility.interpolateNumber(value, _ViewUtility.tryParseFloat(matchString), c).toFixed(rawDigits);
		});
	}

	public static List<double?> parseNumbers(string a) {
		var regex = new RegExp("[-+]?(?:\\d+(?:\\.\\d*)?|\\.\\d+)(?:[eE][-+]?\\d+)?", "g");
		var matchResult = default(RegExpArray);
		var rSum = new List<double?>();
		while ((matchResult = regex.exec(a)) != null) {
			rSum.push(_ViewUtility.tryParseFloat(matchResult[1]));
		}
		return rSum;
	}

	private static double getDecimalDigits(double a) {
		var sA = a.toString();
		var indexDot = sA.indexOf(".");
		if (indexDot == -1) {
			return 0;
		}
		return sA.Length - indexDot - 1;
	}

	/// <summary>
	/// Gets the number at ratio c between a and b; a missing a or b is treated as 0.
	/// </summary>
	public static double interpolateNumber(double? a, double? b, double c) {
		if (a == null) {
			a = 0;
		}
		if (b == null) {
			b = 0;
		}
		return a.Value + (b.Value - a.Value) * c;
	}

	private static double? tryParseFloat(string a) {
		if (a != null) {
			var d = Functions.ToNumber(a);
			if (!Functions.isNaN(d)) {
				return d;
			}
		}
		return null;
	}
}
