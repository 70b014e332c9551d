namespace GrapeCity.Documents.Common.Localization
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal static class Strings
    {

        private static global::System.Resources.ResourceManager resourceManager;

        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceManager == null))
                {
                    global::System.Resources.ResourceManager temp = new global::GrapeCity.Documents.Common.Localization.KeyResourceManager("GrapeCity.Documents.Imaging.Common.Localization.Strings", typeof(Strings).Assembly);
                    resourceManager = temp;
                }
                return resourceManager;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string KeyAlreadyExists => ResourceManager.GetString("KeyAlreadyExists", resourceCulture);

        internal static string InvalidString => ResourceManager.GetString("InvalidString", resourceCulture);

        internal static string ItemAlreadyHasOwner => ResourceManager.GetString("ItemAlreadyHasOwner", resourceCulture);

        internal static string ItemAlreadyExistsInTheCollection => ResourceManager.GetString("ItemAlreadyExistsInTheCollection", resourceCulture);

        internal static string PageRangeAllPages => ResourceManager.GetString("PageRangeAllPages", resourceCulture);

        internal static string BadCompressionMethod => ResourceManager.GetString("BadCompressionMethod", resourceCulture);

        internal static string BalancingRequiresBothMaxDimensions => ResourceManager.GetString("BalancingRequiresBothMaxDimensions", resourceCulture);

        internal static string CallToMissingSubr => ResourceManager.GetString("CallToMissingSubr", resourceCulture);

        internal static string CffStackIndexOutOfRange => ResourceManager.GetString("CffStackIndexOutOfRange", resourceCulture);

        internal static string CffStackIsEmpty => ResourceManager.GetString("CffStackIsEmpty", resourceCulture);

        internal static string CffStackOverflow => ResourceManager.GetString("CffStackOverflow", resourceCulture);

        internal static string CffSubrNestingOverflow => ResourceManager.GetString("CffSubrNestingOverflow", resourceCulture);

        internal static string CorruptedDataInInputStream => ResourceManager.GetString("CorruptedDataInInputStream", resourceCulture);

        internal static string CorruptedUCDFile => ResourceManager.GetString("CorruptedUCDFile", resourceCulture);

        internal static string CycledContoursInGlyf => ResourceManager.GetString("CycledContoursInGlyf", resourceCulture);

        internal static string EmptyFolderName => ResourceManager.GetString("EmptyFolderName", resourceCulture);

        internal static string EmptyFontFileName => ResourceManager.GetString("EmptyFontFileName", resourceCulture);

        internal static string EmptyFontPath => ResourceManager.GetString("EmptyFontPath", resourceCulture);

        internal static string FontNameNotFound => ResourceManager.GetString("FontNameNotFound", resourceCulture);

        internal static string InconsistentCffIndices => ResourceManager.GetString("InconsistentCffIndices", resourceCulture);

        internal static string InconsistentCoverageGlyphCount => ResourceManager.GetString("InconsistentCoverageGlyphCount", resourceCulture);

        internal static string IncorrectDTImageDataFormat => ResourceManager.GetString("IncorrectDTImageDataFormat", resourceCulture);

        internal static string IncorrectFontSizeInTextFormat => ResourceManager.GetString("IncorrectFontSizeInTextFormat", resourceCulture);

        internal static string IncorrectLCIndexFormat => ResourceManager.GetString("IncorrectLCIndexFormat", resourceCulture);

        internal static string IncorrectLookupType => ResourceManager.GetString("IncorrectLookupType", resourceCulture);

        internal static string IncorrectPosFormat => ResourceManager.GetString("IncorrectPosFormat", resourceCulture);

        internal static string IncorrectType1FontProgram => ResourceManager.GetString("IncorrectType1FontProgram", resourceCulture);

        internal static string InsufficientSizeOfInputStream => ResourceManager.GetString("InsufficientSizeOfInputStream", resourceCulture);

        internal static string MissingRequiredFontTable => ResourceManager.GetString("MissingRequiredFontTable", resourceCulture);

        internal static string NoBinaryDataForFloatOperand => ResourceManager.GetString("NoBinaryDataForFloatOperand", resourceCulture);

        internal static string NoCffTableInFont => ResourceManager.GetString("NoCffTableInFont", resourceCulture);

        internal static string NoCffValue => ResourceManager.GetString("NoCffValue", resourceCulture);

        internal static string NoFDArrayInCff2Font => ResourceManager.GetString("NoFDArrayInCff2Font", resourceCulture);

        internal static string NoGlyphsInCff2Font => ResourceManager.GetString("NoGlyphsInCff2Font", resourceCulture);

        internal static string NoGlyphsInCffFont => ResourceManager.GetString("NoGlyphsInCffFont", resourceCulture);

        internal static string NoOperatorInDict => ResourceManager.GetString("NoOperatorInDict", resourceCulture);

        internal static string NotEnoughCSOperands => ResourceManager.GetString("NotEnoughCSOperands", resourceCulture);

        internal static string NotEnoughDictOperands => ResourceManager.GetString("NotEnoughDictOperands", resourceCulture);

        internal static string ObjectRectsNeedBothMaxDimensions => ResourceManager.GetString("ObjectRectsNeedBothMaxDimensions", resourceCulture);

        internal static string OperandHasNoIntValue => ResourceManager.GetString("OperandHasNoIntValue", resourceCulture);

        internal static string OutOfBoundsSubr => ResourceManager.GetString("OutOfBoundsSubr", resourceCulture);

        internal static string PostScriptError => ResourceManager.GetString("PostScriptError", resourceCulture);

        internal static string RequiredNearAlignment => ResourceManager.GetString("RequiredNearAlignment", resourceCulture);

        internal static string SameFontDifferentRevision => ResourceManager.GetString("SameFontDifferentRevision", resourceCulture);

        internal static string SameRestLayout => ResourceManager.GetString("SameRestLayout", resourceCulture);

        internal static string SplitRequiresNearAlignment => ResourceManager.GetString("SplitRequiresNearAlignment", resourceCulture);

        internal static string SplitAndBalanceRequiresWrap => ResourceManager.GetString("SplitAndBalanceRequiresWrap", resourceCulture);

        internal static string SurrogateInUTF32 => ResourceManager.GetString("SurrogateInUTF32", resourceCulture);

        internal static string TextFormatWithoutFont => ResourceManager.GetString("TextFormatWithoutFont", resourceCulture);

        internal static string UnknownCff2DictOperator => ResourceManager.GetString("UnknownCff2DictOperator", resourceCulture);

        internal static string UnknownCffDictOperator => ResourceManager.GetString("UnknownCffDictOperator", resourceCulture);

        internal static string UnknownCharstringOperator => ResourceManager.GetString("UnknownCharstringOperator", resourceCulture);

        internal static string UnknownFontCacheFormat => ResourceManager.GetString("UnknownFontCacheFormat", resourceCulture);

        internal static string UnknownFontIndexFormat => ResourceManager.GetString("UnknownFontIndexFormat", resourceCulture);

        internal static string UnorderedSurrogates => ResourceManager.GetString("UnorderedSurrogates", resourceCulture);

        internal static string UnrecognizedCmapSubtable => ResourceManager.GetString("UnrecognizedCmapSubtable", resourceCulture);

        internal static string UnrecognizedSfntVersion => ResourceManager.GetString("UnrecognizedSfntVersion", resourceCulture);

        internal static string UnsupportedCharstringType => ResourceManager.GetString("UnsupportedCharstringType", resourceCulture);

        internal static string UnsupportedMaxpVersion => ResourceManager.GetString("UnsupportedMaxpVersion", resourceCulture);

        internal static string Woff2Unsupported => ResourceManager.GetString("Woff2Unsupported", resourceCulture);

        internal static string WrapRequired => ResourceManager.GetString("WrapRequired", resourceCulture);

        internal static string WrongScaleFactor => ResourceManager.GetString("WrongScaleFactor", resourceCulture);

        internal static string UnableToCloseContour => ResourceManager.GetString("UnableToCloseContour", resourceCulture);

        internal static string UnsupportedBlendMode => ResourceManager.GetString("UnsupportedBlendMode", resourceCulture);

        internal static string MergedSubsetsMismatch => ResourceManager.GetString("MergedSubsetsMismatch", resourceCulture);
    }
}
namespace GrapeCity.Core
{
    /// <summary>
    /// Defines built-in color schemes that can be attached to the document's theme.
    /// </summary>
    public enum BuiltInColorSchemes
    {
        /// <summary>
        /// Default color scheme.
        /// </summary>
        Default,
        /// <summary>
        /// Color scheme based on Office2013
        /// </summary>
        Office2013,
        /// <summary>
        /// Color scheme based on Office2007
        /// </summary>
        Office2007,
        /// <summary>
        /// Color scheme based on Grayscale
        /// </summary>
        Grayscale,
        /// <summary>
        /// Color scheme based on Blue Warm
        /// </summary>
        BlueWarm,
        /// <summary>
        /// Color scheme based on Blue
        /// </summary>
        Blue,
        /// <summary>
        /// Color scheme based on Blue II
        /// </summary>
        BlueII,
        /// <summary>
        /// Color scheme based on Blue Green
        /// </summary>
        BlueGreen,
        /// <summary>
        /// Color scheme based on Green
        /// </summary>
        Green,
        /// <summary>
        /// Color scheme based on Green Yellow
        /// </summary>
        GreenYellow,
        /// <summary>
        /// Color scheme based on Yellow
        /// </summary>
        Yellow,
        /// <summary>
        /// Color scheme based on Yellow Orange
        /// </summary>
        YellowOrange,
        /// <summary>
        /// Color scheme based on Orange
        /// </summary>
        Orange,
        /// <summary>
        /// Color scheme based on Orange Red
        /// </summary>
        OrangeRed,
        /// <summary>
        /// Color scheme based on Red Orange
        /// </summary>
        RedOrange,
        /// <summary>
        /// Color scheme based on Red
        /// </summary>
        Red,
        /// <summary>
        /// Color scheme based on Red Violet
        /// </summary>
        RedViolet,
        /// <summary>
        /// Color scheme based on Violet
        /// </summary>
        Violet,
        /// <summary>
        /// Color scheme based on Violet II
        /// </summary>
        VioletII,
        /// <summary>
        /// Color scheme based on Median
        /// </summary>
        Median,
        /// <summary>
        /// Color scheme based on Paper
        /// </summary>
        Paper,
        /// <summary>
        /// Color scheme based on Marquee
        /// </summary>
        Marquee,
        /// <summary>
        /// Color scheme based on Slipstream
        /// </summary>
        Slipstream,
        /// <summary>
        /// Color scheme based on Aspect
        /// </summary>
        Aspect
    }
    /// <summary>
    /// Defines built-in font schemes that can be attached to the document's theme.
    /// </summary>
    public enum BuiltInFontSchemes
    {
        /// <summary>
        /// Default font scheme: Calibri + Calibri.
        /// </summary>
        Default,
        /// <summary>
        /// Font scheme based on Office2013: Calibri + Calibri.
        /// </summary>
        Office2013,
        /// <summary>
        /// Font scheme based on Office2007: Calibri + Calibri.
        /// </summary>
        Office2007,
        /// <summary>
        /// Font scheme based on Calibri: Calibri + Calibri.
        /// </summary>
        Calibri,
        /// <summary>
        /// Font scheme based on Arial: Arial + Arial.
        /// </summary>
        Arial,
        /// <summary>
        /// Font scheme based on Corbel: Corbel + Corbel.
        /// </summary>
        Corbel,
        /// <summary>
        /// Font scheme based on Candara: Candara + Candara.
        /// </summary>
        Candara,
        /// <summary>
        /// Font scheme based on Franklin Gothic: Franklin Gothic Medium + Franklin Gothic Book.
        /// </summary>
        FranklinGothic,
        /// <summary>
        /// Font scheme based on Century Gothic: Century Gothic + Century Gothic.
        /// </summary>
        CenturyGothic,
        /// <summary>
        /// Font scheme based on Tw Cen MT: Tw Cen MT + Tw Cen MT.
        /// </summary>
        TwCenMT,
        /// <summary>
        /// Font scheme based on Cambria: Cambria + Cambria.
        /// </summary>
        Cambria,
        /// <summary>
        /// Font scheme based on Garamond: Garamond + Garamond.
        /// </summary>
        Garamond,
        /// <summary>
        /// Font scheme based on Georgia: Georgia + Georgia.
        /// </summary>
        Georgia,
        /// <summary>
        /// Font scheme based on Century Schoolbook: Century Schoolbook + Century Schoolbook.
        /// </summary>
        CenturySchoolbook,
        /// <summary>
        /// Font scheme based on Calibri and Cambria: Cambria + Calibri.
        /// </summary>
        CalibriCambria,
        /// <summary>
        /// Font scheme based on Arial and Times New Roman: Times New Roman + Arial.
        /// </summary>
        ArialTimesNewRoman,
        /// <summary>
        /// Font scheme based on Calibri Light and Constantia: Constantia + Calibri Light.
        /// </summary>
        CalibriLightConstantia,
        /// <summary>
        /// Font scheme based on Century Gothic and Palatino Linotype: Palatino Linotype + Century Gothic.
        /// </summary>
        CenturyGothicPalatinoLinotype,
        /// <summary>
        /// Font scheme based on Tw Cen MT and Rockwell: Rockwell + Tw Cen MT.
        /// </summary>
        TwCenMTRockwell,
        /// <summary>
        /// Font scheme based on Times New Roman and Arial: Arial + Times New Roman.
        /// </summary>
        TimesNewRomanArial,
        /// <summary>
        /// Font scheme based on Constantia and Franklin Gothic: Franklin Gothic Book + Constantia.
        /// </summary>
        ConstantiaFranklinGothicBook,
        /// <summary>
        /// Font scheme based on Consolas and Verdana: Verdana + Consolas.
        /// </summary>
        ConsolasVerdana,
        /// <summary>
        /// Font scheme based on Arial Black and Arial: Arial + Arial Black.
        /// </summary>
        ArialBlackArial,
        /// <summary>
        /// Font scheme based on Garamond and Trebuchet MS: Trebuchet MS + Garamond.
        /// </summary>
        GaramondTrebuchetMS,
        /// <summary>
        /// Font scheme based on Gill Sans MT: Gill Sans MT + Gill Sans MT.
        /// </summary>
        GillSansMT,
        /// <summary>
        /// Font scheme based on Trebuchet MS: Trebuchet MS + Trebuchet MS.
        /// </summary>
        TrebuchetMS
    }
    /// <summary>
    /// Defines built-in themes that can be attached to the document.
    /// </summary>
    public enum BuiltInThemes
    {
        /// <summary>
        /// Default theme.
        /// </summary>
        Default,
        /// <summary>
        /// Theme based on Office2013.
        /// </summary>
        Office2013,
        /// <summary>
        /// Theme based on Facet.
        /// </summary>
        Facet,
        /// <summary>
        /// Theme based on Gallery.
        /// </summary>
        Gallery,
        /// <summary>
        /// Theme based on Integral.
        /// </summary>
        Integral,
        /// <summary>
        /// Theme based on Ion.
        /// </summary>
        Ion,
        /// <summary>
        /// Theme based on Ion Boardroom.
        /// </summary>
        IonBoardroom,
        /// <summary>
        /// Theme based on Organic.
        /// </summary>
        Organic,
        /// <summary>
        /// Theme based on Retrospect.
        /// </summary>
        Retrospect,
        /// <summary>
        /// Theme based on Slice.
        /// </summary>
        Slice,
        /// <summary>
        /// Theme based on Wisp.
        /// </summary>
        Wisp,
        /// <summary>
        /// Theme based on Banded.
        /// </summary>
        Banded,
        /// <summary>
        /// Theme based on Basis.
        /// </summary>
        Basis,
        /// <summary>
        /// Theme based on Berlin.
        /// </summary>
        Berlin,
        /// <summary>
        /// Theme based on Circuit.
        /// </summary>
        Circuit,
        /// <summary>
        /// Theme based on Damask.
        /// </summary>
        Damask,
        /// <summary>
        /// Theme based on Dividend.
        /// </summary>
        Dividend,
        /// <summary>
        /// Theme based on Droplet.
        /// </summary>
        Droplet,
        /// <summary>
        /// Theme based on Frame.
        /// </summary>
        Frame,
        /// <summary>
        /// Theme based on Gallery 2.
        /// </summary>
        Gallery2,
        /// <summary>
        /// Theme based on Main Event.
        /// </summary>
        MainEvent,
        /// <summary>
        /// Theme based on Mesh.
        /// </summary>
        Mesh,
        /// <summary>
        /// Theme based on Metropolitan.
        /// </summary>
        Metropolitan,
        /// <summary>
        /// Theme based on Parallax.
        /// </summary>
        Parallax,
        /// <summary>
        /// Theme based on Parcel.
        /// </summary>
        Parcel,
        /// <summary>
        /// Theme based on Quotable.
        /// </summary>
        Quotable,
        /// <summary>
        /// Theme based on Savon.
        /// </summary>
        Savon,
        /// <summary>
        /// Theme based on Slate.
        /// </summary>
        Slate,
        /// <summary>
        /// Theme based on Vapor Trail.
        /// </summary>
        VaporTrail,
        /// <summary>
        /// Theme based on View.
        /// </summary>
        View,
        /// <summary>
        /// Theme based on Wood Type.
        /// </summary>
        WoodType
    }
    /// <summary>
    /// Defines built-in document properties.
    /// </summary>
    public enum BuiltinDocumentProperties
    {
        /// <summary>
        /// Title property.
        /// </summary>
        Title,
        /// <summary>
        /// Subject property.
        /// </summary>
        Subject,
        /// <summary>
        /// Author property.
        /// </summary>
        Author,
        /// <summary>
        /// Keywords property.
        /// </summary>
        Keywords,
        /// <summary>
        /// Comments property.
        /// </summary>
        Comments,
        /// <summary>
        /// Template property.
        /// </summary>
        Template,
        /// <summary>
        /// Last author property.
        /// </summary>
        LastAuthor,
        /// <summary>
        /// Revision number property.
        /// </summary>
        RevisionNumber,
        /// <summary>
        /// Application name property.
        /// </summary>
        ApplicationName,
        /// <summary>
        /// Last print date property.
        /// </summary>
        LastPrintDate,
        /// <summary>
        /// Creation date property.
        /// </summary>
        CreationDate,
        /// <summary>
        /// Last save time property.
        /// </summary>
        LastSaveTime,
        /// <summary>
        /// Total editing time property.
        /// </summary>
        TotalEditingTime,
        /// <summary>
        /// Number of pages property.
        /// </summary>
        NumberOfPages,
        /// <summary>
        /// Number of words property.
        /// </summary>
        NumberOfWords,
        /// <summary>
        /// Number of characters property.
        /// </summary>
        NumberOfCharacters,
        /// <summary>
        /// Security property.
        /// </summary>
        Security,
        // Extended file properties
        /// <summary>
        /// Category property.
        /// </summary>
        Category,
        /// <summary>
        /// Format property.
        /// </summary>
        Format,
        /// <summary>
        /// Manager property.
        /// </summary>
        Manager,
        /// <summary>
        /// Company property.
        /// </summary>
        Company,
        /// <summary>
        /// Number of bytes property.
        /// </summary>
        NumberOfBytes,
        /// <summary>
        /// Number of lines property.
        /// </summary>
        NumberOfLines,
        /// <summary>
        /// Number of paragrahps property.
        /// </summary>
        NumberOfParagraphs,
        /// <summary>
        /// Number of slides property.
        /// </summary>
        NumberOfSlides,
        /// <summary>
        /// Number of notes property.
        /// </summary>
        NumberOfNotes,
        /// <summary>
        /// Number of hidden slides property.
        /// </summary>
        NumberOfHiddenSlides,
        /// <summary>
        /// Number of multimedia clips property.
        /// </summary>
        NumberOfMultimediaClips,
        /// <summary>
        /// Hyperlink base property.
        /// </summary>
        HyperlinkBase,
        /// <summary>
        /// Number of characters with spaces property.
        /// </summary>
        NumberOfCharactersWithSpaces,
        ContentType,
        ContentStatus,
        Language,
        DocumentVersion
    }

