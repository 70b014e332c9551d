/*
 * Bit flags that pick which product keys a search uses; AllCodes, AllBarcodes and All combine the
 * four single bits.
 */
using System;

namespace Valtatia.PcsServicePlugins.Garronor.Enums;

[Flags]
public enum ProductSearchMethod
{
    Code = 1,
    CustCode = 2,
    Barcode = 4,
    AdditionalBarcodes = 8,
    AllCodes = Code | CustCode,
    AllBarcodes = Barcode | AdditionalBarcodes,
    All = AllCodes | AllBarcodes
}
