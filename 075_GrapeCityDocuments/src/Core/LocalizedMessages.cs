/*
 * Exposes localized text to the rest of the assembly by forwarding to members of
 * GrapeCity.Documents.Word.Localization.Strings under numbered names. Most entries are read-only
 * properties whose getters read their Strings member on every access, so each read returns
 * whatever Strings gives at that moment. The Label entries and BlockTagsMismatchMessage are
 * instead static fields, filled once when the class's static fields are initialized. Two
 * properties apply string.Format with fixed literal arguments, and FormatMessage fills a
 * caller-supplied format with the calling member's name plus up to two arguments. No mutable state
 * is shared between members, and no call order is required.
 */
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Static and internal, so no instance ever exists and only code inside this assembly, or an
    /// assembly it grants access to, can reach these members. The numeric suffixes follow
    /// declaration order and carry no other meaning. Callers refer to entries by these identifiers,
    /// so renaming or renumbering an existing entry breaks every reference to it. A new entry can
    /// take the next free number in its series without affecting the others.
    /// </summary>
    internal static class LocalizedMessages
    {

    /// <summary>
    /// Like every MessageNNN property in this class, this getter has no backing field and does no
    /// null check or formatting. It hands back the Strings value as is, so any placeholders in that
    /// text are left for the caller to fill.
    /// </summary>
    public static string Message001 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidParentContentException;}
    }
        /// <summary>
        /// Message002 to Message004 read the Strings members named for bad range, insert and split
        /// positions. This class only supplies the text; the position check that decides to use it
        /// is made by the caller.
        /// </summary>
        public static string Message002 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidRangePositionException;}
    }
        public static string Message003 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidInsertPositionException;}
    }
        public static string Message004 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidSplitPositionException;}
    }
        /// <summary>
        /// Reading this property twice calls into Strings twice, because nothing is cached here. A
        /// caller that needs the text several times can keep it in a local, and the result is
        /// unchanged as long as Strings returns the same value between the reads.
        /// </summary>
        public static string Message005 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ContentNotSplittableException;}
    }
        public static string Message006 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ContentChildlessException;}
    }
        public static string Message007 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ContentMarkDeleteException;}
    }
        public static string Message008 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidInsertLocationToSplitException;}
    }
        public static string Message009 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidChildForSplitException;}
    }
        /// <summary>
        /// Message010 and Message011 come from two separate Strings members, so each text can be
        /// changed in the resources without touching the other. The two are not folded into one
        /// shared entry.
        /// </summary>
        public static string Message010 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DocumentPropertyAlreadyExistsException;}
    }
        public static string Message011 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DocumentVariableAlreadyExistsException;}
    }
        public static string Message012 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.PropertyMustBeZeroOrPositiveException;}
    }
        /// <summary>
        /// Message014 through Message025 read Strings members whose names refer to style
        /// operations, such as empty or duplicate names, deleting or renaming built-in styles, and
        /// base-style loops and types. Where an entry sits in this class has no effect on its
        /// value; only the Strings member named in the getter does.
        /// </summary>
        public static string Message013 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NotSolidColorException;}
    }
        public static string Message014 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.EmptyStyleNameException;}
    }
        public static string Message015 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.StyleNameAlreadyExiststException;}
    }
        public static string Message016 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.IsUserStyleException;}
    }
        public static string Message017 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.StyleIdAlreadyExistsException;}
    }
        public static string Message018 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultStyleIsNullException;}
    }
        public static string Message019 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DeleteBuiltInStyleException;}
    }
        public static string Message020 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidPropertyStyleTypeException;}
    }
        public static string Message021 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidPropertyStyleTypesException;}
    }
        public static string Message022 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.RenameBuiltInStyleException;}
    }
        public static string Message023 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.LoopBaseStyleException;}
    }
        public static string Message024 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidBaseStyleTypeException;}
    }
        /// <summary>
        /// Message026 through Message032 read the Strings members named for argument and property
        /// range checks. Whether their texts contain placeholders for bounds is decided in Strings,
        /// not here. A caller that wants limits in the message has to format the returned value
        /// itself.
        /// </summary>
        public static string Message025 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.BaseStyleListTypeException;}
    }
        public static string Message026 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentMustBeZeroOrPositiveException;}
    }
        public static string Message027 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentMustBeBetweenException;}
    }
        public static string Message028 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentMustBeLessException;}
    }
        public static string Message029 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.MaxCountOfColumnsIsExceededException;}
    }
        public static string Message030 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentMustBeGreaterOrEqualsExeption;}
    }
        public static string Message031 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.PropertyMustBeGreaterOrEqualsExeption;}
    }
        public static string Message032 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.PropertyMustBeBetweenException;}
    }
        /// <summary>
        /// Message033 and Message034 cover tab stops; both are plain pass-through getters, with no
        /// knowledge of which tab stop triggered them.
        /// </summary>
        public static string Message033 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DeleteInheritedTabStopException;}
    }
        public static string Message034 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.TabStopAlreadyExistsException;}
    }
        public static string Message035 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidArgumentStyleTypeException;}
    }
        /// <summary>
        /// Message036 through Message039 read Strings members named for list templates. They sit
        /// right after the style entries but are separate members, so list-template texts can
        /// change independently of style texts.
        /// </summary>
        public static string Message036 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.EmptyListTemplateNameException;}
    }
        public static string Message037 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ListTemplateNameAlreadyExiststException;}
    }
        public static string Message038 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.IsDefinitionListTemplateException;}
    }
        public static string Message039 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.IsBuiltInStyleListTemplateException;}
    }
        public static string Message040 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InlineWrapTypeException;}
    }
        public static string Message041 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.IsNotPictureBulletImageDataException;}
    }
        public static string Message042 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NotLocalFileException;}
    }
        public static string Message043 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentNullOrWhiteSpaceException;}
    }
        /// <summary>
        /// Message044 through Message047 read the Strings members named for section operations,
        /// such as sections outside the main body, deleting a lone section, and merging the first
        /// or last section. The getters carry no section state; the caller decides which case
        /// applies.
        /// </summary>
        public static string Message044 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.SectionNotInMainBodyException;}
    }
        public static string Message045 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DeleteLonelySectionException;}
    }
        public static string Message046 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.MergeFirstSectionException;}
    }
        public static string Message047 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.MergeLastSectionException;}
    }
        public static string Message048 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ContentNotCloneableException;}
    }
        public static string Message049 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.PropertyIsReadOnlyException;}
    }
        public static string Message050 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.PropertyNullOrWhiteSpaceException;}
    }
        /// <summary>
        /// Message051 through Message057 read Strings members named for table, row and cell errors.
        /// Each one returns only the text, so adding row or cell details to a message has to be
        /// done where it is thrown.
        /// </summary>
        public static string Message051 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidParentTableException;}
    }
        public static string Message052 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidTableSplitRowLocationException;}
    }
        public static string Message053 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidTableSplitLocationException;}
    }
        public static string Message054 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InsertRowRangeHasNoTableException;}
    }
        public static string Message055 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidParentRowException;}
    }
        public static string Message056 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InsertCellRangeHasNoTableException;}
    }
        public static string Message057 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.CellIdAlreadyExistsException;}
    }
        /// <summary>
        /// Message058 through Message061 read Strings members named for complex fields, comment
        /// paragraph ids and bookmark names. Each property is independent of the others and of any
        /// document instance.
        /// </summary>
        public static string Message058 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidParentComplexFieldException;}
    }
        public static string Message059 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.MaxParagraphIdInCommentExceededException;}
    }
        public static string Message060 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.CommentParagraphIdAlreadyExistsException;}
    }
        public static string Message061 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.BookmarkNameAlreadyExiststException;}
    }
        public static string Message062 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ParentContentNotSplittableException;}
    }
        public static string Message063 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidParentContentExtendedException;}
    }
        public static string Message064 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InsertPositionOutsideBodyException;}
    }
        /// <summary>
        /// Message064 through Message068 read the Strings members named for insert positions
        /// relative to the body, sections, section breaks and tables.
        /// </summary>
        public static string Message065 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InsertBetweenSectionsException;}
    }
        public static string Message066 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InsertInsideSectionException;}
    }
        public static string Message067 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.SectionBreakAlreadyExistsException;}
    }
        public static string Message068 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.SectionBreakInTableException;}
    }
        /// <summary>
        /// Message069 through Message076, and later Message087 through Message095, read Strings
        /// members named for content control checks. They are split across two ranges of numbers
        /// only because of declaration order; nothing groups them in code.
        /// </summary>
        public static string Message069 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidControlContentTypeException;}
    }
        public static string Message070 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidXmlMappingTypeException;}
    }
        public static string Message071 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.UnsupportedContentControlTypeException;}
    }
        public static string Message072 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidParentContentControlLevelException;}
    }
        public static string Message073 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidBuildingBlockPlaceholderTypeException;}
    }
        public static string Message074 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NotInlineLevelContentControlException;}
    }
        public static string Message075 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NotRowLevelContentControlException;}
    }
        public static string Message076 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.RepeatingSectionItemOutsideRepeatingSectionException;}
    }
        public static string Message077 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.RemoveBuiltInCustomXmlPartException;}
    }
        public static string Message078 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.CustomXmlPartAlreadyExistsException;}
    }
        public static string Message079 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.BulletListPropertyException;}
    }
        public static string Message080 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.BulletListOneCharException;}
    }
        /// <summary>
        /// Message081, Message082 and Message096 through Message098 read Strings members named for
        /// expression handling, such as non-member or non-property expressions and expressions that
        /// cannot be compiled.
        /// </summary>
        public static string Message081 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NotMemberExpressionException;}
    }
        public static string Message082 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.MemberNotFoundException;}
    }
        public static string Message083 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NotXmlMappingPropertyException;}
    }
        public static string Message084 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidNodeTypeForXpathException;}
    }
        public static string Message085 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DetachedNodeForXpathException;}
    }
        public static string Message086 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidParentNodeForXpathException;}
    }
        public static string Message087 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidContentControlChildException;}
    }
        public static string Message088 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidContentControlChildControlException;}
    }
        public static string Message089 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidContentControlLevelChildException;}
    }
        public static string Message090 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidContentControlSingleChildException;}
    }
        public static string Message091 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidSinglelineContentControlSingleChildException;}
    }
        public static string Message092 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidContentControlSingleCharException;}
    }
        public static string Message093 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidContentControlParentChildException;}
    }
        public static string Message094 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidMulilineContentControlParentChildException;}
    }
        public static string Message095 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidContentControlLevelParentChildException;}
    }
        public static string Message096 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NotPropertyExpressionException;}
    }
        public static string Message097 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NotPublicPropertyExpressionException;}
    }
        public static string Message098 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.CannotCompileExpressionException;}
    }
        public static string Message099 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NestedShapePropertyException;}
    }
        public static string Message100 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.UnsupportedMethodException;}
    }
        /// <summary>
        /// Message101 and Message102 read two distinct Strings members about copying complex
        /// fields; which one a caller picks is decided outside this class.
        /// </summary>
        public static string Message101 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ComplexFieldCopyUnknownException;}
    }
        public static string Message102 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ComplexFieldCopyUnknownFCException;}
    }
        public static string Message103 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.IllegalMoveDestinationRangeException;}
    }
        public static string Message104 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.CommentAlreadyRegisteredException;}
    }
        public static string Message105 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.TextFrameAlreadyExistsException;}
    }
        public static string Message106 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.LinkedTextFrameAlreadyExistsException;}
    }
        public static string Message107 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentBelongsToAnotherBodyException;}
    }
        public static string Message108 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentGreaterThenCollectionCountException;}
    }
        public static string Message109 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultParagraphStyleChangeException;}
    }
        public static string Message110 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultTableStyleChangeException;}
    }
        public static string Message111 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultListStyleChangeException;}
    }
        /// <summary>
        /// Message112 through Message115 read Strings members named for URIs, image codecs, body
        /// content types and character sets. These are pass-through getters like the rest.
        /// </summary>
        public static string Message112 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.MalformedUriFoundException;}
    }
        public static string Message113 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.AbsentImageCodecException;}
    }
        public static string Message114 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.BodyDoNotSupportContentTypeException;}
    }
        public static string Message115 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidCharSetException;}
    }
        /// <summary>
        /// Message116 is a property read on every access. Label101 further down, whose Strings name
        /// also mentions reading mode, is a field fixed at type initialization, so the two can
        /// differ in when their text is fetched.
        /// </summary>
        public static string Message116 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InReadingModeException;}
    }
        public static string Message117 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FontInfoAlreadyExistsException;}
    }
        public static string Message118 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidCharactersException;}
    }
        public static string Message119 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ItemAlreadyExistsException;}
    }
        public static string Message120 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.EmbeddedFontAlreadyExistsException;}
    }
        public static string Message121 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentNullOrEmptyException;}
    }
        public static string Message122 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ObfuscatedDataLengthException;}
    }
        /// <summary>
        /// Message123 and Message124 read separate Strings members for item counts that are too
        /// large and too small. Callers supply the actual count themselves if the text has room for
        /// it.
        /// </summary>
        public static string Message123 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ItemsCountGreaterException;}
    }
        public static string Message124 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ItemsCountLessException;}
    }
        public static string Message125 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidFontPanoseException;}
    }
        public static string Message126 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FontCanEmbedException;}
    }
        public static string Message127 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FontAlreadyEmbeddedException;}
    }
        public static string Message128 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidPropertyValue;}
    }
        public static string Message129 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidCharacterStyleException;}
    }
        public static string Message130 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidFontNameLenghtException;}
    }
        public static string Message131 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.UnsupportedPropertyValueException;}
    }
        public static string Message132 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.CannotChangeRelatedPropertyException;}
    }
        public static string Message133 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InavlidOMathElementToDeleteException;}
    }
        public static string Message134 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidCharStringLengthException;}
    }
        public static string Message135 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidContentObjectType;}
    }
        /// <summary>
        /// Message135 through Message138 read Strings members whose names lack the Exception
        /// suffix, but the getter pattern is unchanged. The suffix is a naming choice in Strings
        /// and has no effect here.
        /// </summary>
        public static string Message136 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.UnsupportedContentForDirectInsertion;}
    }
        public static string Message137 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.UseCanAddContentControl;}
    }
        public static string Message138 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.UnsupportedContentTypeForBody;}
    }
        /// <summary>
        /// From here the getters also serve Strings members whose names begin with Default, in
        /// Message139 through Message144 and Message150 through Message155. The getter shape is
        /// identical to that of the error texts, so the property name alone does not show whether a
        /// value is an error message or a default value.
        /// </summary>
        public static string Message139 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultPlacehoderText;}
    }
        public static string Message140 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultPlacehoderList;}
    }
        public static string Message141 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultPlacehoderDate;}
    }
        public static string Message142 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultPlacehoderRepeat;}
    }
        public static string Message143 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultPlacehoderBuildingBlock;}
    }
        /// <summary>
        /// Label001 is a static field, not a property, even though it sits among the properties,
        /// and it is read from Strings only once, during static field initialization. Static field
        /// initializers run in textual order, so this one runs before BlockTagsMismatchMessage and
        /// Label002. None of these initializers reads another field, so that order does not change
        /// any value.
        /// </summary>
        public static string Label001 = GrapeCity.Documents.Word.Localization.Strings.FindReplaceFinishedInsideTwoComplexFieldsException;
        /// <summary>
        /// Message numbering resumes here after Label001, because Message and Label entries keep
        /// separate counters.
        /// </summary>
        public static string Message144 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultPlaceHolderImageName;}
    }
        public static string Message145 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.UnknownValueInTypeException;}
    }
        /// <summary>
        /// Message146 through Message149 read Strings members named for password and hash-algorithm
        /// problems. Like the other getters, they take no arguments, so a length or algorithm name
        /// is never inserted here.
        /// </summary>
        public static string Message146 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.PasswordCannotBeConstructedException;}
    }
        public static string Message147 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.PasswordCannotBeNullOrEmpty;}
    }
        public static string Message148 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.HashAlgorithmNotSupported;}
    }
        public static string Message149 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.IncorrectPasswordLength;}
    }
        public static string Message150 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultCheckedCharacter;}
    }
        public static string Message151 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultUncheckedCharacter;}
    }
        public static string Message152 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultCheckboxFont;}
    }
        public static string Message153 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultContentControlDateFormat;}
    }
        public static string Message154 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultContentControlDateLocale;}
    }
        public static string Message155 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.DefaultContentControlGallery;}
    }
        /// <summary>
        /// Message156 through Message159 read Strings members named for merge operations, such as
        /// objects from different bodies, non-adjacent objects, and mixed or wrong types.
        /// </summary>
        public static string Message156 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.MergeObectsFromDifferentBodiesException;}
    }
        public static string Message157 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.MergeNonAdjacentObjectsException;}
    }
        public static string Message158 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.MergeDifferentTypeObjectsException;}
    }
        public static string Message159 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.MergeWrongTypeException;}
    }
        public static string Message160 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NoClipboardAvailableException;}
    }
        /// <summary>
        /// Message161 and Message162 read Strings members named for find-and-replace input.
        /// Label001, declared earlier as a field, also reads a find-replace Strings member, yet it
        /// is fetched once rather than per access.
        /// </summary>
        public static string Message161 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FindReplaceCannotReplaceEmptyTextException;}
    }
        public static string Message162 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FindReplacePatternIsNullException;}
    }
        public static string Message163 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ShapeNotSupportStylesException;}
    }
        public static string Message164 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidEmptyValueException;}
    }
        /// <summary>
        /// Message165 through Message171 read Strings members named for fill types, geometry, text
        /// frames, collection counts, theme values and gradient paths.
        /// </summary>
        public static string Message165 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FillTypeNotCompatibleException;}
    }
        public static string Message166 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FillTypeGeometryDisabledException;}
    }
        public static string Message167 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.SourceNotCompatibleException;}
    }
        public static string Message168 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.GeometryDoesntSupportTextFramesException;}
    }
        public static string Message169 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.CollectionCountCannotBeLessThanException;}
    }
        public static string Message170 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidThemeNoneValueException;}
    }
        public static string Message171 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidPathGradientTypeException;}
    }
        public static string Message172 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ColorIsAbsent;}
    }
        public static string Message173 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FormatSchemeFormatMismatch;}
    }
        public static string Message174 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NotSupportedValueCollectionSet;}
    }
        /// <summary>
        /// Message174 through Message183 read Strings members whose names match general collection
        /// and argument errors, such as unsupported sets, duplicate keys, arrays too small for an
        /// offset and out-of-range indexes, rather than document-specific cases.
        /// </summary>
        public static string Message175 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.NotSupportedKeyCollectionSet;}
    }
        public static string Message176 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidOperationEnumFailedVersion;}
    }
        public static string Message177 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.InvalidOperationConcurrentOperationsNotSupported;}
    }
        public static string Message178 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgKeyNotFoundWithKey;}
    }
        public static string Message179 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgArrayPlusOffTooSmall;}
    }
        public static string Message180 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentInvalidOffLen;}
    }
        public static string Message181 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentAddingDuplicateWithKey;}
    }
        public static string Message182 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentOutOfRangeNeedNonNegNum;}
    }
        public static string Message183 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.ArgumentOutOfRangeIndex;}
    }
        /// <summary>
        /// Message184 and Message185 read Strings members named for style replacement between
        /// documents. Message186 and Message187 read those named for restarting lists.
        /// </summary>
        public static string Message184 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.StylesReplaceSameDocumentException;}
    }
        public static string Message185 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.StylesReplacementNonEmptyDocumentException;}
    }
        public static string Message186 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.RestartParagraphWithoutListException;}
    }
        public static string Message187 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.RestartBulletListException;}
    }
        /// <summary>
        /// Message188 through Message193 read the Strings members whose names start with
        /// FillAllowed. FormatImageMessage below uses another FillAllowed member but formats it,
        /// unlike these six.
        /// </summary>
        public static string Message188 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FillAllowedNoFillException;}
    }
        public static string Message189 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FillAllowedSolidException;}
    }
        public static string Message190 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FillAllowedPatternException;}
    }
        public static string Message191 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FillAllowedGradientException;}
    }
        public static string Message192 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FillAllowedImageException;}
    }
        public static string Message193 
    {
      get { return GrapeCity.Documents.Word.Localization.Strings.FillAllowedTextException;}
    }
        /// <summary>
        /// Unlike the numbered properties, this one runs string.Format on every read, putting the
        /// literal "Image" at {0} of the Strings text. If that text has no {0}, the argument is
        /// ignored. If it refers to {1} or higher, string.Format throws FormatException on each
        /// read, because only one argument is supplied.
        /// </summary>
        public static string FormatImageMessage 
    {
      get { return string.Format(GrapeCity.Documents.Word.Localization.Strings.FillAllowedNoImageException, "Image");}
    }
        /// <summary>
        /// Fills {0} with "OMathElement" and {1} with "OMathStruct". For example, a text "Cannot
        /// copy {0} into {1}" would read "Cannot copy OMathElement into OMathStruct". Both literals
        /// are fixed strings, so they do not follow any rename of code elements.
        /// </summary>
        public static string FormatOMathMessage 
    {
      get { return string.Format(GrapeCity.Documents.Word.Localization.Strings.CannotCopyOMathElementException, "OMathElement", "OMathStruct");}
    }
        /// <summary>
        /// A literal English text rather than a Strings lookup, so it is the same regardless of
        /// what Strings holds. The doubled braces are string.Format escapes: when the text is used
        /// as a format string, "{{if}}" comes out as "{if}", and when it is shown directly it keeps
        /// both braces. It is a static field, assigned once during static initialization.
        /// </summary>
        public static string BlockTagsMismatchMessage = "'{{if}}', '{{else}}' and '{{endif}}' tags of {{if}}...{{endif}} or {{if}}...{{else}}...{{endif}} blocks must remain in same table.";
        /// <summary>
        /// Places the caller's member name at {0}, arg1 at {1} and arg2 at {2} of format. Because
        /// memberName carries CallerMemberName, the compiler fills it with the calling method or
        /// property name when the caller omits it. So FormatMessage("{0}: value {1}", 5) called
        /// inside a method Resize returns "Resize: value 5". Passing memberName explicitly
        /// overrides that name. A null argument formats as empty text. A null format makes
        /// string.Format throw ArgumentNullException, and a placeholder above {2} makes it throw
        /// FormatException.
        /// </summary>
        public static string FormatMessage(string format, object arg1 = null, object arg2 = null, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
        {
            // The argument order here fixes the numbering: memberName is always {0}, so a format
            // written for arg1 must use {1}, not {0}.
            return string.Format(format, memberName, arg1, arg2);
        }

        /// <summary>
        /// Label002 through Label101, like Label001, are static fields whose values are copied from
        /// Strings when the class's static fields are initialized. With no static constructor, the
        /// runtime may run these initializers at any point before the first static field is read.
        /// After that, reads return the stored value even if Strings would now give different text.
        /// </summary>
        public static string Label002 = GrapeCity.Documents.Word.Localization.Strings.HasUnresolvedTemplate;
        /// <summary>
        /// Label003 through Label013 read Strings members named for data source errors, such as
        /// duplicate, missing or malformed names, null sources, and fields that cannot be found.
        /// </summary>
        public static string Label003 = GrapeCity.Documents.Word.Localization.Strings.DataSourceAlreadyDefinedName;
        public static string Label004 = GrapeCity.Documents.Word.Localization.Strings.DataSourceNameNotFound;
        public static string Label005 = GrapeCity.Documents.Word.Localization.Strings.DataSourceMustbeSingle;
        public static string Label006 = GrapeCity.Documents.Word.Localization.Strings.DataSourceMalformedName;
        public static string Label007 = GrapeCity.Documents.Word.Localization.Strings.DataSourceNotExists;
        public static string Label008 = GrapeCity.Documents.Word.Localization.Strings.DataSourceTableNotExists;
        public static string Label009 = GrapeCity.Documents.Word.Localization.Strings.DataSourceActionNotProvided;
        public static string Label010 = GrapeCity.Documents.Word.Localization.Strings.DataSourceIsNull;
        public static string Label011 = GrapeCity.Documents.Word.Localization.Strings.DataSourceCannotFindField;
        public static string Label012 = GrapeCity.Documents.Word.Localization.Strings.DataSourceCannotFindFieldOfType;
        public static string Label013 = GrapeCity.Documents.Word.Localization.Strings.DataSourceInvalidTemplateField;
        /// <summary>
        /// Label014 through Label020 read Strings members named for template formatters, such as
        /// wrong input, arguments that must be non-negative or non-positive, unknown formatters and
        /// open ranges.
        /// </summary>
        public static string Label014 = GrapeCity.Documents.Word.Localization.Strings.TemplateShapeWrongFormatter;
        public static string Label015 = GrapeCity.Documents.Word.Localization.Strings.TemplateSubstringFormatterWrongInput;
        public static string Label016 = GrapeCity.Documents.Word.Localization.Strings.TemplateSubstringNonNegativeArgument;
        public static string Label017 = GrapeCity.Documents.Word.Localization.Strings.TemplateSubstringNonPositiveArgument;
        public static string Label018 = GrapeCity.Documents.Word.Localization.Strings.TemplateUnknownFormatter;
        public static string Label019 = GrapeCity.Documents.Word.Localization.Strings.TemplateValueOnlyFormatters;
        public static string Label020 = GrapeCity.Documents.Word.Localization.Strings.TemplateOpenRange;
        /// <summary>
        /// Label021 through Label034 read Strings members named for template structure, such as
        /// child and end templates, join keys, root templates and value versus range templates.
        /// </summary>
        public static string Label021 = GrapeCity.Documents.Word.Localization.Strings.ChildlessTemplateException;
        public static string Label022 = GrapeCity.Documents.Word.Localization.Strings.EndTemplateException;
        public static string Label023 = GrapeCity.Documents.Word.Localization.Strings.InvalidChildTemplateSyntaxException;
        public static string Label024 = GrapeCity.Documents.Word.Localization.Strings.InvalidChildTemplateKeyException;
        public static string Label025 = GrapeCity.Documents.Word.Localization.Strings.OnlyEndTemplateException;
        public static string Label026 = GrapeCity.Documents.Word.Localization.Strings.InvalidEndTemplateException;
        public static string Label027 = GrapeCity.Documents.Word.Localization.Strings.JoinTemplateTypeException;
        public static string Label028 = GrapeCity.Documents.Word.Localization.Strings.JointTemplateKeyException;
        public static string Label029 = GrapeCity.Documents.Word.Localization.Strings.InvalidRootTemplateException;
        public static string Label030 = GrapeCity.Documents.Word.Localization.Strings.InvalidTemplateStructRootEmptyException;
        public static string Label031 = GrapeCity.Documents.Word.Localization.Strings.InvalidTemplateStructRootSeveralException;
        public static string Label032 = GrapeCity.Documents.Word.Localization.Strings.InvalidValueTemplateException;
        public static string Label033 = GrapeCity.Documents.Word.Localization.Strings.NotRangeTemplateException;
        public static string Label034 = GrapeCity.Documents.Word.Localization.Strings.TemplateShapeImageNotAloneException;
        /// <summary>
        /// Label035 through Label042 read Strings members whose names start with TemplateCollector,
        /// covering finalization state and start or end markers that are missing or mismatched.
        /// </summary>
        public static string Label035 = GrapeCity.Documents.Word.Localization.Strings.TemplateCollectorNotFinalizedException;
        public static string Label036 = GrapeCity.Documents.Word.Localization.Strings.TemplateCollectorAlreadyFinalizedCannotAdd;
        public static string Label037 = GrapeCity.Documents.Word.Localization.Strings.TemplateCollectorAlreadyFinalized;
        public static string Label038 = GrapeCity.Documents.Word.Localization.Strings.TemplateCollectorCannotFindParentRange;
        public static string Label039 = GrapeCity.Documents.Word.Localization.Strings.TemplateCollectorInternalEmptySynthethicRange;
        public static string Label040 = GrapeCity.Documents.Word.Localization.Strings.TemplateCollectorMismatchSameTemplateStartEnd;
        public static string Label041 = GrapeCity.Documents.Word.Localization.Strings.TemplateCollectorStartNotFound;
        public static string Label042 = GrapeCity.Documents.Word.Localization.Strings.TemplateCollectorEndNotFound;
        public static string Label043 = GrapeCity.Documents.Word.Localization.Strings.TemplateIndexerParentLinkNotFound;
        public static string Label044 = GrapeCity.Documents.Word.Localization.Strings.TemplateFillerIndexingValueTemplate;
        public static string Label045 = GrapeCity.Documents.Word.Localization.Strings.TemplateDataSourcesConflicts;
        /// <summary>
        /// Label046 through Label056 read Strings members named for sequence names and for
        /// formatter conflicts between sequence, follower, value and range use.
        /// </summary>
        public static string Label046 = GrapeCity.Documents.Word.Localization.Strings.TemplateSeqInvalidName;
        public static string Label047 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidKeyName;
        public static string Label048 = GrapeCity.Documents.Word.Localization.Strings.TemplateSeqNameAlreadyPresent;
        public static string Label049 = GrapeCity.Documents.Word.Localization.Strings.TemplateCannotFollowSequence;
        public static string Label050 = GrapeCity.Documents.Word.Localization.Strings.TemplateSeqNameDoesntExists;
        public static string Label051 = GrapeCity.Documents.Word.Localization.Strings.TemplateMultipleFollowerFormattersDefined;
        public static string Label052 = GrapeCity.Documents.Word.Localization.Strings.TemplateMultipleSeqFormattersDefined;
        public static string Label053 = GrapeCity.Documents.Word.Localization.Strings.TemplateBothSeqAndFollowerFormattersDefined;
        public static string Label054 = GrapeCity.Documents.Word.Localization.Strings.TemplateValueFormatterUsedAsRange;
        public static string Label055 = GrapeCity.Documents.Word.Localization.Strings.TemplateRangeFormatterUsedAsValue;
        public static string Label056 = GrapeCity.Documents.Word.Localization.Strings.TemplateFormatterUnknownTypeApply;
        public static string Label057 = GrapeCity.Documents.Word.Localization.Strings.TemplateDataMemberNotFound;
        public static string Label058 = GrapeCity.Documents.Word.Localization.Strings.TemplateValueHaveNoParent;
        /// <summary>
        /// Label059 through Label063 read Strings members whose names start with
        /// TemplateBatchRootBlock. Each one covers a different combination of hidden, deleted and
        /// restored state, so there is one field per case rather than one formatted text.
        /// </summary>
        public static string Label059 = GrapeCity.Documents.Word.Localization.Strings.TemplateBatchRootBlockCannotAdd;
        public static string Label060 = GrapeCity.Documents.Word.Localization.Strings.TemplateBatchRootBlockCannotHideAlreadyHidden;
        public static string Label061 = GrapeCity.Documents.Word.Localization.Strings.TemplateBatchRootBlockCannotHideAlreadyDeleted;
        public static string Label062 = GrapeCity.Documents.Word.Localization.Strings.TemplateBatchRootBlockCannotRestoreAlreadyRestored;
        public static string Label063 = GrapeCity.Documents.Word.Localization.Strings.TemplateBatchRootBlockCannotRestoreAlreadyDeleted;
        public static string Label064 = GrapeCity.Documents.Word.Localization.Strings.IterationOverDataTableColumnException;
        public static string Label065 = GrapeCity.Documents.Word.Localization.Strings.InvalidSiblingsTemplateDispositionException;
        public static string Label066 = GrapeCity.Documents.Word.Localization.Strings.TemplateFormatterConflict;
        public static string Label067 = GrapeCity.Documents.Word.Localization.Strings.TemplatePbbInWrongPlace;
        public static string Label068 = GrapeCity.Documents.Word.Localization.Strings.TemplateSyntheticPbbInconsistentStartEnd;
        public static string Label069 = GrapeCity.Documents.Word.Localization.Strings.TemplateRbbInWrongPlace;
        public static string Label070 = GrapeCity.Documents.Word.Localization.Strings.TemplatePbbInRbb;
        /// <summary>
        /// Label071 through Label084 read Strings members named for syntax errors in formatter and
        /// tag text. There is one field per named cause, such as a missing colon, multiple braces,
        /// a leading or trailing point, or an empty tag.
        /// </summary>
        public static string Label071 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidFormatterFormatAbsentColon;
        public static string Label072 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidFormatterFormatMultipleColons;
        public static string Label073 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidFormatterFormatInvalidServiceCharInsideParam;
        public static string Label074 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidFormatterFormatInvalidChar;
        public static string Label075 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidFormatterFormatAbsentOpenBrace;
        public static string Label076 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidFormatterFormatAbsentClosingBrace;
        public static string Label077 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidFormatterFormatAbsentFormatterName;
        public static string Label078 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidTagFormatMultipleOpenBraces;
        public static string Label079 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidTagFormatSpaceInbetween;
        public static string Label080 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidTagFormatInvalidChar;
        public static string Label081 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidTagFormatStartsFromPoint;
        public static string Label082 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidTagFormatEndsWithPoint;
        public static string Label083 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidTagFormatMultipleConsecutivePoints;
        public static string Label084 = GrapeCity.Documents.Word.Localization.Strings.TemplateInvalidTagFormatEmptyTag;
        /// <summary>
        /// Label085 and Label086 read Strings members named for null and invalid types in aggregate
        /// functions. Label087 through Label089 cover instance data, non-boolean results and
        /// template parameter use.
        /// </summary>
        public static string Label085 = GrapeCity.Documents.Word.Localization.Strings.NullValueUsedInAggregateFunctionException;
        public static string Label086 = GrapeCity.Documents.Word.Localization.Strings.InvalidTypeUsedInAggregateFunctionException;
        public static string Label087 = GrapeCity.Documents.Word.Localization.Strings.InstanceContainsDataException;
        public static string Label088 = GrapeCity.Documents.Word.Localization.Strings.NotBooleanResultException;
        public static string Label089 = GrapeCity.Documents.Word.Localization.Strings.IncorrectUsageOfTemplateParametersException;
        /// <summary>
        /// Label090 through Label097 read the localized Strings members named for conditional
        /// blocks inside tables. BlockTagsMismatchMessage, by contrast, is a fixed literal and does
        /// not pass through Strings.
        /// </summary>
        public static string Label090 = GrapeCity.Documents.Word.Localization.Strings.InvalidConditionalInTableStartNotFirstColumnException;
        public static string Label091 = GrapeCity.Documents.Word.Localization.Strings.InvalidConditionalInTableContentBeforeStartException;
        public static string Label092 = GrapeCity.Documents.Word.Localization.Strings.InvalidConditionalInTableEndNotLastColumnException;
        public static string Label093 = GrapeCity.Documents.Word.Localization.Strings.InvalidConditionalInTableContentAfterEndException;
        public static string Label094 = GrapeCity.Documents.Word.Localization.Strings.InvalidConditionalInTableElseNotFirstOrLastColumnException;
        public static string Label095 = GrapeCity.Documents.Word.Localization.Strings.InvalidConditionalInTableContentBeforeElseException;
        public static string Label096 = GrapeCity.Documents.Word.Localization.Strings.InvalidConditionalInTableContentBeforeAfterElseException;
        public static string Label097 = GrapeCity.Documents.Word.Localization.Strings.InvalidConditionalInTableElseSameCellAsStartOrEnd;
        public static string Label098 = GrapeCity.Documents.Word.Localization.Strings.IncorrectUsageOfTemplateParameterException;
        /// <summary>
        /// Label099 and Label100 read Strings members named for unavailable fill types and absent
        /// shape-effect colors. Like all Label fields, they are fixed once at initialization.
        /// </summary>
        public static string Label099 = GrapeCity.Documents.Word.Localization.Strings.FillTypeUnavailableException;
        public static string Label100 = GrapeCity.Documents.Word.Localization.Strings.ShapeEffectAbsentColorException;
        public static string Label101 = GrapeCity.Documents.Word.Localization.Strings.ReadingModeRequiredForPropertyWorkException;
    }
}
