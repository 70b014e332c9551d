using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
	/// <summary>
	/// Encapsulates text layout information.
	/// </summary>
	public abstract class StringFormatEx : MarshalByRefObject, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StringFormatEx">StringFormatEx</see> class.
		/// </summary>
		protected StringFormatEx()
		{
		}

		/// <summary>
		/// Gets or sets the spacing between features.
		/// </summary>
		public float LineSpacing { get; set; }

		/// <summary>
		/// Gets or sets the character spacing value.
		/// </summary>
		public float CharacterSpacing { get; set; }

		/// <summary>
		/// Gets and sets the Tabstops associated with this String.
		/// </summary>
		public IItemCollection<TabStop> TabStops { get; set; }

		/// <summary>
		/// Gets or sets if this string is justified.
		/// </summary>
		public bool IsJustified { get; set; }

		/// <summary>
		/// Gets or sets the justify type.
		/// </summary>
		public TextJustify TextJustify { get; set; }

		/// <summary>
		/// Gets or sets  if the text should shring to fit the space.
		/// </summary>
		public bool ShrinkToFit { get; set; }

		/// <summary>
		/// Gets or sets the WrapMode.
		/// </summary>
		public WrapMode WrapMode { get; set; }

		/// <summary>
		/// Gets or sets a boolean value indicating whether the string uses kinsoku wrapping.
		/// </summary>
		public bool Kinsoku { get; set; }

		/// <summary>
		/// When overridden in a class that implements IDisposable, releases all resources used by this ExtStringFormat.
		/// </summary>
		/// <param name="disposing">True if the method was called from the <see cref="Dispose()">Dispose</see> method directly or indirectly. False if the method was called by the runtime from inside the finalizer and you should not reference other objects.</param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Releases all resources used by this ExtStringFormat.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "audited")]
		public void Dispose()
		{
			// TabStops is not disposed or cleared here, and it defaults to null until it is set.
			this.Dispose(true);
		}
	}
}
