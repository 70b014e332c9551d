namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// 表示打印页的大小。
    /// </summary>
    public enum PaperSize : short
    {
        /// <summary>
        /// 未指定。
        /// </summary>
        Unspecified = -1,

        /// <summary>
        /// 10 x 14 英寸纸。
        /// </summary>
        Paper10x14 = 16,

        /// <summary>
        /// ledger 纸（17 x 11 英寸）。
        /// </summary>
        Paper11x17 = 17,

        /// <summary>
        /// A3 大小（297 x 420 毫米）。
        /// </summary>
        PaperA3 = 8,

        /// <summary>
        /// A4 大小（210 x 297 毫米）。
        /// </summary>
        PaperA4 = 9,

        /// <summary>
        /// A4 small 大小（210 x 297 毫米）。
        /// </summary>
        PaperA4Small = 10,

        /// <summary>
        /// 专业大小（210 x 148 毫米）。
        /// </summary>
        PaperA5 = 11,

        /// <summary>
        /// B4 大小（257 x 364 毫米）。
        /// </summary>
        PaperB4 = 12,

        /// <summary>
        /// B5 大小（182 x 257 毫米）。
        /// </summary>
        PaperB5 = 13,

        /// <summary>
        /// C 尺寸纸（17 x 22 英寸）。
        /// </summary>
        PaperCsheet = 24,

        /// <summary>
        /// D 尺寸纸（22 x 34 英寸）。
        /// </summary>
        PaperDsheet = 25,

        /// <summary>
        /// 4.125 x 9.5 英寸信封。
        /// </summary>
        PaperEnvelope10 = 20,

        /// <summary>
        /// 4.5 x 10.375 英寸信封。
        /// </summary>
        PaperEnvelope11 = 21,

        /// <summary>
        /// 4.75 x 11 英寸信封。
        /// </summary>
        PaperEnvelope12 = 22,

        /// <summary>
        /// 5 x 11.5 英寸信封。
        /// </summary>
        PaperEnvelope14 = 23,

        /// <summary>
        /// 3.875 x 8.875 英寸信封。.
        /// </summary>
        PaperEnvelope9 = 19,

        /// <summary>
        /// 250 x 353 毫米信封。
        /// </summary>
        PaperEnvelopeB4 = 33,

        /// <summary>
        /// 176 x 250 毫米信封。
        /// </summary>
        PaperEnvelopeB5 = 34,

        /// <summary>
        /// 125 x 176 毫米信封。
        /// </summary>
        PaperEnvelopeB6 = 35,

        /// <summary>
        /// 324 x 458 毫米信封。
        /// </summary>
        PaperEnvelopeC3 = 29,

        /// <summary>
        /// 229 x 324 毫米信封。
        /// </summary>
        PaperEnvelopeC4 = 30,

        /// <summary>
        /// 162 x 229 毫米信封。
        /// </summary>
        PaperEnvelopeC5 = 28,

        /// <summary>
        /// 114 x 162 毫米信封。
        /// </summary>
        PaperEnvelopeC6 = 31,

        /// <summary>
        /// 114 x 229 毫米信封。
        /// </summary>
        PaperEnvelopeC65 = 32,

        /// <summary>
        /// 110 x 220 毫米信封。
        /// </summary>
        PaperEnvelopeDL = 27,

        /// <summary>
        /// 110 x 230 毫米信封。
        /// </summary>
        PaperEnvelopeItaly = 36,

        /// <summary>
        /// 3.875 x 7.5 英寸信封。
        /// </summary>
        PaperEnvelopeMonarch = 37,

        /// <summary>
        /// 3.625 x 6.5 英寸信封。
        /// </summary>
        PaperEnvelopePersonal = 38,

        /// <summary>
        /// E 尺寸纸（34 x 44 英寸）。
        /// </summary>
        PaperEsheet = 26,

        /// <summary>
        /// 执行官大小（7.5 x 10 英寸）。
        /// </summary>
        PaperExecutive = 7,

        /// <summary>
        /// 德国标准折页大小（8.5 x 13 英寸）。
        /// </summary>
        PaperFanfoldLegalGerman = 41,

        /// <summary>
        /// 标准 German 折叠大小。
        /// </summary>
        PaperFanfoldStdGerman = 40,

        /// <summary>
        /// 标准折页 （14 7/8 英寸）。
        /// </summary>
        PaperFanfoldUS = 39,

        /// <summary>
        /// folio 纸（8.5 x 13 英寸）。
        /// </summary>
        PaperFolio = 14,

        /// <summary>
        /// ledger 纸（17 x 11 英寸）。与 <see cref="PaperTabloid"/> 相同。
        /// </summary>
        PaperLedger = 4,

        /// <summary>
        /// legal 纸（8.5 x 14 英寸）。
        /// </summary>
        PaperLegal = 5,

        /// <summary>
        /// letter 纸（8.5 x 11 英寸）。
        /// </summary>
        PaperLetter = 1,

        /// <summary>
        /// letter 尺寸（8.5 x 11 英寸）。
        /// </summary>
        PaperLetterSmall = 2,

        /// <summary>
        /// 注释纸（8.5 x 11 英寸）。
        /// </summary>
        PaperNote = 18,

        /// <summary>
        /// 四开纸（8.5 x 10.83 英寸）。
        /// </summary>
        PaperQuarto = 15,

        /// <summary>
        /// Statement 纸（5.5 x 8.5 英寸）。
        /// </summary>
        PaperStatement = 6,

        /// <summary>
        /// tabloid 纸（17 x 11 英寸）。与 <see cref="PaperLedger"/> 相同。
        /// </summary>
        PaperTabloid = 3,

        /// <summary>
        /// 用户自定义。
        /// </summary>
        PaperUser = 256
    }
}
