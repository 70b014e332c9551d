namespace GrapeCity.SpreadBuilder.Style
{
	/// <summary>
	/// Summary description for HSV.
	/// </summary>
	internal struct HSV
	{
		/// <summary>
		/// the unsigned bias for the color itensity
		/// </summary>
		public byte bias;
		/// <summary>
		/// the unsigned color hue
		/// </summary>
		public byte hue;
		/// <summary>
		/// the unsigned color saturation
		/// </summary>
		public byte sat;
		/// <summary>
		/// the unsigned value on the color range
		/// </summary>
		public byte var;
	}
}
