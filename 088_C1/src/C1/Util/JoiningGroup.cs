/*
 * Lists Unicode Joining_Group values as byte-sized members with no explicit numbers, so each value
 * follows from its position in this alphabetical list: African_Feh is 0, African_Noon 1, and so
 * on. Inserting a member renumbers every member after it, which changes what any stored byte
 * means.
 */
namespace C1.Util
{
    /// <summary>
    /// The values in this enum are the binary names of Unicode properties.
    /// We introduce the enum value 'No_Joining_Group' for characters that have
    /// the Joining_Type values Transparent, Non_Joining, Left_Joining, Right_Joining
    /// </summary>
    internal enum JoiningGroup: byte
    {
        African_Feh,
        African_Noon,
        African_Qaf,

        Ain,
        Alaph,
        Alef,

        Beh,
        Beth,
        Burushaski_Yeh_Barree,

        Dal,
        Dalath_Rish,

        E,
        Farsi_Yeh,

        Fe,
        Feh,
        Final_Semkath,

        Gaf,
        Gamal,

        Hah,
        He,
        Heh,
        Heh_Goal,
        Heth,

        Kaf,
        Kaph,
        Khaph,
        Knotted_Heh,

        Lam,
        Lamadh,

        Malayalam_Bha,
        Malayalam_Ja,
        Malayalam_Lla,
        Malayalam_Llla,
        Malayalam_Nga,
        Malayalam_Nna,
        Malayalam_Nnna,
        Malayalam_Nya,
        Malayalam_Ra,
        Malayalam_Ssa,
        Malayalam_Tta,

        /// <summary>
        /// Manichaean groups include numeral names such as Manichaean_One and Manichaean_Hundred,
        /// kept in the same alphabetical order as the letter names.
        /// </summary>
        Manichaean_Aleph,
        Manichaean_Ayin,
        Manichaean_Beth,
        Manichaean_Daleth,
        Manichaean_Dhamedh,
        Manichaean_Five,
        Manichaean_Gimel,
        Manichaean_Heth,
        Manichaean_Hundred,
        Manichaean_Kaph,
        Manichaean_Lamedh,
        Manichaean_Mem,
        Manichaean_Nun,
        Manichaean_One,
        Manichaean_Pe,
        Manichaean_Qoph,
        Manichaean_Resh,
        Manichaean_Sadhe,
        Manichaean_Samekh,
        Manichaean_Taw,
        Manichaean_Ten,
        Manichaean_Teth,
        Manichaean_Thamedh,
        Manichaean_Twenty,
        Manichaean_Waw,
        Manichaean_Yodh,
        Manichaean_Zayin,

        Meem,
        Mim,

        /// <summary>
        /// Sorted among the real group names rather than placed first or last, so its numeric value
        /// depends on how many names come before it.
        /// </summary>
        No_Joining_Group,

        Noon,
        Nun,
        Nya,

        Pe,

        Qaf,
        Qaph,

        Reh,
        Reversed_Pe,
        Rohingya_Yeh,

        Sad,
        Sadhe,
        Seen,
        Semkath,
        Shin,
        Straight_Waw,
        Swash_Kaf,
        Syriac_Waw,

        Tah,
        Taw,
        Teh_Marbuta,
        Teh_Marbuta_Goal,
        Teth,

        Waw,

        Yeh,
        Yeh_Barree,
        Yeh_With_Tail,
        Yudh,
        Yudh_He,

        Zain,
        Zhain
    }
}
