/*
 * Byte-sized token subtypes. The first six reuse the StructuredItemSpecifiers values, so an item
 * specifier converts to its subtype by a cast. The rest count on from there.
 */
using System;

namespace GrapeCity.CalcEngine
{
    enum TokenSubType : byte
    {
        /// <summary>
        /// The IS_ members keep their specifier values (Data 4, Headers 2, Totals 8, ThisRow 16,
        /// RowHeaders 32) rather than counting from 0.
        /// </summary>
        IS_Data = StructuredItemSpecifiers.Data,
        IS_Headers = StructuredItemSpecifiers.Headers,
        IS_Totals = StructuredItemSpecifiers.Totals,
        IS_All = StructuredItemSpecifiers.All,
        IS_ThisRow = StructuredItemSpecifiers.ThisRow,
        IS_RowHeaders = StructuredItemSpecifiers.RowHeaders,
        /// <summary>
        /// Table takes 33, one past IS_RowHeaders, and each later member adds one, so Equals ends
        /// at 87. Members must stay below 256 for the byte type, and one landing on IS_All's value
        /// would become an alias of it.
        /// </summary>
        Table,
        TableColumnUnion,
        Indexer,
        Space,
        Start,
        Stop,
        Text,
        SingleQuoteText,
        IntegerNumber,
        Number,
        Error,
        Empty,
        ExternalReferenceSourceWithIndex,
        Symbol,
        SymbolDefinedName,
        SymbolEtaLambda,
        SymbolQuote,
        Parameter,
        OptionalParameter,
        SymbolOr3DRef,
        _3DRef,
        /// <summary>
        /// Range is 54. Together with OperatorInfix (10) it forms PairTokenType.Colon: 10 | 54
        /// &lt;&lt; 8 = 13834.
        /// </summary>
        Range,
        TrimRefsAll,
        TrimRefsLeading,
        TrimRefsTrailing,
        Reference3D,
        ReferenceSource,
        ExternalReferenceSourceWithName,
        Union,
        Field,
        EncodedField,
        HalfEncodedField,
        R1C1,
        True,
        False,
        ActiveSheet,
        Negation,
        Plus,
        Percentage,
        /// <summary>
        /// Anchor is 72 and is used by PairTokenType.InvalidAfterWhitespace, so inserting a member
        /// above it changes that pair value.
        /// </summary>
        Anchor,
        ImplicitIntersection,
        Exponent,
        Multiply,
        Divide,
        Add,
        Subtract,
        Concat,
        Intersect,
        Missing,
        GreaterThan,
        GreaterThanOrEquals,
        LessThan,
        LessThanOrEquals,
        DoesNotEquals,
        Equals,
    }
}
