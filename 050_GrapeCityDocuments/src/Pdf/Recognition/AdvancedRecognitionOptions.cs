/*
 * Carries four tuning coefficients for the advanced structure recognizer along with the inherited
 * content-map settings. RecognitionOptions.CreateExtractor passes an instance of this class to
 * StructureRecognizer2, and CopyFrom lets one instance take its values from another settings
 * object.
 */
#nullable disable
using System.ComponentModel;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Recognition
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AdvancedRecognitionOptions : RecognitionOptions
    {
        internal static readonly AdvancedRecognitionOptions Default = new AdvancedRecognitionOptions();
        private const float DefaultCoefLinearization = 0.9f;
        private const float DefaultCoefClustering = 0.7f;
        private const float DefaultCoefInterlineChange = 0.2f;
        private const float DefaultCoefSpacing = 0.15f;
        private float coefLinearization = 0.9f;
        private float coefClustering = 0.7f;
        private float coefInterlineChange = 0.2f;
        private float coefSpacing = 0.15f;

        /// <summary>
        /// ForceSingleColumn starts false here, while ContentMapOptions starts it true.
        /// </summary>
        public AdvancedRecognitionOptions() => this.ForceSingleColumn = false;

        /// <summary>
        /// The base copy runs before the type test, so any IContentMapSettings source still updates
        /// the shared coefficients. The four advanced coefficients are copied only from another
        /// AdvancedRecognitionOptions; for example, copying from an AcrobatLikeRecognitionOptions
        /// leaves CoefClustering at its current value, 0.7 by default.
        /// </summary>
        internal override void CopyFrom(IContentMapSettings settings)
        {
            base.CopyFrom(settings);
            if (!(settings is AdvancedRecognitionOptions recognitionOptions))
                return;
            this.CoefLinearization = recognitionOptions.CoefLinearization;
            this.CoefClustering = recognitionOptions.CoefClustering;
            this.CoefInterlineChange = recognitionOptions.CoefInterlineChange;
            this.CoefSpacing = recognitionOptions.CoefSpacing;
        }

        public float CoefLinearization
        {
            get => this.coefLinearization;
            set => this.coefLinearization = value;
        }

        public float CoefClustering
        {
            get => this.coefClustering;
            set => this.coefClustering = value;
        }

        public float CoefInterlineChange
        {
            get => this.coefInterlineChange;
            set => this.coefInterlineChange = value;
        }

        public float CoefSpacing
        {
            get => this.coefSpacing;
            set => this.coefSpacing = value;
        }
    }
}
