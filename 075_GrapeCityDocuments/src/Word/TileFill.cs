using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Specifies how to fill a shape with the tile.
	/// </summary>
	public class TileFill : FormattingBag
	{
		internal TileFill(IFormattingSource2 properties, string rootKey) : base(properties, rootKey)
		{
		}

		/// <summary>
		/// Specifies the part of the tiled image which is to act as the origin for the tile.
		/// </summary>
		public RectangleAlignment Alignment
		{
			get => this.GetPropertyFormatting(RectangleAlignment.TopLeft, "Alignment");
			set => SetPropertyFormatting(value, "Alignment");
		}

		/// <summary>
		/// Specifies flipping of the tile across either the X or Y axis.
		/// </summary>
		public TileFlipMode Flip
		{
			get => this.GetPropertyFormatting(TileFlipMode.None, "Flip");
			set => SetPropertyFormatting(value, "Flip");
		}

		/// <summary>
		/// Specifies the horizontal scaling percentage for an image that will be used in place of solid color. 100 means 100%.
		/// </summary>
		public float HorizontalScale
		{
			// With nothing stored the getter returns 0, not 100. ResetToDefaults writes 100
			// explicitly.
			get => this.GetPropertyFormatting(0.0f, "HorizontalScale");
			set
			{
				// The range is inclusive, from 0 to 100. The offsets below have no range check.
				if(value < 0 || value > 100)
				{
					throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0.0f, 100f, "HorizontalScale"));
				}

				SetPropertyFormatting(value, "HorizontalScale");
			}
		}

		/// <summary>
		/// Gets or sets the vertical scaling percentage for an image that will be used in place of solid color. 100 means 100%.
		/// </summary>
		public float VerticalScale
		{
			get => this.GetPropertyFormatting(0.0f, "VerticalScale");
			set
			{
				if(value < 0 || value > 100)
				{
					throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0.0f, 100f, "VerticalScale"));
				}
				
				SetPropertyFormatting(value, "VerticalScale");
			}
		}

		/// <summary>
		/// Gets or sets the horizontal offset percentage for an image that will be used in place of solid color. 100 means 100%.
		/// </summary>
		public float HorizontalOffset
		{
			get => this.GetPropertyFormatting(0.0f, "HorizontalOffset");
			set => SetPropertyFormatting(value, "HorizontalOffset");
		}

		/// <summary>
		/// Gets or sets the vertical offset percentage for an image that will be used in place of solid color. 100 means 100%.
		/// </summary>
		public float VerticalOffset
		{
			get => this.GetPropertyFormatting(0.0f, "VerticalOffset");
			set => SetPropertyFormatting(value, "VerticalOffset");
		}

		/// <summary>
		/// Goes through the public setters, so every value becomes a direct value and the HasDirect
		/// flags change. The scale setters' range checks are passed with 100.
		/// </summary>
		internal void ResetToDefaults()
		{
			Alignment = RectangleAlignment.TopLeft;
			Flip = TileFlipMode.None;

			HorizontalScale = 100;
			VerticalScale = 100;

			HorizontalOffset = 0;
			VerticalOffset = 0;
		}

		internal bool HasDirectAlignment => HasDirectPropertyFormatting("HasDirectAlignment");

		internal bool HasDirectFlip => HasDirectPropertyFormatting("HasDirectFlip");

		internal bool HasDirectHorizontalScale => HasDirectPropertyFormatting("HasDirectHorizontalScale");

		internal bool HasDirectVerticalScale => HasDirectPropertyFormatting("HasDirectVerticalScale");

		internal bool HasDirectHorizontalOffset => HasDirectPropertyFormatting("HasDirectHorizontalOffset");

		internal bool HasDirectVerticalOffset => HasDirectPropertyFormatting("HasDirectVerticalOffset");

		/// <summary>
		/// Only directly set values are compared. A value set directly on one side and inherited on
		/// the other makes the two unequal, even when the values read the same.
		/// </summary>
		protected bool Equals(TileFill other)
		{
			if(HasDirectAlignment != other.HasDirectAlignment)
			{
				return false;
			}

			if(HasDirectAlignment)
			{
				if(!Alignment.Equals(other.Alignment))
				{
					return false;
				}
			}
			
			if(HasDirectFlip != other.HasDirectFlip)
			{
				return false;
			}

			if(HasDirectFlip)
			{
				if(!Flip.Equals(other.Flip))
				{
					return false;
				}
			}

			if(HasDirectHorizontalScale != other.HasDirectHorizontalScale)
			{
				return false;
			}

			if(HasDirectHorizontalScale)
			{
				if(!HorizontalScale.Equals(other.HorizontalScale))
				{
					return false;
				}
			}

			if(HasDirectVerticalScale != other.HasDirectVerticalScale)
			{
				return false;
			}

			if(HasDirectVerticalScale)
			{
				if(!VerticalScale.Equals(other.VerticalScale))
				{
					return false;
				}
			}

			// HasAnyFormatting guards HorizontalOffset here, just as the other flags guard their
			// own properties.
			if(HasDirectHorizontalOffset != other.HasDirectHorizontalOffset)
			{
				return false;
			}

			if(HasDirectHorizontalOffset)
			{
				if(!HorizontalOffset.Equals(other.HorizontalOffset))
				{
					return false;
				}
			}

			if(HasDirectVerticalOffset != other.HasDirectVerticalOffset)
			{
				return false;
			}

			if(HasDirectVerticalOffset)
			{
				if(!VerticalOffset.Equals(other.VerticalOffset))
				{
					return false;
				}
			}

			return true;
		}

		public override bool Equals(object obj)
		{
			if(obj is null)
			{
				return false;
			}

			if(ReferenceEquals(this, obj))
			{
				return true;
			}

			// Exact type match, so a subclass instance never equals a TileFill.
			if(obj.GetType() != GetType())
			{
				return false;
			}

			return Equals((TileFill)obj);
		}

		/// <summary>
		/// Uses the same HasDirect conditions as Equals, so equal instances hash alike. Keep the
		/// two methods in step.
		/// </summary>
		public override int GetHashCode()
		{
			// With no direct values, the hash stays 0.
			var hashCode = 0;

			if (HasDirectAlignment)
			{
				hashCode = HashHelper.Combine(Alignment, hashCode);
			}

			if (HasDirectFlip)
			{
				hashCode = HashHelper.Combine(Flip, hashCode);
			}

			if (HasDirectHorizontalScale)
			{
				hashCode = HashHelper.Combine(HorizontalScale, hashCode);
			}

			if (HasDirectVerticalScale)
			{
				hashCode = HashHelper.Combine(VerticalScale, hashCode);
			}

			if (HasDirectHorizontalOffset)
			{
				hashCode = HashHelper.Combine(HorizontalOffset, hashCode);
			}

			if (HasDirectVerticalOffset)
			{
				hashCode = HashHelper.Combine(VerticalOffset, hashCode);
			}

			return hashCode;
		}
	}
}
