namespace GrapeCity.Documents.OpenType
{
    using System;
    using System.Reflection;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using GrapeCity.Documents.Text;

    internal static class UnicodeTables
    {
        private static readonly CodePointRangeSet uprightRanges = new CodePointRangeSet(new CodePointRange[]
        {
            new CodePointRange(6320, 6399),
            new CodePointRange(8293, 8293),
            new CodePointRange(8528, 8591),
            new CodePointRange(9216, 9311),
            new CodePointRange(11192, 11263),
            new CodePointRange(11904, 42191),
            new CodePointRange(43360, 43391),
            new CodePointRange(44032, 55295),
            new CodePointRange(57344, 64255),
            new CodePointRange(65040, 65055),
            new CodePointRange(65104, 65135),
            new CodePointRange(65511, 65511),
            new CodePointRange(65520, 65528),
            new CodePointRange(71040, 71167),
            new CodePointRange(72192, 72367),
            new CodePointRange(77824, 78895),
            new CodePointRange(82944, 83583),
            new CodePointRange(94176, 101119),
            new CodePointRange(110848, 110895),
            new CodePointRange(110960, 111359),
            new CodePointRange(118784, 119295),
            new CodePointRange(119552, 119679),
            new CodePointRange(120832, 121519),
            new CodePointRange(126976, 127231),
            new CodePointRange(127232, 127743),
            new CodePointRange(128640, 129023),
            new CodePointRange(129280, 129535),
            new CodePointRange(131072, 196605),
            new CodePointRange(196608, 262141),
            new CodePointRange(983040, 1048573),
            new CodePointRange(1048576, 1114109),
        });

        private static CodePointRangeSet combiningSet;
        private static CompositionIndex primaryLookup;
        private static CompositionIndex secondaryLookup;
        private static CombiningMarkIndex bidiClasses;
        private static CombiningMarkIndex bidiBrackets;
        private static CombiningMarkIndex joiningGroups;
        private static CombiningMarkIndex joiningTypes;
        private static CombiningMarkIndex ideographicClasses;
        private static CombiningMarkIndex extenders;
        private static CombiningMarkIndex generalCategories;
        private static CombiningMarkIndex indicCategories;
        private static CombiningMarkIndex lineBreakClasses;
        private static CombiningMarkIndex scriptExtensions;
        private static CombiningMarkIndex scripts;
        private static CodePointMap verticalOrientationLookup;
        private static CombiningMarkIndex verticalOrientations;
        private static CombiningMarkIndex graphemeBreakClasses;

