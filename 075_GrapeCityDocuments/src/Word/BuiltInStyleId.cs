/*
 * Gives each of a fixed set of named document styles a numeric identifier, plus the style name
 * strings it goes by. Each member carries a Binding attribute with either one name or a name
 * followed by a second name ending in " Char". Some members also carry a LookupKey attribute that
 * spells the name another way: a different letter case, different wording, or a string identical
 * to the Binding name. The enum holds no logic; matching a name to a member depends on whatever
 * reads these attributes, which come from the GrapeCity.Documents.Core namespace imported here.
 * Most values run down from -1 in declaration order, and User sits far apart at -4094.
 */
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Every value is written out explicitly, so reordering members changes no number. A new member
    /// needs a value no other member uses, because C# accepts duplicate enum values silently and
    /// two names would then compare equal. No member has the value 0, so default(BuiltInStyleId)
    /// and an uninitialised field of this type match no named style.
    /// </summary>
    public enum BuiltInStyleId
    {
        /// <summary>
        /// Normal starts the sequence at -1 and has a single Binding name and no LookupKey.
        /// </summary>
        [Binding("Normal")]
        Normal = -1,
        /// <summary>
        /// Each heading level n has the value -(n+1), so Heading1 is -2 and Heading9 is -10. Its
        /// first Binding string is lower case ("heading 1") and its second is the capitalised form
        /// plus " Char".
        /// </summary>
        [Binding("heading 1", "Heading 1 Char")]
        Heading1 = -2,
        [Binding("heading 2", "Heading 2 Char")]
        Heading2 = -3,
        [Binding("heading 3", "Heading 3 Char")]
        Heading3 = -4,
        [Binding("heading 4", "Heading 4 Char")]
        Heading4 = -5,
        [Binding("heading 5", "Heading 5 Char")]
        Heading5 = -6,
        [Binding("heading 6", "Heading 6 Char")]
        Heading6 = -7,
        [Binding("heading 7", "Heading 7 Char")]
        Heading7 = -8,
        [Binding("heading 8", "Heading 8 Char")]
        Heading8 = -9,
        [Binding("heading 9", "Heading 9 Char")]
        Heading9 = -10,
        /// <summary>
        /// The index levels come straight after the headings, with Index n = -(n+10): Index1 is -11
        /// and Index9 is -19. Each has a single lower-case Binding name and no " Char" partner.
        /// </summary>
        [Binding("index 1")]
        Index1 = -11,
        [Binding("index 2")]
        Index2 = -12,
        [Binding("index 3")]
        Index3 = -13,
        [Binding("index 4")]
        Index4 = -14,
        [Binding("index 5")]
        Index5 = -15,
        [Binding("index 6")]
        Index6 = -16,
        [Binding("index 7")]
        Index7 = -17,
        [Binding("index 8")]
        Index8 = -18,
        [Binding("index 9")]
        Index9 = -19,
        /// <summary>
        /// Toc n = -(n+19), so Toc1 is -20 and Toc9 is -28. Binding holds the lower-case "toc n"
        /// and LookupKey the upper-case "TOC n". The two differ only in letter case, so an ordinal
        /// comparison treats them as different strings.
        /// </summary>
        [Binding("toc 1"), LookupKey("TOC 1")]
        Toc1 = -20,
        [Binding("toc 2"), LookupKey("TOC 2")]
        Toc2 = -21,
        [Binding("toc 3"), LookupKey("TOC 3")]
        Toc3 = -22,
        [Binding("toc 4"), LookupKey("TOC 4")]
        Toc4 = -23,
        [Binding("toc 5"), LookupKey("TOC 5")]
        Toc5 = -24,
        [Binding("toc 6"), LookupKey("TOC 6")]
        Toc6 = -25,
        [Binding("toc 7"), LookupKey("TOC 7")]
        Toc7 = -26,
        [Binding("toc 8"), LookupKey("TOC 8")]
        Toc8 = -27,
        [Binding("toc 9"), LookupKey("TOC 9")]
        Toc9 = -28,
        [Binding("Normal Indent")]
        NormalIndent = -29,
        /// <summary>
        /// From here to -47, single styles alternate with entries that have a " Char" partner. Only
        /// the text styles (footnote, comment, header, footer, endnote, macro) carry the second
        /// string; the matching reference entries carry one.
        /// </summary>
        [Binding("footnote text", "Footnote Text Char")]
        FootnoteText = -30,
        /// <summary>
        /// Here the first Binding string says "annotation text", while the " Char" string and
        /// LookupKey say "Comment". The member name follows the Comment wording. CommentReference
        /// (-40) and CommentSubject (-107) repeat this split.
        /// </summary>
        [Binding("annotation text", "Comment Text Char"), LookupKey("Comment Text")]
        CommentText = -31,
        [Binding("header", "Header Char")]
        Header = -32,
        [Binding("footer", "Footer Char")]
        Footer = -33,
        [Binding("index heading")]
        IndexHeading = -34,
        [Binding("caption")]
        Caption = -35,
        /// <summary>
        /// LookupKey is the title-cased form of the lower-case Binding name. TableOfAuthorities
        /// (-45) does the same, and ToaHeading (-47) upper-cases "toa" to "TOA".
        /// </summary>
        [Binding("table of figures"), LookupKey("Table of Figures")]
        TableOfFigures = -36,
        [Binding("envelope address")]
        EnvelopeAddress = -37,
        [Binding("envelope return")]
        EnvelopeReturn = -38,
        /// <summary>
        /// FootnoteReference has one Binding string, while FootnoteText at -30 has two. The same
        /// holds for EndnoteReference (-43) against EndnoteText (-44).
        /// </summary>
        [Binding("footnote reference")]
        FootnoteReference = -39,
        [Binding("annotation reference"), LookupKey("Comment Reference")]
        CommentReference = -40,
        [Binding("line number")]
        LineNumber = -41,
        [Binding("page number")]
        PageNumber = -42,
        [Binding("endnote reference")]
        EndnoteReference = -43,
        [Binding("endnote text", "Endnote Text Char")]
        EndnoteText = -44,
        [Binding("table of authorities"), LookupKey("Table of Authorities")]
        TableOfAuthorities = -45,
        /// <summary>
        /// Binding starts with the bare "macro", while the " Char" name and LookupKey both add
        /// "Text". The member is named after that longer form.
        /// </summary>
        [Binding("macro", "Macro Text Char"), LookupKey("Macro Text")]
        MacroText = -46,
        [Binding("toa heading"), LookupKey("TOA Heading")]
        ToaHeading = -47,
        /// <summary>
        /// The list families are laid out by family and then by level. List, ListBullet and
        /// ListNumber take -48, -49 and -50. List2 to List5 take -51 to -54, ListBullet2 to
        /// ListBullet5 take -55 to -58, and ListNumber2 to ListNumber5 take -59 to -62. So the
        /// unnumbered member of a family is not next to its numbered levels. For example,
        /// ListBullet n = -(n+53) for n from 2 to 5, which gives ListBullet3 = -56.
        /// </summary>
        [Binding("List")]
        List = -48,
        [Binding("List Bullet")]
        ListBullet = -49,
        [Binding("List Number")]
        ListNumber = -50,
        [Binding("List 2")]
        List2 = -51,
        [Binding("List 3")]
        List3 = -52,
        [Binding("List 4")]
        List4 = -53,
        [Binding("List 5")]
        List5 = -54,
        [Binding("List Bullet 2")]
        ListBullet2 = -55,
        [Binding("List Bullet 3")]
        ListBullet3 = -56,
        [Binding("List Bullet 4")]
        ListBullet4 = -57,
        [Binding("List Bullet 5")]
        ListBullet5 = -58,
        [Binding("List Number 2")]
        ListNumber2 = -59,
        [Binding("List Number 3")]
        ListNumber3 = -60,
        [Binding("List Number 4")]
        ListNumber4 = -61,
        [Binding("List Number 5")]
        ListNumber5 = -62,
        /// <summary>
        /// Title, Closing and Signature each pair the style name with a " Char" name of the same
        /// wording.
        /// </summary>
        [Binding("Title", "Title Char")]
        Title = -63,
        [Binding("Closing", "Closing Char")]
        Closing = -64,
        [Binding("Signature", "Signature Char")]
        Signature = -65,
        /// <summary>
        /// DefaultParagraphFont has a single name and no " Char" partner, unlike the Body Text
        /// entries around it.
        /// </summary>
        [Binding("Default Paragraph Font")]
        DefaultParagraphFont = -66,
        /// <summary>
        /// The Body Text variants are scattered rather than contiguous. BodyText and BodyTextIndent
        /// are -67 and -68, BodyTextFirstIndent and BodyTextFirstIndent2 are -78 and -79, and
        /// BodyText2, BodyText3, BodyTextIndent2 and BodyTextIndent3 are -81 to -84. A family here
        /// cannot be walked by adding or subtracting a fixed step.
        /// </summary>
        [Binding("Body Text", "Body Text Char")]
        BodyText = -67,
        [Binding("Body Text Indent", "Body Text Indent Char")]
        BodyTextIndent = -68,
        /// <summary>
        /// Unlike the other list families, List Continue keeps its unnumbered form next to its
        /// levels. ListContinue n = -(n+68) for n from 2 to 5, so ListContinue4 = -72, and the bare
        /// ListContinue is -69.
        /// </summary>
        [Binding("List Continue")]
        ListContinue = -69,
        [Binding("List Continue 2")]
        ListContinue2 = -70,
        [Binding("List Continue 3")]
        ListContinue3 = -71,
        [Binding("List Continue 4")]
        ListContinue4 = -72,
        [Binding("List Continue 5")]
        ListContinue5 = -73,
        /// <summary>
        /// MessageHeader, Subtitle and Salutation pair their name with a " Char" name, as Date at
        /// -77 does.
        /// </summary>
        [Binding("Message Header", "Message Header Char")]
        MessageHeader = -74,
        [Binding("Subtitle", "Subtitle Char")]
        Subtitle = -75,
        [Binding("Salutation", "Salutation Char")]
        Salutation = -76,
        [Binding("Date", "Date Char")]
        Date = -77,
        [Binding("Body Text First Indent", "Body Text First Indent Char")]
        BodyTextFirstIndent = -78,
        [Binding("Body Text First Indent 2", "Body Text First Indent 2 Char")]
        BodyTextFirstIndent2 = -79,
        [Binding("Note Heading", "Note Heading Char")]
        NoteHeading = -80,
        [Binding("Body Text 2", "Body Text 2 Char")]
        BodyText2 = -81,
        [Binding("Body Text 3", "Body Text 3 Char")]
        BodyText3 = -82,
        [Binding("Body Text Indent 2", "Body Text Indent 2 Char")]
        BodyTextIndent2 = -83,
        [Binding("Body Text Indent 3", "Body Text Indent 3 Char")]
        BodyTextIndent3 = -84,
        /// <summary>
        /// BlockText and Hyperlink have single names; the next entry's Binding name is written as
        /// one word.
        /// </summary>
        [Binding("Block Text")]
        BlockText = -85,
        [Binding("Hyperlink")]
        Hyperlink = -86,
        /// <summary>
        /// Binding and LookupKey hold the same string, written with no space, unlike Hyperlink just
        /// above. EmailSignature and the three Table 3D effects members also repeat their Binding
        /// name in LookupKey.
        /// </summary>
        [Binding("FollowedHyperlink"), LookupKey("FollowedHyperlink")]
        FollowedHyperlink = -87,
        [Binding("Strong")]
        Strong = -88,
        [Binding("Emphasis")]
        Emphasis = -89,
        [Binding("Document Map", "Document Map Char")]
        DocumentMap = -90,
        [Binding("Plain Text", "Plain Text Char")]
        PlainText = -91,
        /// <summary>
        /// The member name drops the hyphen that appears in both the Binding name and its
        /// LookupKey.
        /// </summary>
        [Binding("E-mail Signature", "E-mail Signature Char"), LookupKey("E-mail Signature")]
        EmailSignature = -92,
        /// <summary>
        /// The first Binding string starts with "HTML", while the " Char" name and LookupKey start
        /// with "z-". The member is named after the "z-" form. ZBottomOfForm at -94 follows the
        /// same pattern.
        /// </summary>
        [Binding("HTML Top of Form", "z-Top of Form Char"), LookupKey("z-Top of Form")]
        ZTopOfForm = -93,
        [Binding("HTML Bottom of Form", "z-Bottom of Form Char"), LookupKey("z-Bottom of Form")]
        ZBottomOfForm = -94,
        /// <summary>
        /// The member name drops the parentheses in the Binding name. The HTML entries that follow
        /// run from -96 to -105.
        /// </summary>
        [Binding("Normal (Web)")]
        NormalWeb = -95,
        [Binding("HTML Acronym")]
        HtmlAcronym = -96,
        /// <summary>
        /// HtmlAddress and HtmlPreformatted (-102) are the only HTML entries with a second " Char"
        /// string; the others in that run have one name.
        /// </summary>
        [Binding("HTML Address", "HTML Address Char")]
        HtmlAddress = -97,
        [Binding("HTML Cite")]
        HtmlCite = -98,
        [Binding("HTML Code")]
        HtmlCode = -99,
        [Binding("HTML Definition")]
        HtmlDefinition = -100,
        [Binding("HTML Keyboard")]
        HtmlKeyboard = -101,
        [Binding("HTML Preformatted", "HTML Preformatted Char")]
        HtmlPreformatted = -102,
        [Binding("HTML Sample")]
        HtmlSample = -103,
        [Binding("HTML Typewriter")]
        HtmlTypewriter = -104,
        [Binding("HTML Variable")]
        HtmlVariable = -105,
        /// <summary>
        /// Binding and LookupKey hold the same two words in opposite order ("Normal Table" against
        /// "Table Normal"). The member name follows LookupKey.
        /// </summary>
        [Binding("Normal Table"), LookupKey("Table Normal")]
        TableNormal = -106,
        [Binding("annotation subject", "Comment Subject Char"), LookupKey("Comment Subject")]
        CommentSubject = -107,
        /// <summary>
        /// NoList at -108 has a single name and comes just before the outline list entries.
        /// </summary>
        [Binding("No List")]
        NoList = -108,
        /// <summary>
        /// For the three outline lists, LookupKey holds numbering pattern text, such as "1 / a /
        /// i", rather than another spelling of the Binding name. The member names follow Binding.
        /// </summary>
        [Binding("Outline List 1"), LookupKey("1 / a / i")]
        OutlineList1 = -109,
        [Binding("Outline List 2"), LookupKey("1 / 1.1 / 1.1.1")]
        OutlineList2 = -110,
        [Binding("Outline List 3"), LookupKey("Article / Section")]
        OutlineList3 = -111,
        /// <summary>
        /// The table families from -112 to -153 are grouped by family, each numbered from 1: Simple
        /// 1 to 3, Classic 1 to 4, Colorful 1 to 3, Columns 1 to 5, Grid 1 to 8, List 1 to 8 and 3D
        /// effects 1 to 3. Within Grid, TableGrid n = -(n+126), so TableGrid1 is -127 and
        /// TableGrid8 is -134.
        /// </summary>
        [Binding("Table Simple 1")]
        TableSimple1 = -112,
        [Binding("Table Simple 2")]
        TableSimple2 = -113,
        [Binding("Table Simple 3")]
        TableSimple3 = -114,
        [Binding("Table Classic 1")]
        TableClassic1 = -115,
        [Binding("Table Classic 2")]
        TableClassic2 = -116,
        [Binding("Table Classic 3")]
        TableClassic3 = -117,
        [Binding("Table Classic 4")]
        TableClassic4 = -118,
        [Binding("Table Colorful 1")]
        TableColorful1 = -119,
        [Binding("Table Colorful 2")]
        TableColorful2 = -120,
        [Binding("Table Colorful 3")]
        TableColorful3 = -121,
        [Binding("Table Columns 1")]
        TableColumns1 = -122,
        [Binding("Table Columns 2")]
        TableColumns2 = -123,
        [Binding("Table Columns 3")]
        TableColumns3 = -124,
        [Binding("Table Columns 4")]
        TableColumns4 = -125,
        [Binding("Table Columns 5")]
        TableColumns5 = -126,
        [Binding("Table Grid 1")]
        TableGrid1 = -127,
        [Binding("Table Grid 2")]
        TableGrid2 = -128,
        [Binding("Table Grid 3")]
        TableGrid3 = -129,
        [Binding("Table Grid 4")]
        TableGrid4 = -130,
        [Binding("Table Grid 5")]
        TableGrid5 = -131,
        [Binding("Table Grid 6")]
        TableGrid6 = -132,
        [Binding("Table Grid 7")]
        TableGrid7 = -133,
        [Binding("Table Grid 8")]
        TableGrid8 = -134,
        [Binding("Table List 1")]
        TableList1 = -135,
        [Binding("Table List 2")]
        TableList2 = -136,
        [Binding("Table List 3")]
        TableList3 = -137,
        [Binding("Table List 4")]
        TableList4 = -138,
        [Binding("Table List 5")]
        TableList5 = -139,
        [Binding("Table List 6")]
        TableList6 = -140,
        [Binding("Table List 7")]
        TableList7 = -141,
        [Binding("Table List 8")]
        TableList8 = -142,
        /// <summary>
        /// LookupKey repeats the Binding string exactly. The member name capitalises "Effects"
        /// while both strings keep "effects" in lower case.
        /// </summary>
        [Binding("Table 3D effects 1"), LookupKey("Table 3D effects 1")]
        Table3DEffects1 = -143,
        [Binding("Table 3D effects 2"), LookupKey("Table 3D effects 2")]
        Table3DEffects2 = -144,
        [Binding("Table 3D effects 3"), LookupKey("Table 3D effects 3")]
        Table3DEffects3 = -145,
        /// <summary>
        /// Contemporary, Elegant and Professional are single unnumbered names, after which Subtle 1
        /// and 2 and Web 1 to 3 close the run at -153.
        /// </summary>
        [Binding("Table Contemporary")]
        TableContemporary = -146,
        [Binding("Table Elegant")]
        TableElegant = -147,
        [Binding("Table Professional")]
        TableProfessional = -148,
        [Binding("Table Subtle 1")]
        TableSubtle1= -149,
        [Binding("Table Subtle 2")]
        TableSubtle2 = -150,
        [Binding("Table Web 1")]
        TableWeb1 = -151,
        [Binding("Table Web 2")]
        TableWeb2 = -152,
        [Binding("Table Web 3")]
        TableWeb3 = -153,
        /// <summary>
        /// BalloonText returns to the name-plus-" Char" pairing used by text styles.
        /// </summary>
        [Binding("Balloon Text", "Balloon Text Char")]
        BalloonText = -154,
        /// <summary>
        /// TableGrid (-155) is a separate member from TableGrid1 to TableGrid8 (-127 to -134). Its
        /// Binding name has no number, so it does not collide with "Table Grid 1".
        /// </summary>
        [Binding("Table Grid")]
        TableGrid = -155,
        [Binding("Table Theme")]
        TableTheme = -156,
        /// <summary>
        /// PlaceholderText and NoSpacing have single names and come before the accent table sets.
        /// </summary>
        [Binding("Placeholder Text")]
        PlaceholderText = -157,
        [Binding("No Spacing")]
        NoSpacing = -158,
        /// <summary>
        /// These fourteen names from -159 to -172 are the base set. Each accent block below repeats
        /// them in the same order with an accent number appended.
        /// </summary>
        [Binding("Light Shading")]
        LightShading = -159,
        [Binding("Light List")]
        LightList = -160,
        [Binding("Light Grid")]
        LightGrid = -161,
        [Binding("Medium Shading 1")]
        MediumShading1 = -162,
        [Binding("Medium Shading 2")]
        MediumShading2 = -163,
        [Binding("Medium List 1")]
        MediumList1 = -164,
        [Binding("Medium List 2")]
        MediumList2 = -165,
        [Binding("Medium Grid 1")]
        MediumGrid1 = -166,
        [Binding("Medium Grid 2")]
        MediumGrid2 = -167,
        [Binding("Medium Grid 3")]
        MediumGrid3 = -168,
        [Binding("Dark List")]
        DarkList = -169,
        [Binding("Colorful Shading")]
        ColorfulShading = -170,
        [Binding("Colorful List")]
        ColorfulList = -171,
        [Binding("Colorful Grid")]
        ColorfulGrid = -172,
        /// <summary>
        /// The Accent 1 block is not contiguous. Its first six entries take -173 to -178. Revision,
        /// ListParagraph, Quote and IntenseQuote then take -179 to -182, and the remaining eight
        /// Accent 1 entries resume at -183 and run to -190. So MediumList2Accent1 is -183, not
        /// -179.
        /// </summary>
        [Binding("Light Shading Accent 1")]
        LightShadingAccent1 = -173,
        [Binding("Light List Accent 1")]
        LightListAccent1 = -174,
        [Binding("Light Grid Accent 1")]
        LightGridAccent1 = -175,
        [Binding("Medium Shading 1 Accent 1")]
        MediumShading1Accent1 = -176,
        [Binding("Medium Shading 2 Accent 1")]
        MediumShading2Accent1 = -177,
        [Binding("Medium List 1 Accent 1")]
        MediumList1Accent1 = -178,
        /// <summary>
        /// These four non-table entries sit inside the Accent 1 block. Quote and IntenseQuote carry
        /// a " Char" name, while Revision and ListParagraph do not.
        /// </summary>
        [Binding("Revision")]
        Revision = -179,
        [Binding("List Paragraph")]
        ListParagraph = -180,
        [Binding("Quote", "Quote Char")]
        Quote = -181,
        [Binding("Intense Quote", "Intense Quote Char")]
        IntenseQuote = -182,
        [Binding("Medium List 2 Accent 1")]
        MediumList2Accent1 = -183,
        [Binding("Medium Grid 1 Accent 1")]
        MediumGrid1Accent1 = -184,
        [Binding("Medium Grid 2 Accent 1")]
        MediumGrid2Accent1 = -185,
        [Binding("Medium Grid 3 Accent 1")]
        MediumGrid3Accent1 = -186,
        [Binding("Dark List Accent 1")]
        DarkListAccent1 = -187,
        [Binding("Colorful Shading Accent 1")]
        ColorfulShadingAccent1 = -188,
        [Binding("Colorful List Accent 1")]
        ColorfulListAccent1 = -189,
        [Binding("Colorful Grid Accent 1")]
        ColorfulGridAccent1 = -190,
        /// <summary>
        /// From Accent 2 on, each accent block is fourteen contiguous values, starting at -191 -
        /// 14(k-2) for accent k: Accent 4 starts at -219 and Accent 6 at -247. A name's offset
        /// inside the block equals its offset in the base set at -159. DarkList has offset 10
        /// (-169), so DarkListAccent3 = -205 - 10 = -215.
        /// </summary>
        [Binding("Light Shading Accent 2")]
        LightShadingAccent2 = -191,
        [Binding("Light List Accent 2")]
        LightListAccent2 = -192,
        [Binding("Light Grid Accent 2")]
        LightGridAccent2 = -193,
        [Binding("Medium Shading 1 Accent 2")]
        MediumShading1Accent2 = -194,
        [Binding("Medium Shading 2 Accent 2")]
        MediumShading2Accent2 = -195,
        [Binding("Medium List 1 Accent 2")]
        MediumList1Accent2 = -196,
        [Binding("Medium List 2 Accent 2")]
        MediumList2Accent2 = -197,
        [Binding("Medium Grid 1 Accent 2")]
        MediumGrid1Accent2 = -198,
        [Binding("Medium Grid 2 Accent 2")]
        MediumGrid2Accent2 = -199,
        [Binding("Medium Grid 3 Accent 2")]
        MediumGrid3Accent2 = -200,
        [Binding("Dark List Accent 2")]
        DarkListAccent2 = -201,
        [Binding("Colorful Shading Accent 2")]
        ColorfulShadingAccent2 = -202,
        [Binding("Colorful List Accent 2")]
        ColorfulListAccent2 = -203,
        [Binding("Colorful Grid Accent 2")]
        ColorfulGridAccent2 = -204,
        [Binding("Light Shading Accent 3")]
        LightShadingAccent3 = -205,
        [Binding("Light List Accent 3")]
        LightListAccent3 = -206,
        [Binding("Light Grid Accent 3")]
        LightGridAccent3 = -207,
        [Binding("Medium Shading 1 Accent 3")]
        MediumShading1Accent3 = -208,
        [Binding("Medium Shading 2 Accent 3")]
        MediumShading2Accent3 = -209,
        [Binding("Medium List 1 Accent 3")]
        MediumList1Accent3 = -210,
        [Binding("Medium List 2 Accent 3")]
        MediumList2Accent3 = -211,
        [Binding("Medium Grid 1 Accent 3")]
        MediumGrid1Accent3 = -212,
        [Binding("Medium Grid 2 Accent 3")]
        MediumGrid2Accent3 = -213,
        [Binding("Medium Grid 3 Accent 3")]
        MediumGrid3Accent3 = -214,
        [Binding("Dark List Accent 3")]
        DarkListAccent3 = -215,
        [Binding("Colorful Shading Accent 3")]
        ColorfulShadingAccent3 = -216,
        [Binding("Colorful List Accent 3")]
        ColorfulListAccent3 = -217,
        [Binding("Colorful Grid Accent 3")]
        ColorfulGridAccent3 = -218,
        /// <summary>
        /// The Accent 4 block runs from -219 to -232 and keeps the base order, so
        /// ColorfulGridAccent4, the last entry, is -232.
        /// </summary>
        [Binding("Light Shading Accent 4")]
        LightShadingAccent4 = -219,
        [Binding("Light List Accent 4")]
        LightListAccent4 = -220,
        [Binding("Light Grid Accent 4")]
        LightGridAccent4 = -221,
        [Binding("Medium Shading 1 Accent 4")]
        MediumShading1Accent4 = -222,
        [Binding("Medium Shading 2 Accent 4")]
        MediumShading2Accent4 = -223,
        [Binding("Medium List 1 Accent 4")]
        MediumList1Accent4 = -224,
        [Binding("Medium List 2 Accent 4")]
        MediumList2Accent4 = -225,
        [Binding("Medium Grid 1 Accent 4")]
        MediumGrid1Accent4 = -226,
        [Binding("Medium Grid 2 Accent 4")]
        MediumGrid2Accent4 = -227,
        [Binding("Medium Grid 3 Accent 4")]
        MediumGrid3Accent4 = -228,
        [Binding("Dark List Accent 4")]
        DarkListAccent4 = -229,
        [Binding("Colorful Shading Accent 4")]
        ColorfulShadingAccent4 = -230,
        [Binding("Colorful List Accent 4")]
        ColorfulListAccent4 = -231,
        [Binding("Colorful Grid Accent 4")]
        ColorfulGridAccent4 = -232,
        [Binding("Light Shading Accent 5")]
        LightShadingAccent5 = -233,
        [Binding("Light List Accent 5")]
        LightListAccent5 = -234,
        [Binding("Light Grid Accent 5")]
        LightGridAccent5 = -235,
        [Binding("Medium Shading 1 Accent 5")]
        MediumShading1Accent5 = -236,
        [Binding("Medium Shading 2 Accent 5")]
        MediumShading2Accent5 = -237,
        [Binding("Medium List 1 Accent 5")]
        MediumList1Accent5 = -238,
        [Binding("Medium List 2 Accent 5")]
        MediumList2Accent5 = -239,
        [Binding("Medium Grid 1 Accent 5")]
        MediumGrid1Accent5 = -240,
        [Binding("Medium Grid 2 Accent 5")]
        MediumGrid2Accent5 = -241,
        [Binding("Medium Grid 3 Accent 5")]
        MediumGrid3Accent5 = -242,
        [Binding("Dark List Accent 5")]
        DarkListAccent5 = -243,
        [Binding("Colorful Shading Accent 5")]
        ColorfulShadingAccent5 = -244,
        [Binding("Colorful List Accent 5")]
        ColorfulListAccent5 = -245,
        [Binding("Colorful Grid Accent 5")]
        ColorfulGridAccent5 = -246,
        /// <summary>
        /// The Accent 6 block runs from -247 to -260, ending the accent sets.
        /// </summary>
        [Binding("Light Shading Accent 6")]
        LightShadingAccent6 = -247,
        [Binding("Light List Accent 6")]
        LightListAccent6 = -248,
        [Binding("Light Grid Accent 6")]
        LightGridAccent6 = -249,
        [Binding("Medium Shading 1 Accent 6")]
        MediumShading1Accent6 = -250,
        [Binding("Medium Shading 2 Accent 6")]
        MediumShading2Accent6 = -251,
        [Binding("Medium List 1 Accent 6")]
        MediumList1Accent6 = -252,
        [Binding("Medium List 2 Accent 6")]
        MediumList2Accent6 = -253,
        [Binding("Medium Grid 1 Accent 6")]
        MediumGrid1Accent6 = -254,
        [Binding("Medium Grid 2 Accent 6")]
        MediumGrid2Accent6 = -255,
        [Binding("Medium Grid 3 Accent 6")]
        MediumGrid3Accent6 = -256,
        [Binding("Dark List Accent 6")]
        DarkListAccent6 = -257,
        [Binding("Colorful Shading Accent 6")]
        ColorfulShadingAccent6 = -258,
        [Binding("Colorful List Accent 6")]
        ColorfulListAccent6 = -259,
        [Binding("Colorful Grid Accent 6")]
        ColorfulGridAccent6 = -260,
        /// <summary>
        /// The emphasis, reference, title, bibliography and TOC heading entries from -261 to -267
        /// each have a single name.
        /// </summary>
        [Binding("Subtle Emphasis")]
        SubtleEmphasis = -261,
        [Binding("Intense Emphasis")]
        IntenseEmphasis = -262,
        [Binding("Subtle Reference")]
        SubtleReference = -263,
        [Binding("Intense Reference")]
        IntenseReference = -264,
        [Binding("Book Title")]
        BookTitle = -265,
        [Binding("Bibliography")]
        Bibliography = -266,
        /// <summary>
        /// TocHeading uses the upper-case "TOC" in Binding and has no LookupKey. Toc1 to Toc9
        /// instead use lower case in Binding with an upper-case LookupKey.
        /// </summary>
        [Binding("TOC Heading")]
        TocHeading = -267,
        /// <summary>
        /// PlainTable n = -(n+267) for n from 1 to 5, so PlainTable1 is -268 and PlainTable5 is
        /// -272.
        /// </summary>
        [Binding("Plain Table 1")]
        PlainTable1 = -268,
        [Binding("Plain Table 2")]
        PlainTable2 = -269,
        [Binding("Plain Table 3")]
        PlainTable3 = -270,
        [Binding("Plain Table 4")]
        PlainTable4 = -271,
        [Binding("Plain Table 5")]
        PlainTable5 = -272,
        [Binding("Grid Table Light")]
        GridTableLight = 273,
        /// <summary>
        /// The seven base grid table variants use fixed suffixes: 1 is Light, 5 is Dark, and 6 and
        /// 7 are Colorful, while 2 to 4 have none. Base variant v is -(273+v), so GridTable4 is
        /// -277.
        /// </summary>
        [Binding("Grid Table 1 Light")]
        GridTable1Light = -274,
        [Binding("Grid Table 2")]
        GridTable2 = -275,
        [Binding("Grid Table 3")]
        GridTable3 = -276,
        [Binding("Grid Table 4")]
        GridTable4 = -277,
        [Binding("Grid Table 5 Dark")]
        GridTable5Dark = -278,
        [Binding("Grid Table 6 Colorful")]
        GridTable6Colorful = -279,
        [Binding("Grid Table 7 Colorful")]
        GridTable7Colorful = -280,
        /// <summary>
        /// Grid table variant v for accent k has the value -280 - 7(k-1) - v. For example,
        /// GridTable4Accent3 = -280 - 14 - 4 = -298, and GridTable7ColorfulAccent6 = -280 - 35 - 7
        /// = -322.
        /// </summary>
        [Binding("Grid Table 1 Light Accent 1")]
        GridTable1LightAccent1 = -281,
        [Binding("Grid Table 2 Accent 1")]
        GridTable2Accent1 = -282,
        [Binding("Grid Table 3 Accent 1")]
        GridTable3Accent1 = -283,
        [Binding("Grid Table 4 Accent 1")]
        GridTable4Accent1 = -284,
        [Binding("Grid Table 5 Dark Accent 1")]
        GridTable5DarkAccent1 = -285,
        [Binding("Grid Table 6 Colorful Accent 1")]
        GridTable6ColorfulAccent1 = -286,
        [Binding("Grid Table 7 Colorful Accent 1")]
        GridTable7ColorfulAccent1 = -287,
        [Binding("Grid Table 1 Light Accent 2")]
        GridTable1LightAccent2 = -288,
        [Binding("Grid Table 2 Accent 2")]
        GridTable2Accent2 = -289,
        [Binding("Grid Table 3 Accent 2")]
        GridTable3Accent2 = -290,
        [Binding("Grid Table 4 Accent 2")]
        GridTable4Accent2 = -291,
        [Binding("Grid Table 5 Dark Accent 2")]
        GridTable5DarkAccent2 = -292,
        [Binding("Grid Table 6 Colorful Accent 2")]
        GridTable6ColorfulAccent2 = -293,
        [Binding("Grid Table 7 Colorful Accent 2")]
        GridTable7ColorfulAccent2 = -294,
        [Binding("Grid Table 1 Light Accent 3")]
        GridTable1LightAccent3 = -295,
        [Binding("Grid Table 2 Accent 3")]
        GridTable2Accent3 = -296,
        [Binding("Grid Table 3 Accent 3")]
        GridTable3Accent3 = -297,
        [Binding("Grid Table 4 Accent 3")]
        GridTable4Accent3 = -298,
        [Binding("Grid Table 5 Dark Accent 3")]
        GridTable5DarkAccent3 = -299,
        [Binding("Grid Table 6 Colorful Accent 3")]
        GridTable6ColorfulAccent3 = -300,
        [Binding("Grid Table 7 Colorful Accent 3")]
        GridTable7ColorfulAccent3 = -301,
        [Binding("Grid Table 1 Light Accent 4")]
        GridTable1LightAccent4 = -302,
        [Binding("Grid Table 2 Accent 4")]
        GridTable2Accent4 = -303,
        [Binding("Grid Table 3 Accent 4")]
        GridTable3Accent4 = -304,
        [Binding("Grid Table 4 Accent 4")]
        GridTable4Accent4 = -305,
        [Binding("Grid Table 5 Dark Accent 4")]
        GridTable5DarkAccent4 = -306,
        [Binding("Grid Table 6 Colorful Accent 4")]
        GridTable6ColorfulAccent4 = -307,
        [Binding("Grid Table 7 Colorful Accent 4")]
        GridTable7ColorfulAccent4 = -308,
        [Binding("Grid Table 1 Light Accent 5")]
        GridTable1LightAccent5 = -309,
        [Binding("Grid Table 2 Accent 5")]
        GridTable2Accent5 = -310,
        [Binding("Grid Table 3 Accent 5")]
        GridTable3Accent5 = -311,
        [Binding("Grid Table 4 Accent 5")]
        GridTable4Accent5 = -312,
        [Binding("Grid Table 5 Dark Accent 5")]
        GridTable5DarkAccent5 = -313,
        [Binding("Grid Table 6 Colorful Accent 5")]
        GridTable6ColorfulAccent5 = -314,
        [Binding("Grid Table 7 Colorful Accent 5")]
        GridTable7ColorfulAccent5 = -315,
        [Binding("Grid Table 1 Light Accent 6")]
        GridTable1LightAccent6 = -316,
        [Binding("Grid Table 2 Accent 6")]
        GridTable2Accent6 = -317,
        [Binding("Grid Table 3 Accent 6")]
        GridTable3Accent6 = -318,
        [Binding("Grid Table 4 Accent 6")]
        GridTable4Accent6 = -319,
        [Binding("Grid Table 5 Dark Accent 6")]
        GridTable5DarkAccent6 = -320,
        [Binding("Grid Table 6 Colorful Accent 6")]
        GridTable6ColorfulAccent6 = -321,
        [Binding("Grid Table 7 Colorful Accent 6")]
        GridTable7ColorfulAccent6 = -322,
        /// <summary>
        /// The list tables reuse the grid table layout: base variant v is -(322+v), so ListTable3
        /// is -325. Accent k variant v is -329 - 7(k-1) - v, so ListTable5DarkAccent4 = -329 - 21 -
        /// 5 = -355.
        /// </summary>
        [Binding("List Table 1 Light")]
        ListTable1Light = -323,
        [Binding("List Table 2")]
        ListTable2 = -324,
        [Binding("List Table 3")]
        ListTable3 = -325,
        [Binding("List Table 4")]
        ListTable4 = -326,
        [Binding("List Table 5 Dark")]
        ListTable5Dark = -327,
        [Binding("List Table 6 Colorful")]
        ListTable6Colorful = -328,
        [Binding("List Table 7 Colorful")]
        ListTable7Colorful = -329,
        [Binding("List Table 1 Light Accent 1")]
        ListTable1LightAccent1 = -330,
        [Binding("List Table 2 Accent 1")]
        ListTable2Accent1 = -331,
        [Binding("List Table 3 Accent 1")]
        ListTable3Accent1 = -332,
        [Binding("List Table 4 Accent 1")]
        ListTable4Accent1 = -333,
        [Binding("List Table 5 Dark Accent 1")]
        ListTable5DarkAccent1 = -334,
        [Binding("List Table 6 Colorful Accent 1")]
        ListTable6ColorfulAccent1 = -335,
        [Binding("List Table 7 Colorful Accent 1")]
        ListTable7ColorfulAccent1 = -336,
        [Binding("List Table 1 Light Accent 2")]
        ListTable1LightAccent2 = -337,
        [Binding("List Table 2 Accent 2")]
        ListTable2Accent2 = -338,
        [Binding("List Table 3 Accent 2")]
        ListTable3Accent2 = -339,
        [Binding("List Table 4 Accent 2")]
        ListTable4Accent2 = -340,
        [Binding("List Table 5 Dark Accent 2")]
        ListTable5DarkAccent2 = -341,
        [Binding("List Table 6 Colorful Accent 2")]
        ListTable6ColorfulAccent2 = -342,
        [Binding("List Table 7 Colorful Accent 2")]
        ListTable7ColorfulAccent2 = -343,
        [Binding("List Table 1 Light Accent 3")]
        ListTable1LightAccent3 = -344,
        [Binding("List Table 2 Accent 3")]
        ListTable2Accent3 = -345,
        [Binding("List Table 3 Accent 3")]
        ListTable3Accent3 = -346,
        [Binding("List Table 4 Accent 3")]
        ListTable4Accent3 = -347,
        [Binding("List Table 5 Dark Accent 3")]
        ListTable5DarkAccent3 = -348,
        [Binding("List Table 6 Colorful Accent 3")]
        ListTable6ColorfulAccent3 = -349,
        [Binding("List Table 7 Colorful Accent 3")]
        ListTable7ColorfulAccent3 = -350,
        [Binding("List Table 1 Light Accent 4")]
        ListTable1LightAccent4 = -351,
        [Binding("List Table 2 Accent 4")]
        ListTable2Accent4 = -352,
        [Binding("List Table 3 Accent 4")]
        ListTable3Accent4 = -353,
        [Binding("List Table 4 Accent 4")]
        ListTable4Accent4 = -354,
        [Binding("List Table 5 Dark Accent 4")]
        ListTable5DarkAccent4 = -355,
        [Binding("List Table 6 Colorful Accent 4")]
        ListTable6ColorfulAccent4 = -356,
        [Binding("List Table 7 Colorful Accent 4")]
        ListTable7ColorfulAccent4 = -357,
        [Binding("List Table 1 Light Accent 5")]
        ListTable1LightAccent5 = -358,
        [Binding("List Table 2 Accent 5")]
        ListTable2Accent5 = -359,
        [Binding("List Table 3 Accent 5")]
        ListTable3Accent5 = -360,
        [Binding("List Table 4 Accent 5")]
        ListTable4Accent5 = -361,
        [Binding("List Table 5 Dark Accent 5")]
        ListTable5DarkAccent5 = -362,
        [Binding("List Table 6 Colorful Accent 5")]
        ListTable6ColorfulAccent5 = -363,
        [Binding("List Table 7 Colorful Accent 5")]
        ListTable7ColorfulAccent5 = -364,
        [Binding("List Table 1 Light Accent 6")]
        ListTable1LightAccent6 = -365,
        [Binding("List Table 2 Accent 6")]
        ListTable2Accent6 = -366,
        [Binding("List Table 3 Accent 6")]
        ListTable3Accent6 = -367,
        [Binding("List Table 4 Accent 6")]
        ListTable4Accent6 = -368,
        [Binding("List Table 5 Dark Accent 6")]
        ListTable5DarkAccent6 = -369,
        [Binding("List Table 6 Colorful Accent 6")]
        ListTable6ColorfulAccent6 = -370,
        [Binding("List Table 7 Colorful Accent 6")]
        ListTable7ColorfulAccent6 = -371,
        /// <summary>
        /// Mention, SmartHyperlink, Hashtag and UnresolvedMention take -372 to -375, the last
        /// values of the downward run.
        /// </summary>
        [Binding("Mention")]
        Mention = -372,
        [Binding("Smart Hyperlink")]
        SmartHyperlink = -373,
        [Binding("Hashtag")]
        Hashtag = -374,
        [Binding("Unresolved Mention")]
        UnresolvedMention = -375,
        /// <summary>
        /// User stands apart at -4094, leaving -376 to -4093 free. A member appended after
        /// UnresolvedMention can take -376 onward without meeting this value, as long as it stays
        /// above -4094.
        /// </summary>
        [Binding("User")]
        User = -4094,

    }
}
