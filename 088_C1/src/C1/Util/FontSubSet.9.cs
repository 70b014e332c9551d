/*
 * Defines TextFormat, a mutable set of text rendering settings nested in FontSubSet, together with
 * two small data holders, IndexPair and GlyphEntry. The static constructor of TextFormat fills
 * three shared tables once: a culture-name to Language dictionary read by CultureToLanguage, a
 * ScriptTag-indexed ScriptCode array read by ToScriptCode, and a reverse ScriptCode to ScriptTag
 * dictionary read by FromScriptCode. Scripts that have both an older and a newer OpenType tag are
 * kept out of the reverse table, so FromScriptCode resolves them in a switch driven by useOldTags.
 * CopyTo and IsSameAs walk the same backing fields that the properties expose.
 */
#pragma warning disable // Compiler warnings disabled to avoid Rule Violations

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace C1.Util
{
    internal partial class FontSubSet
    {
        #region Nested class TextFormat

        /// <summary>
        /// Font size and other properties to render text.
        /// </summary>
        public partial class TextFormat
        {
            /// <summary>
            /// Backing field of FontSize, starting at 12; FontSizeInGraphicUnits says whether that
            /// number is in graphics units or document units.
            /// </summary>
            private float h = 12.0f;
            /// <summary>
            /// Backing field of GlyphAdvanceFactor; the 1.0 start value does not pass through the
            /// setter, which raises anything below 0.5 to 0.5.
            /// </summary>
            private float i = 1.0f;
            /// <summary>
            /// Backing field of ForeColor: alpha 0xFF with zero color channels, so text is opaque
            /// black by default.
            /// </summary>
            private Color k = Color.FromArgb(0xFF, 0, 0, 0);
            /// <summary>
            /// Backing field of BackColor: alpha 0, so the white channels have no visible effect
            /// and the background is transparent by default.
            /// </summary>
            private Color l = Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF);

            /// <summary>
            /// Initializes a new instance of the <see cref="TextFormat"/> class.
            /// </summary>
            public TextFormat() { }

            /// <summary>
            /// Runs once, before the first use of TextFormat, and fills the shared tables cgp, cgn
            /// and cgo that CultureToLanguage, ToScriptCode and FromScriptCode read. An exception
            /// thrown here, such as a duplicate dictionary key, surfaces as a
            /// TypeInitializationException and leaves the whole type unusable.
            /// </summary>
            static TextFormat()
            {
                // Keys are the culture names CultureToLanguage looks up after its single step to a
                // parent culture; the dictionary uses the default ordinal string comparer, so
                // casing must match CultureInfo.Name exactly. Script-qualified names fold onto the
                // same Language as their base, for example "sr-Cyrl" and "sr-Latn" both give
                // SerbianLatin, and "no" shares NorwegianBokmal with "nb". Listing a key twice
                // makes the collection initializer throw.
                cgp = new Dictionary<string, Language>()
                {
                    { "aa", Language.Afar },
                    { "af", Language.Afrikaans },
                    { "ak", Language.Akan },
                    { "am", Language.Amharic },
                    { "ar", Language.Arabic },
                    { "arn", Language.MapudungunChile },
                    { "as", Language.Assamese },
                    { "ast", Language.Asturian },
                    { "az", Language.AzerbaijaniLatin },
                    { "az-Cyrl", Language.AzerbaijaniLatin },
                    { "az-Latn", Language.AzerbaijaniLatin },
                    { "ba", Language.Bashkir },
                    { "be", Language.Belorussian },
                    { "bem", Language.Bemba },
                    { "bg", Language.Bulgarian },
                    { "bin", Language.Edo },
                    { "bm", Language.BambaraMaly },
                    { "bm-Latn", Language.BambaraMaly },
                    { "bn", Language.Bengali },
                    { "bo", Language.Tibetan },
                    { "br", Language.Breton },
                    { "brx", Language.Bodo },
                    { "bs", Language.BosnianLatin },
                    { "bs-Cyrl", Language.BosnianLatin },
                    { "bs-Latn", Language.BosnianLatin },
                    { "ca", Language.Catalan },
                    { "ca-ES", Language.Catalan },
                    { "ce", Language.Chechen },
                    { "cgg", Language.Chiga },
                    { "chr", Language.Cherokee },
                    { "chr-Cher", Language.Cherokee },
                    { "co", Language.Corsican },
                    { "cs", Language.Czech },
                    { "cu", Language.Cu },
                    { "cy", Language.Welsh },
                    { "da", Language.Danish },
                    { "de", Language.German },
                    { "dje", Language.Songhay },
                    { "dsb", Language.Dsb },
                    { "dv", Language.Divehi },
                    { "dz", Language.Dzongkha },
                    { "ee", Language.Ewe },
                    { "el", Language.Greek },
                    { "en", Language.English },
                    { "eo", Language.Esperanto },
                    { "es", Language.Spanish },
                    { "et", Language.Estonian },
                    { "eu", Language.Basque },
                    { "fa", Language.Persian },
                    { "ff", Language.FulahSenegal },
                    { "ff-Latn", Language.FulahSenegal },
                    { "fi", Language.Finnish },
                    { "fil", Language.FilipinoPilipino },
                    { "fo", Language.Faeroese },
                    { "fr", Language.French },
                    { "fur", Language.Friulian },
                    { "fy", Language.DutchFrisian },
                    { "ga", Language.IrishGaelic },
                    { "gd", Language.ScottishGaelic },
                    { "gl", Language.Galician },
                    { "gn", Language.DelawareGuarani },
                    { "gsw", Language.SwissGerman },
                    { "gu", Language.Gujarati },
                    { "guz", Language.Gusii },
                    { "gv", Language.IsleofManGaelic },
                    { "ha", Language.HausaHausa },
                    { "ha-Latn", Language.HausaHausa },
                    { "haw", Language.HawaiianBible },
                    { "he", Language.Hebrew },
                    { "hi", Language.HindiVeda },
                    { "hr", Language.Croatian },
                    { "hsb", Language.Hsb },
                    { "hu", Language.Hungarian },
                    { "hy", Language.Armenian },
                    { "ia", Language.Interlingua },
                    { "ibb", Language.Ibibio },
                    { "id", Language.Indonesian },
                    { "ig", Language.Igbo },
                    { "ii", Language.SichuanYi },
                    { "is", Language.Icelandic },
                    { "it", Language.Italian },
                    { "iu", Language.Inuktitut },
                    { "iu-Cans", Language.Inuktitut },
                    { "iu-Latn", Language.Inuktitut },
                    { "ja", Language.Japanese },
                    { "jv", Language.Javanese },
                    { "jv-Java", Language.Javanese },
                    { "jv-Latn", Language.Javanese },
                    { "ka", Language.Georgian },
                    { "kab", Language.Kabyle },
                    { "kam", Language.Kamba },
                    { "kde", Language.Makonde },
                    { "kea", Language.KabuverdianuCreole },
                    { "ki", Language.Kikuyu },
                    { "kk", Language.Kazakh },
                    { "kl", Language.Greenlandic },
                    { "kln", Language.Kalenjin },
                    { "km", Language.CambodianKhmer },
                    { "kn", Language.Kannada },
                    { "ko", Language.Korean },
                    { "kok", Language.Konkani },
                    { "kr", Language.Kanuri },
                    { "ks", Language.KashmiriSanskrit },
                    { "ks-Arab", Language.KashmiriSanskrit },
                    { "ks-Deva", Language.KashmiriSanskrit },
                    { "ksh", Language.Ksh },
                    { "ku", Language.KurdishSoraniArabic },
                    { "ku-Arab", Language.KurdishSoraniArabic },
                    { "kw", Language.Cornish },
                    { "ky", Language.Kirghiz },
                    { "la", Language.Latin },
                    { "lb", Language.Luxembourgish },
                    { "lg", Language.Ganda },
                    { "ln", Language.Lingala },
                    { "lo", Language.Lao },
                    { "lrc", Language.NorthernLurishLuri },
                    { "lt", Language.Lithuanian },
                    { "lu", Language.LubaKatangaTshiluba },
                    { "luo", Language.Luo },
                    { "luy", Language.LuyiaLuhya },
                    { "lv", Language.LatvianLettish },
                    { "mer", Language.Meru },
                    { "mfe", Language.Mauritian },
                    { "mg", Language.Malagasy },
                    { "mgh", Language.Makhuwa },
                    { "mi", Language.Maori },
                    { "mk", Language.FYROMacedonian },
                    { "ml", Language.Malayalam },
                    { "mn", Language.Mongolian },
                    { "mn-Cyrl", Language.Mongolian },
                    { "mni", Language.Manipuri },
                    { "mn-Mong", Language.Mongolian },
                    { "moh", Language.MohawkMohawk },
                    { "mr", Language.Marathi },
                    { "ms", Language.Malay },
                    { "mt", Language.Maltese },
                    { "my", Language.Burmese },
                    { "mzn", Language.Mazanderani },
                    { "nb", Language.NorwegianBokmal },
                    { "nd", Language.SindebeleNorth },
                    { "nds", Language.LowSaxon },
                    { "ne", Language.Nepali },
                    { "nl", Language.Dutch },
                    { "nn", Language.NorwegianNynorsk },
                    { "no", Language.NorwegianBokmal },
                    { "nqo", Language.NKo },
                    { "nr", Language.SindebeleNorth },
                    { "nyn", Language.Nkole },
                    { "oc", Language.Occitan },
                    { "om", Language.Oromo },
                    { "or", Language.Oriya },
                    { "os", Language.Ossetian },
                    { "pa", Language.Punjabi },
                    { "pa-Arab", Language.Punjabi },
                    { "pap", Language.Papiamentu },
                    { "pl", Language.Polish },
                    { "prs", Language.Dari },
                    { "ps", Language.Pashto },
                    { "pt", Language.Portuguese },
                    { "quc", Language.QuicheGuatemala },
                    { "quc-Latn", Language.QuicheGuatemala },
                    { "quz", Language.QuechuaBolivia },
                    { "rm", Language.Rhaeto },
                    { "rn", Language.Rundi },
                    { "ro", Language.Romanian },
                    { "ru", Language.Russian },
                    { "rw", Language.Rwanda },
                    { "sa", Language.Sanskrit },
                    { "sah", Language.Yakut },
                    { "sd", Language.Sindhi },
                    { "sd-Arab", Language.Sindhi },
                    { "sd-Deva", Language.Sindhi },
                    { "se", Language.NorthernSami },
                    { "seh", Language.Sena },
                    { "sg", Language.SangoRepCentralAfrica },
                    { "shi", Language.TachelhitBerlic },
                    { "shi-Latn", Language.TachelhitBerlic },
                    { "shi-Tfng", Language.TachelhitBerlic },
                    { "si", Language.Sinhalese },
                    { "sk", Language.Slovak },
                    { "sl", Language.Slovenian },
                    { "sma", Language.SouthernSami },
                    { "smj", Language.LuleSami },
                    { "smn", Language.InariSami },
                    { "sms", Language.SkoltSami },
                    { "sn", Language.Shona },
                    { "sn-Latn", Language.Shona },
                    { "so", Language.Somali },
                    { "sq", Language.Albanian },
                    { "sr", Language.SerbianLatin },
                    { "sr-Cyrl", Language.SerbianLatin },
                    { "sr-Latn", Language.SerbianLatin },
                    { "ss", Language.Swati },
                    { "st", Language.Sutu },
                    { "sv", Language.StandardSwedish },
                    { "syr", Language.Syriac },
                    { "ta", Language.Tamil },
                    { "te", Language.Telugu },
                    { "tg", Language.TajikPersian },
                    { "tg-Cyrl", Language.TajikPersian },
                    { "th", Language.Thai },
                    { "ti", Language.TigrinyaEthiopia },
                    { "tig", Language.Tigre },
                    { "tk", Language.Turkmen },
                    { "to", Language.Tongan },
                    { "tr", Language.Turkish },
                    { "ts", Language.Tsonga },
                    { "tt", Language.TatarTatarstan },
                    { "tzm", Language.TamazightCentralAtlas },
                    { "tzm-Arab", Language.TamazightCentralAtlas },
                    { "tzm-Latn", Language.TamazightCentralAtlas },
                    { "tzm-Tfng", Language.TamazightCentralAtlas },
                    { "ug", Language.Uyghur },
                    { "uk", Language.Ukrainian },
                    { "ur", Language.Urdu },
                    { "uz", Language.Uzbek },
                    { "uz-Arab", Language.Uzbek },
                    { "uz-Cyrl", Language.Uzbek },
                    { "uz-Latn", Language.Uzbek },
                    { "ve", Language.Venda },
                    { "vi", Language.Vietnamese },
                    { "vo", Language.Volapuk },
                    { "wo", Language.Wolof },
                    { "xh", Language.Xhosa },
                    { "xog", Language.Soga },
                    { "yi", Language.Yiddish },
                    { "yo", Language.YorubaBenin },
                    { "zgh", Language.StandardMoroccan },
                    { "zgh-Tfng", Language.StandardMoroccan },
                    { "zh", Language.PRCChinese },
                    { "zh-CHS", Language.PRCChinese },
                    { "zh-CHT", Language.TaiwanChineseTraditional },
                    { "zh-Hans", Language.PRCChinese },
                    { "zh-Hant", Language.TaiwanChineseTraditional },
                    { "zu", Language.Zulu }
                };
                // The array gets one slot per ScriptTag name and is indexed by each tag's numeric
                // value, so every ScriptTag value must be smaller than the name count. A tag given
                // no assignment below keeps the default ScriptCode value.
                int count = Enum.GetNames(typeof(ScriptTag)).Length;
                ScriptCode[] scripts = new ScriptCode[count];
                cgn = scripts;
                // Both of these tags map to Zxxx; Zxxx is kept out of the reverse table, so
                // FromScriptCode never finds them through the dictionary.
                scripts[(int)ScriptTag.Unknown] = ScriptCode.Zxxx;
                scripts[(int)ScriptTag.DFLT] = ScriptCode.Zxxx;
                scripts[(int)ScriptTag.adlm] = ScriptCode.Adlm;
                scripts[(int)ScriptTag.aghb] = ScriptCode.Aghb;
                scripts[(int)ScriptTag.ahom] = ScriptCode.Ahom;
                scripts[(int)ScriptTag.arab] = ScriptCode.Arab;
                scripts[(int)ScriptTag.armi] = ScriptCode.Armi;
                scripts[(int)ScriptTag.armn] = ScriptCode.Armn;
                scripts[(int)ScriptTag.avst] = ScriptCode.Avst;
                scripts[(int)ScriptTag.bali] = ScriptCode.Bali;
                scripts[(int)ScriptTag.bamu] = ScriptCode.Bamu;
                scripts[(int)ScriptTag.bass] = ScriptCode.Bass;
                scripts[(int)ScriptTag.batk] = ScriptCode.Batk;
                scripts[(int)ScriptTag.beng] = ScriptCode.Beng;
                scripts[(int)ScriptTag.bhks] = ScriptCode.Bhks;
                // bng2, the newer Bengali tag, maps to the same Beng code as beng; the same
                // pairing recurs for dev2, gjr2, gur2, knd2, mlm2, mym2, ory2, tel2 and tml2, so
                // ToScriptCode gives one code for either generation of tag.
                scripts[(int)ScriptTag.bng2] = ScriptCode.Beng;
                scripts[(int)ScriptTag.bopo] = ScriptCode.Bopo;
                scripts[(int)ScriptTag.brah] = ScriptCode.Brah;
                scripts[(int)ScriptTag.brai] = ScriptCode.Brai;
                scripts[(int)ScriptTag.bugi] = ScriptCode.Bugi;
                scripts[(int)ScriptTag.buhd] = ScriptCode.Buhd;
                // byzm and musc get no script code of their own here and share Zxxx, which keeps
                // them out of the reverse table.
                scripts[(int)ScriptTag.byzm] = ScriptCode.Zxxx;
                scripts[(int)ScriptTag.cakm] = ScriptCode.Cakm;
                scripts[(int)ScriptTag.cans] = ScriptCode.Cans;
                scripts[(int)ScriptTag.cari] = ScriptCode.Cari;
                scripts[(int)ScriptTag.cham] = ScriptCode.Cham;
                scripts[(int)ScriptTag.cher] = ScriptCode.Cher;
                scripts[(int)ScriptTag.copt] = ScriptCode.Copt;
                scripts[(int)ScriptTag.cprt] = ScriptCode.Cprt;
                scripts[(int)ScriptTag.cyrl] = ScriptCode.Cyrl;
                scripts[(int)ScriptTag.deva] = ScriptCode.Deva;
                scripts[(int)ScriptTag.dev2] = ScriptCode.Deva;
                scripts[(int)ScriptTag.dsrt] = ScriptCode.Dsrt;
                scripts[(int)ScriptTag.dupl] = ScriptCode.Dupl;
                scripts[(int)ScriptTag.egyp] = ScriptCode.Egyp;
                scripts[(int)ScriptTag.elba] = ScriptCode.Elba;
                scripts[(int)ScriptTag.ethi] = ScriptCode.Ethi;
                scripts[(int)ScriptTag.geor] = ScriptCode.Geor;
                scripts[(int)ScriptTag.gujr] = ScriptCode.Gujr;
                scripts[(int)ScriptTag.glag] = ScriptCode.Glag;
                scripts[(int)ScriptTag.goth] = ScriptCode.Goth;
                scripts[(int)ScriptTag.gran] = ScriptCode.Gran;
                scripts[(int)ScriptTag.grek] = ScriptCode.Grek;
                scripts[(int)ScriptTag.gjr2] = ScriptCode.Gujr;
                scripts[(int)ScriptTag.guru] = ScriptCode.Guru;
                scripts[(int)ScriptTag.gur2] = ScriptCode.Guru;
                scripts[(int)ScriptTag.hang] = ScriptCode.Hang;
                scripts[(int)ScriptTag.hani] = ScriptCode.Hani;
                scripts[(int)ScriptTag.hano] = ScriptCode.Hano;
                scripts[(int)ScriptTag.hatr] = ScriptCode.Hatr;
                scripts[(int)ScriptTag.hebr] = ScriptCode.Hebr;
                scripts[(int)ScriptTag.hluw] = ScriptCode.Hluw;
                scripts[(int)ScriptTag.hmng] = ScriptCode.Hmng;
                scripts[(int)ScriptTag.hung] = ScriptCode.Hung;
                scripts[(int)ScriptTag.ital] = ScriptCode.Ital;
                scripts[(int)ScriptTag.jamo] = ScriptCode.Jamo;
                scripts[(int)ScriptTag.java] = ScriptCode.Java;
                scripts[(int)ScriptTag.kali] = ScriptCode.Kali;
                // The kana tag covers Hrkt; the separate Hira and Kana codes are pointed at this
                // same tag after the loop.
                scripts[(int)ScriptTag.kana] = ScriptCode.Hrkt;
                scripts[(int)ScriptTag.khar] = ScriptCode.Khar;
                scripts[(int)ScriptTag.khmr] = ScriptCode.Khmr;
                scripts[(int)ScriptTag.khoj] = ScriptCode.Khoj;
                scripts[(int)ScriptTag.knda] = ScriptCode.Knda;
                scripts[(int)ScriptTag.knd2] = ScriptCode.Knda;
                scripts[(int)ScriptTag.kthi] = ScriptCode.Kthi;
                scripts[(int)ScriptTag.lana] = ScriptCode.Lana;
                scripts[(int)ScriptTag.laoo] = ScriptCode.Laoo;
                scripts[(int)ScriptTag.latn] = ScriptCode.Latn;
                scripts[(int)ScriptTag.lepc] = ScriptCode.Lepc;
                scripts[(int)ScriptTag.limb] = ScriptCode.Limb;
                scripts[(int)ScriptTag.lina] = ScriptCode.Lina;
                scripts[(int)ScriptTag.linb] = ScriptCode.Linb;
                scripts[(int)ScriptTag.lisu] = ScriptCode.Lisu;
                scripts[(int)ScriptTag.lyci] = ScriptCode.Lyci;
                scripts[(int)ScriptTag.lydi] = ScriptCode.Lydi;
                scripts[(int)ScriptTag.mahj] = ScriptCode.Mahj;
                scripts[(int)ScriptTag.mand] = ScriptCode.Mand;
                scripts[(int)ScriptTag.mani] = ScriptCode.Mani;
                scripts[(int)ScriptTag.marc] = ScriptCode.Marc;
                // The math tag maps to Zmth, so FromScriptCode(Zmth) returns math through the
                // reverse table.
                scripts[(int)ScriptTag.math] = ScriptCode.Zmth;
                scripts[(int)ScriptTag.mend] = ScriptCode.Mend;
                scripts[(int)ScriptTag.merc] = ScriptCode.Merc;
                scripts[(int)ScriptTag.mero] = ScriptCode.Mero;
                scripts[(int)ScriptTag.mlym] = ScriptCode.Mlym;
                scripts[(int)ScriptTag.mlm2] = ScriptCode.Mlym;
                scripts[(int)ScriptTag.modi] = ScriptCode.Modi;
                scripts[(int)ScriptTag.mong] = ScriptCode.Mong;
                scripts[(int)ScriptTag.mroo] = ScriptCode.Mroo;
                scripts[(int)ScriptTag.mtei] = ScriptCode.Mtei;
                scripts[(int)ScriptTag.mult] = ScriptCode.Mult;
                scripts[(int)ScriptTag.musc] = ScriptCode.Zxxx;
                scripts[(int)ScriptTag.mymr] = ScriptCode.Mymr;
                scripts[(int)ScriptTag.mym2] = ScriptCode.Mymr;
                scripts[(int)ScriptTag.narb] = ScriptCode.Narb;
                scripts[(int)ScriptTag.nbat] = ScriptCode.Nbat;
                scripts[(int)ScriptTag.newa] = ScriptCode.Newa;
                scripts[(int)ScriptTag.nkoo] = ScriptCode.Nkoo;
                scripts[(int)ScriptTag.ogam] = ScriptCode.Ogam;
                scripts[(int)ScriptTag.olck] = ScriptCode.Olck;
                scripts[(int)ScriptTag.orkh] = ScriptCode.Orkh;
                scripts[(int)ScriptTag.orya] = ScriptCode.Orya;
                scripts[(int)ScriptTag.ory2] = ScriptCode.Orya;
                scripts[(int)ScriptTag.osge] = ScriptCode.Osge;
                scripts[(int)ScriptTag.osma] = ScriptCode.Osma;
                scripts[(int)ScriptTag.palm] = ScriptCode.Palm;
                scripts[(int)ScriptTag.pauc] = ScriptCode.Pauc;
                scripts[(int)ScriptTag.perm] = ScriptCode.Perm;
                scripts[(int)ScriptTag.phag] = ScriptCode.Phag;
                scripts[(int)ScriptTag.phli] = ScriptCode.Phli;
                scripts[(int)ScriptTag.phlp] = ScriptCode.Phlp;
                scripts[(int)ScriptTag.phnx] = ScriptCode.Phnx;
                scripts[(int)ScriptTag.plrd] = ScriptCode.Plrd;
                scripts[(int)ScriptTag.prti] = ScriptCode.Prti;
                scripts[(int)ScriptTag.rjng] = ScriptCode.Rjng;
                scripts[(int)ScriptTag.runr] = ScriptCode.Runr;
                scripts[(int)ScriptTag.samr] = ScriptCode.Samr;
                scripts[(int)ScriptTag.sarb] = ScriptCode.Sarb;
                scripts[(int)ScriptTag.saur] = ScriptCode.Saur;
                scripts[(int)ScriptTag.sgnw] = ScriptCode.Sgnw;
                scripts[(int)ScriptTag.shaw] = ScriptCode.Shaw;
                scripts[(int)ScriptTag.shrd] = ScriptCode.Shrd;
                scripts[(int)ScriptTag.sidd] = ScriptCode.Sidd;
                scripts[(int)ScriptTag.sind] = ScriptCode.Sind;
                scripts[(int)ScriptTag.sinh] = ScriptCode.Sinh;
                scripts[(int)ScriptTag.sora] = ScriptCode.Sora;
                scripts[(int)ScriptTag.sund] = ScriptCode.Sund;
                scripts[(int)ScriptTag.sylo] = ScriptCode.Sylo;
                scripts[(int)ScriptTag.syrc] = ScriptCode.Syrc;
                scripts[(int)ScriptTag.tagb] = ScriptCode.Tagb;
                scripts[(int)ScriptTag.takr] = ScriptCode.Takr;
                scripts[(int)ScriptTag.tale] = ScriptCode.Tale;
                scripts[(int)ScriptTag.talu] = ScriptCode.Talu;
                scripts[(int)ScriptTag.taml] = ScriptCode.Taml;
                scripts[(int)ScriptTag.tang] = ScriptCode.Tang;
                scripts[(int)ScriptTag.tavt] = ScriptCode.Tavt;
                scripts[(int)ScriptTag.telu] = ScriptCode.Telu;
                scripts[(int)ScriptTag.tel2] = ScriptCode.Telu;
                scripts[(int)ScriptTag.tfng] = ScriptCode.Tfng;
                scripts[(int)ScriptTag.tglg] = ScriptCode.Tglg;
                scripts[(int)ScriptTag.thaa] = ScriptCode.Thaa;
                scripts[(int)ScriptTag.thai] = ScriptCode.Thai;
                scripts[(int)ScriptTag.tibt] = ScriptCode.Tibt;
                scripts[(int)ScriptTag.tirh] = ScriptCode.Tirh;
                scripts[(int)ScriptTag.tml2] = ScriptCode.Taml;
                scripts[(int)ScriptTag.ugar] = ScriptCode.Ugar;
                scripts[(int)ScriptTag.vaii] = ScriptCode.Vaii;
                scripts[(int)ScriptTag.wara] = ScriptCode.Wara;
                scripts[(int)ScriptTag.xpeo] = ScriptCode.Xpeo;
                scripts[(int)ScriptTag.xsux] = ScriptCode.Xsux;
                scripts[(int)ScriptTag.yiii] = ScriptCode.Yiii;
                // The capacity matches the final count when the ScriptTag names are exactly those
                // assigned above: the loop adds count minus 24 entries (two indices before its
                // start, the 20 tags of the ten two-generation scripts, byzm and musc) and eight
                // more are added after it, giving count minus 16. It is only an initial size, so a
                // mismatch costs a resize, not an error.
                Dictionary<ScriptCode, ScriptTag> dict = new Dictionary<ScriptCode, ScriptTag>(count - 16);
                cgo = dict;
                // Starting at index 2 leaves the first two tag values out of the reverse table.
                for (int i = 2; i < count; i++)
                {
                    // Each of these codes is shared by two or more tags, and Dictionary.Add would
                    // throw on the second one; Zxxx alone is shared by Unknown, DFLT, byzm and
                    // musc. Leaving the ten two-generation scripts out also makes their dictionary
                    // lookup miss, so FromScriptCode picks the old or new tag from useOldTags.
                    if (scripts[i] == ScriptCode.Beng ||
                        scripts[i] == ScriptCode.Deva ||
                        scripts[i] == ScriptCode.Guru ||
                        scripts[i] == ScriptCode.Gujr ||
                        scripts[i] == ScriptCode.Knda ||
                        scripts[i] == ScriptCode.Taml ||
                        scripts[i] == ScriptCode.Mlym ||
                        scripts[i] == ScriptCode.Orya ||
                        scripts[i] == ScriptCode.Telu ||
                        scripts[i] == ScriptCode.Mymr ||
                        scripts[i] == ScriptCode.Zxxx)
                        continue;
                    // Each remaining code must come from exactly one tag; a tag that reuses a code
                    // not excluded above would throw here during type initialization.
                    dict.Add(scripts[i], (ScriptTag)i);
                }
                // Codes with no tag of their own are routed to an existing tag: Hira and Kana to
                // kana (whose forward entry is Hrkt), Cyrs to cyrl, Latf and Latg to latn, and
                // Syre, Syrj and Syrn to syrc. None of these codes is among those assigned to the
                // array above, so they do not collide with the loop's entries.
                dict.Add(ScriptCode.Hira, ScriptTag.kana);
                dict.Add(ScriptCode.Kana, ScriptTag.kana);
                dict.Add(ScriptCode.Cyrs, ScriptTag.cyrl);
                dict.Add(ScriptCode.Latf, ScriptTag.latn);
                dict.Add(ScriptCode.Latg, ScriptTag.latn);
                dict.Add(ScriptCode.Syre, ScriptTag.syrc);
                dict.Add(ScriptCode.Syrj, ScriptTag.syrc);
                dict.Add(ScriptCode.Syrn, ScriptTag.syrc);
            }

            /// <summary>
            /// Gets language code associated with the specified <see cref="CultureInfo" />.
            /// </summary>
            /// <param name="culture">The culture associated with a language.</param>
            /// <returns>The language associated with the CultureInfo.</returns>
            public static Language CultureToLanguage(CultureInfo culture)
            {
                // Default is what comes back for a null culture and for any name missing from the
                // table.
                Language lang = Language.Default;
                if (culture != null)
                {
                    // A culture that is not neutral is replaced by its parent, one step only:
                    // "fr-CA" becomes "fr" and yields French, "sr-Latn-RS" becomes "sr-Latn" and
                    // yields SerbianLatin. Neutral cultures such as "de" or "zh-Hant" are looked
                    // up as they are.
                    if (!culture.IsNeutralCulture)
                        culture = culture.Parent;
                    Language lg;
                    string name = culture.Name;
                    // An empty name means the invariant culture; it is treated as English rather
                    // than Default.
                    if (name.Length == 0)
                        lang = Language.English;
                    else if (cgp.TryGetValue(name, out lg))
                        lang = lg;
                }
                return lang;
            }

            /// <summary>
            /// Gets the OpenType script tag associated with the specified <see cref="ScriptCode" />.
            /// </summary>
            /// <param name="scriptCode">The script code.</param>
            /// <param name="useOldTags">Whether to use OpenType script tags that are compatible with older versions of Windows (true),
            /// or with versions since Windows 8.1 (false).</param>
            /// <returns>An OpenType script tag associated with the ScriptCode.</returns>
            public static ScriptTag ScriptCodeToTag(ScriptCode scriptCode, bool useOldTags = false)
            {
                // Inherited, Common and Unknown codes give ScriptTag.Unknown without any table
                // lookup; every other code goes to FromScriptCode, which falls back to DFLT for
                // codes it cannot place. Example: Deva with the default useOldTags of false gives
                // dev2, with true gives deva.
                if (scriptCode != ScriptCode.Inherited && scriptCode != ScriptCode.Common && scriptCode != ScriptCode.Unknown)
                    return FromScriptCode(scriptCode, useOldTags);
                else
                    return ScriptTag.Unknown;
            }

            internal static ScriptCode ToScriptCode(ScriptTag scriptTag)
            {
                // Direct array index without a range check: a tag value at or beyond the ScriptTag
                // name count throws IndexOutOfRangeException. Both generations of a tag give the
                // same code, so deva and dev2 both give Deva, and a tag assigned no code gives the
                // default ScriptCode value.
                return cgn[(int)scriptTag];
            }

            /// <summary>
            /// Resolves a script code in two stages: first the reverse table built by the static
            /// constructor, then a switch for the ten scripts kept out of that table because each
            /// has an older and a newer OpenType tag.
            /// </summary>
            internal static ScriptTag FromScriptCode(ScriptCode scriptCode, bool useOldTags)
            {
                ScriptTag tag;
                // A hit returns the single tag recorded for that code, for example Latn gives latn
                // and Hira gives kana, whatever useOldTags says.
                if (!cgo.TryGetValue(scriptCode, out tag))
                {
                    switch (scriptCode)
                    {
                        // For these ten scripts useOldTags selects the older tag (beng, deva and
                        // so on) when true and the newer one (bng2, dev2 and so on) when false;
                        // for example Knda gives knda or knd2.
                        case ScriptCode.Beng:
                            tag = useOldTags ? ScriptTag.beng : ScriptTag.bng2;
                            break;
                        case ScriptCode.Deva:
                            tag = useOldTags ? ScriptTag.deva : ScriptTag.dev2;
                            break;
                        case ScriptCode.Gujr:
                            tag = useOldTags ? ScriptTag.gujr : ScriptTag.gjr2;
                            break;
                        case ScriptCode.Guru:
                            tag = useOldTags ? ScriptTag.guru : ScriptTag.gur2;
                            break;
                        case ScriptCode.Knda:
                            tag = useOldTags ? ScriptTag.knda : ScriptTag.knd2;
                            break;
                        case ScriptCode.Mlym:
                            tag = useOldTags ? ScriptTag.mlym : ScriptTag.mlm2;
                            break;
                        case ScriptCode.Mymr:
                            tag = useOldTags ? ScriptTag.mymr : ScriptTag.mym2;
                            break;
                        case ScriptCode.Orya:
                            tag = useOldTags ? ScriptTag.orya : ScriptTag.ory2;
                            break;
                        case ScriptCode.Taml:
                            tag = useOldTags ? ScriptTag.taml : ScriptTag.tml2;
                            break;
                        case ScriptCode.Telu:
                            tag = useOldTags ? ScriptTag.telu : ScriptTag.tel2;
                            break;
                        // Codes found neither in the table nor in the cases above, including Zxxx,
                        // fall back to DFLT rather than Unknown.
                        default:
                            tag = ScriptTag.DFLT;
                            break;
                    }
                }
                return tag;
            }

            /// <summary>
            /// Gets or sets the <see cref="Font"/> object to use with a <see cref="FontSubSet"/>.
            /// </summary>
            /// <value>The font.</value>
            public Font Font
            {
                // The Font reference is stored as given; IsSameAs compares it by identity with the
                // font passed to it.
                get { return cgq; }
                set { cgq = value; }
            }

            /// <summary>
            /// Gets or sets the name of the font used to measure and display text.
            /// </summary>
            /// <value>The font name.</value>
            public string FontName
            {
                get { return e; }
                set { e = value; }
            }

            /// <summary>
            /// Gets or sets the font features to use when displaying text.
            /// </summary>
            /// <value>The set of font features.</value>
            public FontFeature[] FontFeatures
            {
                // The array reference is stored as given, so later changes to its elements show
                // through this TextFormat and through copies made by CopyTo; IsSameAs compares it
                // by reference.
                get { return f; }
                set { f = value; }
            }

            /// <summary>
            /// Gets or sets the language of the text that is displayed.
            /// </summary>
            /// <value>The language.</value>
            public Language Language
            {
                // Stored as given; CultureToLanguage is one way to obtain a value for it from a
                // CultureInfo.
                get { return n; }
                set { n = value; }
            }

            /// <summary>
            /// Gets or sets the OpenType script for shaping the text that is displayed.
            /// </summary>
            /// <value>The script to use for the text.</value>
            public ScriptTag Script
            {
                // Stored as given; ScriptCodeToTag can produce a value for it from a ScriptCode.
                get { return m; }
                set { m = value; }
            }

            /// <summary>
            /// Gets or sets the decorations that are applied when the text is displayed.
            /// </summary>
            /// <value>The decorations.</value>
            public TextDecorations TextDecorations
            {
                // Same field that Underline and Strikethrough read and toggle, so assigning this
                // replaces both flags at once.
                get { return o; }
                set { o = value; }
            }

            /// <summary>
            /// Gets or sets a value indicating whether to display underline decoration on the text.
            /// </summary>
            /// <value>
            /// <b>true</b> if underline is to be displayed on the text; otherwise, <b>false</b>.
            /// </value>
            public bool Underline
            {
                // Tests only the Underline bit; setting or clearing it leaves any other decoration
                // bits in the shared field untouched.
                get { return (o & TextDecorations.Underline) != 0; }
                set
                {
                    // True ORs the bit in and false masks it out, so repeating either assignment
                    // changes nothing further.
                    if (value)
                        o |= TextDecorations.Underline;
                    else
                        o &= ~TextDecorations.Underline;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether to display strikethrough decoration on the text.
            /// </summary>
            /// <value>
            /// <b>true</b> if strikethrough is to be displayed on the text; otherwise, <b>false</b>.
            /// </value>
            public bool Strikethrough
            {
                // Works like Underline, on the Strikethrough bit of the same shared field.
                get { return (o & TextDecorations.Strikethrough) != 0; }
                set
                {
                    if (value)
                        o |= TextDecorations.Strikethrough;
                    else
                        o &= ~TextDecorations.Strikethrough;
                }
            }

            /// <summary>
            /// Gets or sets the size of the font.
            /// </summary>
            /// <value>The font size, whose unit depends on <see cref="FontSizeInGraphicUnits"/>; the default value is 12.</value>
            public float FontSize
            {
                // Stored without validation, so zero or negative sizes are accepted here.
                get { return h; }
                set { h = value; }
            }

            /// <summary>
            /// Get or sets whether the <see cref="FontSize"/> is in graphics units (typically points), or in document units.
            /// </summary>
            /// <value>Whether the <see cref="FontSize"/> is in graphics units (typically points), or in document units,
            /// the default value is <b>false</b>.</value>
            public bool FontSizeInGraphicUnits
            {
                get { return q; }
                set { q = value; }
            }

            /// <summary>
            /// Get or sets the font style (bold, italic).
            /// </summary>
            /// <value>The font style.</value>
            public FontStyle FontStyle
            {
                // FontBold and FontItalic read and write bits of this same field, so assigning
                // FontStyle replaces both.
                get { return p; }
                set { p = value; }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the displayed text uses the bold font style.
            /// </summary>
            /// <value>
            /// <b>true</b> if the font used to display the text is bold; otherwise, <b>false</b>.
            /// </value>
            public bool FontBold
            {
                // Tests only the Bold bit, so Italic and any other style bits survive when bold is
                // toggled.
                get { return (p & FontStyle.Bold) != 0; }
                set
                {
                    if (value)
                        p |= FontStyle.Bold;
                    else
                        p &= ~FontStyle.Bold;
                }
            }
            /// <summary>
            /// Gets or sets a value indicating whether the displayed text uses the italic font style.
            /// </summary>
            /// <value>
            /// <b>true</b> if the font used to display the text is italic; otherwise, <b>false</b>.
            /// </value>
            public bool FontItalic
            {
                // Same pattern as FontBold, on the Italic bit.
                get { return (p & FontStyle.Italic) != 0; }
                set
                {
                    if (value)
                        p |= FontStyle.Italic;
                    else
                        p &= ~FontStyle.Italic;
                }
            }

            /// <summary>
            /// Gets or sets the amount by which to adjust the glyph advance between glyphs when they are displayed.
            /// </summary>
            /// <value>
            /// A value between 0.5 and positive infinity; the default value is 1.0.
            /// The setter value is clamped to a minimum of 0.5.
            /// </value>
            public float GlyphAdvanceFactor
            {
                get { return i; }
                // Values below 0.5 are raised: setting 0.2 stores 0.5, while 0.8 and 3.0 are
                // stored unchanged.
                set { i = Math.Max(value, 0.5f); }
            }

            /// <summary>
            /// Gets or sets the transverse offset of the displayed glyphs.
            /// </summary>
            /// <value>
            /// The transverse offset; the default value is 0.
            /// </value>
            public float TransverseOffset
            {
                // Stored without range checks; negative offsets are accepted as given.
                get { return j; }
                set { j = value; }
            }

            /// <summary>
            /// Gets or sets the gap between lines, or <b>null</b> if none is set.
            /// </summary>
            /// <value>The gap between lines, or <b>null</b>.</value>
            public float? LineGap
            {
                // Null means no gap has been set; LineGapEquals treats two nulls as equal and null
                // against any number as different.
                get { return g; }
                set { g = value; }
            }

            /// <summary>
            /// Gets or sets the color of the text to display.
            /// </summary>
            /// <value>
            /// A <see cref="Color"/> structure representing the color of the text to be displayed; the default is black.
            /// </value>
            public Color ForeColor
            {
                get { return k; }
                set { k = value; }
            }

            /// <summary>
            /// Gets or sets the color behind the text.
            /// </summary>
            /// <value>
            /// A <see cref="Color" /> structure representing the color to be displayed behind the text;
            /// the default is transparent.
            /// </value>
            public Color BackColor
            {
                get { return l; }
                set { l = value; }
            }

            /// <summary>
            /// Gets or sets a custom object to attach to this object.
            /// </summary>
            /// <value>An object that specifies the custom information to associate with this <see cref="TextFormat"/>.</value>
            public object Tag
            {
                // Any object, stored by reference; CopyTo shares it with the copy, and IsSameAs
                // leaves it out.
                get { return r; }
                set { r = value; }
            }

            /// <summary>
            /// Copies this <see cref="TextFormat"/> to another one.
            /// </summary>
            /// <param name="destination">The <see cref="TextFormat"/> to copy to.</param>
            public void CopyTo(TextFormat destination)
            {
                // Plain field assignment: value fields are duplicated, while the Font, the
                // FontFeatures array, the font name string and Tag are shared by reference with
                // the destination. A null destination throws NullReferenceException; the source is
                // not changed.
                destination.cgq = cgq;
                destination.e = e;
                destination.f = f;
                destination.g = g;
                destination.h = h;
                destination.i = i;
                destination.j = j;
                destination.k = k;
                destination.l = l;
                destination.m = m;
                destination.n = n;
                destination.o = o;
                destination.p = p;
                destination.q = q;
                destination.r = r;
            }

            /// <summary>
            /// Compares this format with other plus a candidate font: the font is checked against
            /// this instance's own font, not against other's, and FontName and Tag take no part in
            /// the comparison.
            /// </summary>
            internal bool IsSameAs(TextFormat other, Font font)
            {
                // The object casts force reference identity, so two Font instances describing the
                // same font still count as different; this check runs first, so a font mismatch
                // skips the field comparisons.
                if ((object)cgq != (object)font)
                    return false;
                // Floats are compared exactly, so 12.0 and 12.000001 differ. The FontFeatures
                // arrays match only if they are the same instance or both null. System.Drawing
                // Color equality also compares how a color was created, so a named color and the
                // same ARGB built with FromArgb are not equal.
                return p == other.p &&
                    h == other.h &&
                    k == other.k &&
                    j == other.j &&
                    l == other.l &&
                    o == other.o &&
                    n == other.n &&
                    i == other.i &&
                    f == other.f &&
                    LineGapEquals(other.g) &&
                    q == other.q &&
                    m == other.m;
            }
            /// <summary>
            /// Compares nullable gaps: when both are set the values are compared, otherwise they
            /// are equal only when both are unset. Example: g = 2 with value = 2 gives true, g =
            /// null with value = 2 gives false, and both null gives true.
            /// </summary>
            internal bool LineGapEquals(float? value)
            {
                var hasOwn = g.HasValue;
                var hasOther = value.HasValue;
                if (hasOwn && hasOther)
                    return g.Value == value.Value;
                else
                    return hasOwn == hasOther;
            }
        }

        #endregion

        #region Nested class IndexPair

        /// <summary>
        /// Holds two integers fixed at construction; the private setters mean no code outside the
        /// class can change them afterwards.
        /// </summary>
        private class IndexPair
        {
            private int first;
            private int second;

            /// <summary>
            /// Arguments are stored as given, with no check on their order or range.
            /// </summary>
            public IndexPair(int first, int second)
            {
                First = first;
                Second = second;
            }

            public int First
            {
                get { return first; }
                private set { first = value; }
            }
            public int Second
            {
                get { return second; }
                private set { second = value; }
            }
        }

        #endregion

        #region Nested class GlyphEntry

        private partial class GlyphEntry
        {
            /// <summary>
            /// Backing fields of the Pairs, Number and Values properties; the arrays are stored and
            /// returned by reference, not copied.
            /// </summary>
            private IndexPair[] pairs;
            private int number;
            private ushort[] values;
            private bhk source;

            /// <summary>
            /// Leaves every field at its default, so Pairs and Values read null and Number reads 0
            /// until they are set.
            /// </summary>
            internal GlyphEntry() { }

            public IndexPair[] Pairs
            {
                get { return pairs; }
                set { pairs = value; }
            }
            public int Number
            {
                get { return number; }
                set { number = value; }
            }
            public ushort[] Values
            {
                get { return values; }
                set { values = value; }
            }
        }

        #endregion
    }
}
