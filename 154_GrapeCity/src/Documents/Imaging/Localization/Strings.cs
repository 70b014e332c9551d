/*
 * Supplies localized message text for the imaging code through static read-only properties, each
 * of which asks one shared resource manager for the entry whose key is spelled like the property.
 * The manager is built lazily on first access from the embedded resources of the assembly that
 * contains Strings. Every lookup passes the shared resourceCulture, so setting Culture once
 * changes the language of all later reads process-wide. Leaving the culture null defers to the
 * manager's own default choice. No text is cached here, so each property read performs a fresh
 * lookup.
 */
namespace GrapeCity.Documents.Imaging.Localization
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    /// <summary>
    /// The class is static and internal, so there is one set of state per process and only code
    /// with internal access can read the messages. Every message property goes through the
    /// ResourceManager property and the resourceCulture field declared just below.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Holds the lazily created manager. It is null until the ResourceManager getter first
        /// runs, and every message property reuses it afterwards for the life of the process.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// This culture is passed to every lookup. It starts as null, which the base
        /// ResourceManager treats as the calling thread's CultureInfo.CurrentUICulture. Inside this
        /// class it is written only by the Culture setter.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Advanced browsability hides the member from default code-completion lists. It does not
        /// restrict access in any way, so code in the assembly may still read it directly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            // Creates the manager on the first read and returns the same instance on every read
            // after that. This lets all message properties share one manager and whatever
            // resource-set cache it keeps.
            get
            {
                // The null check and the assignment are not inside a lock. If two threads arrive
                // together, each may construct a manager and the last assignment is kept; readers
                // then see that one instance from then on.
                if (resourceMan == null)
                {
                    // The base name must equal the manifest name of the embedded .resources data.
                    // typeof(Strings).Assembly ties the search to this class's own assembly, and
                    // satellite assemblies for specific cultures are looked for beside it under
                    // the usual ResourceManager scheme. Because the instance is the
                    // KeyResourceManager subtype, the GetString calls below dispatch to any
                    // overrides that type defines.
                    resourceMan = new GrapeCity.Documents.Common.Localization.KeyResourceManager("GrapeCity.Documents.Imaging.Localization.Strings", typeof(Strings).Assembly);
                }
                // Returns the reference held in the static field. A caller that keeps it shares
                // the very object the message properties query.
                return resourceMan;
            }
        }

        /// <summary>
        /// Chooses the language of every message at once. The value lives in a static field rather
        /// than per thread, so one setter call affects later reads on all threads.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                // Returns null until a culture has been assigned, which means no explicit culture
                // has been chosen yet.
                return resourceCulture;
            }
            set
            {
                // The setter does no validation: null is accepted and restores the default, and
                // any CultureInfo is stored as given. Strings already returned keep their old
                // language, and only later reads use the new value.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// The message properties from here on share one shape: a getter-only property that looks
        /// up the key spelled like the property in resourceCulture. To add a message, add such a
        /// property and a resource entry with the identical key. Renaming only the property leaves
        /// the key literal, and so the lookup, unchanged.
        /// </summary>
        internal static string ColorMatrixColumnOutOfRange
        {
            get
            {
                // Reads the field resourceCulture directly rather than the Culture property. Both
                // yield the same value, because the Culture getter returns the field unchanged.
                return ResourceManager.GetString("ColorMatrixColumnOutOfRange", resourceCulture);
            }
        }

        internal static string ColorMatrixIndexOutOfRange
        {
            get
            {
                // The base ResourceManager compares keys case-sensitively unless its IgnoreCase
                // flag is set. The capitalization of this literal must therefore match the
                // resource entry exactly.
                return ResourceManager.GetString("ColorMatrixIndexOutOfRange", resourceCulture);
            }
        }

        internal static string ColorMatrixRowOutOfRange
        {
            get
            {
                // Every read goes through the ResourceManager property. So whichever message is
                // read first anywhere in the process triggers creation of the manager.
                return ResourceManager.GetString("ColorMatrixRowOutOfRange", resourceCulture);
            }
        }

        internal static string ColorIndexOutOfBounds
        {
            get
            {
                // If this key is absent from every culture in the fallback chain, the base
                // ResourceManager returns null rather than throwing. If the neutral resources
                // themselves cannot be found, it throws MissingManifestResourceException instead.
                return ResourceManager.GetString("ColorIndexOutOfBounds", resourceCulture);
            }
        }

        internal static string CubicBezierRequires3Points
        {
            get
            {
                // The getter inserts no arguments into the text. If values must be combined with
                // the message, the caller has to do it after reading the property.
                return ResourceManager.GetString("CubicBezierRequires3Points", resourceCulture);
            }
        }

        internal static string DifferentOpaque
        {
            get
            {
                // The value is not cached in this class. A later change of Culture is reflected on
                // the very next read of this property.
                return ResourceManager.GetString("DifferentOpaque", resourceCulture);
            }
        }

        internal static string DifferentPremultiplied
        {
            get
            {
                // Because the key is a string literal and not nameof, a misspelling shows up only
                // at run time as a missing entry, never as a compile error.
                return ResourceManager.GetString("DifferentPremultiplied", resourceCulture);
            }
        }

        internal static string Expected20ValuesInColorMatrix
        {
            get
            {
                // The digits inside this key are part of the literal and must appear identically
                // in the resource entry's name.
                return ResourceManager.GetString("Expected20ValuesInColorMatrix", resourceCulture);
            }
        }

        internal static string FigureAlreadyStarted
        {
            get
            {
                // Like its neighbours, this property has no setter. The text can be changed only
                // by editing the resources, not at run time through this class.
                return ResourceManager.GetString("FigureAlreadyStarted", resourceCulture);
            }
        }

        internal static string FreeFormHasNoPoints
        {
            get
            {
                return ResourceManager.GetString("FreeFormHasNoPoints", resourceCulture);
            }
        }

        internal static string GroupNotPushed
        {
            get
            {
                // Lookups go by key alone. This property and the next differ only in their
                // literals, so swapping the two literals would swap their texts with no
                // compile-time sign.
                return ResourceManager.GetString("GroupNotPushed", resourceCulture);
            }
        }

        internal static string GroupNotPopped
        {
            get
            {
                return ResourceManager.GetString("GroupNotPopped", resourceCulture);
            }
        }

        internal static string ImageDiscarded
        {
            get
            {
                // With resourceCulture null, the base manager resolves the culture on each call
                // from the current thread's UI culture. Two threads with different UI cultures can
                // therefore get different text here.
                return ResourceManager.GetString("ImageDiscarded", resourceCulture);
            }
        }

        internal static string ImageRequired
        {
            get
            {
                // Uses the two-argument GetString overload. The shared culture is always passed
                // explicitly and is never left to the overload that takes a key only.
                return ResourceManager.GetString("ImageRequired", resourceCulture);
            }
        }

        internal static string InvalidClipRegion
        {
            get
            {
                // As elsewhere, the key spelling matches the property name. A search for the
                // property name therefore also finds its resource entry.
                return ResourceManager.GetString("InvalidClipRegion", resourceCulture);
            }
        }

        internal static string LayerNotPushed
        {
            get
            {
                return ResourceManager.GetString("LayerNotPushed", resourceCulture);
            }
        }

        internal static string LayerNotPopped
        {
            get
            {
                // This key pairs with the one just above it. Each needs its own entry in the
                // resources, because neither lookup falls back to the other.
                return ResourceManager.GetString("LayerNotPopped", resourceCulture);
            }
        }

        internal static string LostObject
        {
            get
            {
                // Any exception raised while building or querying the manager propagates out of
                // this getter unchanged, since nothing here catches it.
                return ResourceManager.GetString("LostObject", resourceCulture);
            }
        }

        internal static string NoTargetFigure
        {
            get
            {
                // The culture argument is read at the moment of the call. A Culture assignment
                // made between two reads of this property is seen by the second read.
                return ResourceManager.GetString("NoTargetFigure", resourceCulture);
            }
        }

        internal static string NotSupportedOnClosedPath
        {
            get
            {
                return ResourceManager.GetString("NotSupportedOnClosedPath", resourceCulture);
            }
        }

        /// <summary>
        /// Example: with Culture set to de-AT and this key present only in the neutral resources,
        /// the base manager checks de-AT, then de, then neutral, and returns the neutral text.
        /// </summary>
        internal static string PaletteEntryToString
        {
            get
            {
                return ResourceManager.GetString("PaletteEntryToString", resourceCulture);
            }
        }

        internal static string PopInvalidClip
        {
            get
            {
                // Whatever the caller does with the returned text, such as concatenation or
                // formatting, happens outside this getter.
                return ResourceManager.GetString("PopInvalidClip", resourceCulture);
            }
        }

        internal static string PremultipliedNotSaved
        {
            get
            {
                return ResourceManager.GetString("PremultipliedNotSaved", resourceCulture);
            }
        }

        internal static string PremultipliedNotSupported
        {
            get
            {
                // Setting Culture to CultureInfo.InvariantCulture makes the base manager read the
                // neutral resources for this key directly, without looking for satellite
                // assemblies.
                return ResourceManager.GetString("PremultipliedNotSupported", resourceCulture);
            }
        }

        internal static string QuadraticBezierRequires2Points
        {
            get
            {
                return ResourceManager.GetString("QuadraticBezierRequires2Points", resourceCulture);
            }
        }

        internal static string SemitransparentImageRequired
        {
            get
            {
                // The declaration order of these properties has no effect on lookup. New entries
                // may be placed anywhere in the class as long as the key literal matches the
                // resource name.
                return ResourceManager.GetString("SemitransparentImageRequired", resourceCulture);
            }
        }

        internal static string SourceImageRequired
        {
            get
            {
                return ResourceManager.GetString("SourceImageRequired", resourceCulture);
            }
        }

        internal static string SourcePremultiplied
        {
            get
            {
                // Returns the text for the current resourceCulture. Reading this property and then
                // changing Culture does not update the string already held by the caller.
                return ResourceManager.GetString("SourcePremultiplied", resourceCulture);
            }
        }

        internal static string TooManyGraphics
        {
            get
            {
                return ResourceManager.GetString("TooManyGraphics", resourceCulture);
            }
        }

        internal static string WrongJpegQuality
        {
            get
            {
                // No range or format checks are made here. This getter only retrieves text, and
                // any checking of the value the message describes happens at the call site.
                return ResourceManager.GetString("WrongJpegQuality", resourceCulture);
            }
        }

        internal static string WrongWebPMethod
        {
            get
            {
                return ResourceManager.GetString("WrongWebPMethod", resourceCulture);
            }
        }

        internal static string WrongWebPQuality
        {
            get
            {
                // The result comes from a fresh lookup on each read, so a caller that needs the
                // text several times can keep it in a local variable.
                return ResourceManager.GetString("WrongWebPQuality", resourceCulture);
            }
        }

        internal static string ZeroExportImageSize
        {
            get
            {
                return ResourceManager.GetString("ZeroExportImageSize", resourceCulture);
            }
        }

        internal static string ZeroImageSize
        {
            get
            {
                // This key and its near neighbours share a prefix but are separate entries. A
                // lookup never matches on a prefix, only on the full key.
                return ResourceManager.GetString("ZeroImageSize", resourceCulture);
            }
        }

        internal static string ZeroSourceImageSize
        {
            get
            {
                return ResourceManager.GetString("ZeroSourceImageSize", resourceCulture);
            }
        }

        /// <summary>
        /// The keys continue in the same pattern. Lookup does not depend on where a property sits
        /// in this list, only on its literal key.
        /// </summary>
        internal static string BadHuffmanCode
        {
            get
            {
                return ResourceManager.GetString("BadHuffmanCode", resourceCulture);
            }
        }

        internal static string BadMethodForZlibHeader
        {
            get
            {
                return ResourceManager.GetString("BadMethodForZlibHeader", resourceCulture);
            }
        }

        internal static string BadTqIndexValue
        {
            get
            {
                // The key keeps its mixed-case spelling exactly. Under case-sensitive lookup, a
                // differently capitalized key would not be found.
                return ResourceManager.GetString("BadTqIndexValue", resourceCulture);
            }
        }

        internal static string BitDepthNotSupported
        {
            get
            {
                return ResourceManager.GetString("BitDepthNotSupported", resourceCulture);
            }
        }

        internal static string BitmapHasNoValidFormat
        {
            get
            {
                // A null resourceCulture is passed through unchanged, so no culture object is
                // created in this getter.
                return ResourceManager.GetString("BitmapHasNoValidFormat", resourceCulture);
            }
        }

        internal static string BmpBiggerThanAllowed
        {
            get
            {
                return ResourceManager.GetString("BmpBiggerThanAllowed", resourceCulture);
            }
        }

        internal static string BmpCompressionNotSupported
        {
            get
            {
                // When only some languages define this key, readers with other cultures fall back
                // to the neutral text instead of failing, as long as the neutral entry exists.
                return ResourceManager.GetString("BmpCompressionNotSupported", resourceCulture);
            }
        }

        internal static string CannotReadImageFromStream
        {
            get
            {
                return ResourceManager.GetString("CannotReadImageFromStream", resourceCulture);
            }
        }

        internal static string CantMergeDCandAC
        {
            get
            {
                // The literal contains no separators or namespace part. It is looked up as a plain
                // name inside the resource set chosen by the base name.
                return ResourceManager.GetString("CantMergeDCandAC", resourceCulture);
            }
        }

        internal static string ColorTypeNotSupported
        {
            get
            {
                return ResourceManager.GetString("ColorTypeNotSupported", resourceCulture);
            }
        }

        internal static string CurveForTagDataEntries
        {
            get
            {
                // The lookup runs on the calling thread with no synchronization in this class.
                // Concurrent reads share the one manager instance.
                return ResourceManager.GetString("CurveForTagDataEntries", resourceCulture);
            }
        }

        internal static string DhtHasWrongLength
        {
            get
            {
                return ResourceManager.GetString("DhtHasWrongLength", resourceCulture);
            }
        }

        internal static string DqtHasWrongLength
        {
            get
            {
                // This key and its two neighbours follow one naming scheme but are independent
                // entries. Adding a translation for one does not affect the others.
                return ResourceManager.GetString("DqtHasWrongLength", resourceCulture);
            }
        }

        internal static string DriHasWrongLength
        {
            get
            {
                return ResourceManager.GetString("DriHasWrongLength", resourceCulture);
            }
        }

        internal static string ErrorWhenProcessingImage
        {
            get
            {
                // The getter returns the string reference it receives from the manager. No copy,
                // trimming or null substitution happens here.
                return ResourceManager.GetString("ErrorWhenProcessingImage", resourceCulture);
            }
        }

        internal static string FailedReading2Bytes
        {
            get
            {
                return ResourceManager.GetString("FailedReading2Bytes", resourceCulture);
            }
        }

        internal static string FrameMustHaveImageSize
        {
            get
            {
                // If the manager has not been created yet, reading this property creates it first
                // and then performs the lookup.
                return ResourceManager.GetString("FrameMustHaveImageSize", resourceCulture);
            }
        }

        internal static string FrameNotFound
        {
            get
            {
                return ResourceManager.GetString("FrameNotFound", resourceCulture);
            }
        }

        internal static string GifCommentLengthExceedsMax
        {
            get
            {
                // Keys are not checked against the resources at build time. A missing entry is
                // discovered only when this property is actually read.
                return ResourceManager.GetString("GifCommentLengthExceedsMax", resourceCulture);
            }
        }

        internal static string GlobalColorTableRequired
        {
            get
            {
                return ResourceManager.GetString("GlobalColorTableRequired", resourceCulture);
            }
        }

        internal static string HexadecimalStringInWrongFormat
        {
            get
            {
                // Returns text chosen by the fallback chain for resourceCulture. For a null
                // culture that chain starts at the thread's UI culture.
                return ResourceManager.GetString("HexadecimalStringInWrongFormat", resourceCulture);
            }
        }

        internal static string ImageCannotBeLoaded
        {
            get
            {
                return ResourceManager.GetString("ImageCannotBeLoaded", resourceCulture);
            }
        }

        internal static string ImageIsTooLarge
        {
            get
            {
                // The message text and its wording live entirely in the resources. Editing a
                // translation needs no change to this class.
                return ResourceManager.GetString("ImageIsTooLarge", resourceCulture);
            }
        }

        internal static string ImageStreamNotValid
        {
            get
            {
                return ResourceManager.GetString("ImageStreamNotValid", resourceCulture);
            }
        }

        internal static string IncorrectExifValue
        {
            get
            {
                // This property follows the shared shape, so its text changes language together
                // with every other property whenever Culture is set.
                return ResourceManager.GetString("IncorrectExifValue", resourceCulture);
            }
        }

        internal static string IncorrectNumberOfBitsPerChannel
        {
            get
            {
                return ResourceManager.GetString("IncorrectNumberOfBitsPerChannel", resourceCulture);
            }
        }

        internal static string InputImageWrongSize
        {
            get
            {
                // Declared internal, so it is reachable from inside the assembly and not from
                // outside callers.
                return ResourceManager.GetString("InputImageWrongSize", resourceCulture);
            }
        }

        internal static string InterlacedMethodNotSupported
        {
            get
            {
                return ResourceManager.GetString("InterlacedMethodNotSupported", resourceCulture);
            }
        }

        internal static string InvalidACnEncoding
        {
            get
            {
                // The key keeps the exact capitalization seen here, including the lower-case
                // letter in the middle, and a case-sensitive lookup depends on that.
                return ResourceManager.GetString("InvalidACnEncoding", resourceCulture);
            }
        }

        internal static string InvalidBmpColormapSize
        {
            get
            {
                return ResourceManager.GetString("InvalidBmpColormapSize", resourceCulture);
            }
        }

        internal static string InvalidBmpFileHeaderOffset
        {
            get
            {
                // A missing neutral entry for this key under a base manager gives null, which a
                // caller passing it on as an exception message would forward as null.
                return ResourceManager.GetString("InvalidBmpFileHeaderOffset", resourceCulture);
            }
        }

        internal static string InvalidClutDataType
        {
            get
            {
                return ResourceManager.GetString("InvalidClutDataType", resourceCulture);
            }
        }

        internal static string InvalidClutSize
        {
            get
            {
                // Reading the property has no side effect beyond the possible one-time creation of
                // the manager.
                return ResourceManager.GetString("InvalidClutSize", resourceCulture);
            }
        }

        internal static string InvalidCombinationOfValues
        {
            get
            {
                return ResourceManager.GetString("InvalidCombinationOfValues", resourceCulture);
            }
        }

        internal static string InvalidCurveSegmentType
        {
            get
            {
                // Like the others, this getter does not read Culture through its property
                // accessor. The accessor and the field hold the same value.
                return ResourceManager.GetString("InvalidCurveSegmentType", resourceCulture);
            }
        }

        internal static string InvalidGifColormapSize
        {
            get
            {
                return ResourceManager.GetString("InvalidGifColormapSize", resourceCulture);
            }
        }

        internal static string InvalidMultiProcessElementType
        {
            get
            {
                // The lookup result depends on two inputs only: the fixed key and the current
                // resourceCulture.
                return ResourceManager.GetString("InvalidMultiProcessElementType", resourceCulture);
            }
        }

        internal static string InvalidParametricCurveType
        {
            get
            {
                return ResourceManager.GetString("InvalidParametricCurveType", resourceCulture);
            }
        }

        internal static string InvalidWindowSizeForZlibHeader
        {
            get
            {
                // Renaming this property for clarity is safe for lookup as long as the key literal
                // is left as it is.
                return ResourceManager.GetString("InvalidWindowSizeForZlibHeader", resourceCulture);
            }
        }

        internal static string LowerBitsFirstUnsupported
        {
            get
            {
                return ResourceManager.GetString("LowerBitsFirstUnsupported", resourceCulture);
            }
        }

        internal static string MissingSoiMarker
        {
            get
            {
                // Keys that differ by one word, such as this one and the next, must each have a
                // matching entry, because lookup does no partial matching.
                return ResourceManager.GetString("MissingSoiMarker", resourceCulture);
            }
        }

        internal static string MultipleSofMarkers
        {
            get
            {
                return ResourceManager.GetString("MultipleSofMarkers", resourceCulture);
            }
        }

        internal static string MustNotBeEmpty
        {
            get
            {
                // This key and the one after it are separate entries. A reader of one never
                // receives the other's text.
                return ResourceManager.GetString("MustNotBeEmpty", resourceCulture);
            }
        }

        internal static string MustNotBeEmptyOrWhitespace
        {
            get
            {
                return ResourceManager.GetString("MustNotBeEmptyOrWhitespace", resourceCulture);
            }
        }

        internal static string NeedSeekForGifReader
        {
            get
            {
                // This is one of several similarly named keys. Each is resolved on its own, and a
                // translation added for one leaves the rest in their fallback language.
                return ResourceManager.GetString("NeedSeekForGifReader", resourceCulture);
            }
        }

        internal static string NeedSeekForImageStream
        {
            get
            {
                return ResourceManager.GetString("NeedSeekForImageStream", resourceCulture);
            }
        }

        internal static string NeedSeekForTiffReader
        {
            get
            {
                return ResourceManager.GetString("NeedSeekForTiffReader", resourceCulture);
            }
        }

        internal static string NeedSeekForTiffWriter
        {
            get
            {
                // Example: if Culture is set to ja and a ja satellite provides this key, that text
                // is returned. Otherwise the neutral entry is used.
                return ResourceManager.GetString("NeedSeekForTiffWriter", resourceCulture);
            }
        }

        internal static string NeedWriteForGifWriter
        {
            get
            {
                return ResourceManager.GetString("NeedWriteForGifWriter", resourceCulture);
            }
        }

        internal static string NoChromaticAdaptation
        {
            get
            {
                // As with all properties here, the returned value is whatever the manager finds
                // and is never replaced by a default string in this class.
                return ResourceManager.GetString("NoChromaticAdaptation", resourceCulture);
            }
        }

        internal static string NoConverterForJpegColorSpace
        {
            get
            {
                return ResourceManager.GetString("NoConverterForJpegColorSpace", resourceCulture);
            }
        }

        internal static string NoEncoderForFileExtention
        {
            get
            {
                // The key keeps its spelling exactly as written, so the resource entry must be
                // named the same way or the lookup returns nothing.
                return ResourceManager.GetString("NoEncoderForFileExtention", resourceCulture);
            }
        }

        internal static string NoEncoderForMimeType
        {
            get
            {
                return ResourceManager.GetString("NoEncoderForMimeType", resourceCulture);
            }
        }

        internal static string NoFilePathSpecified
        {
            get
            {
                // Reading this property at any point, including before Culture has been set, is
                // permitted. The lookup then uses the default culture.
                return ResourceManager.GetString("NoFilePathSpecified", resourceCulture);
            }
        }

        internal static string NoFormatForFileExtention
        {
            get
            {
                return ResourceManager.GetString("NoFormatForFileExtention", resourceCulture);
            }
        }

        internal static string NoPixelAtGivenIndex
        {
            get
            {
                // The getter adds no context, such as an index value, to the text. Any such detail
                // must be appended by the caller.
                return ResourceManager.GetString("NoPixelAtGivenIndex", resourceCulture);
            }
        }

        internal static string NotSupportedBitmapFiles
        {
            get
            {
                return ResourceManager.GetString("NotSupportedBitmapFiles", resourceCulture);
            }
        }

        internal static string NotSupportedBmpFileHeader
        {
            get
            {
                // This key and its neighbours share a common prefix only by convention. Lookup
                // treats each of them as an unrelated name.
                return ResourceManager.GetString("NotSupportedBmpFileHeader", resourceCulture);
            }
        }

        internal static string NotSupportedBmpTypeMarker
        {
            get
            {
                return ResourceManager.GetString("NotSupportedBmpTypeMarker", resourceCulture);
            }
        }

        internal static string NotValidPassIndex
        {
            get
            {
                // The value is looked up again on every read, so a Culture change made on another
                // thread may already apply to this read.
                return ResourceManager.GetString("NotValidPassIndex", resourceCulture);
            }
        }

        internal static string Only8And12BitPrecision
        {
            get
            {
                return ResourceManager.GetString("Only8And12BitPrecision", resourceCulture);
            }
        }

        internal static string PngChunkIsCorrupt
        {
            get
            {
                // A corrupt or unreadable resource file surfaces as an exception from the manager
                // here, not as an empty string.
                return ResourceManager.GetString("PngChunkIsCorrupt", resourceCulture);
            }
        }

        internal static string PngFilterMethodNotSupported
        {
            get
            {
                return ResourceManager.GetString("PngFilterMethodNotSupported", resourceCulture);
            }
        }

        internal static string PngNotContainDataChunk
        {
            get
            {
                // This property and the next form a pair with distinct keys. Each one resolves
                // independently.
                return ResourceManager.GetString("PngNotContainDataChunk", resourceCulture);
            }
        }

        internal static string PngNotContainHeaderChunk
        {
            get
            {
                return ResourceManager.GetString("PngNotContainHeaderChunk", resourceCulture);
            }
        }

        internal static string ProcessorChangedNumberOfFrames
        {
            get
            {
                // The key literal is the only link between this property and its text. Nothing
                // else in this class refers to the entry.
                return ResourceManager.GetString("ProcessorChangedNumberOfFrames", resourceCulture);
            }
        }

        internal static string ProfileDescriptionWithWrongEntries
        {
            get
            {
                return ResourceManager.GetString("ProfileDescriptionWithWrongEntries", resourceCulture);
            }
        }

        internal static string ReadBeyondBufferEnd
        {
            get
            {
                // No bounds are enforced in this getter. The only work done here is the string
                // lookup.
                return ResourceManager.GetString("ReadBeyondBufferEnd", resourceCulture);
            }
        }

        internal static string ReadSignatureIsNotExpected
        {
            get
            {
                return ResourceManager.GetString("ReadSignatureIsNotExpected", resourceCulture);
            }
        }

        internal static string ResolutionIsTooSmall
        {
            get
            {
                // Example: with resourceCulture null and the thread's UI culture en-US, the base
                // manager tries en-US, then en, then neutral for this key.
                return ResourceManager.GetString("ResolutionIsTooSmall", resourceCulture);
            }
        }

        internal static string ImageSizeMismatch
        {
            get
            {
                return ResourceManager.GetString("ImageSizeMismatch", resourceCulture);
            }
        }

        internal static string UndeterminedGif
        {
            get
            {
                // This key and its three neighbours follow one pattern but are separate entries,
                // so each needs its own translations.
                return ResourceManager.GetString("UndeterminedGif", resourceCulture);
            }
        }

        internal static string UndeterminedTiff
        {
            get
            {
                return ResourceManager.GetString("UndeterminedTiff", resourceCulture);
            }
        }

        internal static string UnexpectedGifData
        {
            get
            {
                return ResourceManager.GetString("UnexpectedGifData", resourceCulture);
            }
        }

        internal static string UnexpectedTiffData
        {
            get
            {
                return ResourceManager.GetString("UnexpectedTiffData", resourceCulture);
            }
        }

        internal static string UnknownCannotBeSet
        {
            get
            {
                // Returns the localized text without trimming, so any leading or trailing spaces
                // stored in the resource reach the caller unchanged.
                return ResourceManager.GetString("UnknownCannotBeSet", resourceCulture);
            }
        }

        internal static string UnknownComponentSelector
        {
            get
            {
                return ResourceManager.GetString("UnknownComponentSelector", resourceCulture);
            }
        }

        internal static string UnknownFilterType
        {
            get
            {
                return ResourceManager.GetString("UnknownFilterType", resourceCulture);
            }
        }

        internal static string UnknownImageBinding
        {
            get
            {
                return ResourceManager.GetString("UnknownImageBinding", resourceCulture);
            }
        }

        internal static string UnknownImageFormat
        {
            get
            {
                // The lookup uses this exact key even if a similar key exists. Nothing matches
                // approximately or by prefix.
                return ResourceManager.GetString("UnknownImageFormat", resourceCulture);
            }
        }

        internal static string UnrecognizedColorantEncoding
        {
            get
            {
                return ResourceManager.GetString("UnrecognizedColorantEncoding", resourceCulture);
            }
        }

        internal static string UnsupportedColorMode
        {
            get
            {
                return ResourceManager.GetString("UnsupportedColorMode", resourceCulture);
            }
        }

        internal static string UnsupportedPngColorType
        {
            get
            {
                return ResourceManager.GetString("UnsupportedPngColorType", resourceCulture);
            }
        }

        internal static string ValueMustBeGreater
        {
            get
            {
                // The raw text is returned. If the caller passes it to string.Format, the number
                // and order of the arguments must agree with the resource text in every language.
                return ResourceManager.GetString("ValueMustBeGreater", resourceCulture);
            }
        }

        internal static string ValueMustBeGreaterAndLess
        {
            get
            {
                return ResourceManager.GetString("ValueMustBeGreaterAndLess", resourceCulture);
            }
        }

        internal static string ValueMustBeGreaterOrEqual
        {
            get
            {
                return ResourceManager.GetString("ValueMustBeGreaterOrEqual", resourceCulture);
            }
        }

        internal static string ValueMustBeLess
        {
            get
            {
                // This key and the similar ones around it differ in their suffix, and each suffix
                // is a separate entry.
                return ResourceManager.GetString("ValueMustBeLess", resourceCulture);
            }
        }

        internal static string ValueMustBeLessOrEqual
        {
            get
            {
                return ResourceManager.GetString("ValueMustBeLessOrEqual", resourceCulture);
            }
        }

        internal static string WrongByteSize
        {
            get
            {
                // Reading this property never modifies resourceCulture or resourceMan once the
                // manager exists.
                return ResourceManager.GetString("WrongByteSize", resourceCulture);
            }
        }

        internal static string WrongExifString
        {
            get
            {
                return ResourceManager.GetString("WrongExifString", resourceCulture);
            }
        }

        internal static string WrongTiffCompression
        {
            get
            {
                return ResourceManager.GetString("WrongTiffCompression", resourceCulture);
            }
        }

        internal static string ArraySizeIsIncorrect
        {
            get
            {
                // The keys continue the same pattern: one property per key, each resolved against
                // the shared culture.
                return ResourceManager.GetString("ArraySizeIsIncorrect", resourceCulture);
            }
        }

        internal static string IncompatibleCompressionScheme
        {
            get
            {
                return ResourceManager.GetString("IncompatibleCompressionScheme", resourceCulture);
            }
        }

        internal static string MissingColorMap
        {
            get
            {
                return ResourceManager.GetString("MissingColorMap", resourceCulture);
            }
        }

        internal static string MoreThanOneSamplePerPixel
        {
            get
            {
                // The numeric-looking part of a key is plain text to the lookup. It is matched
                // character by character.
                return ResourceManager.GetString("MoreThanOneSamplePerPixel", resourceCulture);
            }
        }

        internal static string NoStripOffsetsOrByteCounts
        {
            get
            {
                return ResourceManager.GetString("NoStripOffsetsOrByteCounts", resourceCulture);
            }
        }

        internal static string NoTileOffsetsOrByteCounts
        {
            get
            {
                return ResourceManager.GetString("NoTileOffsetsOrByteCounts", resourceCulture);
            }
        }

        internal static string TileWidthIsNotMultipleOf16
        {
            get
            {
                // The digits in this key are literal characters, and the resource entry must
                // contain them exactly.
                return ResourceManager.GetString("TileWidthIsNotMultipleOf16", resourceCulture);
            }
        }

        internal static string UnexpectedBitsPerSample
        {
            get
            {
                return ResourceManager.GetString("UnexpectedBitsPerSample", resourceCulture);
            }
        }

        internal static string UnexpectedExtraSamples
        {
            get
            {
                return ResourceManager.GetString("UnexpectedExtraSamples", resourceCulture);
            }
        }

        internal static string UnsupportedCompressionScheme
        {
            get
            {
                // Returns null under a base manager when no culture in the chain defines this key.
                // Callers that require text must handle that case.
                return ResourceManager.GetString("UnsupportedCompressionScheme", resourceCulture);
            }
        }

        internal static string UnsupportedDifferencingPredictor
        {
            get
            {
                return ResourceManager.GetString("UnsupportedDifferencingPredictor", resourceCulture);
            }
        }

        internal static string UnsupportedFillOrder
        {
            get
            {
                return ResourceManager.GetString("UnsupportedFillOrder", resourceCulture);
            }
        }

        internal static string UnsupportedIndexedFormat
        {
            get
            {
                return ResourceManager.GetString("UnsupportedIndexedFormat", resourceCulture);
            }
        }

        internal static string UnsupportedPhotometricInterpretation
        {
            get
            {
                // This is a long key and it must match in full. A truncated resource name would
                // not be found.
                return ResourceManager.GetString("UnsupportedPhotometricInterpretation", resourceCulture);
            }
        }

        internal static string UnsupportedRGBFormat
        {
            get
            {
                return ResourceManager.GetString("UnsupportedRGBFormat", resourceCulture);
            }
        }

        internal static string ZeroSizedFrameTile
        {
            get
            {
                return ResourceManager.GetString("ZeroSizedFrameTile", resourceCulture);
            }
        }

        internal static string ZeroSizedTiffFrame
        {
            get
            {
                return ResourceManager.GetString("ZeroSizedTiffFrame", resourceCulture);
            }
        }

        internal static string BrokenDataInIcoFile
        {
            get
            {
                // These keys share a file-type word only by convention, and lookup treats them as
                // unrelated names.
                return ResourceManager.GetString("BrokenDataInIcoFile", resourceCulture);
            }
        }

        internal static string InvalidFormatOfIcoFile
        {
            get
            {
                return ResourceManager.GetString("InvalidFormatOfIcoFile", resourceCulture);
            }
        }

        internal static string NeedSeekForIcoWriter
        {
            get
            {
                // Like every property here, this one does not open or check any stream. It only
                // fetches text for the caller to use.
                return ResourceManager.GetString("NeedSeekForIcoWriter", resourceCulture);
            }
        }

        internal static string TooManyPixels
        {
            get
            {
                return ResourceManager.GetString("TooManyPixels", resourceCulture);
            }
        }

        internal static string UnsupportedDataInIcoFile
        {
            get
            {
                return ResourceManager.GetString("UnsupportedDataInIcoFile", resourceCulture);
            }
        }

        internal static string AllocationIsOverTheCapacity
        {
            get
            {
                // The getter runs in constant work apart from the manager's own lookup and any
                // first-time loading of resource sets.
                return ResourceManager.GetString("AllocationIsOverTheCapacity", resourceCulture);
            }
        }

        internal static string BadApp0MarkerLength
        {
            get
            {
                return ResourceManager.GetString("BadApp0MarkerLength", resourceCulture);
            }
        }

        internal static string BadApp1MarkerLength
        {
            get
            {
                return ResourceManager.GetString("BadApp1MarkerLength", resourceCulture);
            }
        }

        internal static string BadHuffmanTableIndex
        {
            get
            {
                // This key and its neighbours share a prefix but resolve to separate entries.
                return ResourceManager.GetString("BadHuffmanTableIndex", resourceCulture);
            }
        }

        internal static string BadHuffmanTableType
        {
            get
            {
                return ResourceManager.GetString("BadHuffmanTableType", resourceCulture);
            }
        }

        internal static string BadQuantizationTableIndex
        {
            get
            {
                return ResourceManager.GetString("BadQuantizationTableIndex", resourceCulture);
            }
        }

        internal static string BadSamplingFactor
        {
            get
            {
                return ResourceManager.GetString("BadSamplingFactor", resourceCulture);
            }
        }

        internal static string BufferCapacityIsInsufficient
        {
            get
            {
                // The text is fetched fresh for the current culture on every call, so long-lived
                // callers see language changes without a restart.
                return ResourceManager.GetString("BufferCapacityIsInsufficient", resourceCulture);
            }
        }

        internal static string BuffersNonuniformlySized
        {
            get
            {
                return ResourceManager.GetString("BuffersNonuniformlySized", resourceCulture);
            }
        }

        internal static string CannotDeflateAllInput
        {
            get
            {
                return ResourceManager.GetString("CannotDeflateAllInput", resourceCulture);
            }
        }

        internal static string ChangedNumberOfFrames
        {
            get
            {
                // Two keys in this class end in the same phrase. They are still distinct entries,
                // and changing the resource for one leaves the other untouched.
                return ResourceManager.GetString("ChangedNumberOfFrames", resourceCulture);
            }
        }

        internal static string CopySwapIncompatibleBuffers
        {
            get
            {
                return ResourceManager.GetString("CopySwapIncompatibleBuffers", resourceCulture);
            }
        }

        internal static string DeflatorAlreadyClosed
        {
            get
            {
                return ResourceManager.GetString("DeflatorAlreadyClosed", resourceCulture);
            }
        }

        internal static string DeflatorAlreadyFinished
        {
            get
            {
                return ResourceManager.GetString("DeflatorAlreadyFinished", resourceCulture);
            }
        }

        internal static string HeapInvariantViolated
        {
            get
            {
                // The returned text does not depend on any runtime state other than
                // resourceCulture and the thread's UI culture.
                return ResourceManager.GetString("HeapInvariantViolated", resourceCulture);
            }
        }

        internal static string HuffmanExcessiveLength
        {
            get
            {
                return ResourceManager.GetString("HuffmanExcessiveLength", resourceCulture);
            }
        }

        internal static string ImageCannotWriteToStream
        {
            get
            {
                return ResourceManager.GetString("ImageCannotWriteToStream", resourceCulture);
            }
        }

        internal static string InvalidatedMemoryGroupView
        {
            get
            {
                return ResourceManager.GetString("InvalidatedMemoryGroupView", resourceCulture);
            }
        }

        internal static string InvalidFileheaderOffset
        {
            get
            {
                // This key's capitalization differs from the similarly worded BMP key above. Under
                // case-sensitive lookup the two are separate entries.
                return ResourceManager.GetString("InvalidFileheaderOffset", resourceCulture);
            }
        }

        internal static string InvalidImageDimensions
        {
            get
            {
                return ResourceManager.GetString("InvalidImageDimensions", resourceCulture);
            }
        }

        internal static string InvalidPngData
        {
            get
            {
                return ResourceManager.GetString("InvalidPngData", resourceCulture);
            }
        }

        internal static string InvalidProgressiveParameters
        {
            get
            {
                return ResourceManager.GetString("InvalidProgressiveParameters", resourceCulture);
            }
        }

        internal static string LastBufferIsTooLarge
        {
            get
            {
                return ResourceManager.GetString("LastBufferIsTooLarge", resourceCulture);
            }
        }

        internal static string MarkerHasBadLength
        {
            get
            {
                // Returns only the message text. Details such as the offending length are not part
                // of this lookup and must come from the caller.
                return ResourceManager.GetString("MarkerHasBadLength", resourceCulture);
            }
        }

        internal static string NoReadableSOFn
        {
            get
            {
                return ResourceManager.GetString("NoReadableSOFn", resourceCulture);
            }
        }

        internal static string OldInputNotProcessed
        {
            get
            {
                return ResourceManager.GetString("OldInputNotProcessed", resourceCulture);
            }
        }

        internal static string ParameterMustBeNotNull
        {
            get
            {
                // The parameter-related keys that follow are each separate entries with the same
                // lookup rule: the exact key in the current resourceCulture.
                return ResourceManager.GetString("ParameterMustBeNotNull", resourceCulture);
            }
        }

        internal static string ParameterMustNotBeEmptyOrWhitespace
        {
            get
            {
                return ResourceManager.GetString("ParameterMustNotBeEmptyOrWhitespace", resourceCulture);
            }
        }

        internal static string ParameterMustBeLessThan
        {
            get
            {
                return ResourceManager.GetString("ParameterMustBeLessThan", resourceCulture);
            }
        }

        internal static string ParameterMustBeLessOrEqual
        {
            get
            {
                return ResourceManager.GetString("ParameterMustBeLessOrEqual", resourceCulture);
            }
        }

        internal static string ParameterMustBeGreaterThan
        {
            get
            {
                // This key and its comparison neighbours differ only in the comparison word. Each
                // must exist on its own in the resources.
                return ResourceManager.GetString("ParameterMustBeGreaterThan", resourceCulture);
            }
        }

        internal static string ParameterMustBeGreaterOrEqual
        {
            get
            {
                return ResourceManager.GetString("ParameterMustBeGreaterOrEqual", resourceCulture);
            }
        }

        internal static string ParameterMustBeBetween
        {
            get
            {
                // When the text needs bounds inserted, the caller supplies them, because this
                // getter passes no arguments.
                return ResourceManager.GetString("ParameterMustBeBetween", resourceCulture);
            }
        }

        internal static string SpansMustBeOfLength
        {
            get
            {
                return ResourceManager.GetString("SpansMustBeOfLength", resourceCulture);
            }
        }

        internal static string UnableToCreateImageStore
        {
            get
            {
                return ResourceManager.GetString("UnableToCreateImageStore", resourceCulture);
            }
        }

        internal static string UnknownCompressionFunction
        {
            get
            {
                return ResourceManager.GetString("UnknownCompressionFunction", resourceCulture);
            }
        }

        internal static string UnmovablePixelData
        {
            get
            {
                // The getter is side-effect free once the manager exists, so repeated reads are
                // harmless.
                return ResourceManager.GetString("UnmovablePixelData", resourceCulture);
            }
        }

        internal static string UnsupportedInsideBitmapArray
        {
            get
            {
                return ResourceManager.GetString("UnsupportedInsideBitmapArray", resourceCulture);
            }
        }

        internal static string XDensityLessThanZero
        {
            get
            {
                return ResourceManager.GetString("XDensityLessThanZero", resourceCulture);
            }
        }

        internal static string YDensityLessThanZero
        {
            get
            {
                // This key mirrors the one just above it for the other axis. Both need entries,
                // and neither falls back to the other.
                return ResourceManager.GetString("YDensityLessThanZero", resourceCulture);
            }
        }

        internal static string InvalidRectangleF
        {
            get
            {
                return ResourceManager.GetString("InvalidRectangleF", resourceCulture);
            }
        }

        internal static string InvalidTransformationMatrix
        {
            get
            {
                return ResourceManager.GetString("InvalidTransformationMatrix", resourceCulture);
            }
        }

        internal static string ResolutionIsFixedTo96Dpi
        {
            get
            {
                // The digits in this key are literal characters of the name and say nothing about
                // how the lookup runs.
                return ResourceManager.GetString("ResolutionIsFixedTo96Dpi", resourceCulture);
            }
        }

        internal static string SameBackgroundAndTargetBitmap
        {
            get
            {
                return ResourceManager.GetString("SameBackgroundAndTargetBitmap", resourceCulture);
            }
        }

        internal static string WrongSizeOfBackgroundBitmap
        {
            get
            {
                return ResourceManager.GetString("WrongSizeOfBackgroundBitmap", resourceCulture);
            }
        }

        internal static string WrongSizeOfTransparencyMaskBitmap
        {
            get
            {
                // These wrong-size keys are separate entries. A translation must be supplied for
                // each one separately.
                return ResourceManager.GetString("WrongSizeOfTransparencyMaskBitmap", resourceCulture);
            }
        }

        internal static string WrongSizeOfUpdatedPixelMask
        {
            get
            {
                return ResourceManager.GetString("WrongSizeOfUpdatedPixelMask", resourceCulture);
            }
        }

        internal static string UnexpectedRotationAngle
        {
            get
            {
                return ResourceManager.GetString("UnexpectedRotationAngle", resourceCulture);
            }
        }

        internal static string ArgumentIsLessThan
        {
            get
            {
                // The argument-related keys here stand apart from the parameter-related ones
                // above. Lookup never links entries with similar meanings.
                return ResourceManager.GetString("ArgumentIsLessThan", resourceCulture);
            }
        }

        internal static string ArgumentIsOutOfRange
        {
            get
            {
                return ResourceManager.GetString("ArgumentIsOutOfRange", resourceCulture);
            }
        }

        internal static string CellOverlapsOtherCells
        {
            get
            {
                return ResourceManager.GetString("CellOverlapsOtherCells", resourceCulture);
            }
        }

        internal static string MultiColumnAutoWidthCell
        {
            get
            {
                // This key and the next mirror each other for columns and rows. Each is resolved
                // by its own literal.
                return ResourceManager.GetString("MultiColumnAutoWidthCell", resourceCulture);
            }
        }

        internal static string MultiRowAutoHeightCell
        {
            get
            {
                return ResourceManager.GetString("MultiRowAutoHeightCell", resourceCulture);
            }
        }

        internal static string TableLayoutIsTooComplex
        {
            get
            {
                return ResourceManager.GetString("TableLayoutIsTooComplex", resourceCulture);
            }
        }

        internal static string CellStylePositionDoesNotFit
        {
            get
            {
                // Returns text for the shared culture. A caller on any thread receives the
                // language last set through Culture, or the thread's UI culture when none is set.
                return ResourceManager.GetString("CellStylePositionDoesNotFit", resourceCulture);
            }
        }

        internal static string GraphicsHasDifferentResolution
        {
            get
            {
                return ResourceManager.GetString("GraphicsHasDifferentResolution", resourceCulture);
            }
        }

        internal static string BlendModeNotSupported
        {
            get
            {
                return ResourceManager.GetString("BlendModeNotSupported", resourceCulture);
            }
        }

        internal static string InterpolationModeNotSupported
        {
            get
            {
                // This key and its neighbour share the suffix NotSupported. The suffix carries no
                // meaning for lookup, which matches the full key.
                return ResourceManager.GetString("InterpolationModeNotSupported", resourceCulture);
            }
        }

        internal static string MoveLayerFailed
        {
            get
            {
                return ResourceManager.GetString("MoveLayerFailed", resourceCulture);
            }
        }

        internal static string MoveVisualFailed
        {
            get
            {
                return ResourceManager.GetString("MoveVisualFailed", resourceCulture);
            }
        }

        internal static string AnchorPointsAndContourSetAtOnce
        {
            get
            {
                // The key is long and contains no separators, and it has to match the resource
                // entry character for character.
                return ResourceManager.GetString("AnchorPointsAndContourSetAtOnce", resourceCulture);
            }
        }

        internal static string ZeroIsNotAllowedAsID
        {
            get
            {
                return ResourceManager.GetString("ZeroIsNotAllowedAsID", resourceCulture);
            }
        }

        internal static string NegativeIDNotAllowed
        {
            get
            {
                // The two ID-related keys are separate entries, so localizing one does not
                // localize the other.
                return ResourceManager.GetString("NegativeIDNotAllowed", resourceCulture);
            }
        }

        internal static string OperationOnDetachedElement
        {
            get
            {
                // This is the last message property. New messages can be added after it in the
                // same shape, with a matching resource entry under the identical key.
                return ResourceManager.GetString("OperationOnDetachedElement", resourceCulture);
            }
        }
    }
}