    /// <summary>
    /// Defines color transform types.
    /// </summary>
    public enum ColorTransformType : byte
    {
        /// <summary>
        /// No transform (the default value; ColorTransform.IsEmpty reports it).
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Alpha.
        /// </summary>
        Alpha = 1,
        /// <summary>
        /// AlphaModulation.
        /// </summary>
        AlphaModulation,
        /// <summary>
        /// AlphaOffset.
        /// </summary>
        AlphaOffset,
        /// <summary>
        /// Blue.
        /// </summary>
        Blue,
        /// <summary>
        /// BlueModulation.
        /// </summary>
        BlueModulation,
        /// <summary>
        /// BlueOffset.
        /// </summary>
        BlueOffset,
        /// <summary>
        /// Complement.
        /// </summary>
        Complement,
        /// <summary>
        /// Gamma.
        /// </summary>
        Gamma,
        /// <summary>
        /// Gray.
        /// </summary>
        Gray,
        /// <summary>
        /// Green.
        /// </summary>
        Green,
        /// <summary>
        /// GreenModulation.
        /// </summary>
        GreenModulation,
        /// <summary>
        /// GreenOffset.
        /// </summary>
        GreenOffset,
        /// <summary>
        /// Hue.
        /// </summary>
        Hue,
        /// <summary>
        /// HueModulation.
        /// </summary>
        HueModulation,
        /// <summary>
        /// HueOffset.
        /// </summary>
        HueOffset,
        /// <summary>
        /// Inverse.
        /// </summary>
        Inverse,
        /// <summary>
        /// InverseGamma.
        /// </summary>
        InverseGamma,
        /// <summary>
        /// Luminance.
        /// </summary>
        Luminance,
        /// <summary>
        /// LuminanceModulation.
        /// </summary>
        LuminanceModulation,
        /// <summary>
        /// LuminanceOffset.
        /// </summary>
        LuminanceOffset,
        /// <summary>
        /// Red.
        /// </summary>
        Red,
        /// <summary>
        /// RedModulation.
        /// </summary>
        RedModulation,
        /// <summary>
        /// RedOffset.
        /// </summary>
        RedOffset,
        /// <summary>
        /// Saturation.
        /// </summary>
        Saturation,
        /// <summary>
        /// SaturationModulation.
        /// </summary>
        SaturationModulation,
        /// <summary>
        /// SaturationOffset.
        /// </summary>
        SaturationOffset,
        /// <summary>
        /// Shade.
        /// </summary>
        Shade,
        /// <summary>
        /// Tint.
        /// </summary>
        Tint
    }

