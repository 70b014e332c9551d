namespace GrapeCity.SpreadBuilder.Style
{
	/// <summary>
	/// Color given as hue, saturation and shade values.
	/// </summary>
	internal struct HSV
	{
		public byte bias;

		public byte hue; // color tone

		public byte sat; // colorfullness

		public byte var; // shade
	}
}