        private static readonly GrapeCity.Documents.Text.ScriptCode[][] scriptExtensionCodes = CreateTable(typeof(GrapeCity.Documents.Text.ScriptExtension), new GrapeCity.Documents.Text.ScriptCode[][]
        {
            null,     
            null,     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Beng},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Dupl},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Grek},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Hani},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Latn},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Nand},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Syrc},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Arab, GrapeCity.Documents.Text.ScriptCode.Copt},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Arab, GrapeCity.Documents.Text.ScriptCode.Rohg},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Arab, GrapeCity.Documents.Text.ScriptCode.Nkoo},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Arab, GrapeCity.Documents.Text.ScriptCode.Syrc},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Arab, GrapeCity.Documents.Text.ScriptCode.Thaa},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Beng, GrapeCity.Documents.Text.ScriptCode.Deva},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Bopo, GrapeCity.Documents.Text.ScriptCode.Hani},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Bugi, GrapeCity.Documents.Text.ScriptCode.Java},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Cprt, GrapeCity.Documents.Text.ScriptCode.Linb},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Cyrl, GrapeCity.Documents.Text.ScriptCode.Glag},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Cyrl, GrapeCity.Documents.Text.ScriptCode.Latn},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Cyrl, GrapeCity.Documents.Text.ScriptCode.Perm},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Cyrl, GrapeCity.Documents.Text.ScriptCode.Syrc},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Gran},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Nand},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Shrd},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Taml},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Geor, GrapeCity.Documents.Text.ScriptCode.Latn},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Gran, GrapeCity.Documents.Text.ScriptCode.Taml},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Gujr, GrapeCity.Documents.Text.ScriptCode.Khoj},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Guru, GrapeCity.Documents.Text.ScriptCode.Mult},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Hani, GrapeCity.Documents.Text.ScriptCode.Latn},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Hira, GrapeCity.Documents.Text.ScriptCode.Kana},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Knda, GrapeCity.Documents.Text.ScriptCode.Nand},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Latn, GrapeCity.Documents.Text.ScriptCode.Mong},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Mani, GrapeCity.Documents.Text.ScriptCode.Ougr},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Mong, GrapeCity.Documents.Text.ScriptCode.Phag},     
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Arab, GrapeCity.Documents.Text.ScriptCode.Syrc, GrapeCity.Documents.Text.ScriptCode.Thaa},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Arab, GrapeCity.Documents.Text.ScriptCode.Thaa, GrapeCity.Documents.Text.ScriptCode.Yezi},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Beng, GrapeCity.Documents.Text.ScriptCode.Cakm, GrapeCity.Documents.Text.ScriptCode.Sylo},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Cakm, GrapeCity.Documents.Text.ScriptCode.Mymr, GrapeCity.Documents.Text.ScriptCode.Tale},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Cpmn, GrapeCity.Documents.Text.ScriptCode.Cprt, GrapeCity.Documents.Text.ScriptCode.Limb},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Cprt, GrapeCity.Documents.Text.ScriptCode.Lina, GrapeCity.Documents.Text.ScriptCode.Linb},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Gran, GrapeCity.Documents.Text.ScriptCode.Knda},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Gran, GrapeCity.Documents.Text.ScriptCode.Latn},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Hani, GrapeCity.Documents.Text.ScriptCode.Hira, GrapeCity.Documents.Text.ScriptCode.Kana},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Kali, GrapeCity.Documents.Text.ScriptCode.Latn, GrapeCity.Documents.Text.ScriptCode.Mymr},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Beng, GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Gran, GrapeCity.Documents.Text.ScriptCode.Knda},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Buhd, GrapeCity.Documents.Text.ScriptCode.Hano, GrapeCity.Documents.Text.ScriptCode.Tagb, GrapeCity.Documents.Text.ScriptCode.Tglg},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Dogr, GrapeCity.Documents.Text.ScriptCode.Kthi, GrapeCity.Documents.Text.ScriptCode.Mahj},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Bopo, GrapeCity.Documents.Text.ScriptCode.Hang, GrapeCity.Documents.Text.ScriptCode.Hani, GrapeCity.Documents.Text.ScriptCode.Hira, GrapeCity.Documents.Text.ScriptCode.Kana},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Arab, GrapeCity.Documents.Text.ScriptCode.Nkoo, GrapeCity.Documents.Text.ScriptCode.Rohg, GrapeCity.Documents.Text.ScriptCode.Syrc, GrapeCity.Documents.Text.ScriptCode.Thaa, GrapeCity.Documents.Text.ScriptCode.Yezi},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Bopo, GrapeCity.Documents.Text.ScriptCode.Hang, GrapeCity.Documents.Text.ScriptCode.Hani, GrapeCity.Documents.Text.ScriptCode.Hira, GrapeCity.Documents.Text.ScriptCode.Kana, GrapeCity.Documents.Text.ScriptCode.Yiii},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Knda, GrapeCity.Documents.Text.ScriptCode.Mlym, GrapeCity.Documents.Text.ScriptCode.Orya, GrapeCity.Documents.Text.ScriptCode.Taml, GrapeCity.Documents.Text.ScriptCode.Telu},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Adlm, GrapeCity.Documents.Text.ScriptCode.Arab, GrapeCity.Documents.Text.ScriptCode.Nkoo, GrapeCity.Documents.Text.ScriptCode.Rohg, GrapeCity.Documents.Text.ScriptCode.Syrc, GrapeCity.Documents.Text.ScriptCode.Thaa, GrapeCity.Documents.Text.ScriptCode.Yezi},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Beng, GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Gran, GrapeCity.Documents.Text.ScriptCode.Knda, GrapeCity.Documents.Text.ScriptCode.Nand, GrapeCity.Documents.Text.ScriptCode.Orya, GrapeCity.Documents.Text.ScriptCode.Telu, GrapeCity.Documents.Text.ScriptCode.Tirh},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Adlm, GrapeCity.Documents.Text.ScriptCode.Arab, GrapeCity.Documents.Text.ScriptCode.Mand, GrapeCity.Documents.Text.ScriptCode.Mani, GrapeCity.Documents.Text.ScriptCode.Ougr, GrapeCity.Documents.Text.ScriptCode.Phlp, GrapeCity.Documents.Text.ScriptCode.Rohg, GrapeCity.Documents.Text.ScriptCode.Sogd, GrapeCity.Documents.Text.ScriptCode.Syrc},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Dogr, GrapeCity.Documents.Text.ScriptCode.Gujr, GrapeCity.Documents.Text.ScriptCode.Guru, GrapeCity.Documents.Text.ScriptCode.Khoj, GrapeCity.Documents.Text.ScriptCode.Kthi, GrapeCity.Documents.Text.ScriptCode.Mahj, GrapeCity.Documents.Text.ScriptCode.Modi, GrapeCity.Documents.Text.ScriptCode.Sind, GrapeCity.Documents.Text.ScriptCode.Takr, GrapeCity.Documents.Text.ScriptCode.Tirh},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Beng, GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Gran, GrapeCity.Documents.Text.ScriptCode.Gujr, GrapeCity.Documents.Text.ScriptCode.Guru, GrapeCity.Documents.Text.ScriptCode.Knda, GrapeCity.Documents.Text.ScriptCode.Latn, GrapeCity.Documents.Text.ScriptCode.Mlym, GrapeCity.Documents.Text.ScriptCode.Orya, GrapeCity.Documents.Text.ScriptCode.Taml, GrapeCity.Documents.Text.ScriptCode.Telu, GrapeCity.Documents.Text.ScriptCode.Tirh},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Beng, GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Gran, GrapeCity.Documents.Text.ScriptCode.Gujr, GrapeCity.Documents.Text.ScriptCode.Guru, GrapeCity.Documents.Text.ScriptCode.Knda, GrapeCity.Documents.Text.ScriptCode.Latn, GrapeCity.Documents.Text.ScriptCode.Mlym, GrapeCity.Documents.Text.ScriptCode.Orya, GrapeCity.Documents.Text.ScriptCode.Shrd, GrapeCity.Documents.Text.ScriptCode.Taml, GrapeCity.Documents.Text.ScriptCode.Telu, GrapeCity.Documents.Text.ScriptCode.Tirh},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Dogr, GrapeCity.Documents.Text.ScriptCode.Gujr, GrapeCity.Documents.Text.ScriptCode.Guru, GrapeCity.Documents.Text.ScriptCode.Khoj, GrapeCity.Documents.Text.ScriptCode.Knda, GrapeCity.Documents.Text.ScriptCode.Kthi, GrapeCity.Documents.Text.ScriptCode.Mahj, GrapeCity.Documents.Text.ScriptCode.Modi, GrapeCity.Documents.Text.ScriptCode.Nand, GrapeCity.Documents.Text.ScriptCode.Sind, GrapeCity.Documents.Text.ScriptCode.Takr, GrapeCity.Documents.Text.ScriptCode.Tirh},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Dogr, GrapeCity.Documents.Text.ScriptCode.Gujr, GrapeCity.Documents.Text.ScriptCode.Guru, GrapeCity.Documents.Text.ScriptCode.Khoj, GrapeCity.Documents.Text.ScriptCode.Knda, GrapeCity.Documents.Text.ScriptCode.Kthi, GrapeCity.Documents.Text.ScriptCode.Mahj, GrapeCity.Documents.Text.ScriptCode.Mlym, GrapeCity.Documents.Text.ScriptCode.Modi, GrapeCity.Documents.Text.ScriptCode.Nand, GrapeCity.Documents.Text.ScriptCode.Sind, GrapeCity.Documents.Text.ScriptCode.Takr, GrapeCity.Documents.Text.ScriptCode.Tirh},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Beng, GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Dogr, GrapeCity.Documents.Text.ScriptCode.Gong, GrapeCity.Documents.Text.ScriptCode.Gonm, GrapeCity.Documents.Text.ScriptCode.Gran, GrapeCity.Documents.Text.ScriptCode.Gujr, GrapeCity.Documents.Text.ScriptCode.Guru, GrapeCity.Documents.Text.ScriptCode.Knda, GrapeCity.Documents.Text.ScriptCode.Mahj, GrapeCity.Documents.Text.ScriptCode.Mlym, GrapeCity.Documents.Text.ScriptCode.Nand, GrapeCity.Documents.Text.ScriptCode.Orya, GrapeCity.Documents.Text.ScriptCode.Sind, GrapeCity.Documents.Text.ScriptCode.Sinh, GrapeCity.Documents.Text.ScriptCode.Sylo, GrapeCity.Documents.Text.ScriptCode.Takr, GrapeCity.Documents.Text.ScriptCode.Taml, GrapeCity.Documents.Text.ScriptCode.Telu, GrapeCity.Documents.Text.ScriptCode.Tirh},
            new GrapeCity.Documents.Text.ScriptCode[]                                       {GrapeCity.Documents.Text.ScriptCode.Beng, GrapeCity.Documents.Text.ScriptCode.Deva, GrapeCity.Documents.Text.ScriptCode.Dogr, GrapeCity.Documents.Text.ScriptCode.Gong, GrapeCity.Documents.Text.ScriptCode.Gonm, GrapeCity.Documents.Text.ScriptCode.Gran, GrapeCity.Documents.Text.ScriptCode.Gujr, GrapeCity.Documents.Text.ScriptCode.Guru, GrapeCity.Documents.Text.ScriptCode.Knda, GrapeCity.Documents.Text.ScriptCode.Limb, GrapeCity.Documents.Text.ScriptCode.Mahj, GrapeCity.Documents.Text.ScriptCode.Mlym, GrapeCity.Documents.Text.ScriptCode.Nand, GrapeCity.Documents.Text.ScriptCode.Orya, GrapeCity.Documents.Text.ScriptCode.Sind, GrapeCity.Documents.Text.ScriptCode.Sinh, GrapeCity.Documents.Text.ScriptCode.Sylo, GrapeCity.Documents.Text.ScriptCode.Takr, GrapeCity.Documents.Text.ScriptCode.Taml, GrapeCity.Documents.Text.ScriptCode.Telu, GrapeCity.Documents.Text.ScriptCode.Tirh},
        });

        private static readonly GrapeCity.Documents.Text.ScriptCode[] scriptCodes = CreateTable(typeof(GrapeCity.Documents.Text.UnicodeScript), new GrapeCity.Documents.Text.ScriptCode[]
        {    
            GrapeCity.Documents.Text.ScriptCode.Adlm,    
            GrapeCity.Documents.Text.ScriptCode.Aghb,    
            GrapeCity.Documents.Text.ScriptCode.Ahom,    
            GrapeCity.Documents.Text.ScriptCode.Arab,  
            GrapeCity.Documents.Text.ScriptCode.Armi,  
            GrapeCity.Documents.Text.ScriptCode.Armn,  
            GrapeCity.Documents.Text.ScriptCode.Avst,  
            GrapeCity.Documents.Text.ScriptCode.Bali,  
            GrapeCity.Documents.Text.ScriptCode.Bamu,  
            GrapeCity.Documents.Text.ScriptCode.Bass,  
            GrapeCity.Documents.Text.ScriptCode.Batk,  
            GrapeCity.Documents.Text.ScriptCode.Beng,  
            GrapeCity.Documents.Text.ScriptCode.Bhks,
            GrapeCity.Documents.Text.ScriptCode.Bopo,  
            GrapeCity.Documents.Text.ScriptCode.Brah,  
            GrapeCity.Documents.Text.ScriptCode.Brai,  
            GrapeCity.Documents.Text.ScriptCode.Bugi,  
            GrapeCity.Documents.Text.ScriptCode.Buhd,  
            GrapeCity.Documents.Text.ScriptCode.Cakm,  
            GrapeCity.Documents.Text.ScriptCode.Cans,  
            GrapeCity.Documents.Text.ScriptCode.Cari,  
            GrapeCity.Documents.Text.ScriptCode.Cham,  
            GrapeCity.Documents.Text.ScriptCode.Cher,  
            GrapeCity.Documents.Text.ScriptCode.Chrs,
            GrapeCity.Documents.Text.ScriptCode.Copt,  
            GrapeCity.Documents.Text.ScriptCode.Cpmn,  
            GrapeCity.Documents.Text.ScriptCode.Cprt,  
            GrapeCity.Documents.Text.ScriptCode.Cyrl,  
            GrapeCity.Documents.Text.ScriptCode.Deva,  
            GrapeCity.Documents.Text.ScriptCode.Diak,
            GrapeCity.Documents.Text.ScriptCode.Dogr,  
            GrapeCity.Documents.Text.ScriptCode.Dsrt,  
            GrapeCity.Documents.Text.ScriptCode.Dupl,  
            GrapeCity.Documents.Text.ScriptCode.Egyp,  
            GrapeCity.Documents.Text.ScriptCode.Elba,  
            GrapeCity.Documents.Text.ScriptCode.Elym,  
            GrapeCity.Documents.Text.ScriptCode.Ethi,  
            GrapeCity.Documents.Text.ScriptCode.Geor,
            GrapeCity.Documents.Text.ScriptCode.Glag,  
            GrapeCity.Documents.Text.ScriptCode.Gong,  
            GrapeCity.Documents.Text.ScriptCode.Gonm,  
            GrapeCity.Documents.Text.ScriptCode.Goth,  
            GrapeCity.Documents.Text.ScriptCode.Gran,  
            GrapeCity.Documents.Text.ScriptCode.Grek,  
            GrapeCity.Documents.Text.ScriptCode.Gujr,  
            GrapeCity.Documents.Text.ScriptCode.Guru,
            GrapeCity.Documents.Text.ScriptCode.Hang,  
            GrapeCity.Documents.Text.ScriptCode.Hani,  
            GrapeCity.Documents.Text.ScriptCode.Hano,  
            GrapeCity.Documents.Text.ScriptCode.Hatr,  
            GrapeCity.Documents.Text.ScriptCode.Hebr,  
            GrapeCity.Documents.Text.ScriptCode.Hira,  
            GrapeCity.Documents.Text.ScriptCode.Hluw,  
            GrapeCity.Documents.Text.ScriptCode.Hmng,  
            GrapeCity.Documents.Text.ScriptCode.Hmnp,  
            GrapeCity.Documents.Text.ScriptCode.Hrkt,
            GrapeCity.Documents.Text.ScriptCode.Hung,
            GrapeCity.Documents.Text.ScriptCode.Ital,  
            GrapeCity.Documents.Text.ScriptCode.Java,  
            GrapeCity.Documents.Text.ScriptCode.Kali,  
            GrapeCity.Documents.Text.ScriptCode.Kana,  
            GrapeCity.Documents.Text.ScriptCode.Kawi,
            GrapeCity.Documents.Text.ScriptCode.Khar,  
            GrapeCity.Documents.Text.ScriptCode.Khmr,  
            GrapeCity.Documents.Text.ScriptCode.Khoj,
            GrapeCity.Documents.Text.ScriptCode.Kits,  
            GrapeCity.Documents.Text.ScriptCode.Knda,  
            GrapeCity.Documents.Text.ScriptCode.Kthi,  
            GrapeCity.Documents.Text.ScriptCode.Lana,  
            GrapeCity.Documents.Text.ScriptCode.Laoo,  
            GrapeCity.Documents.Text.ScriptCode.Latn,  
            GrapeCity.Documents.Text.ScriptCode.Lepc,  
            GrapeCity.Documents.Text.ScriptCode.Limb,  
            GrapeCity.Documents.Text.ScriptCode.Lina,  
            GrapeCity.Documents.Text.ScriptCode.Linb,
            GrapeCity.Documents.Text.ScriptCode.Lisu,  
            GrapeCity.Documents.Text.ScriptCode.Lyci,  
            GrapeCity.Documents.Text.ScriptCode.Lydi,  
            GrapeCity.Documents.Text.ScriptCode.Mahj,  
            GrapeCity.Documents.Text.ScriptCode.Maka,  
            GrapeCity.Documents.Text.ScriptCode.Mand,  
            GrapeCity.Documents.Text.ScriptCode.Mani,  
            GrapeCity.Documents.Text.ScriptCode.Marc,  
            GrapeCity.Documents.Text.ScriptCode.Medf,
            GrapeCity.Documents.Text.ScriptCode.Mend,  
            GrapeCity.Documents.Text.ScriptCode.Merc,  
            GrapeCity.Documents.Text.ScriptCode.Mero,  
            GrapeCity.Documents.Text.ScriptCode.Mlym,  
            GrapeCity.Documents.Text.ScriptCode.Modi,  
            GrapeCity.Documents.Text.ScriptCode.Mong,  
            GrapeCity.Documents.Text.ScriptCode.Mroo,  
            GrapeCity.Documents.Text.ScriptCode.Mtei,  
            GrapeCity.Documents.Text.ScriptCode.Mult,  
            GrapeCity.Documents.Text.ScriptCode.Mymr,
            GrapeCity.Documents.Text.ScriptCode.Nagm,  
            GrapeCity.Documents.Text.ScriptCode.Nand,  
            GrapeCity.Documents.Text.ScriptCode.Narb,  
            GrapeCity.Documents.Text.ScriptCode.Nbat,  
            GrapeCity.Documents.Text.ScriptCode.Newa,  
            GrapeCity.Documents.Text.ScriptCode.Nkoo,  
            GrapeCity.Documents.Text.ScriptCode.Nshu,  
            GrapeCity.Documents.Text.ScriptCode.Ogam,  
            GrapeCity.Documents.Text.ScriptCode.Olck,
            GrapeCity.Documents.Text.ScriptCode.Orkh,  
            GrapeCity.Documents.Text.ScriptCode.Orya,  
            GrapeCity.Documents.Text.ScriptCode.Osge,  
            GrapeCity.Documents.Text.ScriptCode.Osma,  
            GrapeCity.Documents.Text.ScriptCode.Ougr,  
            GrapeCity.Documents.Text.ScriptCode.Palm,  
            GrapeCity.Documents.Text.ScriptCode.Pauc,  
            GrapeCity.Documents.Text.ScriptCode.Perm,
            GrapeCity.Documents.Text.ScriptCode.Phag,  
            GrapeCity.Documents.Text.ScriptCode.Phli,  
            GrapeCity.Documents.Text.ScriptCode.Phlp,  
            GrapeCity.Documents.Text.ScriptCode.Phnx,  
            GrapeCity.Documents.Text.ScriptCode.Plrd,  
            GrapeCity.Documents.Text.ScriptCode.Prti,  
            GrapeCity.Documents.Text.ScriptCode.Rjng,
            GrapeCity.Documents.Text.ScriptCode.Rohg,  
            GrapeCity.Documents.Text.ScriptCode.Runr,  
            GrapeCity.Documents.Text.ScriptCode.Samr,
            GrapeCity.Documents.Text.ScriptCode.Sarb,  
            GrapeCity.Documents.Text.ScriptCode.Saur,  
            GrapeCity.Documents.Text.ScriptCode.Sgnw,  
            GrapeCity.Documents.Text.ScriptCode.Shaw,  
            GrapeCity.Documents.Text.ScriptCode.Shrd,  
            GrapeCity.Documents.Text.ScriptCode.Sidd,  
            GrapeCity.Documents.Text.ScriptCode.Sind,
            GrapeCity.Documents.Text.ScriptCode.Sinh,  
            GrapeCity.Documents.Text.ScriptCode.Sogd,  
            GrapeCity.Documents.Text.ScriptCode.Sogo,  
            GrapeCity.Documents.Text.ScriptCode.Sora,  
            GrapeCity.Documents.Text.ScriptCode.Soyo,  
            GrapeCity.Documents.Text.ScriptCode.Sund,  
            GrapeCity.Documents.Text.ScriptCode.Sylo,  
            GrapeCity.Documents.Text.ScriptCode.Syrc,
            GrapeCity.Documents.Text.ScriptCode.Tagb,  
            GrapeCity.Documents.Text.ScriptCode.Takr,  
            GrapeCity.Documents.Text.ScriptCode.Tale,  
            GrapeCity.Documents.Text.ScriptCode.Talu,  
            GrapeCity.Documents.Text.ScriptCode.Taml,  
            GrapeCity.Documents.Text.ScriptCode.Tang,  
            GrapeCity.Documents.Text.ScriptCode.Tavt,  
            GrapeCity.Documents.Text.ScriptCode.Telu,
            GrapeCity.Documents.Text.ScriptCode.Tfng,  
            GrapeCity.Documents.Text.ScriptCode.Tglg,  
            GrapeCity.Documents.Text.ScriptCode.Thaa,  
            GrapeCity.Documents.Text.ScriptCode.Thai,  
            GrapeCity.Documents.Text.ScriptCode.Tibt,  
            GrapeCity.Documents.Text.ScriptCode.Tirh,  
            GrapeCity.Documents.Text.ScriptCode.Tnsa,  
            GrapeCity.Documents.Text.ScriptCode.Toto,
            GrapeCity.Documents.Text.ScriptCode.Ugar,  
            GrapeCity.Documents.Text.ScriptCode.Vaii,  
            GrapeCity.Documents.Text.ScriptCode.Vith,  
            GrapeCity.Documents.Text.ScriptCode.Wara,  
            GrapeCity.Documents.Text.ScriptCode.Wcho,  
            GrapeCity.Documents.Text.ScriptCode.Xpeo,  
            GrapeCity.Documents.Text.ScriptCode.Xsux,  
            GrapeCity.Documents.Text.ScriptCode.Yezi,  
            GrapeCity.Documents.Text.ScriptCode.Yiii,  
            GrapeCity.Documents.Text.ScriptCode.Zanb,   
            
            GrapeCity.Documents.Text.ScriptCode.Inherited,
            GrapeCity.Documents.Text.ScriptCode.Common,
            GrapeCity.Documents.Text.ScriptCode.Unknown
        });

        private static readonly GrapeCity.Documents.Text.ScriptCode[] scriptTagCodes = CreateTable(typeof(GrapeCity.Documents.Text.ScriptTag), new GrapeCity.Documents.Text.ScriptCode[]
        {   
            GrapeCity.Documents.Text.ScriptCode.Zxxx, 
            GrapeCity.Documents.Text.ScriptCode.Zxxx, 
            GrapeCity.Documents.Text.ScriptCode.Adlm, 
            GrapeCity.Documents.Text.ScriptCode.Aghb, 
            GrapeCity.Documents.Text.ScriptCode.Ahom, 
            GrapeCity.Documents.Text.ScriptCode.Arab, 
            GrapeCity.Documents.Text.ScriptCode.Armi, 
            GrapeCity.Documents.Text.ScriptCode.Armn, 
            GrapeCity.Documents.Text.ScriptCode.Avst, 
            GrapeCity.Documents.Text.ScriptCode.Bali, 
            GrapeCity.Documents.Text.ScriptCode.Bamu, 
            GrapeCity.Documents.Text.ScriptCode.Bass, 
            GrapeCity.Documents.Text.ScriptCode.Batk, 
            GrapeCity.Documents.Text.ScriptCode.Beng, 
            GrapeCity.Documents.Text.ScriptCode.Bhks, 
            GrapeCity.Documents.Text.ScriptCode.Beng, 
            GrapeCity.Documents.Text.ScriptCode.Bopo, 
            GrapeCity.Documents.Text.ScriptCode.Brah, 
            GrapeCity.Documents.Text.ScriptCode.Brai, 
            GrapeCity.Documents.Text.ScriptCode.Bugi, 
            GrapeCity.Documents.Text.ScriptCode.Buhd, 
            GrapeCity.Documents.Text.ScriptCode.Zxxx, 
            GrapeCity.Documents.Text.ScriptCode.Cakm, 
            GrapeCity.Documents.Text.ScriptCode.Cans, 
            GrapeCity.Documents.Text.ScriptCode.Cari, 
            GrapeCity.Documents.Text.ScriptCode.Cham, 
            GrapeCity.Documents.Text.ScriptCode.Cher, 
            GrapeCity.Documents.Text.ScriptCode.Chrs, 
            GrapeCity.Documents.Text.ScriptCode.Copt, 
            GrapeCity.Documents.Text.ScriptCode.Cpmn, 
            GrapeCity.Documents.Text.ScriptCode.Cprt, 
            GrapeCity.Documents.Text.ScriptCode.Cyrl, 
            GrapeCity.Documents.Text.ScriptCode.Deva, 
            GrapeCity.Documents.Text.ScriptCode.Deva, 
            GrapeCity.Documents.Text.ScriptCode.Diak, 
            GrapeCity.Documents.Text.ScriptCode.Dogr, 
            GrapeCity.Documents.Text.ScriptCode.Dsrt, 
            GrapeCity.Documents.Text.ScriptCode.Dupl, 
            GrapeCity.Documents.Text.ScriptCode.Egyp, 
            GrapeCity.Documents.Text.ScriptCode.Elba, 
            GrapeCity.Documents.Text.ScriptCode.Elym, 
            GrapeCity.Documents.Text.ScriptCode.Ethi, 
            GrapeCity.Documents.Text.ScriptCode.Geor, 
            GrapeCity.Documents.Text.ScriptCode.Gujr, 
            GrapeCity.Documents.Text.ScriptCode.Glag, 
            GrapeCity.Documents.Text.ScriptCode.Gong, 
            GrapeCity.Documents.Text.ScriptCode.Gonm, 
            GrapeCity.Documents.Text.ScriptCode.Goth, 
            GrapeCity.Documents.Text.ScriptCode.Gran, 
            GrapeCity.Documents.Text.ScriptCode.Grek, 
            GrapeCity.Documents.Text.ScriptCode.Gujr, 
            GrapeCity.Documents.Text.ScriptCode.Guru, 
            GrapeCity.Documents.Text.ScriptCode.Guru, 
            GrapeCity.Documents.Text.ScriptCode.Hang, 
            GrapeCity.Documents.Text.ScriptCode.Hani, 
            GrapeCity.Documents.Text.ScriptCode.Hano, 
            GrapeCity.Documents.Text.ScriptCode.Hatr, 
            GrapeCity.Documents.Text.ScriptCode.Hebr, 
            GrapeCity.Documents.Text.ScriptCode.Hluw, 
            GrapeCity.Documents.Text.ScriptCode.Hmng, 
            GrapeCity.Documents.Text.ScriptCode.Hmnp, 
            GrapeCity.Documents.Text.ScriptCode.Hung, 
            GrapeCity.Documents.Text.ScriptCode.Ital, 
            GrapeCity.Documents.Text.ScriptCode.Jamo, 
            GrapeCity.Documents.Text.ScriptCode.Java, 
            GrapeCity.Documents.Text.ScriptCode.Kali, 
            GrapeCity.Documents.Text.ScriptCode.Hrkt, 
            GrapeCity.Documents.Text.ScriptCode.Khar, 
            GrapeCity.Documents.Text.ScriptCode.Khmr, 
            GrapeCity.Documents.Text.ScriptCode.Khoj, 
            GrapeCity.Documents.Text.ScriptCode.Kits, 
            GrapeCity.Documents.Text.ScriptCode.Knda, 
            GrapeCity.Documents.Text.ScriptCode.Knda, 
            GrapeCity.Documents.Text.ScriptCode.Kthi, 
            GrapeCity.Documents.Text.ScriptCode.Lana, 
            GrapeCity.Documents.Text.ScriptCode.Laoo, 
            GrapeCity.Documents.Text.ScriptCode.Latn, 
            GrapeCity.Documents.Text.ScriptCode.Lepc, 
            GrapeCity.Documents.Text.ScriptCode.Limb, 
            GrapeCity.Documents.Text.ScriptCode.Lina, 
            GrapeCity.Documents.Text.ScriptCode.Linb, 
            GrapeCity.Documents.Text.ScriptCode.Lisu, 
            GrapeCity.Documents.Text.ScriptCode.Lyci, 
            GrapeCity.Documents.Text.ScriptCode.Lydi, 
            GrapeCity.Documents.Text.ScriptCode.Mahj, 
            GrapeCity.Documents.Text.ScriptCode.Maka, 
            GrapeCity.Documents.Text.ScriptCode.Mand, 
            GrapeCity.Documents.Text.ScriptCode.Mani, 
            GrapeCity.Documents.Text.ScriptCode.Marc, 
            GrapeCity.Documents.Text.ScriptCode.Zmth, 
            GrapeCity.Documents.Text.ScriptCode.Medf, 
            GrapeCity.Documents.Text.ScriptCode.Mend, 
            GrapeCity.Documents.Text.ScriptCode.Merc, 
            GrapeCity.Documents.Text.ScriptCode.Mero, 
            GrapeCity.Documents.Text.ScriptCode.Mlym, 
            GrapeCity.Documents.Text.ScriptCode.Mlym, 
            GrapeCity.Documents.Text.ScriptCode.Modi, 
            GrapeCity.Documents.Text.ScriptCode.Mong, 
            GrapeCity.Documents.Text.ScriptCode.Mroo, 
            GrapeCity.Documents.Text.ScriptCode.Mtei, 
            GrapeCity.Documents.Text.ScriptCode.Mult, 
            GrapeCity.Documents.Text.ScriptCode.Zxxx, 
            GrapeCity.Documents.Text.ScriptCode.Mymr, 
            GrapeCity.Documents.Text.ScriptCode.Mymr, 
            GrapeCity.Documents.Text.ScriptCode.Nand, 
            GrapeCity.Documents.Text.ScriptCode.Narb, 
            GrapeCity.Documents.Text.ScriptCode.Nbat, 
            GrapeCity.Documents.Text.ScriptCode.Newa, 
            GrapeCity.Documents.Text.ScriptCode.Nkoo, 
            GrapeCity.Documents.Text.ScriptCode.Nshu, 
            GrapeCity.Documents.Text.ScriptCode.Ogam, 
            GrapeCity.Documents.Text.ScriptCode.Olck, 
            GrapeCity.Documents.Text.ScriptCode.Orkh, 
            GrapeCity.Documents.Text.ScriptCode.Orya, 
            GrapeCity.Documents.Text.ScriptCode.Orya, 
            GrapeCity.Documents.Text.ScriptCode.Osge, 
            GrapeCity.Documents.Text.ScriptCode.Osma, 
            GrapeCity.Documents.Text.ScriptCode.Ougr, 
            GrapeCity.Documents.Text.ScriptCode.Palm, 
            GrapeCity.Documents.Text.ScriptCode.Pauc, 
            GrapeCity.Documents.Text.ScriptCode.Perm, 
            GrapeCity.Documents.Text.ScriptCode.Phag, 
            GrapeCity.Documents.Text.ScriptCode.Phli, 
            GrapeCity.Documents.Text.ScriptCode.Phlp, 
            GrapeCity.Documents.Text.ScriptCode.Phnx, 
            GrapeCity.Documents.Text.ScriptCode.Plrd, 
            GrapeCity.Documents.Text.ScriptCode.Prti, 
            GrapeCity.Documents.Text.ScriptCode.Rjng, 
            GrapeCity.Documents.Text.ScriptCode.Rohg, 
            GrapeCity.Documents.Text.ScriptCode.Runr, 
            GrapeCity.Documents.Text.ScriptCode.Samr, 
            GrapeCity.Documents.Text.ScriptCode.Sarb, 
            GrapeCity.Documents.Text.ScriptCode.Saur, 
            GrapeCity.Documents.Text.ScriptCode.Sgnw, 
            GrapeCity.Documents.Text.ScriptCode.Shaw, 
            GrapeCity.Documents.Text.ScriptCode.Shrd, 
            GrapeCity.Documents.Text.ScriptCode.Sidd, 
            GrapeCity.Documents.Text.ScriptCode.Sind, 
            GrapeCity.Documents.Text.ScriptCode.Sinh, 
            GrapeCity.Documents.Text.ScriptCode.Sogd, 
            GrapeCity.Documents.Text.ScriptCode.Sogo, 
            GrapeCity.Documents.Text.ScriptCode.Sora, 
            GrapeCity.Documents.Text.ScriptCode.Soyo, 
            GrapeCity.Documents.Text.ScriptCode.Sund, 
            GrapeCity.Documents.Text.ScriptCode.Sylo, 
            GrapeCity.Documents.Text.ScriptCode.Syrc, 
            GrapeCity.Documents.Text.ScriptCode.Tagb, 
            GrapeCity.Documents.Text.ScriptCode.Takr, 
            GrapeCity.Documents.Text.ScriptCode.Tale, 
            GrapeCity.Documents.Text.ScriptCode.Talu, 
            GrapeCity.Documents.Text.ScriptCode.Taml, 
            GrapeCity.Documents.Text.ScriptCode.Tang, 
            GrapeCity.Documents.Text.ScriptCode.Tavt, 
            GrapeCity.Documents.Text.ScriptCode.Telu, 
            GrapeCity.Documents.Text.ScriptCode.Telu, 
            GrapeCity.Documents.Text.ScriptCode.Tfng, 
            GrapeCity.Documents.Text.ScriptCode.Tglg, GrapeCity.Documents.Text.ScriptCode.Thaa, GrapeCity.Documents.Text.ScriptCode.Thai, GrapeCity.Documents.Text.ScriptCode.Tibt, GrapeCity.Documents.Text.ScriptCode.Tirh, GrapeCity.Documents.Text.ScriptCode.Taml, GrapeCity.Documents.Text.ScriptCode.Tnsa, GrapeCity.Documents.Text.ScriptCode.Toto, GrapeCity.Documents.Text.ScriptCode.Ugar, GrapeCity.Documents.Text.ScriptCode.Vaii, GrapeCity.Documents.Text.ScriptCode.Vith, GrapeCity.Documents.Text.ScriptCode.Wara, GrapeCity.Documents.Text.ScriptCode.Wcho, GrapeCity.Documents.Text.ScriptCode.Xpeo, GrapeCity.Documents.Text.ScriptCode.Xsux, GrapeCity.Documents.Text.ScriptCode.Yezi, GrapeCity.Documents.Text.ScriptCode.Yiii,
            GrapeCity.Documents.Text.ScriptCode.Zanb
        });

        private static readonly System.Collections.Generic.Dictionary<GrapeCity.Documents.Text.ScriptCode, GrapeCity.Documents.Text.ScriptTag> scriptTags;

        private static readonly System.Collections.Generic.Dictionary<string, GrapeCity.Documents.Text.Language> languages = 
            new System.Collections.Generic.Dictionary<string, GrapeCity.Documents.Text.Language>()
        {
         {"aa", GrapeCity.Documents.Text.Language.AFAR},
         {"af", GrapeCity.Documents.Text.Language.AFRIKAANS},
         {"ak", GrapeCity.Documents.Text.Language.AKAN},
         {"am", GrapeCity.Documents.Text.Language.AMHARIC},
         {"ar", GrapeCity.Documents.Text.Language.ARABIC},
         {"arn", GrapeCity.Documents.Text.Language.MAPUDUNGUN},
         {"as", GrapeCity.Documents.Text.Language.ASSAMESE},
         {"ast", GrapeCity.Documents.Text.Language.ASTURIAN},
         {"az", GrapeCity.Documents.Text.Language.AZERI},
         {"az-Cyrl", GrapeCity.Documents.Text.Language.AZERI},
         {"az-Latn", GrapeCity.Documents.Text.Language.AZERI},
         {"ba", GrapeCity.Documents.Text.Language.BASHKIR},
         {"be", GrapeCity.Documents.Text.Language.BELARUSIAN},
         {"bem", GrapeCity.Documents.Text.Language.BEMBA},
         {"bg", GrapeCity.Documents.Text.Language.BULGARIAN},
         {"bin", GrapeCity.Documents.Text.Language.EDO},
         {"bm", GrapeCity.Documents.Text.Language.BAMBARA},
         {"bm-Latn", GrapeCity.Documents.Text.Language.BAMBARA},
         {"bn", GrapeCity.Documents.Text.Language.BANGLA},
         {"bo", GrapeCity.Documents.Text.Language.TIBETAN},
         {"br", GrapeCity.Documents.Text.Language.BRETON},
         {"brx", GrapeCity.Documents.Text.Language.BODO},
         {"bs", GrapeCity.Documents.Text.Language.BOSNIAN},
         {"bs-Cyrl", GrapeCity.Documents.Text.Language.BOSNIAN},
         {"bs-Latn", GrapeCity.Documents.Text.Language.BOSNIAN},
         {"ca", GrapeCity.Documents.Text.Language.CATALAN},
         {"ca-ES", GrapeCity.Documents.Text.Language.CATALAN},
         {"ce", GrapeCity.Documents.Text.Language.CHECHEN},
         {"cgg", GrapeCity.Documents.Text.Language.CHIGA},
         {"chr", GrapeCity.Documents.Text.Language.CHEROKEE},
         {"chr-Cher", GrapeCity.Documents.Text.Language.CHEROKEE},
         {"co", GrapeCity.Documents.Text.Language.CORSICAN},
         {"cs", GrapeCity.Documents.Text.Language.CZECH},
         {"cu", GrapeCity.Documents.Text.Language.CHURCH_SLAVONIC},
         {"cy", GrapeCity.Documents.Text.Language.WELSH},
         {"da", GrapeCity.Documents.Text.Language.DANISH},
         {"de", GrapeCity.Documents.Text.Language.GERMAN},
         {"dje", GrapeCity.Documents.Text.Language.DJERMA},
         {"dsb", GrapeCity.Documents.Text.Language.LOWER_SORBIAN},
         {"dv", GrapeCity.Documents.Text.Language.DIVEHI},
         {"dz", GrapeCity.Documents.Text.Language.DZONGKHA},
         {"ee", GrapeCity.Documents.Text.Language.EWE},
         {"el", GrapeCity.Documents.Text.Language.GREEK},
         {"en", GrapeCity.Documents.Text.Language.ENGLISH},
         {"eo", GrapeCity.Documents.Text.Language.ESPERANTO},
         {"es", GrapeCity.Documents.Text.Language.SPANISH},
         {"et", GrapeCity.Documents.Text.Language.ESTONIAN},
         {"eu", GrapeCity.Documents.Text.Language.BASQUE},
         {"fa", GrapeCity.Documents.Text.Language.PERSIAN},
         {"ff", GrapeCity.Documents.Text.Language.FULAH},
         {"ff-Latn", GrapeCity.Documents.Text.Language.FULAH},
         {"fi", GrapeCity.Documents.Text.Language.FINNISH},
         {"fil", GrapeCity.Documents.Text.Language.PHILIPPINE},
         {"fo", GrapeCity.Documents.Text.Language.FAROESE},
         {"fr", GrapeCity.Documents.Text.Language.FRENCH},
         {"fur", GrapeCity.Documents.Text.Language.FRIULIAN},
         {"fy", GrapeCity.Documents.Text.Language.FRISIAN},
         {"ga", GrapeCity.Documents.Text.Language.IRISH},
         {"gd", GrapeCity.Documents.Text.Language.SCOTTISH_GAELIC},
         {"gl", GrapeCity.Documents.Text.Language.GALICIAN},
         {"gn", GrapeCity.Documents.Text.Language.GUARANI},
         {"gsw", GrapeCity.Documents.Text.Language.ALSATIAN},
         {"gu", GrapeCity.Documents.Text.Language.GUJARATI},
         {"guz", GrapeCity.Documents.Text.Language.GUSII},
         {"gv", GrapeCity.Documents.Text.Language.MANX},
         {"ha", GrapeCity.Documents.Text.Language.HAUSA},
         {"ha-Latn", GrapeCity.Documents.Text.Language.HAUSA},
         {"haw", GrapeCity.Documents.Text.Language.HAWAIIAN},
         {"he", GrapeCity.Documents.Text.Language.HEBREW},
         {"hi", GrapeCity.Documents.Text.Language.HINDI},
         {"hr", GrapeCity.Documents.Text.Language.CROATIAN},
         {"hsb", GrapeCity.Documents.Text.Language.UPPER_SORBIAN},
         {"hu", GrapeCity.Documents.Text.Language.HUNGARIAN},
         {"hy", GrapeCity.Documents.Text.Language.ARMENIAN},
         {"ia", GrapeCity.Documents.Text.Language.INTERLINGUA},
         {"ibb", GrapeCity.Documents.Text.Language.IBIBIO},
         {"id", GrapeCity.Documents.Text.Language.INDONESIAN},
         {"ig", GrapeCity.Documents.Text.Language.IGBO},
         {"ii", GrapeCity.Documents.Text.Language.YI},
         {"is", GrapeCity.Documents.Text.Language.ICELANDIC},
         {"it", GrapeCity.Documents.Text.Language.ITALIAN},
         {"iu", GrapeCity.Documents.Text.Language.INUKTITUT},
         {"iu-Cans", GrapeCity.Documents.Text.Language.INUKTITUT},
         {"iu-Latn", GrapeCity.Documents.Text.Language.INUKTITUT},
         {"ja", GrapeCity.Documents.Text.Language.JAPANESE},
         {"jv", GrapeCity.Documents.Text.Language.JAVANESE},
         {"jv-Java", GrapeCity.Documents.Text.Language.JAVANESE},
         {"jv-Latn", GrapeCity.Documents.Text.Language.JAVANESE},
         {"ka", GrapeCity.Documents.Text.Language.GEORGIAN},
         {"kab", GrapeCity.Documents.Text.Language.KABYLE},
         {"kam", GrapeCity.Documents.Text.Language.KAMBA},
         {"kde", GrapeCity.Documents.Text.Language.MAKONDE},
         {"kea", GrapeCity.Documents.Text.Language.KABUVERDIANU},
         {"ki", GrapeCity.Documents.Text.Language.KIKUYU},
         {"kk", GrapeCity.Documents.Text.Language.KAZAKH},
         {"kl", GrapeCity.Documents.Text.Language.GREENLANDIC},
         {"kln", GrapeCity.Documents.Text.Language.KALENJIN},
         {"km", GrapeCity.Documents.Text.Language.KHMER},
         {"kn", GrapeCity.Documents.Text.Language.KANNADA},
         {"ko", GrapeCity.Documents.Text.Language.KOREAN},
         {"kok", GrapeCity.Documents.Text.Language.KONKANI},
         {"kr", GrapeCity.Documents.Text.Language.KANURI},
         {"ks", GrapeCity.Documents.Text.Language.KASHMIRI},
         {"ks-Arab", GrapeCity.Documents.Text.Language.KASHMIRI},
         {"ks-Deva", GrapeCity.Documents.Text.Language.KASHMIRI},
         {"ksh", GrapeCity.Documents.Text.Language.COLOGNIAN},
         {"ku", GrapeCity.Documents.Text.Language.KURDISH},
         {"ku-Arab", GrapeCity.Documents.Text.Language.KURDISH},
         {"kw", GrapeCity.Documents.Text.Language.CORNISH},
         {"ky", GrapeCity.Documents.Text.Language.KYRGYZ},
         {"la", GrapeCity.Documents.Text.Language.LATIN},
         {"lb", GrapeCity.Documents.Text.Language.LUXEMBOURGISH},
         {"lg", GrapeCity.Documents.Text.Language.GANDA},
         {"ln", GrapeCity.Documents.Text.Language.LINGALA},
         {"lo", GrapeCity.Documents.Text.Language.LAO},
         {"lrc", GrapeCity.Documents.Text.Language.NORTHERN_LURI},
         {"lt", GrapeCity.Documents.Text.Language.LITHUANIAN},
         {"lu", GrapeCity.Documents.Text.Language.LUBA_KATANGA},
         {"luo", GrapeCity.Documents.Text.Language.LUO},
         {"luy", GrapeCity.Documents.Text.Language.LUYIA},
         {"lv", GrapeCity.Documents.Text.Language.LATVIAN},
         {"mer", GrapeCity.Documents.Text.Language.MERU},
         {"mfe", GrapeCity.Documents.Text.Language.MORISYEN},
         {"mg", GrapeCity.Documents.Text.Language.MALAGASY},
         {"mgh", GrapeCity.Documents.Text.Language.MAKHUWA_MEETTO},
         {"mi", GrapeCity.Documents.Text.Language.MAORI},
         {"mk", GrapeCity.Documents.Text.Language.MACEDONIAN},
         {"ml", GrapeCity.Documents.Text.Language.MALAYALAM},
         {"mn", GrapeCity.Documents.Text.Language.MONGOLIAN},
         {"mn-Cyrl", GrapeCity.Documents.Text.Language.MONGOLIAN},
         {"mni", GrapeCity.Documents.Text.Language.MANIPURI},
         {"mn-Mong", GrapeCity.Documents.Text.Language.MONGOLIAN},
         {"moh", GrapeCity.Documents.Text.Language.MOHAWK},
         {"mr", GrapeCity.Documents.Text.Language.MARATHI},
         {"ms", GrapeCity.Documents.Text.Language.MALAY},
         {"mt", GrapeCity.Documents.Text.Language.MALTESE},
         {"my", GrapeCity.Documents.Text.Language.BURMESE},
         {"mzn", GrapeCity.Documents.Text.Language.MAZANDERANI},
         {"nb", GrapeCity.Documents.Text.Language.NORWEGIAN_BOKMAL},
         {"nd", GrapeCity.Documents.Text.Language.NDEBELE_NORTH},
         {"nds", GrapeCity.Documents.Text.Language.LOW_GERMAN},
         {"ne", GrapeCity.Documents.Text.Language.NEPALI},
         {"nl", GrapeCity.Documents.Text.Language.DUTCH},
         {"nn", GrapeCity.Documents.Text.Language.NORWEGIAN_NYNORSK},
         {"no", GrapeCity.Documents.Text.Language.NORWEGIAN_BOKMAL},
         {"nqo", GrapeCity.Documents.Text.Language.NKO},
         {"nr", GrapeCity.Documents.Text.Language.NDEBELE_NORTH},
         {"nyn", GrapeCity.Documents.Text.Language.NYANKOLE},
         {"oc", GrapeCity.Documents.Text.Language.OCCITAN},
         {"om", GrapeCity.Documents.Text.Language.OROMO},
         {"or", GrapeCity.Documents.Text.Language.ORIYA},
         {"os", GrapeCity.Documents.Text.Language.OSSETIAN},
         {"pa", GrapeCity.Documents.Text.Language.PUNJABI},
         {"pa-Arab", GrapeCity.Documents.Text.Language.PUNJABI},
         {"pap", GrapeCity.Documents.Text.Language.PAPIAMENTO},
         {"pl", GrapeCity.Documents.Text.Language.POLISH},
         {"prs", GrapeCity.Documents.Text.Language.DARI},
         {"ps", GrapeCity.Documents.Text.Language.PASHTO},
         {"pt", GrapeCity.Documents.Text.Language.PORTUGUESE},
         {"quc", GrapeCity.Documents.Text.Language.KICHE},
         {"quc-Latn", GrapeCity.Documents.Text.Language.KICHE},
         {"quz", GrapeCity.Documents.Text.Language.QUECHUA},
         {"rm", GrapeCity.Documents.Text.Language.ROMANSH},
         {"rn", GrapeCity.Documents.Text.Language.ROMBO},
         {"ro", GrapeCity.Documents.Text.Language.ROMANIAN},
         {"ru", GrapeCity.Documents.Text.Language.RUSSIAN},
         {"rw", GrapeCity.Documents.Text.Language.KINYARWANDA},
         {"sa", GrapeCity.Documents.Text.Language.SANSKRIT},
         {"sah", GrapeCity.Documents.Text.Language.YAKUT},
         {"sd", GrapeCity.Documents.Text.Language.SINDHI},
         {"sd-Arab", GrapeCity.Documents.Text.Language.SINDHI},
         {"sd-Deva", GrapeCity.Documents.Text.Language.SINDHI},
         {"se", GrapeCity.Documents.Text.Language.NORTHERN_SAAMI},
         {"seh", GrapeCity.Documents.Text.Language.SENA},
         {"sg", GrapeCity.Documents.Text.Language.SANGO},
         {"shi", GrapeCity.Documents.Text.Language.TACHELHIT},
         {"shi-Latn", GrapeCity.Documents.Text.Language.TACHELHIT},
         {"shi-Tfng", GrapeCity.Documents.Text.Language.TACHELHIT},
         {"si", GrapeCity.Documents.Text.Language.SINHALA},
         {"sk", GrapeCity.Documents.Text.Language.SLOVAK},
         {"sl", GrapeCity.Documents.Text.Language.SLOVENIAN},
         {"sma", GrapeCity.Documents.Text.Language.SOUTHERN_SAAMI},
         {"smj", GrapeCity.Documents.Text.Language.LULE_SAAMI},
         {"smn", GrapeCity.Documents.Text.Language.INARI_SAAMI},
         {"sms", GrapeCity.Documents.Text.Language.SKOLT_SAAMI},
         {"sn", GrapeCity.Documents.Text.Language.SHONA},
         {"sn-Latn", GrapeCity.Documents.Text.Language.SHONA},
         {"so", GrapeCity.Documents.Text.Language.SOMALI},
         {"sq", GrapeCity.Documents.Text.Language.ALBANIAN},
         {"sr", GrapeCity.Documents.Text.Language.SERBIAN},
         {"sr-Cyrl", GrapeCity.Documents.Text.Language.SERBIAN},
         {"sr-Latn", GrapeCity.Documents.Text.Language.SERBIAN},
         {"ss", GrapeCity.Documents.Text.Language.SISWANT},
         {"st", GrapeCity.Documents.Text.Language.SESOTHO},
         {"sv", GrapeCity.Documents.Text.Language.SWEDISH},
         {"syr", GrapeCity.Documents.Text.Language.SYRIAC},
         {"ta", GrapeCity.Documents.Text.Language.TAMIL},
         {"te", GrapeCity.Documents.Text.Language.TELUGU},
         {"tg", GrapeCity.Documents.Text.Language.TAJIK},
         {"tg-Cyrl", GrapeCity.Documents.Text.Language.TAJIK},
         {"th", GrapeCity.Documents.Text.Language.THAI},
         {"ti", GrapeCity.Documents.Text.Language.TIGRINYA},
         {"tig", GrapeCity.Documents.Text.Language.TIGRE},
         {"tk", GrapeCity.Documents.Text.Language.TURKMEN},
         {"to", GrapeCity.Documents.Text.Language.TONGAN},
         {"tr", GrapeCity.Documents.Text.Language.TURKISH},
         {"ts", GrapeCity.Documents.Text.Language.TSONGA},
         {"tt", GrapeCity.Documents.Text.Language.TATAR},
         {"tzm", GrapeCity.Documents.Text.Language.CENTRAL_ATLAS_TAMAZIGHT},
         {"tzm-Arab", GrapeCity.Documents.Text.Language.CENTRAL_ATLAS_TAMAZIGHT},
         {"tzm-Latn", GrapeCity.Documents.Text.Language.CENTRAL_ATLAS_TAMAZIGHT},
         {"tzm-Tfng", GrapeCity.Documents.Text.Language.CENTRAL_ATLAS_TAMAZIGHT},
         {"ug", GrapeCity.Documents.Text.Language.UYGHUR},
         {"uk", GrapeCity.Documents.Text.Language.UKRAINIAN},
         {"ur", GrapeCity.Documents.Text.Language.URDU},
         {"uz", GrapeCity.Documents.Text.Language.UZBEK},
         {"uz-Arab", GrapeCity.Documents.Text.Language.UZBEK},
         {"uz-Cyrl", GrapeCity.Documents.Text.Language.UZBEK},
         {"uz-Latn", GrapeCity.Documents.Text.Language.UZBEK},
         {"ve", GrapeCity.Documents.Text.Language.VENDA},
         {"vi", GrapeCity.Documents.Text.Language.VIETNAMESE},
         {"vo", GrapeCity.Documents.Text.Language.VOLAPUK},
         {"wo", GrapeCity.Documents.Text.Language.WOLOF},
         {"xh", GrapeCity.Documents.Text.Language.XHOSA},
         {"xog", GrapeCity.Documents.Text.Language.SOGA},
         {"yi", GrapeCity.Documents.Text.Language.YIDDISH},
         {"yo", GrapeCity.Documents.Text.Language.YORUBA},
         {"zgh", GrapeCity.Documents.Text.Language.STANDARD_MOROCCAN_TAMAZIGHT},
         {"zgh-Tfng", GrapeCity.Documents.Text.Language.STANDARD_MOROCCAN_TAMAZIGHT},
         {"zh", GrapeCity.Documents.Text.Language.CHINESE},
         {"zh-CHS", GrapeCity.Documents.Text.Language.CHINESE},
         {"zh-CHT", GrapeCity.Documents.Text.Language.CHINESE_TRADITIONAL},
         {"zh-Hans", GrapeCity.Documents.Text.Language.CHINESE},
         {"zh-Hant", GrapeCity.Documents.Text.Language.CHINESE_TRADITIONAL},
         {"zu", GrapeCity.Documents.Text.Language.ZULU},
        };

        private static readonly bool[] eastAsianBreakClasses = CreateFlags(0, 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 16, 17, 20, 21, 28, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41);

        private static readonly bool[] alternateBreakClasses = CreateFlags(0, 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 17, 20, 28, 31, 32, 33, 34, 35, 37, 38, 39, 40, 41);

        // Opening brackets map to their closing pair; closing brackets map to the negated opening pair.
        private static readonly Dictionary<int, int> bracketPairs = new Dictionary<int, int>(120)
        {
            {40, 41}, {41, -40}, {91, 93}, {93, -91}, {123, 125}, {125, -123},
            {3898, 3899}, {3899, -3898}, {3900, 3901}, {3901, -3900},
            {5787, 5788}, {5788, -5787}, {8261, 8262}, {8262, -8261},
            {8317, 8318}, {8318, -8317}, {8333, 8334}, {8334, -8333},
            {8968, 8969}, {8969, -8968}, {8970, 8971}, {8971, -8970},
            {9001, 9002}, {9002, -9001}, {10088, 10089}, {10089, -10088},
            {10090, 10091}, {10091, -10090}, {10092, 10093}, {10093, -10092},
            {10094, 10095}, {10095, -10094}, {10096, 10097}, {10097, -10096},
            {10098, 10099}, {10099, -10098}, {10100, 10101}, {10101, -10100},
            {10181, 10182}, {10182, -10181}, {10214, 10215}, {10215, -10214},
            {10216, 10217}, {10217, -10216}, {10218, 10219}, {10219, -10218},
            {10220, 10221}, {10221, -10220}, {10222, 10223}, {10223, -10222},
            {10627, 10628}, {10628, -10627}, {10629, 10630}, {10630, -10629},
            {10631, 10632}, {10632, -10631}, {10633, 10634}, {10634, -10633},
            {10635, 10636}, {10636, -10635}, {10637, 10640}, {10638, -10639},
            {10639, 10638}, {10640, -10637}, {10641, 10642}, {10642, -10641},
            {10643, 10644}, {10644, -10643}, {10645, 10646}, {10646, -10645},
            {10647, 10648}, {10648, -10647}, {10712, 10713}, {10713, -10712},
            {10714, 10715}, {10715, -10714}, {10748, 10749}, {10749, -10748},
            {11810, 11811}, {11811, -11810}, {11812, 11813}, {11813, -11812},
            {11814, 11815}, {11815, -11814}, {11816, 11817}, {11817, -11816},
            {12296, 12297}, {12297, -12296}, {12298, 12299}, {12299, -12298},
            {12300, 12301}, {12301, -12300}, {12302, 12303}, {12303, -12302},
            {12304, 12305}, {12305, -12304}, {12308, 12309}, {12309, -12308},
            {12310, 12311}, {12311, -12310}, {12312, 12313}, {12313, -12312},
            {12314, 12315}, {12315, -12314}, {65113, 65114}, {65114, -65113},
            {65115, 65116}, {65116, -65115}, {65117, 65118}, {65118, -65117},
            {65288, 65289}, {65289, -65288}, {65339, 65341}, {65341, -65339},
            {65371, 65373}, {65373, -65371}, {65375, 65376}, {65376, -65375},
            {65378, 65379}, {65379, -65378},
        };

        private static readonly Dictionary<int, int> mirroredBrackets = new Dictionary<int, int>(364)
        {
            {40, 41}, {41, 40}, {60, 62}, {62, 60}, {91, 93}, {93, 91}, {123, 125}, {125, 123},
            {171, 187}, {187, 171}, {3898, 3899}, {3899, 3898}, {3900, 3901}, {3901, 3900},
            {5787, 5788}, {5788, 5787}, {8249, 8250}, {8250, 8249}, {8261, 8262}, {8262, 8261},
            {8317, 8318}, {8318, 8317}, {8333, 8334}, {8334, 8333},
            {8712, 8715}, {8713, 8716}, {8714, 8717}, {8715, 8712}, {8716, 8713}, {8717, 8714},
            {8725, 10741}, {8764, 8765}, {8765, 8764}, {8771, 8909},
            {8786, 8787}, {8787, 8786}, {8788, 8789}, {8789, 8788},
            {8804, 8805}, {8805, 8804}, {8806, 8807}, {8807, 8806}, {8808, 8809}, {8809, 8808},
            {8810, 8811}, {8811, 8810}, {8814, 8815}, {8815, 8814}, {8816, 8817}, {8817, 8816},
            {8818, 8819}, {8819, 8818}, {8820, 8821}, {8821, 8820}, {8822, 8823}, {8823, 8822},
            {8824, 8825}, {8825, 8824}, {8826, 8827}, {8827, 8826}, {8828, 8829}, {8829, 8828},
            {8830, 8831}, {8831, 8830}, {8832, 8833}, {8833, 8832}, {8834, 8835}, {8835, 8834},
            {8836, 8837}, {8837, 8836}, {8838, 8839}, {8839, 8838}, {8840, 8841}, {8841, 8840},
            {8842, 8843}, {8843, 8842}, {8847, 8848}, {8848, 8847}, {8849, 8850}, {8850, 8849},
            {8856, 10680}, {8866, 8867}, {8867, 8866}, {8870, 10974}, {8872, 10980}, {8873, 10979},
            {8875, 10981}, {8880, 8881}, {8881, 8880}, {8882, 8883}, {8883, 8882},
            {8884, 8885}, {8885, 8884}, {8886, 8887}, {8887, 8886},
            {8905, 8906}, {8906, 8905}, {8907, 8908}, {8908, 8907}, {8909, 8771},
            {8912, 8913}, {8913, 8912}, {8918, 8919}, {8919, 8918}, {8920, 8921}, {8921, 8920},
            {8922, 8923}, {8923, 8922}, {8924, 8925}, {8925, 8924}, {8926, 8927}, {8927, 8926},
            {8928, 8929}, {8929, 8928}, {8930, 8931}, {8931, 8930}, {8932, 8933}, {8933, 8932},
            {8934, 8935}, {8935, 8934}, {8936, 8937}, {8937, 8936}, {8938, 8939}, {8939, 8938},
            {8940, 8941}, {8941, 8940}, {8944, 8945}, {8945, 8944},
            {8946, 8954}, {8947, 8955}, {8948, 8956}, {8950, 8957}, {8951, 8958},
            {8954, 8946}, {8955, 8947}, {8956, 8948}, {8957, 8950}, {8958, 8951},
            {8968, 8969}, {8969, 8968}, {8970, 8971}, {8971, 8970}, {9001, 9002}, {9002, 9001},
            {10088, 10089}, {10089, 10088}, {10090, 10091}, {10091, 10090},
            {10092, 10093}, {10093, 10092}, {10094, 10095}, {10095, 10094},
            {10096, 10097}, {10097, 10096}, {10098, 10099}, {10099, 10098},
            {10100, 10101}, {10101, 10100}, {10179, 10180}, {10180, 10179},
            {10181, 10182}, {10182, 10181}, {10184, 10185}, {10185, 10184},
            {10187, 10189}, {10189, 10187}, {10197, 10198}, {10198, 10197},
            {10205, 10206}, {10206, 10205}, {10210, 10211}, {10211, 10210},
            {10212, 10213}, {10213, 10212}, {10214, 10215}, {10215, 10214},
            {10216, 10217}, {10217, 10216}, {10218, 10219}, {10219, 10218},
            {10220, 10221}, {10221, 10220}, {10222, 10223}, {10223, 10222},
            {10627, 10628}, {10628, 10627}, {10629, 10630}, {10630, 10629},
            {10631, 10632}, {10632, 10631}, {10633, 10634}, {10634, 10633},
            {10635, 10636}, {10636, 10635}, {10637, 10640}, {10638, 10639},
            {10639, 10638}, {10640, 10637}, {10641, 10642}, {10642, 10641},
            {10643, 10644}, {10644, 10643}, {10645, 10646}, {10646, 10645},
            {10647, 10648}, {10648, 10647}, {10680, 8856}, {10688, 10689}, {10689, 10688},
            {10692, 10693}, {10693, 10692}, {10703, 10704}, {10704, 10703},
            {10705, 10706}, {10706, 10705}, {10708, 10709}, {10709, 10708},
            {10712, 10713}, {10713, 10712}, {10714, 10715}, {10715, 10714},
            {10741, 8725}, {10744, 10745}, {10745, 10744}, {10748, 10749}, {10749, 10748},
            {10795, 10796}, {10796, 10795}, {10797, 10798}, {10798, 10797},
            {10804, 10805}, {10805, 10804}, {10812, 10813}, {10813, 10812},
            {10852, 10853}, {10853, 10852}, {10873, 10874}, {10874, 10873},
            {10877, 10878}, {10878, 10877}, {10879, 10880}, {10880, 10879},
            {10881, 10882}, {10882, 10881}, {10883, 10884}, {10884, 10883},
            {10891, 10892}, {10892, 10891}, {10897, 10898}, {10898, 10897},
            {10899, 10900}, {10900, 10899}, {10901, 10902}, {10902, 10901},
            {10903, 10904}, {10904, 10903}, {10905, 10906}, {10906, 10905},
            {10907, 10908}, {10908, 10907}, {10913, 10914}, {10914, 10913},
            {10918, 10919}, {10919, 10918}, {10920, 10921}, {10921, 10920},
            {10922, 10923}, {10923, 10922}, {10924, 10925}, {10925, 10924},
            {10927, 10928}, {10928, 10927}, {10931, 10932}, {10932, 10931},
            {10939, 10940}, {10940, 10939}, {10941, 10942}, {10942, 10941},
            {10943, 10944}, {10944, 10943}, {10945, 10946}, {10946, 10945},
            {10947, 10948}, {10948, 10947}, {10949, 10950}, {10950, 10949},
            {10957, 10958}, {10958, 10957}, {10959, 10960}, {10960, 10959},
            {10961, 10962}, {10962, 10961}, {10963, 10964}, {10964, 10963},
            {10965, 10966}, {10966, 10965}, {10974, 8870}, {10979, 8873}, {10980, 8872}, {10981, 8875},
            {10988, 10989}, {10989, 10988}, {10999, 11000}, {11000, 10999},
            {11001, 11002}, {11002, 11001}, {11778, 11779}, {11779, 11778},
            {11780, 11781}, {11781, 11780}, {11785, 11786}, {11786, 11785},
            {11788, 11789}, {11789, 11788}, {11804, 11805}, {11805, 11804},
            {11808, 11809}, {11809, 11808}, {11810, 11811}, {11811, 11810},
            {11812, 11813}, {11813, 11812}, {11814, 11815}, {11815, 11814},
            {11816, 11817}, {11817, 11816}, {12296, 12297}, {12297, 12296},
            {12298, 12299}, {12299, 12298}, {12300, 12301}, {12301, 12300},
            {12302, 12303}, {12303, 12302}, {12304, 12305}, {12305, 12304},
            {12308, 12309}, {12309, 12308}, {12310, 12311}, {12311, 12310},
            {12312, 12313}, {12313, 12312}, {12314, 12315}, {12315, 12314},
            {65113, 65114}, {65114, 65113}, {65115, 65116}, {65116, 65115},
            {65117, 65118}, {65118, 65117}, {65124, 65125}, {65125, 65124},
            {65288, 65289}, {65289, 65288}, {65308, 65310}, {65310, 65308},
            {65339, 65341}, {65341, 65339}, {65371, 65373}, {65373, 65371},
            {65375, 65376}, {65376, 65375}, {65378, 65379}, {65379, 65378},
        };

        static UnicodeTables()
        {
            int tagCount = Enum.GetNames(typeof(GrapeCity.Documents.Text.ScriptTag)).Length;
            scriptTags = new Dictionary<GrapeCity.Documents.Text.ScriptCode, GrapeCity.Documents.Text.ScriptTag>(tagCount - 16);
            for (int tag = 2; tag < tagCount; tag++)
            {
                GrapeCity.Documents.Text.ScriptCode code = scriptTagCodes[tag];
                switch (code)
                {
                    // Scripts with two tags are resolved in GetScriptTag.
                    case GrapeCity.Documents.Text.ScriptCode.Beng:
                    case GrapeCity.Documents.Text.ScriptCode.Deva:
                    case GrapeCity.Documents.Text.ScriptCode.Gujr:
                    case GrapeCity.Documents.Text.ScriptCode.Guru:
                    case GrapeCity.Documents.Text.ScriptCode.Knda:
                    case GrapeCity.Documents.Text.ScriptCode.Mlym:
                    case GrapeCity.Documents.Text.ScriptCode.Mymr:
                    case GrapeCity.Documents.Text.ScriptCode.Orya:
                    case GrapeCity.Documents.Text.ScriptCode.Taml:
                    case GrapeCity.Documents.Text.ScriptCode.Telu:
                    case GrapeCity.Documents.Text.ScriptCode.Zxxx:
                        continue;
                }
                scriptTags.Add(code, (GrapeCity.Documents.Text.ScriptTag)tag);
            }
            scriptTags.Add(GrapeCity.Documents.Text.ScriptCode.Hira, GrapeCity.Documents.Text.ScriptTag.kana);
            scriptTags.Add(GrapeCity.Documents.Text.ScriptCode.Kana, GrapeCity.Documents.Text.ScriptTag.kana);
            scriptTags.Add(GrapeCity.Documents.Text.ScriptCode.Cyrs, GrapeCity.Documents.Text.ScriptTag.cyrl);
            scriptTags.Add(GrapeCity.Documents.Text.ScriptCode.Latf, GrapeCity.Documents.Text.ScriptTag.latn);
            scriptTags.Add(GrapeCity.Documents.Text.ScriptCode.Latg, GrapeCity.Documents.Text.ScriptTag.latn);
            scriptTags.Add(GrapeCity.Documents.Text.ScriptCode.Syre, GrapeCity.Documents.Text.ScriptTag.syrc);
            scriptTags.Add(GrapeCity.Documents.Text.ScriptCode.Syrj, GrapeCity.Documents.Text.ScriptTag.syrc);
            scriptTags.Add(GrapeCity.Documents.Text.ScriptCode.Syrn, GrapeCity.Documents.Text.ScriptTag.syrc);

            LoadData(typeof(UnicodeTables).GetTypeInfo().Assembly);
        }

        private static T[] CreateTable<T>(Type enumType, T[] items)
        {
            T[] table = new T[Enum.GetNames(enumType).Length];
            Array.Copy(items, table, items.Length);
            return table;
        }

        private static bool[] CreateFlags(params int[] indices)
        {
            bool[] flags = new bool[Enum.GetNames(typeof(GrapeCity.Documents.Text.LineBreakingClass)).Length];
            foreach (int index in indices)
            {
                flags[index] = true;
            }
            return flags;
        }

        /// <summary>
        /// The embedded Unicode table, or an empty table (no code point has the property) when the
        /// assembly does not carry it: the binary Unicode data of the first commit is not in the
        /// sources.
        /// </summary>
        private static Stream OpenTable(Assembly assembly, string name)
            => assembly.GetManifestResourceStream(name) ?? new MemoryStream(new byte[3]);

        private static void LoadData(Assembly assembly)
        {
            using (Stream stream = OpenTable(assembly, UnicodeData.PrimaryCompositeData))
            {
                combiningSet = new CodePointRangeSet(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.DecompositionMappingData))
            {
                primaryLookup = new CompositionIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.DecompositionStrictMapData))
            {
                secondaryLookup = new CompositionIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.DerivedBidiClassData))
            {
                bidiClasses = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.DerivedCombiningClassData))
            {
                bidiBrackets = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.DerivedJoiningGroupData))
            {
                joiningGroups = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.DerivedJoiningTypeData))
            {
                joiningTypes = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.EastAsianWidthData))
            {
                ideographicClasses = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.ExtendedPictographicData))
            {
                extenders = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.GeneralCategoryData))
            {
                generalCategories = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.GraphemeBreakData))
            {
                indicCategories = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.LineBreakData))
            {
                lineBreakClasses = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.ScriptExtensionsData))
            {
                scriptExtensions = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.ScriptsData))
            {
                scripts = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.ShiftJisData))
            {
                verticalOrientationLookup = new CodePointMap(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.VerticalOrientationData))
            {
                verticalOrientations = new CombiningMarkIndex(stream);
            }
            using (Stream stream = OpenTable(assembly, UnicodeData.WordBreaksData))
            {
                graphemeBreakClasses = new CombiningMarkIndex(stream);
            }
        }

        internal static CompositionIndex PrimaryLookup
        {
            get { return primaryLookup; }
        }

        internal static CompositionIndex SecondaryLookup 
        {
            get { return secondaryLookup; }
        }

        internal static CodePointMap VerticalOrientationLookup
        {
            get { return verticalOrientationLookup; }
        }
   
        ///<summary>Returns the paired bracket of a code point.</summary>
        ///<returns>The closing pair of an opening bracket, the negated opening pair of a closing bracket, or 0 otherwise.</returns>
        internal static int GetBracketPair(
            int code)
        {
            int i;
            if (bracketPairs.TryGetValue(code, out i))
            {
                return i;
            }
            return 0;
        }

        internal static int GetCanonicalBracket(int code)
        {
            switch (code)
            {
                case 0x2329:
                    return 12296;
                case 0x232a:
                    return 12297;
                case 12296:
                    return 0x2329;
                case 12297:
                    return 0x232a;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns a code point that represents a Bidi mirroring character for a character.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>A code point that represents a Bidi mirroring character for code point, if a Bidi mirroring character exists, or 0 otherwise.</returns>
        internal static int GetMirroredBracket(int code)
        {
            int i;
            if (mirroredBrackets.TryGetValue(code, out i))
            {
                return i;
            }
            return 0;
        }

        /// <summary>
        /// Determines whether a code point has the Bidi class value 13.
        /// </summary>
        /// <param name="code">The code point.</param>
        internal static bool IsStrongBidiMark(int code)
        {
            int i = bidiClasses.FindRangeIndex(code);
            return i >= 0 && bidiClasses.Entries[i].Value == (byte)13;
        }

        /// <summary>
        /// Determines whether a code point is in the combining set. 
        /// </summary>
        /// <param name="code">The code point.</param>
        internal static bool IsCombining(int code)
        {
            return combiningSet.Contains(code);
        }

        /// <summary>
        /// Determines whether a code point has no entry in the bracket table.
        /// </summary>
        /// <param name="code">The code point.</param>
        internal static bool IsNotBidiBracket(int code)
        {
            return bidiBrackets.FindRangeIndex(code) < 0;
        }

        /// <summary>
        /// Returns the Bidi_Paired_Bracket_Type of a code point.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>A byte value that represents Bidi_Paired_Bracket_Type of the code point if it exists, or 0 otherwise.</returns>
        internal static byte GetBidiBracketType(int code)
        {
            int v = bidiBrackets.FindRangeIndex(code);
            if (v >= 0)
            {
                return bidiBrackets.Entries[v].Value;
            }
            return 0;
        }

        /// <summary>
        /// Returns a BidiClass of the specified code point.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>A <see cref="BidiClass"/> that represents the Bidi class of <c>code</c>.</returns>
        internal static GrapeCity.Documents.Text.BidiClass GetBidiClass(int code)
        {
            int i = bidiClasses.FindRangeIndex(code);
            if (i >= 0)
            {
                return (GrapeCity.Documents.Text.BidiClass)bidiClasses.Entries[i].Value;
            }

            if ((code >= 0x0600 && code <= 0x08FF && (code <= 0x07BF || code >= 0x08A0 || (code >= 0x0860 && code <= 0x086F))) ||
                (code >= 0xFB50 && code <= 0xFEFF && (code <= 0xFDCF || code >= 0xFE70 || (code >= 0xFDF0 && code <= 0xFDFF))) ||
                (code >= 0x10D00 && code <= 0x10F6F && (code <= 0x10D3F || code >= 0x10F30)) ||
                (code >= 0x1EC70 && code <= 0x1ED4F && (code <= 0x1ECBF || code >= 0x1ED00)) ||
                (code & 0x1FFF00) == 0x1EE00)
            {
                return BidiClass.AL;
            }

            if ((code >= 0x07C0 && code <= 0x085F) ||
                (code >= 0x0590 && code <= 0x05FF) ||
                (code >= 0x0870 && code <= 0x089F) ||
                (code >= 0xFB1D && code <= 0xFB4F) ||
                (code >= 0x10800 && code <= 0x10FFF && (code <= 0x10CFF || code >= 0x10F70 || (code >= 0x10D40 && code <= 0x10F2F))) ||
                (code >= 0x1E800 && code <= 0x1EDFF && (code <= 0x1EC6F || code >= 0x1ED50 || (code >= 0x1ECC0 && code <= 0x1ECFF))) ||
                (code & 0x1FFF00) == 0x1EF00)
            {
                return BidiClass.R;
            }

            if (code >= 0x20A0 && code <= 0x20CF)
            {
                return BidiClass.ET;
            }

            if (UnicodeTables.IsNoncharacter(code) || UnicodeTables.IsDefaultIgnorable(code))
            {
                return BidiClass.BN;
            }
            return BidiClass.L;
        }

        /// <summary>
        /// Determines whether a code point is a Bidi control code.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>true if c is a Bidi control code; otherwise, false.</returns>
        internal static bool IsBidiFormatControl(int code)
        {
            return code == 0x200E || code == 0x200F || code == 0x061C || (code >= 0x2066 && code <= 0x2069);
        }

        /// <summary>
        /// Returns a JoiningGroup of the specified code point.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>A <see cref="JoiningGroup"/> that represents the joining group of <c>code</c> if there exists, 0 otherwise.</returns>
        internal static JoiningGroup GetJoiningGroup(int code)
        {
            int i = joiningGroups.FindRangeIndex(code);
            if (i >= 0)
            {
                return (JoiningGroup)joiningGroups.Entries[i].Value;
            }
            return JoiningGroup.No_Joining_Group;
        }  

        /// <summary>
        /// Returns a <see cref="JoiningType"/> of the specified code point.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>A <see cref="JoiningType"/> that represents the joining type of <c>code</c>, if exists; <see cref="JoiningType.U"/> otherwise.</returns>
        internal static JoiningType GetJoiningType(int code)
        {
            int i = joiningTypes.FindRangeIndex(code);
            if (i >= 0)
            {
                return (JoiningType)joiningTypes.Entries[i].Value;
            }
            return JoiningType.U;
        }

        internal static DashStyle2 GetIdeographicClass(int code)
        {
            int i = ideographicClasses.FindRangeIndex(code);
            if (i >= 0)
            {
                return (DashStyle2)ideographicClasses.GetCombiningClass(i, code);
            }
            if (((code >= 0x3400) && (code <= 0x4DBF)) ||
                ((code >= 0x4E00) && (code <= 0x9FFF)) ||
                ((code >= 0xF900) && (code <= 0xFAFF)) ||
                ((code >= 0x20000) && (code <= 0x2FFFD)) ||
                ((code >= 0x30000) && (code <= 0x3FFFD)))
            {
                return DashStyle2.f;
            }
            return DashStyle2.d;
        }

        internal static bool IsExtender(int code)
        {
            return extenders.FindRangeIndex(code) >= 0;
        }

        internal static GrapeCity.Documents.Text.GeneralCategory GetGeneralCategory(int code)
        {
            int i = generalCategories.FindRangeIndex(code);
            if (i >= 0)
            {
                return (GrapeCity.Documents.Text.GeneralCategory)generalCategories.GetCombiningClass(i, code);
            }
            return GrapeCity.Documents.Text.GeneralCategory.Cn;
        }

        /// <summary>
        /// Returns the Indic category of a character.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>An <see cref="IndicCategory"/> that represents the Indic category of <c>code</c>.</returns>
        internal static IndicCategory GetIndicCategory(int code)
        {
            int i = indicCategories.FindRangeIndex(code);
            if (i >= 0)
            {
                return (IndicCategory)indicCategories.Entries[i].Value;
            }
            return IndicCategory.m;
        }

        /// <summary>
        /// Returns the grapheme break class of a character.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>A <see cref="GraphemeBreakClass"/> that represents the grapheme break class of <c>code</c>.</returns>
        internal static GraphemeBreakClass GetGraphemeBreakClass(int code, bool markExtendToCRLF)
        {
            GraphemeBreakClass r = GraphemeBreakClass.r;
            int i = graphemeBreakClasses.FindRangeIndex(code);
            if (i >= 0)
            {
                r = (GraphemeBreakClass)graphemeBreakClasses.Entries[i].Value;
            }
            if (markExtendToCRLF && code > 32 && (r != GraphemeBreakClass.q && r != GraphemeBreakClass.m))
            {
                r = GraphemeBreakClass.h;
            }
            return r;
        }

        /// <summary>
        /// Returns the line breaking class of a character.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>A <see cref="LineBreakingClass"/> that represents the line breaking class of <c>code</c>.</returns>
        internal static GrapeCity.Documents.Text.LineBreakingClass GetLineBreakClass(int code)
        {
            int i = lineBreakClasses.FindRangeIndex(code);
            if (i >= 0)
            {
                return (GrapeCity.Documents.Text.LineBreakingClass)lineBreakClasses.GetCombiningClass(i, code);
            }
            else if (
                ((code >= 0x3400) && (code <= 0x4DBF)) ||
                ((code >= 0x4E00) && (code <= 0x9FFF)) ||
                ((code >= 0xF900) && (code <= 0xFAFF)) ||
                ((code >= 0x1F000) && (code <= 0x1FAFF)) ||
                ((code >= 0x1FC00) && (code <= 0x1FFFD)) ||
                ((code >= 0x20000) && (code <= 0x2FFFD)) ||
                ((code >= 0x30000) && (code <= 0x3FFFD)))
            {
                return GrapeCity.Documents.Text.LineBreakingClass.ID;
            }
            else if (code >= 0x20A0 && code <= 0x20CF)
            {
                return LineBreakingClass.PR;
            }
            return LineBreakingClass.XX;
        }

        internal static bool[] GetEastAsianBreakClasses()
        {
            return eastAsianBreakClasses;
        }

        internal static bool[] GetAlternateBreakClasses()
        {
            return alternateBreakClasses;
        }

        internal static GrapeCity.Documents.Text.ScriptExtension GetScriptExtension(int code)
        {
            int i = scriptExtensions.FindRangeIndex(code);
            if (i >= 0)
            {
                return (GrapeCity.Documents.Text.ScriptExtension)scriptExtensions.Entries[i].Value;
            }
            return GrapeCity.Documents.Text.ScriptExtension.NoExtension;
        }

        internal static GrapeCity.Documents.Text.ScriptCode[] GetScriptCodes(GrapeCity.Documents.Text.ScriptExtension extension)
        {
            return UnicodeTables.scriptExtensionCodes[(int)extension];
        }

        internal static GrapeCity.Documents.Text.ScriptCode GetScriptCode(int code)
        {
            int i = scripts.FindRangeIndex(code);
            if (i >= 0)
            {
                return scriptCodes[scripts.Entries[i].Value];
            }
            return GrapeCity.Documents.Text.ScriptCode.Unknown;
        }
        
        internal static GrapeCity.Documents.Text.ScriptCode GetScriptCodeByTag(GrapeCity.Documents.Text.ScriptTag tag)
        {
            return scriptTagCodes[(int)tag];
        }
        
        internal static GrapeCity.Documents.Text.ScriptTag GetScriptTag(GrapeCity.Documents.Text.ScriptCode code, bool oldScriptTag)
        {
            GrapeCity.Documents.Text.ScriptTag scriptTag;
            if (!UnicodeTables.scriptTags.TryGetValue(code, out scriptTag))
            {
                switch (code)
                {
                    case GrapeCity.Documents.Text.ScriptCode.Beng:
                        scriptTag = (oldScriptTag ? GrapeCity.Documents.Text.ScriptTag.beng : GrapeCity.Documents.Text.ScriptTag.bng2);
                        break;
                    case GrapeCity.Documents.Text.ScriptCode.Deva:
                        scriptTag = (oldScriptTag ? GrapeCity.Documents.Text.ScriptTag.deva : GrapeCity.Documents.Text.ScriptTag.dev2);
                        break;
                    case GrapeCity.Documents.Text.ScriptCode.Gujr:
                        scriptTag = (oldScriptTag ? GrapeCity.Documents.Text.ScriptTag.gujr : GrapeCity.Documents.Text.ScriptTag.gjr2);
                        break;
                    case GrapeCity.Documents.Text.ScriptCode.Guru:
                        scriptTag = (oldScriptTag ? GrapeCity.Documents.Text.ScriptTag.guru : GrapeCity.Documents.Text.ScriptTag.gur2);
                        break;
                    case GrapeCity.Documents.Text.ScriptCode.Knda:
                        scriptTag = (oldScriptTag ? GrapeCity.Documents.Text.ScriptTag.knda : GrapeCity.Documents.Text.ScriptTag.knd2);
                        break;
                    case GrapeCity.Documents.Text.ScriptCode.Mlym:
                        scriptTag = (oldScriptTag ? GrapeCity.Documents.Text.ScriptTag.mlym : GrapeCity.Documents.Text.ScriptTag.mlm2);
                        break;
                    case GrapeCity.Documents.Text.ScriptCode.Mymr:
                        scriptTag = (oldScriptTag ? GrapeCity.Documents.Text.ScriptTag.mymr : GrapeCity.Documents.Text.ScriptTag.mym2);
                        break;
                    case GrapeCity.Documents.Text.ScriptCode.Orya:
                        scriptTag = (oldScriptTag ? GrapeCity.Documents.Text.ScriptTag.orya : GrapeCity.Documents.Text.ScriptTag.ory2);
                        break;
                    case GrapeCity.Documents.Text.ScriptCode.Taml:
                        scriptTag = (oldScriptTag ? GrapeCity.Documents.Text.ScriptTag.taml : GrapeCity.Documents.Text.ScriptTag.tml2);
                        break;
                    case GrapeCity.Documents.Text.ScriptCode.Telu:
                        scriptTag = (oldScriptTag ? GrapeCity.Documents.Text.ScriptTag.telu : GrapeCity.Documents.Text.ScriptTag.tel2);
                        break;
                    default:
                        scriptTag = GrapeCity.Documents.Text.ScriptTag.DFLT;
                        break;
                }
            }
            return scriptTag;
        }

        /// <summary>
        /// Returns the OpenType language tag corresponding to the culture.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <returns>A <see cref="GrapeCity.Documents.Text.Language"/> corresponding to the culture.</returns>
        internal static GrapeCity.Documents.Text.Language GetLanguage(CultureInfo culture)
        {
            GrapeCity.Documents.Text.Language result = GrapeCity.Documents.Text.Language.Default;
            if (culture != null)
            {
                if (!culture.IsNeutralCulture)
                {
                    culture = culture.Parent;
                }
                string name = culture.Name;

                if (name.Length == 0)
                {
                    result = Language.English;
                }
                else
                {
                    GrapeCity.Documents.Text.Language language;
                    if (UnicodeTables.languages.TryGetValue(culture.Name, out language))
                    {
                        result = language;
                    }
                }
            }
            return result;
        }

        /// <summary> 
        /// Determines whether a character has a upright or transform orientation.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>True if code point has a upright or transform orientation; otherwise false.</returns>
        internal static bool IsVerticalUpright(int code)
        {
            VerticalOrientation x = GetVerticalOrientation(code);
            return x == VerticalOrientation.Upright || x == VerticalOrientation.TransformedUpright;
        }

        /// <summary>
        /// Returns a value that indicates a orientation of a character for vertical text.
        /// </summary>
        /// <param name="code">The code point.</param>
        /// <returns>A <see cref="VerticalOrientation"/> that representes the orientation of the specified character.</returns>
        internal static VerticalOrientation GetVerticalOrientation(int code)
        {
            int i = verticalOrientations.FindRangeIndex(code);
            if (i >= 0)
            {
                return (VerticalOrientation)verticalOrientations.Entries[i].Value;
            }
            if (uprightRanges.Contains(code))
            {
                return VerticalOrientation.Upright;
            }
            return VerticalOrientation.Rotated;
        }

        internal static bool IsWhiteSpace(int code)
        {
            if (code == 0x20)
            {
                return true;
            }
            if ((code >= 0x9 && code <= 0xD) || (code >= 0x1C && code <= 0x1F))
            {
                return true;
            }
            if (code >= 0x2000 && code <= 0x200B)
            {
                return code != 0x2007;
            }
            if (code == 0x85 || code == 0x1680 || code == 0x2028 || code == 0x2029 || code == 0x205F || code == 0x3000)
            {
                return true;
            }
            return false;

        }

        internal static bool IsNewlineOrSeparator(int code)
        {
            if (!((code >= 0xA && code <= 0xD) || (code >= 0x1C && code <= 0x1F) || code == 0x85 || code == 0x200B || code == 0x2028 || code == 0x2029))
            {
                return false;
            }
            return true;
        }

        internal static bool IsObjectReplacementChar(int code)
        {
            return code == 65532;
        }

        internal static bool IsTab(int code)
        {
            return code == 9;
        }

        internal static bool IsLineSeparator(int code)
        {
            return code == 8232;
        }

        internal static bool IsParagraphSeparator(int code)
        {
            return code == 8233;
        }

        internal static bool IsVariationSelector(int code)
        {
            if (code >= 65024)
            {
                return code <= 65039 || (code >= 917760 && code <= 917999); 
            }
            return code >= 6155 && code <= 6157;
        }

        internal static bool IsDefaultIgnorable(int code)
        {
            switch (code)
            {
                case 847:
                case 4447:
                case 4448:
                case 6068:
                case 6069:
                case 8293:
                case 12644:
                case 65440:
                case 917504:
                    return true;
                default:
                    {
                        if (code >= 65520)
                        {
                            if (code <= 65528 || (code >= 917506 && code <= 921599 && ((code <= 917535 || code >= 918000 || (code >= 917632 && code <= 917759)))))
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }
            return false;
        }

        internal static bool IsNoncharacter(int code)
        {
            return (code & 0xFFFE) == 0xFFFE || (code >= 0xFDD0 && code <= 0xFDEF);
        }
    }
}