    /// <summary>
    /// Defines color types.
    /// </summary>
    public enum ColorType : byte
    {
        /// <summary>
        /// Color is explicitly specified by ARGB.
        /// </summary>
        ARGB = 1,
        /// <summary>
        /// Color is specified by a theme's color scheme color.
        /// </summary>
        SchemeColor,
        /// <summary>
        /// Color is unspecified.
        /// </summary>
        Unspecified
    }

    /// <summary>
    /// Defines the document property types.
    /// </summary>
    public enum DocumentPropertyType : byte
    {
        /// <summary>
        /// String value.
        /// </summary>
        String = 4,
        /// <summary>
        /// Date value.
        /// </summary>
        Date = 3,
        /// <summary>
        /// Integer number value.
        /// </summary>
        Number = 1,
        /// <summary>
        /// Floating number value.
        /// </summary>
        Float = 5,
        /// <summary>
        /// Boolean value.
        /// </summary>
        Boolean = 2
    }
    /// <summary>
    /// Defines conversion mechanism for types implementing IConvertible&lt;T&gt;.
    /// </summary>
    /// <typeparam name="T">The type to convert to.</typeparam>
    public interface IConvertible<T>
    {
        /// <summary>
        /// Converts an object to another type.
        /// </summary>
        /// <returns>An instance of the converted type.</returns>
        T ConvertTo();
    }

