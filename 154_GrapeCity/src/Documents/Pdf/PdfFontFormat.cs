namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Type0AutoOneByteEncoding is 0, so default(PdfFontFormat) is the automatic choice rather than
    /// identity encoding.
    /// </summary>
    public enum PdfFontFormat
    {
        /// <summary>
        /// Automatically decided if it is use IIdentityH or Winansi(for type0)
        /// Use WinAnsi only when text is register as latin text types including 1252(latin-1). 
        /// </summary>
        Type0AutoOneByteEncoding,
        /// <summary>
        /// Use identity encoding in any case. - might causes some problem in rare cases as some readers may not treat IdentityEntocding as PDF-1.1 feature. Use this when there is additional level of compression since PDF compression uses less space. 
        /// </summary>
        Type0IdentityEncoding
    }
}
