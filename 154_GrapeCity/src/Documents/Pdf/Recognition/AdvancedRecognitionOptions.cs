/*
 * Carries four coefficients for the engine that RecognitionOptions.CreateEngine pairs with
 * LayoutAnalyzer: linearization, clustering, interline change and spacing, each starting at its
 * Default constant. The constructor switches merging off. CopySettings takes the base coefficients
 * from any IAnalysisOptions, but takes these four only from another instance of this class.
 */
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.OpenType;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Recognition
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class AdvancedRecognitionOptions : RecognitionOptions
	{
        private const float DefaultCoefLinearization = 0.9f;

        private const float DefaultCoefClustering = 0.7f;

        private const float DefaultCoefInterlineChange = 0.2f;

        private const float DefaultCoefSpacing = 0.15f;

        /// <summary>
        /// Shared static instance with public setters, so any write to it is seen wherever Default
        /// is read.
        /// </summary>
        internal static readonly AdvancedRecognitionOptions Default = new AdvancedRecognitionOptions();

        private float coefLinearization = 0.9f;

        private float coefClustering = 0.7f;

        private float coefInterlineChange = 0.2f;

        private float coefSpacing = 0.15f;

        public float CoefLinearization
		{
			get
			{
				return coefLinearization;
			}
			set
			{
				coefLinearization = value;
			}
		}

		public float CoefClustering
		{
			get
			{
				return coefClustering;
			}
			set
			{
				coefClustering = value;
			}
		}

		public float CoefInterlineChange
		{
			get
			{
				return coefInterlineChange;
			}
			set
			{
				coefInterlineChange = value;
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

		public AdvancedRecognitionOptions()
		{
			// Overrides the ContentMapOptions field default, which starts with merging enabled.
			AllowMerge = false;
		}

		internal override void CopySettings(IAnalysisOptions options)
		{
			base.CopySettings(options);
			// A source of another type leaves these four coefficients at their current values,
			// while the base call above has already taken its shared ones.
			if (options is AdvancedRecognitionOptions advancedRecognitionOptions)
			{
				CoefLinearization = advancedRecognitionOptions.CoefLinearization;
				CoefClustering = advancedRecognitionOptions.CoefClustering;
				CoefInterlineChange = advancedRecognitionOptions.CoefInterlineChange;
				CoefSpacing = advancedRecognitionOptions.CoefSpacing;
			}
		}
	}
}
