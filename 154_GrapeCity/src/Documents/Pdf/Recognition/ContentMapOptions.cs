/*
 * Holds the shared text-analysis settings that the recognition option classes inherit: precision,
 * tokenization, duplicate-token and horizontal and vertical overlay coefficients, plus whether
 * invisible text is included. Through explicit IAnalysisOptions members it reports duplicate
 * removal and overlay detection as always on. It maps rotation detection to AllowMerge and path
 * detection to AllowSplit, so those two internal flags decide what the interface reports.
 * CopySettings copies the coefficients from any IAnalysisOptions, and copies the two flags only
 * from another ContentMapOptions.
 */
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.OpenType;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Recognition
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ContentMapOptions : IAnalysisOptions
	{
        private bool allowMerge = true;

        private bool allowSplit;

        private bool includeInvisibleText = true;

        private float coefPrecision = 0.25f;

        private float coefTokenization = 0.08f;

        private float coefDuplicateTokens = 0.85f;

        private float coefHorzOverlay = 0.1f;

        private float coefVertOverlay = 0.12f;

		bool IAnalysisOptions.RemoveDuplicatesEnabled
		{
			get
			{
				return true;
			}
		}

		bool IAnalysisOptions.DetectOverlaysEnabled
		{
			get
			{
				return true;
			}
		}

		public bool IncludeInvisibleText
		{
			get
			{
				return includeInvisibleText;
			}
			set
			{
				includeInvisibleText = value;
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

		public float CoefDuplicateTokens
		{
			get
			{
				return coefDuplicateTokens;
			}
			set
			{
				coefDuplicateTokens = value;
			}
		}

		public float CoefHorzOverlay
		{
			get
			{
				return coefHorzOverlay;
			}
			set
			{
				coefHorzOverlay = value;
			}
		}

		public float CoefVertOverlay
		{
			get
			{
				return coefVertOverlay;
			}
			set
			{
				coefVertOverlay = value;
			}
		}

		/// <summary>
		/// Rotation detection follows the merge flag, so subclasses that set AllowMerge to false
		/// also turn rotation detection off as seen through the interface.
		/// </summary>
		bool IAnalysisOptions.DetectRotation
		{
			get
			{
				return AllowMerge;
			}
		}

		/// <summary>
		/// Path detection follows AllowSplit, which starts false, so it is off until AllowSplit is
		/// set.
		/// </summary>
		bool IAnalysisOptions.DetectPaths
		{
			get
			{
				return AllowSplit;
			}
		}

		internal bool AllowMerge
		{
			get
			{
				return allowMerge;
			}
			set
			{
				allowMerge = value;
			}
		}

		internal bool AllowSplit
		{
			get
			{
				return allowSplit;
			}
			set
			{
				allowSplit = value;
			}
		}

		/// <summary>
		/// IncludeInvisibleText is not copied, so the target keeps its own value. Any source whose
		/// coefficient getters throw makes this method throw partway through.
		/// </summary>
		internal virtual void CopySettings(IAnalysisOptions options)
		{
			CoefPrecision = options.CoefPrecision;
			CoefTokenization = options.CoefTokenization;
			CoefDuplicateTokens = options.CoefDuplicateTokens;
			CoefHorzOverlay = options.CoefHorzOverlay;
			CoefVertOverlay = options.CoefVertOverlay;
			// Only content map options carry the merge and split switches.
			if (options is ContentMapOptions contentMapOptions)
			{
				AllowMerge = contentMapOptions.AllowMerge;
				AllowSplit = contentMapOptions.AllowSplit;
			}
		}
	}
}
