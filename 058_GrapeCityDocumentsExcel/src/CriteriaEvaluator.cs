/*
 * Decides whether one calculated value satisfies a criterion. MatchCriteria dispatches on the
 * runtime type of the criterion (double, string, Regex, bool or CalcError) and hands off to the
 * typed comparers below. Numbers, text, logicals and errors are each compared only against their
 * own kind, with two exceptions: numeric criteria can equal numeric text, and text criteria
 * compare numbers and empty values as strings. A type mismatch falls through to a result that is
 * true only for NotEqualsTo.
 */
using System;
using System.Text.RegularExpressions;
namespace GrapeCity.Documents.Excel
{
	internal static class CriteriaEvaluator
	{
		public static bool CompareNumbers(CompareOp op, double left, double right)
		{
			// Every operator is read off this one three-way result, and an unknown operator yields
			// false.
			int num = NumericHelper.CompareDoubles(left, right);
			return op switch
			{
				CompareOp.EqualsTo => num == 0, 
				CompareOp.NotEqualsTo => num != 0, 
				CompareOp.GreaterThan => num > 0, 
				CompareOp.GreaterThanOrEqualsTo => num >= 0, 
				CompareOp.LessThan => num < 0, 
				CompareOp.LessThanOrEqualsTo => num <= 0, 
				_ => false, 
			};
		}

		public static bool MatchNumericText(CompareOp op, string text, double number, InvariantFormats formats)
		{
			// Only equality is honoured for text holding a number: text "5" against 5 with
			// EqualsTo parses to 5 and matches, while LessThan returns false without parsing.
			if (op != CompareOp.EqualsTo)
			{
				return false;
			}
			if (ValueConversion.TryParseNumber(text, out var parsed, formats) && NumericHelper.CompareDoubles(parsed, number) == 0)
			{
				return true;
			}
			return false;
		}

		public static bool CompareStrings(CompareOp op, string left, string right)
		{
			return op switch
			{
				CompareOp.EqualsTo => TypeReflection.CompareIgnoreCase(left, right) == 0, 
				CompareOp.NotEqualsTo => TypeReflection.CompareIgnoreCase(left, right) != 0, 
				CompareOp.GreaterThan => TypeReflection.CompareIgnoreCase(left, right) > 0, 
				CompareOp.GreaterThanOrEqualsTo => TypeReflection.CompareIgnoreCase(left, right) >= 0, 
				CompareOp.LessThan => TypeReflection.CompareIgnoreCase(left, right) < 0, 
				CompareOp.LessThanOrEqualsTo => TypeReflection.CompareIgnoreCase(left, right) <= 0, 
				_ => false, 
			};
		}

		public static bool CompareLogicals(CompareOp op, bool left, bool right)
		{
			// Logicals order false before true. GreaterThan holds only for true against false, and
			// LessThanOrEqualsTo fails only for true against false.
			return op switch
			{
				CompareOp.EqualsTo => left == right, 
				CompareOp.NotEqualsTo => left != right, 
				CompareOp.GreaterThan => left && !right, 
				CompareOp.GreaterThanOrEqualsTo => left || !right, 
				CompareOp.LessThan => !left && right, 
				CompareOp.LessThanOrEqualsTo => !left || right, 
				_ => false, 
			};
		}

		public static bool CompareErrors(CompareOp op, CalcError left, CalcError right)
		{
			return op switch
			{
				CompareOp.EqualsTo => left == right, 
				CompareOp.NotEqualsTo => left != right, 
				CompareOp.GreaterThan => left > right, 
				CompareOp.GreaterThanOrEqualsTo => left >= right, 
				CompareOp.LessThan => left < right, 
				CompareOp.LessThanOrEqualsTo => left <= right, 
				_ => false, 
			};
		}

