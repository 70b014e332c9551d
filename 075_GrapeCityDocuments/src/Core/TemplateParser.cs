/*
 * Finds "{{...}}" tags in a document range with a regular expression and checks each one. The key
 * part is checked by TagScanner and the optional format part by FormatScanner, and their statuses
 * are mapped to localized message templates. FindTemplateMatches collects every problem instead of
 * throwing. Validate passes no callbacks, so the first key or format error throws
 * InvalidTemplateFormatException. Tags whose key begins with calc, if or else are reported only to
 * the invalid-template callback and skip both scanners.
 */
namespace GrapeCity.Documents.Core
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;
	using GrapeCity.Documents.Word;

	internal static class TemplateParser
	{
		/// <summary>
		/// keyPart runs from "{{" and a first non-brace character up to and including the first
		/// "}", excluding newlines and '^'; for "{{name}}" it is "{{name}" and formatterPart is
		/// "}".
		/// </summary>
		public const string TagPattern = @"(?<keyPart>{{[^{][^\n^}]*})(?<formatterPart>(?::(?:\\.|[^}])*|)})";
		private static readonly string[] Keywords = new string[] {
			"calc",
			"if",
			"else",
		};
		private static readonly string OpenBraces = @"{{";

		public static IEnumerable<TemplateMatch> FindTemplateMatches(RangeBase range)
		{
			var invKeywords = new List<TemplateMatch>();

			var onError = new System.Action<TemplateMatch>(match =>
			{
				invKeywords.Add(match);
			});
			// Reserved-keyword tags are recorded with no message and position -1, which tells them
			// apart from scan errors.
			var onInvalidTemplate = new System.Action<FindResult>(fr =>
			{
				invKeywords.Add(new TemplateMatch(null, fr, -1));
			});

			HandleTemplateFormat(range, onError, onInvalidTemplate);

			return invKeywords;
		}

		public static void Validate(RangeBase range)
		{
			HandleTemplateFormat(range);
		}

		private static void HandleTemplateFormat(RangeBase range,
			System.Action<TemplateMatch> onError = null, System.Action<FindResult> handleInvTemplate = null)
		{
			var str = range.Text;
			var options = new FindOptions(range.Document) { RegularExpressions = true, ContainsFormatting = true };

			var j = 0;
			// The find results are taken into an array up front and then walked by index.
			var fr1 = range.Find(TagPattern, options).ToArray();
			while (j < fr1.Length)
			{
				// matched sample
				// {{=%A:0.000}}
				GroupCollection matches = fr1[j].Details.Match.Groups;

				if (IsInvalidKeyword(matches["keyPart"].Value))
				{
					handleInvTemplate?.Invoke(fr1[j]);
					// Advances to the next match.
					j++;
					continue;
				}

				var (keyType, keyLength) = TagScanner.ScanTag(matches["keyPart"].Value.AsSpan());
				var typeError = GetError((TagScanStatus)keyType);
				if (typeError != null)
				{
					// In the message template, {0} is the whole matched tag and {1} is the key
					// scanner's reported length.
					typeError = string.Format(typeError, matches[0].Value, keyLength);
					if (onError != null)
					{
						// With a collector, processing goes on to the format check, so one tag can
						// yield both a key error and a format error.
						onError(new TemplateMatch(typeError, fr1[j], keyLength));
					}
					else
					{
						throw new InvalidTemplateFormatException(typeError);
					}
				}

				var (format, formatEndIndex) = FormatScanner.ScanFormat(matches["formatterPart"].Value.AsSpan());
				var formatError = GetError((FormatScanStatus)format);
				if (formatError != null)
				{
					// The format offset is shifted by the key part's length so it points into the
					// whole tag; for example, key part "{{name}" (7) plus formatEndIndex 3 gives
					// 10.
					formatError = string.Format(formatError, matches[0].Value, matches["keyPart"].Value.Length + formatEndIndex);
					if (onError != null)
					{
						onError(new TemplateMatch(formatError, fr1[j], keyLength));
					}
					else
					{
						throw new InvalidTemplateFormatException(formatError);
					}
				}

				j++;
			}
		}

		private static bool IsInvalidKeyword(string s)
		{
			// After "{{" is dropped and whitespace trimmed, a plain prefix test is applied, so "{{
			// calc x}" and also "{{ifValue}" both count as keywords.
			var tokens = s.Substring(OpenBraces.Length).Trim();

			return Keywords.Any(item => tokens.StartsWith(item));
		}

		private static string GetError(FormatScanStatus format)
		{
			switch (format)
			{
				case FormatScanStatus.Valid:
					return null;
				case FormatScanStatus.Error1:
					return LocalizedMessages.Label071;
				case FormatScanStatus.Error2:
					return LocalizedMessages.Label072;
				case FormatScanStatus.Error3:
					return LocalizedMessages.Label073;
				case FormatScanStatus.Error4:
					return LocalizedMessages.Label074;
				case FormatScanStatus.Error5:
					return LocalizedMessages.Label075;
				case FormatScanStatus.Error6:
					return LocalizedMessages.Label076;
				case FormatScanStatus.Error7:
					return LocalizedMessages.Label077;
			}
			// A status with no case here throws instead of passing silently as valid.
			throw new System.ArgumentOutOfRangeException(nameof(format));
		}

		private static string GetError(TagScanStatus keyType)
		{
			switch (keyType)
			{
				case TagScanStatus.Valid:
					return null;
				case TagScanStatus.Error1:
					return LocalizedMessages.Label078;
				case TagScanStatus.Error2:
					return LocalizedMessages.Label079;
				case TagScanStatus.Error3:
					return LocalizedMessages.Label080;
				case TagScanStatus.Error4:
					return LocalizedMessages.Label081;
				case TagScanStatus.Error5:
					return LocalizedMessages.Label082;
				case TagScanStatus.Error6:
					return LocalizedMessages.Label083;
				case TagScanStatus.Error7:
					return LocalizedMessages.Label084;
			}
			throw new System.ArgumentOutOfRangeException(nameof(keyType));
		}
	}
}
