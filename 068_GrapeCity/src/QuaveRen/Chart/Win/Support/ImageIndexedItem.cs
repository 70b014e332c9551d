/*
 * Pairs a list value with an image index. ToString shows the value's text, or an empty string when
 * the value is null.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	internal sealed class ImageIndexedItem
	{
		public readonly object Value;
		public readonly int ImageIndex;
		public ImageIndexedItem(object text, int imageIndex)
		{
			Value = text;
			ImageIndex = imageIndex;
		}
		public override string ToString()
		{
			if (Value != null)
				return Value.ToString();
			return string.Empty;
		}
	}
}