    /// <summary>
    /// Defines custom document properties.
    /// </summary>
    public interface ICustomProperties
    {
        /// <summary>
        /// Gets the number of custom properties in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets a custom property by the property's index in the collection.
        /// </summary>
        /// <param name="index">The index of the property to get.</param>
        /// <returns>The custom property at the specified index.</returns>
        ICustomProperty this[int index] { get; }

        /// <summary>
        /// Gets a custom property by property's name.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <returns>The custom property with the specified name, null if not found.</returns>
        ICustomProperty this[string name] { get; }

        /// <summary>
        /// Adds a new custom property.
        /// </summary>
        /// <param name="name">The name of a custom property.</param>
        /// <param name="value">The value of a custom property.</param>
        /// <returns>The added custom property.</returns>
        ICustomProperty Add(string name, object value);
    }

    /// <summary>
    /// Defines a custom property.
    /// </summary>
    public interface ICustomProperty
    {
        /// <summary>
        /// Gets or sets the name of a custom property.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of a custom property.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Deletes the named custom property.
        /// </summary>
        void Delete();
    }

    /// <summary>
    /// Defines the document properties collection.
    /// </summary>
    public interface IDocumentProperties
    {
        /// <summary>
        /// Gets the number of elements in the collection.        
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets an element by built-in document property.
        /// </summary>
        /// <param name="index">The built-in document property to get.</param>
        /// <returns>The document property at the specified index.</returns>
        DocumentProperty this[BuiltinDocumentProperties index] { get; }

        /// <summary>
        /// Gets an element by index in this collection.
        /// </summary>
        /// <param name="index">The index of the document property to get.</param>
        /// <returns>The document property at the specified index.</returns>
        DocumentProperty this[int index] { get; }

        /// <summary>
        /// Gets an element by document property's name.
        /// </summary>
        /// <param name="name">The property's name.</param>
        /// <returns>The document property with the specified name.</returns>
        DocumentProperty this[string name] { get; }

        /// <summary>
        /// Adds a new custom document property to this collection.
        /// </summary>
        /// <param name="name">The name of a document property to add.</param>
        /// <param name="type">The property type.</param>
        /// <param name="value">The value of a document property.</param>
        void Add(string name, DocumentPropertyType type = default, object value = null);
    }
}
