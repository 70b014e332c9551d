using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Recognition.Core;
using GrapeCity.Documents.Pdf.Recognition.Model;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Recognition
{
	/// <summary>
	/// Recognition algorithm.
	/// </summary>
	public enum RecognitionAlgorithm
    {
		/// <summary>
		/// Advanced recognition algorithm. Works faster and provides better results for complex layouts than the AcrobatLike algorithm.
		/// </summary>
		Advanced,
		/// <summary>
		/// Recognition algorithm used in Acrobat Pro.
		/// </summary>
		AcrobatLike
    }
}
