/*
 * Supplies shared pieces of number-format parsing: small data holders, the parse exception, a
 * numeric-value test, culture helpers, and tables of token patterns with the code that matches
 * parsed nodes against them. Each FormatRuleSet subclass fills Borders with TokenSequences, which
 * are lists of TokenRules giving a token kind and either a required span count or RepeatCount.Any.
 * The Borders setter runs RuleValidator.ValidateRules, which demands at least three sequences
 * whose lengths rise by one from the first. MatchesRuleTail relies on that order to index straight
 * to the sequence whose length equals the node count. FractionRules sets IsInitialized first so
 * that its table skips the check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Functions;
using GrapeCity.Documents.Excel.Resources;
using OptionalVariantList = System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.FormatPart2>;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// One piece of formatted output: its text and a palette color that is null when none is given.
	/// </summary>
	internal struct FormatPart2
	{
		public string Text;

		public PaletteColor? Color;

		/// <summary>
		/// A shared zero-length list for callers that have no parts.
		/// </summary>
		internal static readonly OptionalVariantList Empty = new FormatPart2[0];
	}

	/// <summary>
	/// Pairs a symbol character with the parts shown before and after it; only internal code can
	/// set them.
	/// </summary>
	internal class FormatSymbolInfo
	{
		private char symbol;

		private OptionalVariantList prefixTokens;

		private OptionalVariantList suffixTokens;

		public char Symbol
		{
			get
			{
				return this.symbol;
			}
			internal set
			{
				this.symbol = value;
			}
		}

		public OptionalVariantList PrefixTokens
		{
			get
			{
				return this.prefixTokens;
			}
			internal set
			{
				this.prefixTokens = value;
			}
		}

		public OptionalVariantList SuffixTokens
		{
			get
			{
				return this.suffixTokens;
			}
			internal set
			{
				this.suffixTokens = value;
			}
		}

		/// <summary>
		/// Shared instance with every field at its default: a '\0' symbol and null prefix and
		/// suffix lists, not the Empty list.
		/// </summary>
		internal static readonly FormatSymbolInfo Default = new FormatSymbolInfo();
	}

	/// <summary>
	/// Thrown for invalid number formats; both constructors use the same resource message and
	/// HResult, and the second also carries the cause.
	/// </summary>
	public sealed class NumberFormatParseException : FormatException
	{
		internal NumberFormatParseException() : base(ResourceStrings.ExceptionRangeNumberFormatInvalid2)
		{
			base.HResult = 1004;
		}

		internal NumberFormatParseException(Exception innerException) : base(ResourceStrings.ExceptionRangeNumberFormatInvalid2, innerException)
		{
			base.HResult = 1004;
		}
	}

	internal static class NumericValues
	{
		internal static bool IsNumeric(object value)
		{
			if (value is double)
			{
				return true;
			}
			// Every CalcError except NA is rejected here; NA goes on to the checks below.
			if (value is CalcError && (CalcError)value != CalcError.NA)
			{
				return false;
			}
			// A value that is not IConvertible counts as numeric only when it is a TimeSpan.
			var convertible = value as IConvertible;
			if (convertible == null)
			{
				return value is TimeSpan;
			}
			// TypeCode values 5 through 16 cover SByte through Decimal plus DateTime, so Boolean
			// (3), Char (4), String (18) and DBNull (2) are rejected.
			int typeCode = (int)convertible.GetTypeCode();
            return typeCode >= 5 && typeCode <= 16;
        }
	}

	internal static class LocaleHelper
	{
		/// <summary>
		/// The 'as' cast yields null when the registered calendar service is not an
		/// ICalendarProvider.
		/// </summary>
		public static ICalendarProvider CurrentFormatContext
		{
			get
			{
				return ApplicationContext.Services.Calendars as ICalendarProvider;
			}
		}

		/// <summary>
		/// The culture name must match exactly, so a neutral culture such as "ja" or any region not
		/// listed returns false; a null culture throws NullReferenceException.
		/// </summary>
		public static bool IsCjkCulture(System.Globalization.CultureInfo culture)
		{
			switch (culture.Name)
			{
			case "zh-CN":
			case "zh-TW":
			case "zh-HK":
			case "zh-SG":
			case "zh-MO":
			case "ko-KR":
			case "ja-JP":
			case "vi-VN":
				return true;
			default:
				return false;
			}
		}
	}

	/// <summary>
	/// Base for the token-pattern tables; once IsInitialized is true, later Borders assignments
	/// skip validation.
	/// </summary>
	internal class FormatRuleSet : IBorderSetHolder
	{
		private TokenSequence[] borders;

		private bool isInitialized;

		public bool IsInitialized
		{
			get
			{
				return this.isInitialized;
			}
			set
			{
				this.isInitialized = value;
			}
		}

		public TokenSequence[] Borders
		{
			get
			{
				return this.borders;
			}
			set
			{
				// Validation runs only while IsInitialized is false; in this file only
				// FractionRules sets it to true before assigning.
				if (!this.IsInitialized)
				{
					RuleValidator.ValidateRules(value);
				}
				this.borders = value;
			}
		}
	}

	/// <summary>
	/// Fixed-decimal patterns of 2 to 7 tokens, all ending in an escaped-space token with a span of
	/// two.
	/// </summary>
	internal sealed class FixedDecimalRules : FormatRuleSet
	{
		/// <summary>
		/// In order: a sharp run of span one, a comma, a sharp run of span two, one zero, a dot, a
		/// zero run of any span, and the two-span escape.
		/// </summary>
		private readonly TokenSequence sevenTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
		};

		private readonly TokenSequence sixTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
		};

		private readonly TokenSequence fiveTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
		};

		private readonly TokenSequence fourTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
		};

		private readonly TokenSequence threeTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
		};

		private readonly TokenSequence twoTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.EscapeSpace, 2)
		};

		public FixedDecimalRules()
		{
			// Ordered by length, so entry i has 2 + i tokens, which ValidateRules checks and
			// MatchesRuleTail relies on; four nodes, for example, select index 4 - 2 = 2,
			// fourTokens.
			this.Borders = new TokenSequence[]
			{
				this.twoTokens,
				this.threeTokens,
				this.fourTokens,
				this.fiveTokens,
				this.sixTokens,
				this.sevenTokens
			};
		}
	}

	/// <summary>
	/// The same digit pattern as the fixed-decimal set without the trailing escape, led by an
	/// implicit constant of any span; lengths 5 to 7.
	/// </summary>
	internal sealed class ImplicitConstantRules : FormatRuleSet
	{
		private readonly TokenSequence sevenTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		};

		private readonly TokenSequence sixTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1)
		};

		private readonly TokenSequence fiveTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1)
		};

		public ImplicitConstantRules()
		{
			this.Borders = new TokenSequence[]
			{
				this.fiveTokens,
				this.sixTokens,
				this.sevenTokens
			};
		}
	}

	/// <summary>
	/// Like ImplicitConstantRules, but led by a LocalizedCurrency token of any span.
	/// </summary>
	internal sealed class LocalizedCurrencyRules : FormatRuleSet
	{
		private readonly TokenSequence fiveTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1)
		};

		private readonly TokenSequence sixTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1)
		};

		private readonly TokenSequence sevenTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		};

		public LocalizedCurrencyRules()
		{
			this.Borders = new TokenSequence[]
			{
				this.fiveTokens,
				this.sixTokens,
				this.sevenTokens
			};
		}
	}

	/// <summary>
	/// A currency token of any span, then an implicit constant of span one, then the digit pattern;
	/// lengths 6 to 8.
	/// </summary>
	internal sealed class CurrencyImplicitRules : FormatRuleSet
	{
		private readonly TokenSequence sixTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1)
		};

		private readonly TokenSequence sevenTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1)
		};

		private readonly TokenSequence eightTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.LocalizedCurrency, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		};

		public CurrencyImplicitRules()
		{
			this.Borders = new TokenSequence[]
			{
				this.sixTokens,
				this.sevenTokens,
				this.eightTokens
			};
		}
	}

	/// <summary>
	/// Like ImplicitConstantRules, but led by an ExplicitConstant token.
	/// </summary>
	internal sealed class ExplicitConstantRules : FormatRuleSet
	{
		private readonly TokenSequence fiveTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1)
		};

		private readonly TokenSequence sixTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1)
		};

		private readonly TokenSequence sevenTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ExplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 1),
			new TokenRule(NumberFormatTokenKind.CommaSequence, 1),
			new TokenRule(NumberFormatTokenKind.SharpSequence, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, 1),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		};

		public ExplicitConstantRules()
		{
			this.Borders = new TokenSequence[]
			{
				this.fiveTokens,
				this.sixTokens,
				this.sevenTokens
			};
		}
	}

	/// <summary>
	/// A Scientific token of span two between zero runs of any span, with an optional dot and
	/// fractional zeros before it; lengths 3 to 5.
	/// </summary>
	internal sealed class ScientificRules : FormatRuleSet
	{
		private readonly TokenSequence threeTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Scientific, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		};

		private readonly TokenSequence fourTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.Scientific, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		};

		private readonly TokenSequence fiveTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Scientific, 2),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any)
		};

		public ScientificRules()
		{
			this.Borders = new TokenSequence[]
			{
				this.threeTokens,
				this.fourTokens,
				this.fiveTokens
			};
		}
	}

	/// <summary>
	/// A zero run, an optional dot and fractional zeros, then a Percentage token of span one;
	/// lengths 2 to 4.
	/// </summary>
	internal sealed class PercentageRules : FormatRuleSet
	{
		private readonly TokenSequence twoTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Percentage, 1)
		};

		private readonly TokenSequence threeTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.Percentage, 1)
		};

		private readonly TokenSequence fourTokens = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Dot, 1),
			new TokenRule(NumberFormatTokenKind.ZeroSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Percentage, 1)
		};

		public PercentageRules()
		{
			this.Borders = new TokenSequence[]
			{
				this.twoTokens,
				this.threeTokens,
				this.fourTokens
			};
		}
	}

	/// <summary>
	/// Sixteen fraction patterns: every mix of an optional sharp run, implicit constant and
	/// question-mark run, in that order, before a slash, followed by either a digits constant or a
	/// question-mark run.
	/// </summary>
	internal sealed class FractionRules : FormatRuleSet
	{
		private readonly TokenSequence slashDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.DigitsConstant, RepeatCount.Any)
		};

		private readonly TokenSequence slashQuestion = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any)
		};

		private readonly TokenSequence questionSlashDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.DigitsConstant, RepeatCount.Any)
		};

		private readonly TokenSequence questionSlashQuestion = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any)
		};

		private readonly TokenSequence constantSlashDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.DigitsConstant, RepeatCount.Any)
		};

		private readonly TokenSequence constantSlashQuestion = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any)
		};

		private readonly TokenSequence constantQuestionSlashDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.DigitsConstant, RepeatCount.Any)
		};

		private readonly TokenSequence constantQuestionSlashQuestion = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any)
		};

		private readonly TokenSequence sharpSlashDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.DigitsConstant, RepeatCount.Any)
		};

		private readonly TokenSequence sharpSlashQuestion = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any)
		};

		private readonly TokenSequence sharpQuestionSlashDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.DigitsConstant, RepeatCount.Any)
		};

		private readonly TokenSequence sharpQuestionSlashQuestion = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any)
		};

		private readonly TokenSequence sharpConstantSlashDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.DigitsConstant, RepeatCount.Any)
		};

		private readonly TokenSequence sharpConstantSlashQuestion = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any)
		};

		private readonly TokenSequence sharpConstantQuestionSlashDigits = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.DigitsConstant, RepeatCount.Any)
		};

		private readonly TokenSequence sharpConstantQuestionSlashQuestion = new TokenRule[]
		{
			new TokenRule(NumberFormatTokenKind.SharpSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.ImplicitConstant, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any),
			new TokenRule(NumberFormatTokenKind.Slash, 1),
			new TokenRule(NumberFormatTokenKind.QuestionMarkSequence, RepeatCount.Any)
		};

		public FractionRules()
		{
			// Set before Borders because the second sequence here has length 2 where ValidateRules
			// would need 3, so validation would throw.
			this.IsInitialized = true;
			this.Borders = new TokenSequence[]
			{
				this.slashDigits,
				this.slashQuestion,
				this.questionSlashDigits,
				this.questionSlashQuestion,
				this.constantSlashDigits,
				this.constantSlashQuestion,
				this.constantQuestionSlashDigits,
				this.constantQuestionSlashQuestion,
				this.sharpSlashDigits,
				this.sharpSlashQuestion,
				this.sharpQuestionSlashDigits,
				this.sharpQuestionSlashQuestion,
				this.sharpConstantSlashDigits,
				this.sharpConstantSlashQuestion,
				this.sharpConstantQuestionSlashDigits,
				this.sharpConstantQuestionSlashQuestion
			};
		}
	}

	internal static class RuleValidator
	{
		/// <summary>
		/// Requires at least three sequences, and sequence i must have the first one's length plus
		/// i: lengths 5, 6, 7 pass, while 5, 6, 8 or a two-entry array throw ArgumentException, and
		/// null throws ArgumentNullException.
		/// </summary>
		internal static void ValidateRules(TokenSequence[] rules)
		{
			if (rules == null)
			{
				throw new ArgumentNullException();
			}
			if (2 >= rules.Length)
			{
				throw new ArgumentException("长度必须大于 2。");
			}
			int count = rules[0].Count;
			for (int i = 1; i < rules.Length; i++)
			{
				if (rules[i].Count != count + i)
				{
					throw new ArgumentException("子节点的数量必须递增，数量必须大于 0。");
				}
			}
		}

		/// <summary>
		/// Checks that the node count lies between the shortest and longest lengths, then picks a
		/// candidate by its offset from the first length. With ScientificRules (lengths 3 to 5),
		/// four nodes select index 1, fourTokens, and six nodes return false.
		/// </summary>
		internal static bool MatchesRuleTail(this IReadOnlyList<FormatNode> nodes, TokenSequence[] rules)
		{
			int count = rules[0].Count;
			if (count <= nodes.Count && rules[rules.Length - 1].Count >= nodes.Count)
			{
				int index = nodes.Count - count;
				return nodes.MatchesRule(rules[index]);
			}
			return false;
		}

		/// <summary>
		/// A null rule or a length mismatch is a non-match; otherwise both kinds and span counts
		/// are compared.
		/// </summary>
		public static bool MatchesRule(this IReadOnlyList<FormatNode> nodes, TokenSequence rule)
		{
			return rule != null && rule.Count == nodes.Count && rule.MatchesExactTokens(nodes);
		}

		/// <summary>
		/// Compares kinds only and ignores repeat counts.
		/// </summary>
		public static bool MatchesKinds(this IReadOnlyList<FormatNode> nodes, TokenSequence rule)
		{
			return rule.Count == nodes.Count && rule.MatchesTokenKinds(nodes);
		}

		/// <summary>
		/// Walks only rule.Count positions, so nodes must be at least that long, which the Matches
		/// methods above ensure by requiring equal counts. A repeat of Any accepts any span count;
		/// any other repeat must equal the node's Span.Count, so a repeat of 2 accepts a span of 2
		/// but not one of 3.
		/// </summary>
		public static bool MatchesExactTokens(this TokenSequence rule, IReadOnlyList<FormatNode> nodes)
		{
			for (int i = 0; i < rule.Count; i++)
			{
				TokenRule tokenRule = rule[i];
				FormatNode node = nodes[i];
				if (tokenRule.Kind != node.Kind)
				{
					return false;
				}
				if (tokenRule.Repeat != RepeatCount.Any && tokenRule.Repeat != node.Span.Count)
				{
					return false;
				}
			}
			return true;
		}

		public static bool MatchesTokenKinds(this TokenSequence rule, IReadOnlyList<FormatNode> nodes)
		{
			for (int i = 0; i < rule.Count; i++)
			{
				if (rule[i].Kind != nodes[i].Kind)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// A read-only list of TokenRules copied into its own list when built; the TokenRule objects
	/// themselves are shared with the source. The implicit conversions let a single rule or a
	/// TokenRule array initialize a TokenSequence field directly, as the rule tables do.
	/// </summary>
	internal class TokenSequence : IReadOnlyList<TokenRule>, IReadOnlyCollection<TokenRule>, IEnumerable<TokenRule>, IEnumerable
	{
		private readonly List<TokenRule> items = new List<TokenRule>();

		public TokenSequence(IEnumerable<TokenRule> rules)
		{
			this.items.AddRange(rules);
		}

		public TokenRule this[int index]
		{
			get
			{
				return this.items[index];
			}
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public IEnumerator<TokenRule> GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		public static implicit operator TokenSequence(TokenRule value)
		{
			return new TokenSequence(new TokenRule[]
			{
				value
			});
		}

		public static implicit operator TokenSequence(TokenRule[] value)
		{
			return new TokenSequence(value);
		}
	}

	/// <summary>
	/// A token kind plus its required repeat count; both can be set, so a change to a rule shows in
	/// every sequence that holds it.
	/// </summary>
	internal class TokenRule
	{
		private NumberFormatTokenKind kind;

		private RepeatCount repeat;

		public TokenRule(NumberFormatTokenKind kind, RepeatCount repeat)
		{
			this.Kind = kind;
			this.Repeat = repeat;
		}

		public NumberFormatTokenKind Kind
		{
			get
			{
				return this.kind;
			}
			set
			{
				this.kind = value;
			}
		}

		public RepeatCount Repeat
		{
			get
			{
				return this.repeat;
			}
			set
			{
				this.repeat = value;
			}
		}

		/// <summary>
		/// A bare kind becomes a rule that requires a span of exactly one.
		/// </summary>
		public static implicit operator TokenRule(NumberFormatTokenKind value)
		{
			return new TokenRule(value, 1);
		}
	}

	/// <summary>
	/// An int wrapper whose value -1 means any count; it converts implicitly to and from int, so
	/// plain numbers work in TokenRule constructors. Equality and hashing use Value alone, and
	/// default(RepeatCount) has Value 0.
	/// </summary>
	internal struct RepeatCount : IEquatable<RepeatCount>
	{
		public static implicit operator int(RepeatCount count)
		{
			return count.Value;
		}

		public static implicit operator RepeatCount(int value)
		{
			return new RepeatCount
			{
				Value = value
			};
		}

		public static bool operator ==(RepeatCount value1, RepeatCount value2)
		{
			return value1.Value == value2.Value;
		}

		public static bool operator !=(RepeatCount value1, RepeatCount value2)
		{
			return value1.Value != value2.Value;
		}

		public bool Equals(RepeatCount other)
		{
			return other == this;
		}

		public override bool Equals(object obj)
		{
			return obj is RepeatCount && (RepeatCount)obj == this;
		}

		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}

		public override string ToString()
		{
			if (this.Value != -1)
			{
				return this.Value.ToString();
			}
			return "Any";
		}

		public int Value;

		/// <summary>
		/// MatchesExactTokens tests for Any before it compares span counts.
		/// </summary>
		public static readonly RepeatCount Any = -1;

		// A single-character token, and a two-character one such as an escaped space (\x, _x) or
		// a fill (*x).
		public static readonly RepeatCount Once = 1;

		public static readonly RepeatCount Optional = 2;
	}
}
