using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Data
{

    /// <summary>Flags of a grammar production.</summary>
    [Flags]
    internal enum ProductionFlags
    {
        /// <summary>
        /// Flags start at 0x02; bit 0x01 is left unused here.
        /// </summary>
        None = 0,
        // using Hex format - much easier to map to bits mentally
        HasTerminals = 0x02,
        IsError = 0x04,
        IsEmpty = 0x08,
    }
}
