/*
 * Style properties an item can carry. Numbering starts at 1, so BackgroundColor is 1 and
 * BackgroundImage is 2; the default value 0 matches no member, and inserting a member mid-list
 * shifts every later value.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum Styles
	{
		BackgroundColor = 1,
		BackgroundImage,
		BorderColor,
		BorderStyle,
		BorderWidth,
		BackgroundGradientType,
		BackgroundGradientEndColor,
		Font,
		Padding,
		Format,
		TextDecoration,
		TextAlign,
		VerticalAlign,
		Color,
		LineHeight,
		Direction,
		WritingMode,
		Language,
		UnicodeBiDi,
		Calendar,
		NumeralLanguage,
		NumeralVariant,
		LineSpacing,
		CharacterSpacing,
		TextJustify,
		WrapMode,
		ShadowOffset,
		HeadingLevel,
		ShrinkToFit,
		MinCondenseRate,
		Angle,
		NumberingStyle,
		MaxLevel,
		LeadingChar,
		TextIndent,
		DisplayPageNumber,
		DisplayFillCharacters,
		StyleName,
		UprightInVerticalText
	}
}
