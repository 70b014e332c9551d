/*
 * Declares the enums used for text layout: a byte-sized Unicode script tag, the choice of
 * word-boundary rules, how lines wrap and on which side of an object, how glyphs are turned in
 * vertical text, and where a vertically positioned item is anchored. UnicodeScript and
 * VerticalOrientation are internal and byte-backed, while the others are public and int-backed. No
 * member has an explicit value, so each member's number is its place in the list, counting from
 * zero.
 */
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Each member takes its number from its position. Inserting or moving a script renumbers every
    /// later one and changes what a stored byte means. The byte backing leaves room for at most 256
    /// members.
    /// </summary>
    enum UnicodeScript : byte
	{
		Adlam,
		Caucasian_Albanian,
		Ahom,
		Arabic,
		Imperial_Aramaic,
		Armenian,
		Avestan,
		Balinese,
		Bamum,
		Bassa_Vah,
		Batak,
		Bengali,
		Bhaiksuki,
		Bopomofo,
		Brahmi,
		Braille,
		Buginese,
		Buhid,
		Chakma,
		Canadian_Aboriginal,
		Carian,
		Cham,
		Cherokee,
		Chorasmian,
		Coptic,
		Cypro_Minoan,
		Cypriot,
		Cyrillic,
		Devanagari,
		Dives_Akuru,
		Dogra,
		Deseret,
		Duployan,
		Egyptian_Hieroglyphs,
		Elbasan,
		Elymaic,
		Ethiopic,
		Georgian,
		Glagolitic,
		Gunjala_Gondi,
		Masaram_Gondi,
		Gothic,
		Grantha,
		Greek,
		Gujarati,
		Gurmukhi,
		Hangul,
		Han,
		Hanunoo,
		Hatran,
		Hebrew,
		Hiragana,
		Anatolian_Hieroglyphs,
		Pahawh_Hmong,
		Nyiakeng_Puachue_Hmong,
		Katakana_Or_Hiragana,
		Old_Hungarian,
        Old_Italic,
        Javanese,
		Kayah_Li,
		Katakana,
		Kawi,
		Kharoshthi,
		Khmer,
		Khojki,
		Khitan_Small_Script,
		Kannada,
		Kaithi,
		Tai_Tham,
		Lao,
		Latin,
		Lepcha,
		Limbu,
		Linear_A,
		Linear_B,
		Lisu,
		Lycian,
		Lydian,
		Mahajani,
		Makasar,
		Mandaic,
		Manichaean,
		Marchen,
		Medefaidrin,
		Mende_Kikakui,
		Meroitic_Cursive,
		Meroitic_Hieroglyphs,
		Malayalam,
		Modi,
		Mongolian,
		Mro,
		Meetei_Mayek,
		Multani,
		Myanmar,
		Nag_Mundari,
		Nandinagari,
		Old_North_Arabian,
		Nabataean,
		Newa,
		Nko,
		Nushu,
        Ogham,
		Ol_Chiki,
		Old_Turkic,
		Oriya,
		Osage,
		Osmanya,
		Old_Uyghur,
		Palmyrene,
		Pau_Cin_Hau,
		Old_Permic,
		Phags_Pa,
		Inscriptional_Pahlavi,
		Psalter_Pahlavi,
		Phoenician,
		Miao,
		Inscriptional_Parthian,
		Rejang,
		Hanifi_Rohingya,
        Runic,
        Samaritan,
		Old_South_Arabian,
		Saurashtra,
		SignWriting,
		Shavian,
		Sharada,
		Siddham,
		Khudawadi,
		Sinhala,
		Sogdian,
		Old_Sogdian,
		Sora_Sompeng,
		Soyombo,
		Sundanese,
		Syloti_Nagri,
		Syriac,
		Tagbanwa,
		Takri,
		Tai_Le,
		New_Tai_Lue,
		Tamil,
		Tangut,
		Tai_Viet,
		Telugu,
		Tifinagh,
		Tagalog,
		Thaana,
		Thai,
		Tibetan,
		Tirhuta,
		Tangsa,
		Toto,
		Ugaritic,
		Vai,
		Vithkuqi,
		Warang_Citi,
		Wancho,
		Old_Persian,
		Cuneiform,
		Yezidi,
		Yi,
		Zanabazar_Square,
		/// <summary>
		/// Inherited, Common and Unknown come after the named scripts, so their numbers grow
		/// whenever a script is added above them.
		/// </summary>
		Inherited,
		Common,
		Unknown,
    }

    public enum WordBoundaryRules
    {
        Unicode,
        Simplified
    }

    public enum WrapMode
    {
        WordWrap,
        CharWrap,
        NoWrap,
    }

    public enum WrapSide
    {
        Both,
        Near,
        Far,
        Largest,
        None,
    }

    /// <summary>
    /// The zero value, and so default(VerticalOrientation), is Upright.
    /// </summary>
    enum VerticalOrientation : byte
    {
        Upright,
        Rotated,
        TransformedUpright,
        TransformedRotated
    }

    /// <summary>
    /// The Char, Paragraph, Content and Margin groups each have five members, and Fixed has three.
    /// The Char group lists Center first, while the others list it third. Adding a fixed offset to
    /// a Char value therefore does not give the matching member of another group: CharTopIn is 1,
    /// and 1 + 5 lands on ParagraphTopOut, not ParagraphTopIn.
    /// </summary>
    public enum VerticalPosition
    {
        CharCenter,
        CharTopIn,
        CharTopOut,
        CharBottomIn,
        CharBottomOut,
        ParagraphTopIn,
        ParagraphTopOut,
        ParagraphCenter,
        ParagraphBottomIn,
        ParagraphBottomOut,
        ContentTopIn,
        ContentTopOut,
        ContentCenter,
        ContentBottomIn,
        ContentBottomOut,
        MarginTopIn,
        MarginTopOut,
        MarginCenter,
        MarginBottomIn,
        MarginBottomOut,
        FixedTop,
        FixedCenter,
        FixedBottom,
    }

}
