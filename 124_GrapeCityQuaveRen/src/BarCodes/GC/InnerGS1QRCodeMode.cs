using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	/// <summary>
	/// QR mode for GS1.
	/// </summary>
	internal class InnerGS1QRCodeMode : InnerQRCodeMode2
	{
		/// <summary>
		/// Group separator.
		/// </summary>
		const char FNC1 = '\x1D';

		/// <summary>
		/// Mode flag for FNC1 - first position.
		/// </summary>
		const byte MODE_FNC1_FIRST = 0x05;

		/// <summary>
		/// AI regexps.
		/// </summary>
		private static readonly Regex[] _aiRegexps;

		/// <summary>
		/// Initializes static data for <see cref="InnerGS1QRCodeMode"/> class.
		/// </summary>
		static InnerGS1QRCodeMode()
		{
			// First match wins, so the order of patterns matters. 8200 is added with a 1 to 70
			// character value, in both a separator-terminated form and an end-of-input form.
			_aiRegexps = 
				InnerRSSExpanded.CreateAiRegexps(FNC1).Concat(
				GS1QRSpecificVarSizeAiWithFnc(new string[][]
				{
					new string[] { "8200", "1,70" }
				})
				)
				.Select(regex =>
					new Regex(regex, RegexOptions.CultureInvariant | RegexOptions.Compiled)).ToArray();
		}

		/// <summary>
		/// Value for encoding.
		/// </summary>
		protected override string OnProcessValue(string value)
		{
			// Null or empty input is returned unchanged, without validation.
			return string.IsNullOrEmpty(value) ? value : ValidateAndClearCode(value);
		}

		/// <summary>
		/// Validate and clear code.
		/// </summary>
		/// <param name="value">Input code.</param>
		/// <returns>Validated code.</returns>
		private static string ValidateAndClearCode(string value)
		{
			var clearCode = new System.Text.StringBuilder();
			// Carriage returns are dropped and line feeds become FNC1, so each input line reads as
			// a separated element.
			string tail = value.Replace("\r", "").Replace('\n', FNC1);

			// Each pass consumes one AI element. Input that no pattern accepts throws BadValue.
			while (tail != string.Empty)
			{
				string ai;
				tail = ValidateAi(tail, out ai);
				clearCode.Append(ai);
			}

			return clearCode.ToString();
		}

		/// <summary>
		/// Validate AI.
		/// </summary>
		/// <param name="tail">Input tail.</param>
		/// <param name="clearCode">Output code.</param>
		/// <returns>Tail of input code.</returns>
		private static string ValidateAi(string tail, out string clearCode)
		{
			clearCode = null;

			foreach (Regex re in _aiRegexps)
			{
				Match m = re.Match(tail);

				if (m.Success)
				{
					string ai = m.Groups[1].Value;
					string value = m.Groups[2].Value;
					// Group 1 is the AI, group 2 the value, and group 3 the rest. FNC1 is trimmed
					// from both ends of the rest.
					tail = m.Groups[3].Value.Trim(FNC1);

					// Parentheses around the AI are not captured, so "(8200)abc" yields "8200abc".
					clearCode = ai + value;
					return tail;
				}
			}

			throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
		}

		/// <summary>
		/// Generate GS1 QR Mode specific AIs.
		/// </summary>
		/// <param name="varSizeAis">VarSize AI: [ai prefix, length].</param>
		/// <returns>AIs.</returns>
		private static IEnumerable<string> GS1QRSpecificVarSizeAiWithFnc(string[][] varSizeAis)
		{
			foreach (string[] varSizeAi in varSizeAis)
			{
				// In this form group 2 includes the trailing FNC1, so the separator stays in the
				// output value.
				yield return string.Format(
				"^\\(?({0}{{1}})\\)?(.{{{1}}}{2})(.{{0,}})$",
				varSizeAi[0], varSizeAi[1], FNC1);

				yield return string.Format(
				"^\\(?({0}{{1}})\\)?(.{{{1}}})$",
				varSizeAi[0], varSizeAi[1]);
			}
		}

		/// <summary>
		/// Make code by succestion.
		/// </summary>
		protected override void MakeCode()
		{
			// Add the flag of mode.
			PutBits(MODE_FNC1_FIRST, 4);
			// Make data code.
			base.MakeCode();
		}

		/// <summary>
		/// Gets value indicates whether the <see cref="BarCode"/> supports FNC1.
		/// </summary>
		public override bool HasFnc1Support
		{
			get { return true; }
		}
	}
}
