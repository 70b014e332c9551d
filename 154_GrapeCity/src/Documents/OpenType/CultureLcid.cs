/*
 * Names Windows locale identifiers (LCIDs) as int constants, one per language and region. Each
 * value packs a primary language into its low 10 bits and a sublanguage into the bits above. So
 * value & 0x3FF groups the regional forms of one language, and value >> 10 gives the number of the
 * form. Every value here is below 65536, so the sort bits from bit 16 up are always zero and each
 * constant fits a ushort. As const fields they can be used directly as switch case labels.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class CultureLcid
    {
        public const int AfrikaansSouthAfrica = 1078;
        public const int AlbanianAlbania = 1052;
        public const int AlsatianFrance = 1156;
        public const int AmharicEthiopia = 1118;
        /// <summary>
        /// All sixteen Arabic constants share primary language 1 and differ only in the
        /// sublanguage. ArabicSaudiArabia 1025 = 1×1024 + 1 is form 1, ArabicAlgeria 5121 = 5×1024
        /// + 1 is form 5, and ArabicQatar 16385 = 16×1024 + 1 is form 16.
        /// </summary>
        public const int ArabicAlgeria = 5121;
        public const int ArabicBahrain = 15361;
        public const int ArabicEgypt = 3073;
        public const int ArabicIraq = 2049;
        public const int ArabicJordan = 11265;
        public const int ArabicKuwait = 13313;
        public const int ArabicLebanon = 12289;
        public const int ArabicLibya = 4097;
        public const int ArabicMorocco = 6145;
        public const int ArabicOman = 8193;
        public const int ArabicQatar = 16385;
        public const int ArabicSaudiArabia = 1025;
        public const int ArabicSyria = 10241;
        public const int ArabicTunisia = 7169;
        public const int ArabicUae = 14337;
        public const int ArabicYemen = 9217;
        public const int ArmenianArmenia = 1067;
        public const int AssameseIndia = 1101;
        /// <summary>
        /// AzeriCyrillic 2092 and AzeriLatin 1068 differ by exactly 1024: both have primary 44, and
        /// only the sublanguage separates the two scripts.
        /// </summary>
        public const int AzeriCyrillic = 2092;
        public const int AzeriLatin = 1068;
        public const int BashkirRussia = 1133;
        public const int BasqueSpain = 1069;
        public const int BelarusianBelarus = 1059;
        /// <summary>
        /// The Bengali forms share primary 69: 2117 = 2×1024 + 69 and 1093 = 1×1024 + 69.
        /// </summary>
        public const int BengaliBangladesh = 2117;
        public const int BengaliIndia = 1093;
        /// <summary>
        /// The Bosnian, Croatian and Serbian constants all have 26 in their low 10 bits, as in
        /// BosnianCyrillic 8218 = 8×1024 + 26 and CroatianCroatia 1050 = 1024 + 26. Masking with
        /// 0x3FF therefore cannot tell these languages apart; only the full value does.
        /// </summary>
        public const int BosnianCyrillic = 8218;
        public const int BosnianLatin = 5146;
        public const int BretonFrance = 1150;
        public const int BulgarianBulgaria = 1026;
        public const int CatalanSpain = 1027;
        /// <summary>
        /// Chinese forms 1 to 5 share primary 4: ChineseTaiwan 1028 is 1×1024 + 4 and ChineseMacao
        /// 5124 is 5×1024 + 4.
        /// </summary>
        public const int ChineseHongKong = 3076;
        public const int ChineseMacao = 5124;
        public const int ChinesePrc = 2052;
        public const int ChineseSingapore = 4100;
        public const int ChineseTaiwan = 1028;
        public const int CorsicanFrance = 1155;
        public const int CroatianCroatia = 1050;
        public const int CroatianBosnia = 4122;
        public const int CzechCzechRepublic = 1029;
        public const int DanishDenmark = 1030;
        public const int DariAfghanistan = 1164;
        public const int DivehiMaldives = 1125;
        /// <summary>
        /// Dutch shares primary 19: DutchNetherlands 1043 is form 1 and DutchBelgium 2067 is form
        /// 2.
        /// </summary>
        public const int DutchBelgium = 2067;
        public const int DutchNetherlands = 1043;
        /// <summary>
        /// English uses primary 9 with forms 1 to 18, except 14 and 15. For example,
        /// EnglishUnitedKingdom 2057 = 2×1024 + 9 and EnglishIndia 16393 = 16×1024 + 9. The
        /// constants are ordered by region name, not by value.
        /// </summary>
        public const int EnglishAustralia = 3081;
        public const int EnglishBelize = 10249;
        public const int EnglishCanada = 4105;
        public const int EnglishCaribbean = 9225;
        public const int EnglishIndia = 16393;
        public const int EnglishIreland = 6153;
        public const int EnglishJamaica = 8201;
        public const int EnglishMalaysia = 17417;
        public const int EnglishNewZealand = 5129;
        public const int EnglishPhilippines = 13321;
        public const int EnglishSingapore = 18441;
        public const int EnglishSouthAfrica = 7177;
        public const int EnglishTrinidad = 11273;
        public const int EnglishUnitedKingdom = 2057;
        public const int EnglishUnitedStates = 1033;
        public const int EnglishZimbabwe = 12297;
        public const int EstonianEstonia = 1061;
        public const int FaroeseFaroeIslands = 1080;
        public const int FilipinoPhilippines = 1124;
        public const int FinnishFinland = 1035;
        /// <summary>
        /// French forms 1 to 6 share primary 12, from FrenchFrance 1036 to FrenchMonaco 6156 =
        /// 6×1024 + 12.
        /// </summary>
        public const int FrenchBelgium = 2060;
        public const int FrenchCanada = 3084;
        public const int FrenchFrance = 1036;
        public const int FrenchLuxembourg = 5132;
        public const int FrenchMonaco = 6156;
        public const int FrenchSwitzerland = 4108;
        public const int FrisianNetherlands = 1122;
        public const int GalicianSpain = 1110;
        public const int GeorgianGeorgia = 1079;
        /// <summary>
        /// German forms 1 to 5 share primary 7; GermanLiechtenstein 5127 = 5×1024 + 7.
        /// </summary>
        public const int GermanAustria = 3079;
        public const int GermanGermany = 1031;
        public const int GermanLiechtenstein = 5127;
        public const int GermanLuxembourg = 4103;
        public const int GermanSwitzerland = 2055;
        public const int GreekGreece = 1032;
        public const int GreenlandicGreenland = 1135;
        public const int GujaratiIndia = 1095;
        public const int HausaNigeria = 1128;
        public const int HebrewIsrael = 1037;
        public const int HindiIndia = 1081;
        public const int HungarianHungary = 1038;
        public const int IcelandicIceland = 1039;
        public const int IgboNigeria = 1136;
        public const int IndonesianIndonesia = 1057;
        public const int InuktitutSyllabics = 1117;
        /// <summary>
        /// InuktitutLatin 2141 is form 2 of primary 93, and InuktitutSyllabics 1117 is form 1.
        /// </summary>
        public const int InuktitutLatin = 2141;
        /// <summary>
        /// IrishIreland 2108 = 2×1024 + 60 is form 2, and no form-1 constant with primary 60
        /// appears here. So not every language starts at 1024 plus its primary value.
        /// </summary>
        public const int IrishIreland = 2108;
        public const int XhosaSouthAfrica = 1076;
        public const int ZuluSouthAfrica = 1077;
        public const int ItalianItaly = 1040;
        public const int ItalianSwitzerland = 2064;
        public const int JapaneseJapan = 1041;
        public const int KannadaIndia = 1099;
        public const int KazakhKazakhstan = 1087;
        public const int KhmerCambodia = 1107;
        public const int KinyarwandaRwanda = 1159;
        public const int KiswahiliKenya = 1089;
        public const int KonkaniIndia = 1111;
        public const int KoreanKorea = 1042;
        public const int KyrgyzKyrgyzstan = 1088;
        public const int LaoLaos = 1108;
        public const int LatvianLatvia = 1062;
        public const int LithuanianLithuania = 1063;
        public const int LowerSorbianGermany = 2094;
        public const int LuxembourgishLuxembourg = 1134;
        public const int MacedonianMacedonia = 1071;
        /// <summary>
        /// MalayBrunei 2110 and MalayMalaysia 1086 share primary 62.
        /// </summary>
        public const int MalayBrunei = 2110;
        public const int MalayMalaysia = 1086;
        public const int MalayalamIndia = 1100;
        public const int MalteseMalta = 1082;
        public const int MaoriNewZealand = 1153;
        public const int MapudungunChile = 1146;
        public const int MarathiIndia = 1102;
        public const int MohawkCanada = 1148;
        /// <summary>
        /// The two Mongolian forms share primary 80: 1104 is form 1 and 2128 is form 2.
        /// </summary>
        public const int MongolianCyrillic = 1104;
        public const int MongolianTraditional = 2128;
        public const int NepaliNepal = 1121;
        /// <summary>
        /// Both Norwegian constants share primary 20: 1044 is form 1 and 2068 is form 2.
        /// </summary>
        public const int NorwegianBokmal = 1044;
        public const int NorwegianNynorsk = 2068;
        public const int OccitanFrance = 1154;
        public const int OriyaIndia = 1096;
        public const int PashtoAfghanistan = 1123;
        public const int PolishPoland = 1045;
        /// <summary>
        /// PortugueseBrazil 1046 is form 1 of primary 22, and PortuguesePortugal 2070 is form 2.
        /// </summary>
        public const int PortugueseBrazil = 1046;
        public const int PortuguesePortugal = 2070;
        public const int PunjabiIndia = 1094;
        /// <summary>
        /// Quechua forms 1 to 3 share primary 107, ending at QuechuaPeru 3179 = 3×1024 + 107.
        /// </summary>
        public const int QuechuaBolivia = 1131;
        public const int QuechuaEcuador = 2155;
        public const int QuechuaPeru = 3179;
        public const int KicheGuatemala = 1158;
        public const int RomanianRomania = 1048;
        public const int RomanshSwitzerland = 1047;
        public const int RussianRussia = 1049;
        /// <summary>
        /// All nine Sami constants have primary 59, from SamiNorthernNorway 1083 (form 1) to
        /// SamiInariFinland 9275 = 9×1024 + 59 (form 9).
        /// </summary>
        public const int SamiInariFinland = 9275;
        public const int SamiLuleNorway = 4155;
        public const int SamiLuleSweden = 5179;
        public const int SamiNorthernFinland = 3131;
        public const int SamiNorthernNorway = 1083;
        public const int SamiNorthernSweden = 2107;
        public const int SamiSkoltFinland = 8251;
        public const int SamiSouthernNorway = 6203;
        public const int SamiSouthernSweden = 7227;
        public const int SanskritIndia = 1103;
        public const int SerbianCyrillicBosnia = 7194;
        public const int SerbianCyrillicSerbia = 3098;
        public const int SerbianLatinBosnia = 6170;
        public const int SerbianLatinSerbia = 2074;
        public const int SesothoSaLeboaSouthAfrica = 1132;
        public const int SetswanaSouthAfrica = 1074;
        public const int SinhalaSriLanka = 1115;
        public const int SlovakSlovakia = 1051;
        public const int SlovenianSlovenia = 1060;
        /// <summary>
        /// Spanish fills forms 1 to 21 of primary 10 with no gap. SpanishSpainTraditional 1034 is
        /// form 1 and SpanishSpainModern 3082 is form 3. SpanishUnitedStates 21514 = 21×1024 + 10
        /// is the largest value in the class.
        /// </summary>
        public const int SpanishArgentina = 11274;
        public const int SpanishBolivia = 16394;
        public const int SpanishChile = 13322;
        public const int SpanishColombia = 9226;
        public const int SpanishCostaRica = 5130;
        public const int SpanishDominicanRepublic = 7178;
        public const int SpanishEcuador = 12298;
        public const int SpanishElSalvador = 17418;
        public const int SpanishGuatemala = 4106;
        public const int SpanishHonduras = 18442;
        public const int SpanishMexico = 2058;
        public const int SpanishNicaragua = 19466;
        public const int SpanishPanama = 6154;
        public const int SpanishParaguay = 15370;
        public const int SpanishPeru = 10250;
        public const int SpanishPuertoRico = 20490;
        public const int SpanishSpainModern = 3082;
        public const int SpanishSpainTraditional = 1034;
        public const int SpanishUnitedStates = 21514;
        public const int SpanishUruguay = 14346;
        public const int SpanishVenezuela = 8202;
        /// <summary>
        /// Swedish shares primary 29: SwedishSweden 1053 is form 1 and SwedishFinland 2077 is form
        /// 2.
        /// </summary>
        public const int SwedishFinland = 2077;
        public const int SwedishSweden = 1053;
        public const int SyriacSyria = 1114;
        public const int TajikTajikistan = 1064;
        public const int TamazightLatin = 2143;
        public const int TamilIndia = 1097;
        public const int TatarRussia = 1092;
        public const int TeluguIndia = 1098;
        public const int ThaiThailand = 1054;
        public const int TibetanChina = 1105;
        public const int TurkishTurkey = 1055;
        public const int TurkmenTurkmenistan = 1090;
        public const int UighurChina = 1152;
        public const int UkrainianUkraine = 1058;
        /// <summary>
        /// UpperSorbianGermany 1070 and LowerSorbianGermany 2094 share primary 46 and differ only
        /// in the sublanguage.
        /// </summary>
        public const int UpperSorbianGermany = 1070;
        public const int UrduPakistan = 1056;
        /// <summary>
        /// Uzbek shares primary 67: UzbekCyrillic 2115 is form 2 and UzbekLatin 1091 is form 1.
        /// </summary>
        public const int UzbekCyrillic = 2115;
        public const int UzbekLatin = 1091;
        public const int VietnameseVietnam = 1066;
        public const int WelshUnitedKingdom = 1106;
        public const int WolofSenegal = 1160;
        public const int YakutRussia = 1157;
        public const int YiChina = 1144;
        public const int YorubaNigeria = 1130;
    }
}
