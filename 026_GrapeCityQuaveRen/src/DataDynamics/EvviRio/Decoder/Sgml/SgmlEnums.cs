/*
 * Declares the values an SGML DTD reader and parser use for attribute presence and type, declared
 * element content, content-model groups and occurrence, literal kinds and parser states.
 */
namespace DataDynamics.EvviRio.Decoder.Sgml
{
    internal enum AttributePresence
    {
        DEFAULT,
        FIXED,
        REQUIRED,
        IMPLIED
    }

    internal enum AttributeType
    {
        /// <summary>
        /// DEFAULT is 0 here and in AttributePresence, so default(AttributeType) is DEFAULT.
        /// </summary>
        DEFAULT,
        CDATA,
        ENTITY,
        ENTITIES,
        ID,
        IDREF,
        IDREFS,
        NAME,
        NAMES,
        NMTOKEN,
        NMTOKENS,
        NUMBER,
        NUMBERS,
        NUTOKEN,
        NUTOKENS,
        NOTATION,
        ENUMERATION
    }

    internal enum DeclaredContent
    {
        Default,
        CDATA,
        RCDATA,
        EMPTY
    }

    internal enum GroupType
    {
        None,
        And,
        Or,
        Sequence
    }

    internal enum LiteralType
    {
        CDATA,
        SDATA,
        PI
    }

    internal enum Occurrence
    {
        Required,
        Optional,
        ZeroOrMore,
        OneOrMore
    }

    internal enum State
    {
        /// <summary>
        /// Initial is 0, so a default State is Initial; Eof is the last member, at 10.
        /// </summary>
        Initial,
        Markup,
        EndTag,
        Attr,
        AttrValue,
        Text,
        PartialTag,
        AutoClose,
        CData,
        PartialText,
        Eof
    }
}
