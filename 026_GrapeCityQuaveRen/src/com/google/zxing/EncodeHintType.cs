using System;

namespace com.google.zxing
{
    /// <summary>
    /// These are a set of hints that you may pass to Writers to specify their behavior.
    /// </summary>
    internal enum EncodeHintType
    {
        /// <summary>
        /// Specifies what degree of error correction to use, for example in QR Codes.
        /// Type depends on the encoder. For example for QR codes it's type
        /// {@link com.google.zxing.qrcode.decoder.ErrorCorrectionLevel ErrorCorrectionLevel}.
        /// For Aztec it is of type {@link Integer}, representing the minimal percentage of error correction words.
        /// For Aztec, it can also be set to the special value {@code "-1"} to indicate that compact Aztec Code should be
        /// used; in this case, the encoder will not use a Reed-Solomon error correction scheme but will instead use a
        /// "binary shift to low-level binary encoding" methodology with different word sizes.
        /// </summary>
        ERROR_CORRECTION,
        /// <summary>
        /// Specifies what character encoding to use where applicable (type {@link String})
        /// </summary>
        CHARACTER_SET,
        /// <summary>
        /// Specifies the Micro QR Code version to use.
        /// </summary>
        MICROQRCODE_VERSION,
        /// <summary>Masking pattern to use.</summary>
        /// <remarks>Masking pattern to use.  May be -1 (auto). </remarks>
        MASK
    }
}
