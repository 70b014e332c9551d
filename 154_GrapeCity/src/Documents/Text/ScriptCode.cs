namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Defines script codes used by <c>GdiFontFamily.GetEnumerator</c>,
    /// <c>GdiFontFamily.GetShaper</c>, and <c>GdiFontFamily.GetTypographicFeatures</c>.
    /// </summary>
    public enum ScriptCode: short
    {
        /// <summary>
        /// Implies a continuation of the script for the previous
        /// character. Most characters that have combining
        /// marks (dakutenten, iteration marks, accents) are
        /// assigned this value.
        /// </summary>
        Inherited = 994,

        /// <summary>
        /// Any script which does not have characters with Script_Extension properties assigned to the code.
        /// Code points which will be eventually assigned characters
        /// which have Common Script property value (such as repetition marks,
        /// kana accents, symbols, or punctuation).
        /// </summary>
        Common = 998,

        /// <summary>
        /// Any code point not explicitly listed in Scripts.txt.
        /// </summary>
        Unknown = 999,

        /// <summary>
        /// Adlam
        /// </summary>
        Adlm = 166,

        /// <summary>
        /// Afaka
        /// </summary>
        Afak = 439,

        /// <summary>
        /// Caucasian Albanian
        /// </summary>
        Aghb = 239,

        /// <summary>
        /// Ahom
        /// </summary>
        Ahom = 338,

        /// <summary>
        /// Arabic
        /// </summary>
        Arab = 160,

        /// <summary>
        /// ScriptCode values are numeric script codes with gaps, not an index; never use them as
        /// array offsets.
        /// </summary>
        Aran = 161,

        /// <summary>
        /// Several members share values, so switch statements cannot list both names of such a
        /// pair.
        /// </summary>
        Armi = 124,

        /// <summary>
        /// Armenian
        /// </summary>
        Armn = 230,

        /// <summary>
        /// Avestan
        /// </summary>
        Avst = 134,

        Bali = 360,

        Bamu = 435,

        Bass = 259,

        /// <summary>
        /// Batak
        /// </summary>
        Batk = 365,

        Beng = 325,

        Bhks = 334,

        Blis = 550,

        /// <summary>
        /// Bopomofo
        /// </summary>
        Bopo = 285,

        /// <summary>
        /// Brahmi
        /// </summary>
        Brah = 300,

        /// <summary>
        /// Braille
        /// </summary>
        Brai = 570,

        /// <summary>
        /// Buginese
        /// </summary>
        Bugi = 367,

        /// <summary>
        /// Buhid
        /// </summary>
        Buhd = 372,

        /// <summary>
        /// Chakma
        /// </summary>
        Cakm = 349,

        /// <summary>
        /// Canadian Syllabics
        /// </summary>
        Cans = 440,

        /// <summary>
        /// Carian
        /// </summary>
        Cari = 201,

        /// <summary>
        /// Cham
        /// </summary>
        Cham = 358,

        /// <summary>
        /// Cherokee
        /// </summary>
        Cher = 445,

        /// <summary>
        /// Chorasmian
        /// </summary>
        Chrs = 109,

        Cirt = 291,

        /// <summary>
        /// Coptic
        /// </summary>
        Copt = 204,

        /// <summary>
        /// Cypro-Minoan
        /// </summary>
        Cpmn = 402,

        /// <summary>
        /// Cypriot
        /// </summary>
        Cprt = 403,

        /// <summary>
        /// Cyrillic
        /// </summary>
        Cyrl = 220,

        /// <summary>
        /// Members without documentation still carry fixed numeric codes and must not be
        /// renumbered.
        /// </summary>
        Cyrs = 221,

        /// <summary>
        /// Devanagari (Nagari)
        /// </summary>
        Deva = 315,

        /// <summary>
        /// Dives Akuru
        /// </summary>
        Diak = 342,

        Dogr = 328,

        /// <summary>
        /// Deseret
        /// </summary>
        Dsrt = 250,

        /// <summary>
        /// Dupl also appears in ScriptExtension; the two enums use unrelated numbering.
        /// </summary>
        Dupl = 755,

        Egyd = 70,

        Egyh = 60,

        /// <summary>
        /// Egyptian hieroglyphs
        /// </summary>
        Egyp = 50,

        Elba = 226,

        Elym = 128,

        /// <summary>
        /// Ethiopic (Geʻez)
        /// </summary>
        Ethi = 430,

        Geok = 241,

        /// <summary>
        /// Georgian (Mkhedruli and Mtavruli)
        /// </summary>
        Geor = 240,

        /// <summary>
        /// Glagolitic
        /// </summary>
        Glag = 225,

        Gong = 312,

        Gonm = 313,

        /// <summary>
        /// Gothic
        /// </summary>
        Goth = 206,

        Gran = 343,

        /// <summary>
        /// Greek
        /// </summary>
        Grek = 200,

        /// <summary>
        /// Gujarati
        /// </summary>
        Gujr = 320,

        /// <summary>
        /// Gurmukhi
        /// </summary>
        Guru = 310,

        Hanb = 503,

        /// <summary>
        /// Hangul (Hangŭl, Hangeul)
        /// </summary>
        Hang = 286,

        /// <summary>
        /// Han (Hanzi, Kanji, Hanja)
        /// </summary>
        Hani = 500,

        Hano = 371,

        Hans = 501,

        Hant = 502,

        Hatr = 127,

        /// <summary>
        /// Hebrew
        /// </summary>
        Hebr = 125,

        /// <summary>
        /// Hiragana
        /// </summary>
        Hira = 410,

        Hluw = 80,

        Hmng = 450,

        Hmnp = 451,

        /// <summary>
        /// Hrkt, like Jpan and Kore, names a combination rather than a single script.
        /// </summary>
        Hrkt = 412,

        /// <summary>
        /// Old Hungarian (Hungarian Runic)
        /// </summary>
        Hung = 176,

        Inds = 610,

        /// <summary>
        /// Old Italic (<see href="https://en.wikipedia.org/wiki/Old_Italic_alphabet">Etruscan, Oscan etc.</see>)
        /// </summary>
        Ital = 210,

        Jamo = 284,

        /// <summary>
        /// Javanese
        /// </summary>
        Java = 361,

        /// <summary>
        /// Jpan = Kana + Han
        /// </summary>
        Jpan = 413,

        Jurc = 510,

        /// <summary>
        /// Kayah Li
        /// </summary>
        Kali = 357,

        /// <summary>
        /// Katakana
        /// </summary>
        Kana = 411,

        Kawi = 368,

        /// <summary>
        /// Kharoshthi
        /// </summary>
        Khar = 305,

        /// <summary>
        /// Khmer
        /// </summary>
        Khmr = 355,

        Khoj = 322,

        Kitl = 505,

        Kits = 288,

        /// <summary>
        /// Kannada
        /// </summary>
        Knda = 345,

        /// <summary>
        /// Korean (Hangul + Han)
        /// </summary>
        Kore = 287,

        Kpel = 436,

        Kthi = 317,

        /// <summary>
        /// Tai Tham (Lanna)
        /// </summary>
        Lana = 351,

        /// <summary>
        /// Lao
        /// </summary>
        Laoo = 356,

        /// <summary>
        /// Latf and Latg are separate codes beside Latn; text tagged with them is not Latn by
        /// value.
        /// </summary>
        Latf = 217,

        Latg = 216,

        /// <summary>
        /// Latin
        /// </summary>
        Latn = 215,

        Leke = 364,

        Lepc = 335,

        Limb = 336,

        /// <summary>
        /// Linear A
        /// </summary>
        Lina = 400,

        /// <summary>
        /// Linear B
        /// </summary>
        Linb = 401,

        /// <summary>
        /// Lisu (Fraser)
        /// </summary>
        Lisu = 399,

        Loma = 437,

        /// <summary>
        /// Lycian
        /// </summary>
        Lyci = 202,

        /// <summary>
        /// Lydian
        /// </summary>
        Lydi = 116,

        Mahj = 314,

        Maka = 366,

        /// <summary>
        /// Mandaic, Mandaean
        /// </summary>
        Mand = 140,

        /// <summary>
        /// Manichaean
        /// </summary>
        Mani = 139,

        Marc = 332,

        /// <summary>
        /// Mayan hieroglyphs
        /// </summary>
        Maya = 90,

        Medf = 265,

        Mend = 438,

        Merc = 101,

        Mero = 100,

        /// <summary>
        /// Malayalam
        /// </summary>
        Mlym = 347,

        /// <summary>
        /// Modi (Moḍī)
        /// </summary>
        Modi = 324,

        /// <summary>
        /// Mongolian
        /// </summary>
        Mong = 145,

        /// <summary>
        /// Moon (Moon code, Moon script, Moon type)
        /// </summary>
        Moon = 218,

        /// <summary>
        /// Mro (Mru)
        /// </summary>
        Mroo = 264,

        Mtei = 337,

        Mult = 323,

        /// <summary>
        /// Myanmar (Burmese)
        /// </summary>
        Mymr = 350,

        /// <summary>
        /// Nag_Mundari
        /// </summary>
        Nagm = 295,

        /// <summary>
        /// Nandinagari
        /// </summary>
        Nand = 311,

        /// <summary>
        /// Old North Arabian (Ancient North Arabian)
        /// </summary>
        Narb = 106,

        /// <summary>
        /// Nabataean
        /// </summary>
        Nbat = 159,

        Newa = 333,

        Nkdb = 85,

        Nkgb = 420,

        /// <summary>
        /// N'Ko
        /// </summary>
        Nkoo = 165,

        /// <summary>
        /// Nüshu
        /// </summary>
        Nshu = 499,

        /// <summary>
        /// Ogham
        /// </summary>
        Ogam = 212,

        /// <summary>
        /// Ol Chiki (Ol Cemet’, Ol, Santali)
        /// </summary>
        Olck = 261,

        /// <summary>
        /// Orkhon
        /// </summary>
        Orkh = 175,

        /// <summary>
        /// Oriya (Odia)
        /// </summary>
        Orya = 327,

        Osge = 219,

        /// <summary>
        /// Osmanya
        /// </summary>
        Osma = 260,

        /// <summary>
        /// Old Uyghur
        /// </summary>
        Ougr = 143,

        /// <summary>
        /// Palmyrene
        /// </summary>
        Palm = 126,

        /// <summary>
        /// Pau Cin Hau
        /// </summary>
        Pauc = 263,

        Pcun = 15,

        Pelm = 16,

        /// <summary>
        /// Old Permic (possibly Old Cyrillic)
        /// </summary>
        Perm = 227,

        /// <summary>
        /// Phags-pa
        /// </summary>
        Phag = 331,

        /// <summary>
        /// Inscriptional Pahlavi
        /// </summary>
        Phli = 131,

        /// <summary>
        /// Psalter Pahlavi
        /// </summary>
        Phlp = 132,

        Phlv = 133,

        Phnx = 115,

        /// <summary>
        /// Miao
        /// </summary>
        Plrd = 282,

        Piqd = 293,

        Prti = 130,

        Psin = 103,

        /// <summary>
        /// Qaaa and Qabx bound a code range and are not single scripts.
        /// </summary>
        Qaaa = 900,

        Qabx = 949,

        Ranj = 303,

        /// <summary>
        /// Rejang
        /// </summary>
        Rjng = 363,

        /// <summary>
        /// Hanifi (Arabic)
        /// </summary>
        Rohg = 167,

        Roro = 620,

        Runr = 211,

        Samr = 123,

        Sara = 292,

        Sarb = 105,

        /// <summary>
        /// Saurashtra
        /// </summary>
        Saur = 344,

        Sgnw = 95,

        Shaw = 281,

        /// <summary>
        /// Sharada
        /// </summary>
        Shrd = 319,

        Shui = 530,

        /// <summary>
        /// Siddham
        /// </summary>
        Sidd = 302,

        Sind = 318,

        /// <summary>
        /// Sinhala
        /// </summary>
        Sinh = 348,

        Sogd = 141,

        Sogo = 142,

        /// <summary>
        /// Sora_Sompeng
        /// </summary>
        Sora = 398,

        Soyo = 329,

        Sund = 362,

        Sunu = 274,

        /// <summary>
        /// Syloti_Nagri
        /// </summary>
        Sylo = 316,

        /// <summary>
        /// Syriac
        /// </summary>
        Syrc = 135,

        /// <summary>
        /// Syriac (Estrangelo variant)
        /// </summary>
        Syre = 138,

        /// <summary>
        /// Syriac (Western variant)
        /// </summary>
        Syrj = 137,

        /// <summary>
        /// Syriac (Eastern variant)
        /// </summary>
        Syrn = 136,

        Tagb = 373,

        Takr = 321,

        /// <summary>
        /// Tai Le
        /// </summary>
        Tale = 353,

        /// <summary>
        /// New Tai Lue
        /// </summary>
        Talu = 354,

        /// <summary>
        /// Tamil
        /// </summary>
        Taml = 346,

        Tang = 520,

        /// <summary>
        /// Tai Viet
        /// </summary>
        Tavt = 359,

        /// <summary>
        /// Telugu
        /// </summary>
        Telu = 340,

        Teng = 290,

        Tfng = 120,

        /// <summary>
        /// Tagalog
        /// </summary>
        Tglg = 370,

        /// <summary>
        /// Thaana
        /// </summary>
        Thaa = 170,

        /// <summary>
        /// Thai
        /// </summary>
        Thai = 352,

        /// <summary>
        /// Tibetan
        /// </summary>
        Tibt = 330,

        Tirh = 326,

        Tnsa = 275,

        Toto = 294,

        Ugar = 40,

        /// <summary>
        /// Vai
        /// </summary>
        Vaii = 470,

        Visp = 280,

        /// <summary>
        /// Vithkuqi
        /// </summary>
        Vith = 228,

        /// <summary>
        /// Warang Citi (Varang Kshiti)
        /// </summary>
        Wara = 262,

        Wcho = 283,

        Wole = 480,

        /// <summary>
        /// Old Persian
        /// </summary>
        Xpeo = 30,

        /// <summary>
        /// Cuneiform, Sumero-Akkadian (Assyrian, Old Persian cuneiform)
        /// </summary>
        Xsux = 20,

        Yezi = 192,

        /// <summary>
        /// Yi
        /// </summary>
        Yiii = 460,

        /// <summary>
        /// Zanb is the last real script before the special codes in the 993 to 999 range.
        /// </summary>
        Zanb = 339,

        /// <summary>
        /// Inherited
        /// </summary>
        Zinh = 994,

        /// <summary>
        /// Mathematical Notation
        /// </summary>
        Zmth = 995,

        /// <summary>
        /// Zsye lies just below Zinh at 994, inside the special range.
        /// </summary>
        Zsye = 993,

        /// <summary>
        /// Symbols
        /// </summary>
        Zsym = 996,

        Zxxx = 997,

        /// <summary>
        /// Zyyy shares 998 with Common, so the two names are equal values.
        /// </summary>
        Zyyy = 998,

        /// <summary>
        /// Zzzz shares 999 with Unknown; an unrecognized code point compares equal to either name.
        /// </summary>
        Zzzz = 999,

    }
}
