/*
 * Stores the content-map settings shared by the recognition and table-extraction option classes
 * and exposes them through IContentMapSettings. Two internal flags are published under other
 * interface names: ForceSingleColumn is read as ExtractImages, and KeepEmptyCells as ExtractPaths.
 * CopyFrom reads them back through those same names. DetectOverlays and RemoveDuplicates always
 * report true.
 */
#nullable disable
using System.ComponentModel;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Recognition
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ContentMapOptions : IContentMapSettings
    {
        private bool includeInvisibleText = true;
        private float coefPrecision = 0.25f;
        private float coefTokenization = 0.08f;
        private float coefDuplicateTokens = 0.85f;
        private float coefHorzOverlay = 0.1f;
        private float coefVertOverlay = 0.12f;
        /// <summary>
        /// Defaults to true; AdvancedRecognitionOptions and AcrobatLikeRecognitionOptions set it to
        /// false in their constructors.
        /// </summary>
        private bool forceSingleColumn = true;
        private bool keepEmptyCells;

        /// <summary>
        /// Reads each copied value through the interface. A source whose coefficient getters throw,
        /// such as StructureRecognitionOptions, therefore makes this copy throw
        /// InvalidOperationException. Subclasses override this method and call it first.
        /// </summary>
        internal virtual void CopyFrom(IContentMapSettings settings)
        {
            this.CoefPrecision = settings.CoefPrecision;
            this.CoefTokenization = settings.CoefTokenization;
            this.CoefDuplicateTokens = settings.CoefDuplicateTokens;
            this.CoefHorzOverlay = settings.CoefHorzOverlay;
            this.CoefVertOverlay = settings.CoefVertOverlay;
            // Copying from another ContentMapOptions restores ForceSingleColumn, because that
            // instance reports it as ExtractImages. KeepEmptyCells travels the same way through
            // ExtractPaths.
            this.ForceSingleColumn = settings.ExtractImages;
            this.KeepEmptyCells = settings.ExtractPaths;
        }

        public bool IncludeInvisibleText
        {
            get => this.includeInvisibleText;
            set => this.includeInvisibleText = value;
        }

        public float CoefPrecision
        {
            get => this.coefPrecision;
            set => this.coefPrecision = value;
        }

        public float CoefTokenization
        {
            get => this.coefTokenization;
            set => this.coefTokenization = value;
        }

        public float CoefDuplicateTokens
        {
            get => this.coefDuplicateTokens;
            set => this.coefDuplicateTokens = value;
        }

        public float CoefHorzOverlay
        {
            get => this.coefHorzOverlay;
            set => this.coefHorzOverlay = value;
        }

        public float CoefVertOverlay
        {
            get => this.coefVertOverlay;
            set => this.coefVertOverlay = value;
        }

        internal bool ForceSingleColumn
        {
            get => this.forceSingleColumn;
            set => this.forceSingleColumn = value;
        }

        internal bool KeepEmptyCells
        {
            get => this.keepEmptyCells;
            set => this.keepEmptyCells = value;
        }

        bool IContentMapSettings.ExtractImages
        {
            get => this.ForceSingleColumn;
        }

        bool IContentMapSettings.ExtractPaths => this.KeepEmptyCells;

        bool IContentMapSettings.DetectOverlays => true;

        bool IContentMapSettings.RemoveDuplicates => true;
    }
}
