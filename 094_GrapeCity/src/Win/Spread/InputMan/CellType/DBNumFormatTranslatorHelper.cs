namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using GrapeCity.Framework.Spread.InputMan.CellType.Text.NumberTranslations;

	/// <summary>
	/// Builds the translators of the [DBNum1]G to [DBNum4]G general formats (DecimalGeneralFormatTranslator)
	/// for Japanese and Chinese: native numerals with the place units (十百千) and the four-digit group
	/// units (万億兆), or plain numerals digit by digit. Each call gives new translators, as they keep
	/// state while a number is translated.
	/// </summary>
	internal static class DBNumFormatTranslatorHelper
	{
		private static readonly string[] KanjiDigits = { "〇", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
		private static readonly string[] FullWidthDigits = { "０", "１", "２", "３", "４", "５", "６", "７", "８", "９" };
		private static readonly string[] JpFormalDigits = { "〇", "壱", "弐", "参", "四", "伍", "六", "七", "八", "九" };
		private static readonly string[] ChFormalDigits = { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖" };
		private static readonly string[] PlaceUnits = { "", "十", "百", "千" };
		private static readonly string[] JpFormalPlaceUnits = { "", "拾", "百", "阡" };
		private static readonly string[] ChFormalPlaceUnits = { "", "拾", "佰", "仟" };
		private static readonly string[] JpGroupUnits = { "", "万", "億", "兆", "京" };
		private static readonly string[] JpFormalGroupUnits = { "", "萬", "億", "兆", "京" };
		private static readonly string[] ChGroupUnits = { "", "万", "亿", "兆", "京" };
		private const string ChZero = "零";

		/// <summary>Japanese numerals with units, the 1 before 十百千 left out: 1234 is 千二百三十四.</summary>
		public static DecimalNumberTranslator CreateDBNum1_JpTranslator()
		{
			return CreateWithUnits(KanjiDigits, PlaceUnits, JpGroupUnits, new IgnoreDigitOneJpCulturePolicy(), null);
		}

		/// <summary>Japanese formal numerals with units: 1234 is 壱阡弐百参拾四.</summary>
		public static DecimalNumberTranslator CreateDBNum2_JpTranslator()
		{
			return CreateWithUnits(JpFormalDigits, JpFormalPlaceUnits, JpFormalGroupUnits, null, null);
		}

		/// <summary>Full-width digits with units: 1234 is １千２百３十４.</summary>
		public static DecimalNumberTranslator CreateDBNum3_JpTranslator()
		{
			return CreateWithUnits(FullWidthDigits, PlaceUnits, JpGroupUnits, null, null);
		}

		/// <summary>Japanese numerals digit by digit: 1234 is 一二三四.</summary>
		public static DecimalNumberTranslator CreateDBNum4_JpTranslator()
		{
			return CreateDigitByDigit(KanjiDigits);
		}

		/// <summary>Chinese numerals with units, one 零 for each run of zeros inside: 1005 is 一千零五, 15 is 十五.</summary>
		public static DecimalNumberTranslator CreateDBNum1_ChTranslator()
		{
			return CreateWithUnits(KanjiDigits, PlaceUnits, ChGroupUnits, new IgnoreDigitOneChCulturePolicy(), ChZero);
		}

		/// <summary>Chinese formal numerals with units: 1005 is 壹仟零伍.</summary>
		public static DecimalNumberTranslator CreateDBNum2_ChTranslator()
		{
			return CreateWithUnits(ChFormalDigits, ChFormalPlaceUnits, ChGroupUnits, null, ChZero);
		}

		/// <summary>Full-width digits with units: 1005 is １千零５.</summary>
		public static DecimalNumberTranslator CreateDBNum3_ChTranslator()
		{
			return CreateWithUnits(FullWidthDigits, PlaceUnits, ChGroupUnits, null, ChZero);
		}

		/// <summary>Chinese numerals digit by digit: 1005 is 一〇〇五.</summary>
		public static DecimalNumberTranslator CreateDBNum4_ChTranslator()
		{
			return CreateDigitByDigit(KanjiDigits);
		}

		/// <summary>
		/// Each integer digit gives its numeral (left out where oneDigitPolicy says so), its place unit and,
		/// once a group, the group unit; zero digits give nothing, but where zeroText is set one zeroText
		/// stands for each run of zeros between other digits. The fraction is written digit by digit.
		/// </summary>
		private static DecimalNumberTranslator CreateWithUnits(string[] digits, string[] placeUnits, string[] groupUnits, IgnoreDigitPolicy oneDigitPolicy, string zeroText)
		{
			DigitTranslatorBase value = new IntegerValueDigitTranslator(digits);
			if (oneDigitPolicy != null)
				value = new IgnoreDigitTranslator(new IgnoreDigitPolicy[] { oneDigitPolicy }, value);
			DigitTranslatorBase digit = new IgnoreDigitTranslator(new IgnoreDigitPolicy[] { new IgnoreDigitZeroPolicy() },
				new DigitCompositeTranslator(new DigitTranslatorBase[]
				{
					value,
					new IntegerUnitDigitTranslator(placeUnits, true),
					new IntegerUnitDigitTranslator(groupUnits, 0, 4, false)
				}));
			if (zeroText != null)
				digit = new InsertDigitTranslator(zeroText, new InsertDigitZeroPolicy(), digit);
			return new DecimalNumberTranslator(
				new DecimalIntegerPartTranslator(new DigitCompositeTranslator(digit)),
				new DecimalFractionPartTranslator(new DigitCompositeTranslator(new IntegerValueDigitTranslator(digits))));
		}

		private static DecimalNumberTranslator CreateDigitByDigit(string[] digits)
		{
			return new DecimalNumberTranslator(
				new DecimalIntegerPartTranslator(new DigitCompositeTranslator(new IntegerValueDigitTranslator(digits))),
				new DecimalFractionPartTranslator(new DigitCompositeTranslator(new IntegerValueDigitTranslator(digits))));
		}
	}
}
