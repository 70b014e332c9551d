/*
 * Holds the two extra coefficients for the Acrobat-like recognizer on top of the shared
 * content-map settings. RecognitionOptions.CreateExtractor chooses that recognizer when it is
 * given an instance of this class.
 */
#nullable disable
using System.ComponentModel;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Recognition
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AcrobatLikeRecognitionOptions : RecognitionOptions, IStructureCoefficients, IContentMapSettings
    {
        internal static readonly AcrobatLikeRecognitionOptions Default = new AcrobatLikeRecognitionOptions();
        private const float DefaultCoefVertLinearization = 0.6f;
        private const float DefaultCoefSpacing = 0.15f;
        private float coefVertLinearization = 0.6f;
        private float coefSpacing = 0.15f;

        /// <summary>
        /// Turns ForceSingleColumn off, overriding the true default set in ContentMapOptions.
        /// </summary>
        public AcrobatLikeRecognitionOptions() => this.ForceSingleColumn = false;

        /// <summary>
        /// Base settings are copied first. The two coefficients are copied only when the source is
        /// also of this type; otherwise the current values stay.
        /// </summary>
        internal override void CopyFrom(IContentMapSettings settings)
        {
            base.CopyFrom(settings);
            if (!(settings is AcrobatLikeRecognitionOptions recognitionOptions))
                return;
            this.CoefVertLinearization = recognitionOptions.CoefVertLinearization;
            this.CoefSpacing = recognitionOptions.CoefSpacing;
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
    }
}
