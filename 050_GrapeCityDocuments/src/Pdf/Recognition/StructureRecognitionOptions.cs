/*
 * Holds structure-recognition coefficients without deriving from ContentMapOptions, and implements
 * IContentMapSettings directly with fixed answers. It reports invisible text as included and turns
 * off image and path extraction, overlay detection and duplicate removal. The duplicate-token and
 * overlay coefficients throw InvalidOperationException when read, so code that reads them, such as
 * ContentMapOptions.CopyFrom, cannot take this type as its source.
 */
#nullable disable
using System;
using System.ComponentModel;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Recognition
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class StructureRecognitionOptions : IStructureCoefficients, IContentMapSettings
    {
        internal static readonly StructureRecognitionOptions Default = new StructureRecognitionOptions();
        private const float DefaultCoefVertLinearization = 0.6f;
        private const float DefaultCoefSpacing = 0.15f;
        private float coefVertLinearization = 0.6f;
        private float coefSpacing = 0.15f;
        /// <summary>
        /// The CoefPrecision and CoefTokenization defaults, 0.25 and 0.08, match those of
        /// ContentMapOptions.
        /// </summary>
        private float coefPrecision = 0.25f;
        private float coefTokenization = 0.08f;

        /// <summary>
        /// Copies the four coefficients from a non-null instance. The fixed interface answers need
        /// no copying because they are the same for every instance.
        /// </summary>
        internal void CopyFrom(StructureRecognitionOptions other)
        {
            this.CoefVertLinearization = other.CoefVertLinearization;
            this.CoefSpacing = other.CoefSpacing;
            this.CoefPrecision = other.CoefPrecision;
            this.CoefTokenization = other.CoefTokenization;
        }

        public float CoefVertLinearization
        {
            get => this.coefVertLinearization;
            set => this.coefVertLinearization = value;
        }

        public float CoefSpacing
        {
            get => this.coefSpacing;
            set => this.coefSpacing = value;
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

        bool IContentMapSettings.IncludeInvisibleText => true;

        float IContentMapSettings.CoefDuplicateTokens => throw new InvalidOperationException();

        float IContentMapSettings.CoefHorzOverlay => throw new InvalidOperationException();

        float IContentMapSettings.CoefVertOverlay => throw new InvalidOperationException();

        bool IContentMapSettings.ExtractImages => false;

        bool IContentMapSettings.ExtractPaths => false;

        bool IContentMapSettings.DetectOverlays => false;

        bool IContentMapSettings.RemoveDuplicates => false;
    }
}