		public static bool MatchCriteria(CalcSettings settings, CalcValue value, CompareOp op, object criteria, InvariantFormats formats)
		{
			// A null criterion never matches, not even under NotEqualsTo.
			if (criteria == null)
			{
				return false;
			}
			if (criteria is double)
			{
				if (value.Type == ValueKind2.Number)
				{
					return CriteriaEvaluator.CompareNumbers(op, value.NumberValue, (double)criteria);
				}
				// A text value can satisfy a numeric criterion only through parsing under
				// EqualsTo; other text cases fall to the final NotEqualsTo rule.
				if (value.Type == ValueKind2.Text && op == CompareOp.EqualsTo && CriteriaEvaluator.MatchNumericText(op, value.GetText(settings), (double)criteria, formats))
				{
					return true;
				}
			}
			else if (criteria is string)
			{
				// Equality tests on a non-empty value go through MatchText, which uses the value's
				// string form and allows wildcard patterns. Ordering operators and empty values
				// use string comparison instead.
				if (op == CompareOp.EqualsTo || op == CompareOp.NotEqualsTo)
				{
					if (value.Type != ValueKind2.Empty)
					{
						return CriteriaEvaluator.MatchText(value.ToObject(settings).ToString(), op, criteria, formats);
					}
				}
				// Here an empty value is compared as an empty string against the criterion text.
				return CompareText(settings, value, op, criteria);
			}
			else if (criteria is Regex)
			{
				// A Regex criterion applies only to text values; a match returns true whatever the
				// operator, otherwise the fallback below applies.
				if (value.Type == ValueKind2.Text && ((Regex)criteria).IsMatch(value.GetText(settings)))
				{
					return true;
				}
			}
			else if (criteria is bool)
			{
				if (value.Type == ValueKind2.Logical)
				{
					return CriteriaEvaluator.CompareLogicals(op, value.LogicalValue, (bool)criteria);
				}
			}
			else
			{
				// Any criterion type other than the five handled here raises an exception rather
				// than counting as a mismatch.
				if (!(criteria is CalcError))
				{
					throw new ArgumentException("criteriaValue");
				}
				if (value.Type == ValueKind2.Error)
				{
					return CriteriaEvaluator.CompareErrors(op, value.ErrorValue, (CalcError)criteria);
				}
			}
			// Reached on a kind mismatch or an unmatched numeric-text or regex case, where the
			// value counts as different from the criterion. For example, criterion 5 against text
			// "abc" is true for NotEqualsTo and false for EqualsTo.
			return op == CompareOp.NotEqualsTo;
		}

		public static bool MatchText(string text, CompareOp op, object criteria, InvariantFormats formats)
		{
			bool matched;
			string value = Convert.ToString(criteria);
			// Criterion text that TextSearch.HasWildcards flags is matched with PlainSearch.b.
			// Otherwise an invariant-culture, case-insensitive equality is used, so "ABC" equals
			// "abc".
			if (TextSearch.HasWildcards(criteria.ToString()))
			{
				matched = PlainSearch.b(text, value, false, true, false, formats);
			}
			else
			{
				matched = string.Equals(text, value, StringComparison.InvariantCultureIgnoreCase);
			}
			// NotEqualsTo is the negation of the match; MatchCriteria calls this only for EqualsTo
			// and NotEqualsTo.
			if (op == CompareOp.EqualsTo)
			{
				return matched;
			}
			return !matched;
		}

		private static bool CompareText(CalcSettings settings, CalcValue value, CompareOp op, object criteria)
		{
			// Only text, number and empty values take part, and numbers are compared through their
			// ToObject string form rather than numerically; logicals and errors give false.
			if (value.Type == ValueKind2.Text)
			{
				return CriteriaEvaluator.CompareStrings(op, value.GetText(settings), (string)criteria);
			}
			if (value.Type == ValueKind2.Number)
			{
				return CriteriaEvaluator.CompareStrings(op, value.ToObject(settings).ToString(), (string)criteria);
			}
			return value.Type == ValueKind2.Empty && CriteriaEvaluator.CompareStrings(op, string.Empty, (string)criteria);
		}
	}
}
