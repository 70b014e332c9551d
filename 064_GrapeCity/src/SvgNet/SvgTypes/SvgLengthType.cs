namespace SvgNet.SvgTypes
{
	/// <summary>
	/// define a length data type
	/// </summary>
	enum SvgLengthType
	{
		/// <summary>
		/// unknown SVGLengthType
		/// </summary>
		SVG_LENGTHTYPE_UNKNOWN = 0,
		/// <summary>
		/// "user units" or unspecified. This lets author use real SVGLengths, if needed.
		/// </summary>
		SVG_LENGTHTYPE_NUMBER = 1,
		/// <summary>
		/// percentage (local to the viewport)
		/// </summary>
		SVG_LENGTHTYPE_PERCENTAGE = 2,
		/// <summary>
		/// ems
		/// </summary>
		SVG_LENGTHTYPE_EMS = 3,
		/// <summary>
		/// exs
		/// </summary>
		SVG_LENGTHTYPE_EXS = 4,
		/// <summary>
		/// pixel units.  1 = default user coordinate unit
		/// </summary>
		SVG_LENGTHTYPE_PX = 5,
		/// <summary>
		/// centimeters.  1 cm = 35.434 px
		/// </summary>
		SVG_LENGTHTYPE_CM = 6,
		/// <summary>
		/// millimeters.  1 mm = 3.5434 px
		/// </summary>
		SVG_LENGTHTYPE_MM = 7,
		/// <summary>
		/// inches.  1 in = 90 px   
		/// </summary>
		SVG_LENGTHTYPE_IN = 8,
		/// <summary>
		/// pt, or 1/72 inch = 1.25 px
		/// </summary>
		SVG_LENGTHTYPE_PT = 9,
		/// <summary>
		/// pica, or 12 pt = 15 px
		/// </summary>
		SVG_LENGTHTYPE_PC = 10,
	}
}
