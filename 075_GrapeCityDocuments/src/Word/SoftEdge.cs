using System;
using System.Linq;
using DocumentFormat.OpenXml.Drawing;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a soft edge effect applied to a shape.
	/// </summary>
	public class SoftEdge : FormattingBag
	{
		/// <summary>
		/// Properties are kept in the owner's formatting store under the given name.
		/// </summary>
		internal SoftEdge(IFormattingSource2 owner, string name) : base(owner, name) { }
		/// <summary>
		/// Copies the source's formatting onto the owner after the base constructor has registered
		/// this bag.
		/// </summary>
		internal SoftEdge(IFormattingSource2 owner, string name, SoftEdge source) : this(owner, name)
		{
			source.CopyFormattingsTo(owner);
		}

		/// <summary>
		/// Gets or sets the distance in points that the shape's edge is faded outward from its original edge.
		/// </summary>
		public float Radius
		{
			get => GetPropertyFormatting(0F);
			set
			{
				// The permitted range is 0 to 100 inclusive. Values outside it throw, and the
				// stored radius is left as it was.
				if (value < 0 || value > 100)
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, "Radius"));

				SetPropertyFormatting(value);
			}
		}

		/// <summary>
		/// Resets all soft edge effect settings.
		/// </summary>
		public void Reset()
		{
			// Clears direct formatting, so Radius again reads its default of 0.
			ClearFormatting();
		}

		protected internal override void FixInheritedValues()
		{
			// Stores the effective radius, which may be inherited, as a value on this bag itself.
			SetFormatting("Radius", Radius, 0F, false);
		}

		internal bool IsRadiusSet => HasDirectPropertyFormatting("HasDirectRadius");

		/// <summary>
		/// Determines whether the specified object is equal to this instance.
		/// </summary>
		/// <param name="fmt">The object to compare with this instance.</param>
		/// <returns><c>true</c> if the <paramref name="fmt"/> parameter is equal to the this instance; otherwise, <c>false</c>.</returns>
		[SuppressMessage("Style", "IDE0019:Use pattern matching", Justification = "Match new code style in FormattingBag.")]
		public override bool Equals(object fmt)
		{
			SoftEdge other = fmt as SoftEdge;
			if (other == null)
				return false;

			// Compares the effective radii, so two bags are equal even if one has the value set
			// directly and the other inherits it.
			if (Radius != other.Radius)
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			// Hashes only the radius so that it agrees with Equals.
			return HashHelper.Combine(this.Radius);
		}
	}
}
