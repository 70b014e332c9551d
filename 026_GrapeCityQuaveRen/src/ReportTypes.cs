/*
 * Declares report-wide public types: a style sheet provider interface, flag enums for layout
 * actions and persist options, the processing error codes, and delegates for credential, data
 * source and section events. It also holds internal key and designer name constants.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen
{
    public interface IStyleSheetProvider
    {
        MivoVia.StyleSheet StyleSheet { get; }
    }

    internal static class InternalConstants
    {
        /// <summary>
        /// These hold the same strings as Consts.PublicKey and Consts.PublicKeyToken but as
        /// separate constants, so a change to one set does not reach the other.
        /// </summary>
        internal const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
        internal const string PublicKeyToken = "cc4967777c49a3ff";
        /// <summary>
        /// Concatenation yields a full assembly display name, and ReportDefinitionDesigner prefixes
        /// a type name to it to form an assembly-qualified type name.
        /// </summary>
        internal const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        internal const string ReportDefinitionDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDefinitionDesigner, " + DesignAssembly;
    }

    [Flags]
    public enum LayoutAction
    {
        /// <summary>
        /// Each action is one bit, so actions combine with OR; for example, PrintSection |
        /// NextRecord is 5.
        /// </summary>
        PrintSection = 1,
        MoveLayout = 2,
        NextRecord = 4,
        /// <summary>The default: print the section, move the layout and go to the next record.</summary>
        GenerateDocument = PrintSection | MoveLayout | NextRecord
    }

    public delegate void LocateCredentialsEventHandler(object sender, LocateCredentialsEventArgs args);

    public delegate void LocateDataSourceEventHandler(object sender, LocateDataSourceEventArgs args);

    [Flags]
    public enum PersistOptions
    {
        /// <summary>
        /// None is 0, and Interactive | Binary is 3.
        /// </summary>
        None = 0,
        Interactive = 1,
        Binary = 2
    }

    public enum ReportProcessingError
    {
        /// <summary>
        /// Codes are grouped by tens with gaps and have no 0 member. Members marked Obsolete with
        /// true keep their numbers, but any use of them fails to compile.
        /// </summary>
        InternalError = 1,
        InvalidReport = 2,
        [Obsolete("Not used anymore.", true)]
        InvalidTheme = 3,
        InfinitePages = 4,
        [Obsolete("Not used anymore.", true)]
        NoMasterReport = 5,
        SubreportNotFound = 6,
        CyclicParameter = 11,
        ParameterValueIsNotValid = 12,
        NullValueAssignedToNonNullableParameter = 13,
        BlankValueAssignedToNonBlankParameter = 14,
        InvalidDataTypeForParameter = 15,
        ParameterNotValidated = 16,
        [Obsolete("Not used anymore.", true)]
        NoPermission = 21,
        InvalidSharedDataSource = 22,
        InvalidData = 23,
        InvalidQueryParameters = 24,
        [Obsolete("Not used anymore.", true)]
        JsonSchemaNotAvailableOrInvalid = 25,
        [Obsolete("Not used anymore.", true)]
        UnexpectedCharacterWhileParsingPath = 26,
        [Obsolete("Not used anymore.", true)]
        InvalidKeyInConnectionString = 27,
        ScriptCompilationFailed = 31,
        ScriptError = 32,
        DataSetNotSpecified = 41,
        NoDataSets = 42,
        DataSetNotFound = 43,
        [Obsolete("Not used anymore.", true)]
        UnableToCreateConnection = 44,
        [Obsolete("Not used anymore.", true)]
        CommandTextNotBeenSet = 45
    }

    public delegate void SectionEventHandler(object sender, SectionEventArgs e);
}
