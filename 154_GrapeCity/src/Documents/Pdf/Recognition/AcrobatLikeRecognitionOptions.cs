/*
 * Holds the tuning values for the engine that RecognitionOptions.CreateEngine hands to LineLayout.
 * It has two coefficients, vertical linearization and spacing, each starting at its Default
 * constant, and it turns merging off on construction. CopySettings first copies the base-class
 * coefficients, then copies these two only when the source is of the same type.
 */
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.OpenType;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Recognition
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class AcrobatLikeRecognitionOptions : RecognitionOptions, RecognitionSettings, IAnalysisOptions
	{
        private const float DefaultCoefVertLinearization = 0.6f;

        private const float DefaultCoefSpacing = 0.15f;

        private float coefVertLinearization = 0.6f;

        private float coefSpacing = 0.15f;

        /// <summary>
        /// Shared static instance with public setters, so any write to it is seen wherever Default
        /// is read.
        /// </summary>
        internal static readonly AcrobatLikeRecognitionOptions Default = new AcrobatLikeRecognitionOptions();

        public AcrobatLikeRecognitionOptions()
		{
			// Overrides the ContentMapOptions field default, which starts with merging enabled.
			AllowMerge = false;
		}

		internal override void CopySettings(IAnalysisOptions options)
		{
			base.CopySettings(options);
			if (options is AcrobatLikeRecognitionOptions acrobatLikeRecognitionOptions)
			{
				CoefVertLinearization = acrobatLikeRecognitionOptions.CoefVertLinearization;
				CoefSpacing = acrobatLikeRecognitionOptions.CoefSpacing;
			}
		}

		public float CoefVertLinearization
		{
			get
			{
				return coefVertLinearization;
			}
			set
			{
				coefVertLinearization = value;
			}
		}

		public float CoefSpacing
		{
			get
			{
				return coefSpacing;
			}
			set
			{
				coefSpacing = value;
			}
		}
	}
}
