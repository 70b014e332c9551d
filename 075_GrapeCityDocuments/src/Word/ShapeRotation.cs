/*
 * Keeps a shape's rotation angle and horizontal and vertical flips as keyed entries in a
 * formatting store, each reading 0 or false when unset.
 */
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	public class ShapeRotation:FormattingBag
	{
		internal ShapeRotation(IFormattingSource2 store, string parentKey) : base(store, parentKey)
		{
		}

		public float Angle
		{
			get
			{
				return GetPropertyFormatting<float>(0f, "Angle");
			}
			set
			{
				SetPropertyFormatting(value, "Angle");
			}
		}

		public bool HorizontalFlip
		{
			get
			{
				return GetPropertyFormatting<bool>(false, "HorizontalFlip");
			}
			set
			{
				SetPropertyFormatting(value, "HorizontalFlip");
			}
		}

		public bool VerticalFlip
		{
			get
			{
				return GetPropertyFormatting<bool>(false, "VerticalFlip");
			}
			set
			{
				SetPropertyFormatting(value, "VerticalFlip");
			}
		}

		internal bool HasRotationOrFlip
		{
			get
			{
				// True when any one is set; for example angle 0 with a horizontal flip gives true.
				return Angle != 0f || VerticalFlip || HorizontalFlip;
			}
		}
	}
}
