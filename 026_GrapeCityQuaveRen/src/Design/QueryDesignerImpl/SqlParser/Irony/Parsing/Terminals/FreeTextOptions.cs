using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals
{

    /// <summary>Pre-configured terminal to read till the end of line or till specified token.</summary>
    /// <remarks>Useful to absorb all uniform remainder on a line into a node. Used for instance for #region directive in C#. </remarks>
    [System.Flags]
    internal enum FreeTextOptions
    {
        None = 0,
        /// <summary>
        /// ConsumeTerminator and IncludeTerminator are separate bits and can be combined, for
        /// example as 0x03.
        /// </summary>
        ConsumeTerminator = 0x01,
        IncludeTerminator = 0x02,
        AllowEof = 0x04,
        AllowEmpty = 0x08
    }

}
