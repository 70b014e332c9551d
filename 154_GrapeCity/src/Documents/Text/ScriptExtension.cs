/*
 * Byte-sized codes for sets of scripts. Multi-script members join four-letter script names, as
 * spelled in ScriptCode, with underscores. Members are ordered so the number of scripts in a name
 * never decreases down the list.
 */
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Defines the combinations of scripts a character can be used with.
    /// </summary>
    internal enum ScriptExtension: byte
    {
        /// <summary>
        /// Values are implicit, from NoExtension = 0 to the last member = 63, so all 64 fit the
        /// byte base type; inserting or reordering members shifts every later value.
        /// </summary>
        NoExtension,
        OtherExtension,
        /// <summary>
        /// Single-script members share names with ScriptCode but not values: Beng is 2 here and 325
        /// there, so a plain cast between the two enums does not keep the script.
        /// </summary>
        Beng,
        Deva,
        Dupl,
        Grek,
        Hani,
        Latn,
        Nand,
        Syrc,
        /// <summary>
        /// Two-script combinations start here, at value 10.
        /// </summary>
        Arab_Copt,
        Arab_Rohg,
        Arab_Nkoo,
        Arab_Syrc,
        Arab_Thaa,
        Beng_Deva,
        Bopo_Hani,
        Bugi_Java,
        Cprt_Linb,
        Cyrl_Glag,
        Cyrl_Latn,
        Cyrl_Perm,
        Cyrl_Syrc,
        Deva_Gran,
        Deva_Nand,
        Deva_Shrd,
        Deva_Taml,
        Geor_Latn,
        Gran_Taml,
        Gujr_Khoj,
        Guru_Mult,
        Hani_Latn,
        Hira_Kana,
        Knda_Nand,
        Latn_Mong,
        Mani_Ougr,
        Mong_Phag,
        /// <summary>
        /// Three-script combinations start at 37.
        /// </summary>
        Arab_Syrc_Thaa,
        Arab_Thaa_Yezi,
        Beng_Cakm_Sylo,
        Cakm_Mymr_Tale,
        Cpmn_Cprt_Linb,
        Cprt_Lina_Linb,
        Deva_Gran_Knda,
        Deva_Gran_Latn,
        Hani_Hira_Kana,
        Kali_Latn_Mymr,
        Beng_Deva_Gran_Knda,
        Buhd_Hano_Tagb_Tglg,
        Deva_Dogr_Kthi_Mahj,
        Bopo_Hang_Hani_Hira_Kana,
        Arab_Nkoo_Rohg_Syrc_Thaa_Yezi,
        Bopo_Hang_Hani_Hira_Kana_Yiii,
        Deva_Knda_Mlym_Orya_Taml_Telu,
        Adlm_Arab_Nkoo_Rohg_Syrc_Thaa_Yezi,
        Beng_Deva_Gran_Knda_Nand_Orya_Telu_Tirh,
        Adlm_Arab_Mand_Mani_Ougr_Phlp_Rohg_Sogd_Syrc,
        Deva_Dogr_Gujr_Guru_Khoj_Kthi_Mahj_Modi_Sind_Takr_Tirh,
        Beng_Deva_Gran_Gujr_Guru_Knda_Latn_Mlym_Orya_Taml_Telu_Tirh,
        Beng_Deva_Gran_Gujr_Guru_Knda_Latn_Mlym_Orya_Shrd_Taml_Telu_Tirh,
        Deva_Dogr_Gujr_Guru_Khoj_Knda_Kthi_Mahj_Modi_Nand_Sind_Takr_Tirh,
        Deva_Dogr_Gujr_Guru_Khoj_Knda_Kthi_Mahj_Mlym_Modi_Nand_Sind_Takr_Tirh,
        Beng_Deva_Dogr_Gong_Gonm_Gran_Gujr_Guru_Knda_Mahj_Mlym_Nand_Orya_Sind_Sinh_Sylo_Takr_Taml_Telu_Tirh,
        /// <summary>
        /// Largest set, 21 scripts, with the highest value, 63.
        /// </summary>
        Beng_Deva_Dogr_Gong_Gonm_Gran_Gujr_Guru_Knda_Limb_Mahj_Mlym_Nand_Orya_Sind_Sinh_Sylo_Takr_Taml_Telu_Tirh,
    }
}
