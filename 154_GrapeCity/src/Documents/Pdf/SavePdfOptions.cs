using System;
using GrapeCity.Documents.Pdf.Localization;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// The options specify how the document is saved and what optimizations are applied.
    /// </summary>
    public class SavePdfOptions
    {
        /// <summary>
        /// Shared default instance; its setters are public, so a change to it would affect every
        /// user of it.
        /// </summary>
        internal static readonly SavePdfOptions Default = new SavePdfOptions(SaveMode.Default, PdfStreamHandling.Copy, UseObjectStreams.None);
        private const SaveMode SaveModeDefault = SaveMode.Default;
        private const PdfStreamHandling PdfStreamHandlingDefault = PdfStreamHandling.Copy;
        private const UseObjectStreams UseObjectStreamsDefault = UseObjectStreams.None;
        private SaveMode _saveMode;
        private PdfStreamHandling _pdfStreamHandling;
        private UseObjectStreams _useObjectStreams;

        /// <summary>
        /// Creates new instance of the <see cref="SavePdfOptions" />.
        /// </summary>
        /// <param name="mode">The save mode.</param>
        /// <param name="pdfStreamHandling">How streams will be handled when save document.</param>
        /// <param name="useObjectStreams">The value indicating whether to create object streams or not.</param>
        /// <exception cref="Exception" >Linearized optimizations are not possible if ObjStm is used.</exception>
        public SavePdfOptions(SaveMode mode = SaveModeDefault,
            PdfStreamHandling pdfStreamHandling = PdfStreamHandlingDefault,
            UseObjectStreams useObjectStreams = UseObjectStreamsDefault)
        {
            // A linearized save can only use the default object-stream setting (None); any other
            // value is rejected here and in both setters, whichever is set first.
            if (mode == SaveMode.Linearized)
                if (useObjectStreams != UseObjectStreamsDefault)
                    throw new Exception(Strings.InvalidCombinationSaveModeUseObjectStreams);
            _saveMode = mode;
            _pdfStreamHandling = pdfStreamHandling;
            _useObjectStreams = useObjectStreams;
        }

        /// <summary>
        /// How streams will be handled when save document.
        /// </summary>
        public PdfStreamHandling PdfStreamHandling
        {
            get => _pdfStreamHandling;
            set => _pdfStreamHandling = value;
        }

        /// <summary>
        /// Value specifying the save mode.
        /// </summary>
        /// <exception cref="Exception" >Linearized optimizations are not possible if ObjStm is used.</exception>
        public SaveMode Mode
        {
            get => _saveMode;
            set
            {
                // Setting the current value again returns early, so it never throws, even for a
                // combination that would otherwise be refused.
                if (_saveMode == value)
                    return;
                if (value == SaveMode.Linearized)
                    if (_useObjectStreams != UseObjectStreamsDefault)
                        throw new Exception(Strings.InvalidCombinationSaveModeUseObjectStreams);
                _saveMode = value;
            }
        }

        /// <summary>
        /// The value indicating whether to create object streams or not.
        /// </summary>
        /// <exception cref="Exception">Linearized optimizations are not possible if ObjStm is used.</exception>
        public UseObjectStreams UseObjectStreams
        {
            get => _useObjectStreams;
            set
            {
                if (_useObjectStreams == value) return;
                // This mirrors the check in the Mode setter, so the forbidden pair cannot be
                // reached by setting the two properties in either order.
                if (_saveMode == SaveMode.Linearized && value != UseObjectStreamsDefault)
                    throw new Exception(Strings.InvalidCombinationSaveModeUseObjectStreams);
                _useObjectStreams = value;
            }
        }
    }
}
