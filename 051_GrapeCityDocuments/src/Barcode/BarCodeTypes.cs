/*
 * Defines numeric identifiers for barcode symbologies and GS1 composite component types. BarStyle
 * is split into three blocks: values 0 to 39, values from 64, and values from 1000.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Barcode
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum BarStyle
  {
    /// <summary>
    /// cbsNone through cbsMaxiCode take implicit values 0 to 39, so inserting a member here
    /// renumbers every later member up to cbsMaxiCode.
    /// </summary>
    cbsNone,
    cbsAnsi39,
    cbsAnsi39x,
    cbsCode2Of5,
    cbsCode25Intlv,
    cbsCode25Mat,
    cbsCode39,
    cbsCode39x,
    cbsCode128A,
    cbsCode128B,
    cbsCode128C,
    cbsCode128Auto,
    cbsCode93,
    cbsCode93x,
    cbsMsi,
    cbsPostNet,
    cbsCodabar,
    cbsEan8,
    cbsEan13,
    cbsUpcA,
    cbsUpcE0,
    cbsUpcE1,
    cbsRm4Scc,
    cbsUccEan128,
    cbsQRCode,
    cbsCode49,
    cbsJapanesePostal,
    cbsPdf417,
    cbsEAN128FNC1,
    cbsRSS14,
    cbsRSS14Truncated,
    cbsRSS14Stacked,
cbsRSS14StackedOmnidirectional,
cbsRSSExpanded,
cbsRSSExpandedStacked,
cbsRSSLimited,
cbsDataMatrix,
cbsMicroPDF417,
cbsMicroQRCode,
cbsMaxiCode,

    /// <summary>
    /// Restarts numbering at 64, so cbsITF14 is 65 and cbsIntelligentMailPackage is 79.
    /// </summary>
    cbsIntelligentMail = 64,
    cbsITF14,
    cbsCode11,
    cbsSSCC18,
    cbsTelepen,
    cbsPharmacode,
    cbsPZN,
    cbsHIBCCode128,
    cbsHIBCCode39,
    cbsISBN,
    cbsISSN,
    cbsISMN,
    cbsIata25,
    cbsBc412,
    cbsPlessey,
    cbsIntelligentMailPackage,

    /// <summary>
    /// Restarts at 1000, so cbsSupplement5 is 1001, cbsCCA 1002 and cbsCCB 1003.
    /// </summary>
    cbsSupplement2 = 1000,
    cbsSupplement5,
cbsCCA,
cbsCCB,
  }

  public enum GS1CompositeType
  {
    /// <summary>
    /// None is 0, so a default-initialized GS1CompositeType means no composite component.
    /// </summary>
    None,
    CCA,
    CCB
  }


}
