/*
 * Chooses and runs a recognizer for a page's text tokens, based on the runtime type of the options
 * object.
 */
#nullable disable
using System;
using System.ComponentModel;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Recognition
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class RecognitionOptions : ContentMapOptions
    {
        /// <summary>
        /// AdvancedRecognitionOptions goes to StructureRecognizer2 and
        /// AcrobatLikeRecognitionOptions goes to AcrobatLikeRecognizer, each created fresh for
        /// every call. A null options value matches no type pattern, so like any other subclass it
        /// falls through to NotSupportedException.
        /// </summary>
        internal static ExtractionResult CreateExtractor(Page page, TextTokenSet tokens, RecognitionOptions options)
        {
            switch (options)
            {
                case AdvancedRecognitionOptions advancedOptions:
                    StructureRecognizer2 structureRecognizer = new StructureRecognizer2();
                    return structureRecognizer.m(page, tokens, advancedOptions, null);
                case AcrobatLikeRecognitionOptions acrobatLikeOptions:
                    AcrobatLikeRecognizer acrobatLikeRecognizer = new AcrobatLikeRecognizer();
                    return acrobatLikeRecognizer.g(page, tokens, acrobatLikeOptions, null);
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
