/*
 * Names the Script_Extensions values as single bytes, where each multi-script member stands for
 * the set of script codes joined by underscores in its name, such as Hira_Kana for Hira and Kana.
 */
namespace C1.Util
{
    /// <summary>
    /// The script extensions; get via UnicodeProperties.ScriptExtension.
    /// </summary>
    internal enum ScriptExtension: byte
    {
        /// <summary>
        /// Zero is explicitly NoExtension, so a default-initialized value means no extension;
        /// OtherExtension is 1.
        /// </summary>
        NoExtension = 0,
        OtherExtension,

        /// <summary>
        /// Members are ordered by how many scripts they list, from one up to seventeen in the last
        /// member.
        /// </summary>
        Beng,
        Deva,
        Dupl,
        Grek,
        Hani,
        Latn,

        Arab_Copt,
        Arab_Syrc,
        Arab_Thaa,
        Armn_Geor,
        Beng_Deva,
        Bopo_Hani,
        Bugi_Java,
        Cprt_Linb,
        Cyrl_Glag,
        Cyrl_Latn,
        Cyrl_Perm,
        Deva_Gran,
        Deva_Knda,
        Deva_Shrd,
        Deva_Taml,
        Geor_Latn,
        Gran_Taml,
        Gujr_Khoj,
        Guru_Mult,
        Hira_Kana,
        Mong_Phag,

        Arab_Syrc_Thaa,
        Beng_Cakm_Sylo,
        Cakm_Mymr_Tale,
        Cprt_Lina_Linb,
        Deva_Gran_Latn,
        Deva_Kthi_Mahj,
        Hani_Hira_Kana,
        Kali_Latn_Mymr,

        Buhd_Hano_Tagb_Tglg,
        Bopo_Hang_Hani_Hira_Kana,
        Deva_Knda_Mlym_Taml_Telu,

        Adlm_Arab_Mand_Mani_Phlp_Syrc,
        Bopo_Hang_Hani_Hira_Kana_Yiii,

        Deva_Gujr_Guru_Kthi_Mahj_Modi_Sind_Takr_Tirh,
        Deva_Gujr_Guru_Knda_Kthi_Mahj_Modi_Sind_Takr_Tirh,
        Beng_Deva_Gran_Gujr_Guru_Knda_Latn_Mlym_Orya_Taml_Telu,
        Beng_Deva_Gran_Gujr_Guru_Knda_Latn_Mlym_Orya_Shrd_Taml_Telu,
        Beng_Deva_Gran_Gujr_Guru_Knda_Mahj_Mlym_Orya_Sind_Sinh_Sylo_Takr_Taml_Telu_Tirh,
        Beng_Deva_Gran_Gujr_Guru_Knda_Limb_Mahj_Mlym_Orya_Sind_Sinh_Sylo_Takr_Taml_Telu_Tirh,
    }
}
