/*
 * Holds fixed Guid keys of the kind that the keyed Add and Find of extension collections take.
 * Each value is built once, when the class is first used, either from literal parts or, in one
 * case, by parsing a string.
 */
namespace GrapeCity.Spreadsheet.IO.Exchangeable
{
    using System;
    using System.ComponentModel;



    /// <summary>
    /// Hidden from editor completion lists, but still public and callable.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Signatures
    {
        /// <summary>
        /// Built from one 32-bit value, two 16-bit values and eight bytes. This field and the next
        /// are internal and not readonly, so code in this assembly can assign them.
        /// </summary>
        internal static System.Guid UNDEFINED = new System.Guid(
            0x65f6e6a4,
            0xbdea,
            0x404e,
            0xa7,
            0x32,
            0x55,
            0xe6,
            0x51,
            0xf4,
            0x51,
            0xef);
        internal static System.Guid SPREAD_EXT = new System.Guid(
            0x89171c69,
            0xe232,
            0x4b2e,
            0xbf,
            0x1c,
            0x68,
            0x9b,
            0x63,
            0xcc,
            0x29,
            0x6a);
        /// <summary>
        /// The public keys are readonly and stay fixed after static initialization.
        /// </summary>
        public static readonly System.Guid CellFormatExtension = new System.Guid(
            0xb407541c,
            0x9e26,
            0x455a,
            0x86,
            0xe9,
            0x85,
            0x04,
            0xee,
            0xf9,
            0x4b,
            0x0b);
        public static readonly System.Guid CellDataExtension = new System.Guid(
            0xcb1296e3,
            0x3d7f,
            0x438f,
            0x8c,
            0x9c,
            0x02,
            0x2b,
            0xc1,
            0xb4,
            0x69,
            0x20);
        public static readonly System.Guid NumberFormatExtension = new System.Guid(
            0x336b770b,
            0xee0a,
            0x4058,
            0xb8,
            0xf1,
            0xa6,
            0x9e,
            0xc3,
            0x27,
            0x23,
            0x64);
        public static readonly System.Guid BorderExtension = new System.Guid(
            0xc32649af,
            0x3437,
            0x4604,
            0x9e,
            0x4e,
            0xda,
            0x5a,
            0xa1,
            0x3e,
            0x57,
            0x34);
        /// <summary>
        /// A const string can also be used where a compile-time constant is required, such as an
        /// attribute argument. The next line parses it with Guid(string), so a malformed value
        /// would make type initialization throw.
        /// </summary>
        internal const string SpreadDesktopExtensionText = "{508A625A-C496-44e7-AB3D-5DD9D212655C}";
        public static readonly System.Guid SpreadDesktopExtension = new System.Guid(SpreadDesktopExtensionText);
    }
}
