/*
 * Option set for structure recognition that sits outside the ContentMapOptions hierarchy. It
 * stores vertical linearization, spacing, precision and tokenization coefficients and answers the
 * rest of IAnalysisOptions with fixed results. Invisible text is always included, and rotation,
 * path, duplicate and overlay detection are always off. The duplicate and overlay coefficients
 * throw when read. CopyFrom copies only the four stored coefficients.
 */
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.OpenType;
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Recognition
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class StructureRecognitionOptions : RecognitionSettings, IAnalysisOptions
	{
        private const float DefaultCoefVertLinearization = 0.6f;

        private const float DefaultCoefSpacing = 0.15f;

        internal static readonly StructureRecognitionOptions Default = new StructureRecognitionOptions();

        private float coefVertLinearization = 0.6f;

        private float coefSpacing = 0.15f;

        /// <summary>
        /// Precision and tokenization start at the same values as their ContentMapOptions
        /// counterparts.
        /// </summary>
        private float coefPrecision = 0.25f;

        private float coefTokenization = 0.08f;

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

		public float CoefPrecision
		{
			get
			{
				return coefPrecision;
			}
			set
			{
				coefPrecision = value;
			}
		}

		public float CoefTokenization
		{
			get
			{
				return coefTokenization;
			}
			set
			{
				coefTokenization = value;
			}
		}

		bool IAnalysisOptions.IncludeInvisibleText
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Throws instead of returning a value. Passing this object to code that reads it, such as
		/// ContentMapOptions.CopySettings, raises InvalidOperationException.
		/// </summary>
		float IAnalysisOptions.CoefDuplicateTokens
		{
			get
			{
				throw new InvalidOperationException();
			}
		}

		float IAnalysisOptions.CoefHorzOverlay
		{
			get
			{
				throw new InvalidOperationException();
			}
		}

		float IAnalysisOptions.CoefVertOverlay
		{
			get
			{
				throw new InvalidOperationException();
			}
		}

		bool IAnalysisOptions.DetectRotation
		{
			get
			{
				return false;
			}
		}

		bool IAnalysisOptions.DetectPaths
		{
			get
			{
				return false;
			}
		}

		bool IAnalysisOptions.RemoveDuplicatesEnabled
		{
			get
			{
				return false;
			}
		}

		bool IAnalysisOptions.DetectOverlaysEnabled
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Copies the four stored coefficients; a null argument throws NullReferenceException
		/// before anything is copied.
		/// </summary>
		internal void CopyFrom(StructureRecognitionOptions options)
		{
			CoefVertLinearization = options.CoefVertLinearization;
			CoefSpacing = options.CoefSpacing;
			CoefPrecision = options.CoefPrecision;
			CoefTokenization = options.CoefTokenization;
		}
	}
}
