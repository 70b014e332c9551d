using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Renderer
{
	/// <summary>
	/// Specifies the transparency features used by content streams.
	/// </summary>
	[Flags]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum TransparencyFeatures
	{
		/// <summary>
		/// No transparency features.
		/// </summary>
		None = 0,
		/// <summary>
		/// The content stream uses a blend mode.
		/// </summary>
		ContentStreamUsesBlendMode = 1,
		/// <summary>
		/// Nested content streams use a blend mode.
		/// </summary>
		NestedContentStreamsUseBlendMode = 2,
		/// <summary>
		/// The content stream uses a soft mask.
		/// </summary>
		ContentStreamUsesSoftMask = 4,
		/// <summary>
		/// Nested content streams use a soft mask.
		/// </summary>
		NestedContentStreamUsesSoftMask = 8
	}
}
