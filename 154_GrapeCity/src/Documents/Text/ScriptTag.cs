namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Defines script tag used by <c>GdiFontFamily.GetTypographicFeatures</c>.
    /// See <href="https://learn.microsoft.com/en-us/typography/opentype/spec/scripttags">OpenType script identification tags</href>
    /// </summary>
    public enum ScriptTag: short
    {
        /// <summary>
        /// Unknown is zero, the default, meaning no OpenType tag; DFLT is a real tag and differs
        /// from it.
        /// </summary>
        Unknown,

        /// <summary>
        /// Script not asserted by the text; default.
        /// </summary>
        DFLT,

        /// <summary>
        /// Adlam
        /// </summary>
        adlm,

        /// <summary>
        /// Caucasian Albanian
        /// </summary>
        aghb,

        /// <summary>
        /// Ahom
        /// </summary>
        ahom,

        /// <summary>
        /// Arabic
        /// </summary>
        arab,

        /// <summary>
        /// Imperial Aramaic
        /// </summary>
        armi,

        /// <summary>
        /// Armenian
        /// </summary>
        armn,

        /// <summary>
        /// Avestan
        /// </summary>
        avst,

        /// <summary>
        /// Bali
        /// </summary>
        bali,

        /// <summary>
        /// Bamum
        /// </summary>
        bamu,

        /// <summary>
        /// Bassa Vah
        /// </summary>
        bass,

        /// <summary>
        /// Batak
        /// </summary>
        batk,

        /// <summary>
        /// Bengali
        /// </summary>
        beng,

        /// <summary>
        /// Bhaiksuki
        /// </summary>
        bhks,

        /// <summary>
        /// Bangla (Bengali v.2)
        /// </summary>
        bng2,

        /// <summary>
        /// Bopomofo
        /// </summary>
        bopo,

        /// <summary>
        /// Brahmi
        /// </summary>
        brah,

        /// <summary>
        /// Braille
        /// </summary>
        brai,

        /// <summary>
        /// Buginese
        /// </summary>
        bugi,

        /// <summary>
        /// Buhid
        /// </summary>
        buhd,

        /// <summary>
        /// Byzantine Music
        /// </summary>
        byzm,

        /// <summary>
        /// Chakma
        /// </summary>
        cakm,

        /// <summary>
        /// Canadian Aboriginal Syllabics
        /// </summary>
        cans,

        /// <summary>
        /// Carian
        /// </summary>
        cari,

        /// <summary>
        /// Cham
        /// </summary>
        cham,

        /// <summary>
        /// Cherokee
        /// </summary>
        cher,

        /// <summary>
        /// Chorasmian -see Unicode 13.0.2 proposal
        /// </summary>
        chrs,

        /// <summary>
        /// Coptic
        /// </summary>
        copt,

        /// <summary>
        /// Cypro-Minoan
        /// </summary>
        cpmn,

        /// <summary>
        /// Cypriot Syllabary
        /// </summary>
        cprt,

        /// <summary>
        /// Cyrillic
        /// </summary>
        cyrl,

        /// <summary>
        /// Devanagari (Nagari) v.2
        /// </summary>
        dev2,

        /// <summary>
        /// Devanagari
        /// </summary>
        deva,

        /// <summary>
        /// Dives Akuru
        /// </summary>
        diak,

        /// <summary>
        /// Dogra
        /// </summary>
        dogr,

        /// <summary>
        /// Deseret (Mormon)
        /// </summary>
        dsrt,

        /// <summary>
        /// Member names are the literal lowercase tag text; renaming one changes the tag it stands
        /// for.
        /// </summary>
        dupl,

        /// <summary>
        /// Egyptian Hieroglyphs
        /// </summary>
        egyp,

        /// <summary>
        /// Elbasan
        /// </summary>
        elba,

        /// <summary>
        /// Elymaic
        /// </summary>
        elym,

        /// <summary>
        /// Ethiopic
        /// </summary>
        ethi,

        /// <summary>
        /// Georgian
        /// </summary>
        geor,

        /// <summary>
        /// The v.2 tags such as gjr2 are separate members placed beside their v.1 tags, and both
        /// may be looked up.
        /// </summary>
        gjr2,

        /// <summary>
        /// Glagolitic
        /// </summary>
        glag,

        /// <summary>
        /// Gunjala Gondi
        /// </summary>
        gong,

        /// <summary>
        /// Masaram Gondi
        /// </summary>
        gonm,

        /// <summary>
        /// Gothic
        /// </summary>
        goth,

        /// <summary>
        /// Values follow declaration order, which is alphabetical; inserting a tag shifts every
        /// later value.
        /// </summary>
        gran,

        /// <summary>
        /// Greek
        /// </summary>
        grek,

        /// <summary>
        /// Gujarati
        /// </summary>
        gujr,

        /// <summary>
        /// gur2 is the v.2 tag for Gurmukhi and precedes guru in order.
        /// </summary>
        gur2,

        /// <summary>
        /// Gurmukhi
        /// </summary>
        guru,

        /// <summary>
        /// Hangul
        /// </summary>
        hang,

        /// <summary>
        /// CJK Ideographic
        /// </summary>
        hani,

        /// <summary>
        /// Hanunoo (Hanunóo)
        /// </summary>
        hano,

        /// <summary>
        /// Hatran
        /// </summary>
        hatr,

        /// <summary>
        /// Hebrew
        /// </summary>
        hebr,

        /// <summary>
        /// Anatolian Hieroglyphs (Luwian Hieroglyphs, Hittite Hieroglyphs)
        /// </summary>
        hluw,

        /// <summary>
        /// Pahawh Hmong
        /// </summary>
        hmng,

        /// <summary>
        /// Nyiakeng Puachue Hmong
        /// </summary>
        hmnp,

        /// <summary>
        /// Hungarian
        /// </summary>
        hung,

        /// <summary>
        /// Italic
        /// </summary>
        ital,

        /// <summary>
        /// Jamo
        /// </summary>
        jamo,

        /// <summary>
        /// Javanese
        /// </summary>
        java,

        /// <summary>
        /// Kayah Li
        /// </summary>
        kali,

        /// <summary>
        /// Kana
        /// </summary>
        kana,

        /// <summary>
        /// Kharosthi
        /// </summary>
        khar,

        /// <summary>
        /// Khmer
        /// </summary>
        khmr,

        /// <summary>
        /// Khojki
        /// </summary>
        khoj,

        /// <summary>
        /// Khitan Small Script
        /// </summary>
        kits,

        /// <summary>
        /// Kannada v.2
        /// </summary>
        knd2,

        /// <summary>
        /// Kannada
        /// </summary>
        knda,

        /// <summary>
        /// Kaithi
        /// </summary>
        kthi,

        /// <summary>
        /// Tai Tham (Lanna)
        /// </summary>
        lana,

        /// <summary>
        /// Lao
        /// </summary>
        lao,

        /// <summary>
        /// Latin
        /// </summary>
        latn,

        /// <summary>
        /// Lepcha (Róng)
        /// </summary>
        lepc,

        /// <summary>
        /// Limbu
        /// </summary>
        limb,

        /// <summary>
        /// Linear A
        /// </summary>
        lina,

        /// <summary>
        /// Linear B
        /// </summary>
        linb,

        /// <summary>
        /// Lisu (Fraser)
        /// </summary>
        lisu,

        /// <summary>
        /// Lycian
        /// </summary>
        lyci,

        /// <summary>
        /// Lydian
        /// </summary>
        lydi,

        /// <summary>
        /// Mahajani
        /// </summary>
        mahj,

        /// <summary>
        /// Makasar
        /// </summary>
        maka,

        /// <summary>
        /// Mandaic, Mandaean
        /// </summary>
        mand,

        /// <summary>
        /// Manichaean
        /// </summary>
        mani,

        /// <summary>
        /// Marchen
        /// </summary>
        marc,

        /// <summary>
        /// Mathematical Alphanumeric Symbols
        /// </summary>
        math,

        /// <summary>
        /// Medefaidrin (Oberi Okaime, Oberi Ɔkaimɛ)
        /// </summary>
        medf,

        /// <summary>
        /// Mende Kikakui
        /// </summary>
        mend,

        /// <summary>
        /// Meroitic Cursive
        /// </summary>
        merc,

        /// <summary>
        /// Meroitic Hieroglyphs
        /// </summary>
        mero,

        /// <summary>
        /// Malayalam v.2
        /// </summary>
        mlm2,

        /// <summary>
        /// Malayalam
        /// </summary>
        mlym,

        /// <summary>
        /// Modi (Moḍī)
        /// </summary>
        modi,

        /// <summary>
        /// Mongolian
        /// </summary>
        mong,

        /// <summary>
        /// Mro
        /// </summary>
        mroo,

        /// <summary>
        /// Meitei Mayek
        /// </summary>
        mtei,

        /// <summary>
        /// Multani
        /// </summary>
        mult,

        /// <summary>
        /// musc has no ScriptCode member of the same name.
        /// </summary>
        musc,

        /// <summary>
        /// Myanmar v.2
        /// </summary>
        mym2,

        /// <summary>
        /// Myanmar (Burmese)
        /// </summary>
        mymr,

        /// <summary>
        /// Nandinagari
        /// </summary>
        nand,

        /// <summary>
        /// Old North Arabian (Ancient North Arabian)
        /// </summary>
        narb,

        /// <summary>
        /// Nabataean
        /// </summary>
        nbat,

        /// <summary>
        /// Newa
        /// </summary>
        newa,

        /// <summary>
        /// N’Ko
        /// </summary>
        nko,

        /// <summary>
        /// Nüshu
        /// </summary>
        nshu,

        /// <summary>
        /// Ogham
        /// </summary>
        ogam,

        /// <summary>
        /// Ol Chiki (Ol Cemet’, Ol, Santali)
        /// </summary>
        olck,

        /// <summary>
        /// orkh, like the other script tags, has four characters, unlike lao, nko, vai and yi.
        /// </summary>
        orkh,

        /// <summary>
        /// Oriya (Odia) v.2
        /// </summary>
        ory2,

        /// <summary>  Oriya (Odia)
        /// Oriya (Odia)
        /// </summary>
        orya,

        /// <summary>
        /// Osage
        /// </summary>
        osge,

        /// <summary>
        /// Osmanya
        /// </summary>
        osma,

        /// <summary>
        /// Old Uyghur
        /// </summary>
        ougr,

        /// <summary>
        /// Palmyrene
        /// </summary>
        palm,

        /// <summary>
        /// Pau Cin Hau
        /// </summary>
        pauc,

        /// <summary>
        /// Old Permic
        /// </summary>
        perm,

        /// <summary>
        /// Phags-pa
        /// </summary>
        phag,

        /// <summary>
        /// Inscriptional Pahlavi
        /// </summary>
        phli,

        /// <summary>
        /// Psalter Pahlavi
        /// </summary>
        phlp,

        /// <summary>
        /// Phoenician
        /// </summary>
        phnx,

        /// <summary>
        /// Miao
        /// </summary>
        plrd,

        /// <summary>
        /// Inscriptional Parthian
        /// </summary>
        prti,

        /// <summary>
        /// Rejang
        /// </summary>
        rjng,

        /// <summary>
        /// Hanifi (Arabic)
        /// </summary>
        rohg,

        /// <summary>
        /// Runic
        /// </summary>
        runr,

        /// <summary>
        /// Samaritan
        /// </summary>
        samr,

        /// <summary>
        /// Old South Arabian
        /// </summary>
        sarb,

        /// <summary>
        /// Saurashtra
        /// </summary>
        saur,

        /// <summary>
        /// SignWriting
        /// </summary>
        sgnw,

        /// <summary>
        /// Shavian
        /// </summary>
        shaw,

        /// <summary>
        /// Sharada
        /// </summary>
        shrd,

        /// <summary>
        /// Siddham
        /// </summary>
        sidd,

        /// <summary>
        /// Khudawadi
        /// </summary>
        sind,

        /// <summary>
        /// Sinhala
        /// </summary>
        sinh,

        /// <summary>
        /// sogd and sogo are distinct tags with matching ScriptCode names.
        /// </summary>
        sogd,

        /// <summary>
        /// sogo is a distinct tag.
        /// </summary>
        sogo,

        /// <summary>
        /// Sora Sompeng
        /// </summary>
        sora,

        /// <summary>
        /// Soyombo
        /// </summary>
        soyo,

        /// <summary>
        /// Sundanese
        /// </summary>
        sund,

        /// <summary>
        /// Syloti Nagri (Sylôṭi Nāgri)
        /// </summary>
        sylo,

        /// <summary>
        /// Syriac
        /// </summary>
        syrc,

        /// <summary>
        /// Tagbanwa
        /// </summary>
        tagb,

        /// <summary>
        /// takr matches ScriptCode.Takr by name only.
        /// </summary>
        takr,

        /// <summary>
        /// Tai Le
        /// </summary>
        tale,

        /// <summary>
        /// Tai Lue
        /// </summary>
        talu,

        /// <summary>
        /// Tamil
        /// </summary>
        taml,

        /// <summary>
        /// tang matches ScriptCode.Tang by name only.
        /// </summary>
        tang,

        /// <summary>
        /// Tai Viet
        /// </summary>
        tavt,

        /// <summary>
        /// tel2 is the v.2 tag paired with telu.
        /// </summary>
        tel2,

        /// <summary>
        /// Telugu
        /// </summary>
        telu,

        /// <summary>
        /// Tifinagh
        /// </summary>
        tfng,

        /// <summary>
        /// Tagalog
        /// </summary>
        tglg,

        /// <summary>
        /// Thaana
        /// </summary>
        thaa,

        /// <summary>
        /// Thai
        /// </summary>
        thai,

        /// <summary>
        /// Tibetan
        /// </summary>
        tibt,

        /// <summary>
        /// Tirhuta
        /// </summary>
        tirh,

        /// <summary>
        /// Tamil v.2
        /// </summary>
        tml2,

        /// <summary>
        /// Tangsa
        /// </summary>
        tnsa,

        /// <summary>
        /// Toto
        /// </summary>
        toto,

        /// <summary>
        /// Ugaritic
        /// </summary>
        ugar,

        /// <summary>
        /// Vai
        /// </summary>
        vai,

        /// <summary>
        /// Vithkuqi
        /// </summary>
        vith,

        /// <summary>
        /// Warang Citi (Varang Kshiti)
        /// </summary>
        wara,

        /// <summary>
        /// wcho is a standard four-letter tag.
        /// </summary>
        wcho,

        /// <summary>
        /// Old Persian
        /// </summary>
        xpeo,

        /// <summary>
        /// Cuneiform, Sumero-Akkadian
        /// </summary>
        xsux,

        /// <summary>
        /// Yezidi
        /// </summary>
        yezi,

        /// <summary>
        /// Yi
        /// </summary>
        yi,

        /// <summary>
        /// Zanabazar Square
        /// </summary>
        zanb,
    }
}
