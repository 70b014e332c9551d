namespace MivoVia
{
	/// <summary>
	/// Twip helpers: 1 point = 20 twips. The "ToTwips" factors are points per unit, and the
	/// "TwipsTo" factors are units per point.
	/// </summary>
	internal class UnitConverter
	{		
		/// <summary>
		/// Constructor.
		/// </summary>
		public UnitConverter()
		{
		}		
		/// <summary>
		/// Converts inches to twips.
		/// </summary>
		/// <param name="fInches">inches to convert</param>
		/// <returns>resulting twip value</returns>
		public static float InchesToTwips(float fInches) { return UnitsToTwips(fInches, 72f); }
		/// <summary>
		/// Converts feet to twips.
		/// </summary>
		/// <param name="fFeet">feet to convert</param>
		/// <returns>resulting twip value</returns>
		public static float FeetToTwips(float fFeet) { return UnitsToTwips(fFeet, 864f); }
		/// <summary>
		/// Converts miles to twips.
		/// </summary>
		/// <param name="fMiles">miles to convert</param>
		/// <returns>resulting twip value</returns>
        public static float MilesToTwips(float fMiles) { return UnitsToTwips(fMiles, 4561920f); }
		/// <summary>
		/// Converts millimeters to twips.
		/// </summary>
		/// <param name="fMillimeters">millimeters to convert</param>
		/// <returns>resulting twip value</returns>
        public static float MillimetersToTwips(float fMillimeters) { return UnitsToTwips(fMillimeters, 2.83464f); }
		/// <summary>
		/// Converts centimeters to twips.
		/// </summary>
		/// <param name="fCentimeters">centimeters to convert</param>
		/// <returns>resulting twip value</returns>
        public static float CentimetersToTwips(float fCentimeters) { return UnitsToTwips(fCentimeters, 28.346401f); }
		/// <summary>
		/// Converts meters to twips.
		/// </summary>
		/// <param name="fMeters">meters to convert</param>
		/// <returns>resulting twip value</returns>
        public static float MetersToTwips(float fMeters) { return UnitsToTwips(fMeters, 2834.64f); }
		/// <summary>
		/// Converts kilometers to twips.
		/// </summary>
		/// <param name="fKilometers">kilometers to convert</param>
		/// <returns>resulting twip value</returns>
        public static float KilometersToTwips(float fKilometers) { return UnitsToTwips(fKilometers, 2834640f); }
		/// <summary>
		/// Converts picas to twips.
		/// </summary>
		/// <param name="fPicas">picas to convert</param>
		/// <returns>resulting twip value</returns>
        public static float PicasToTwips(float fPicas) { return UnitsToTwips(fPicas, 12f); }
		/// <summary>
		/// Converts didots to twips.
		/// </summary>
		/// <param name="fDidots">didots to convert</param>
		/// <returns>resulting twip value</returns>
        public static float DidotsToTwips(float fDidots) { return UnitsToTwips(fDidots, 1.0666667f); }
		/// <summary>
		/// Converts ciceros to twips.
		/// </summary>
		/// <param name="fCiceros">ciceros to convert</param>
		/// <returns>resulting twip value</returns>
        public static float CicerosToTwips(float fCiceros) { return UnitsToTwips(fCiceros, 12.8f); }

		/// <summary>
		/// Converts twips to inches.
		/// </summary>
		/// <param name="fTwips">twips to convert</param>
		/// <returns>resulting inches value</returns>
        public static float TwipsToInches(float fTwips) { return TwipsToUnits(fTwips, 0.013888889f); }

		/// <summary>
		/// Converts twips to feet.
		/// </summary>
		/// <param name="fTwips">twips to convert</param>
		/// <returns>resulting feetsvalue</returns>
        public static float TwipsToFeet(float fTwips) { return TwipsToUnits(fTwips, 0.0011574074f); }

		/// <summary>
		/// Converts twips to miles.
		/// </summary>
		/// <param name="fTwips">twips to convert</param>
		/// <returns>resulting miles value</returns>
        public static float TwipsToMiles(float fTwips) { return TwipsToUnits(fTwips, 2.1920594e-07f); }

		/// <summary>
		/// Every conversion in this class goes through points, using this factor.
		/// </summary>
		private const float TWIPS_PER_POINT_FLOAT	= 20.0f;	//!< twips per point in float
		private const float ROUND_CONST_FLOAT		= 0.5f;

		private const float logpixelsx = 96.0f;
		private const float logpixelsy = 96.0f;

		/// <summary>
		/// Returns a units value based on a twips value and a units per point value.
		/// </summary>
		/// <param name="aTwips">number of twips</param>
		/// <param name="aUnitsPerPoint">number of units per point</param>
		/// <returns>Returns a units value based on a twips value and a units per point value.</returns>
		public static float TwipsToUnits(float aTwips, float aUnitsPerPoint)
		{
			// The factor is divided first, then multiplied by the twips. With aUnitsPerPoint =
			// 1/72, 2880 twips gives 2 inches.
			return aTwips * (aUnitsPerPoint / TWIPS_PER_POINT_FLOAT);
		}

		/// <summary>
		/// Returns a twip value for a value represented by points/unit(s) specified.
		/// </summary>
		/// <param name="aValue">points/unit(s) to convert</param>
		/// <param name="aPointsPerUnit">points per original unit</param>
		/// <returns>twips</returns>
		public static float UnitsToTwips(float aValue, float aPointsPerUnit)
		{
			return aValue * aPointsPerUnit * TWIPS_PER_POINT_FLOAT;
		}
		
		/// <summary>
		/// Adds or subtracts one half depending on the sign, used when rounding converted values.
		/// </summary>
		/// <param name="aValue">value to round</param>
		/// <returns>adjusted value</returns>
		private static float ToCoordRound(float aValue)
		{
			// determine whether x value is negative or positive to make sure round in right direction
			float retVal = (0.0f <= aValue) ? (aValue + ROUND_CONST_FLOAT) : (aValue - ROUND_CONST_FLOAT);

			return retVal;
		}

		/// <summary>
		/// Returns the twip value for the given coordinates.
		/// Floating point points to twips.		
		/// </summary>
		/// <param name="aPoints">number of points to convert to twips</param>
		/// <returns>twips</returns>
		public static float FloatPointsToTwips(float aPoints)
		{			
			// 0.6 points gives 12 + 0.5 = 12.5. The caller must truncate to get 12 twips.
			return ToCoordRound(aPoints * TWIPS_PER_POINT_FLOAT);
		}

		/// <summary>
		/// Converts twips to pixels (Windows-compatible).
		/// </summary>
		/// <param name="aTwips">twips to convert</param>
		/// <param name="aPixelsPerTwip">pixels per twip</param>
		/// <returns>pixel value</returns>
		public static float TwipsToPixels(float aTwips, float aPixelsPerTwip)
		{			
			// The caller supplies the device ratio. At 96 DPI that is 96 / 1440 ≈ 0.0667 pixels
			// per twip, so 1440 twips gives 96 pixels.
			return aTwips * aPixelsPerTwip;
		}

		/// <summary>
		/// Converts pixels (Windows-compatible) to twips.
		/// </summary>
		/// <param name="aPixels">pixels to convert</param>
		/// <param name="aTwipsPerPixel">twips per pixel</param>
		/// <returns>pixel value</returns> 
		public static float PixelsToTwips(float aPixels, float aTwipsPerPixel)
		{			
			return aPixels * aTwipsPerPixel;
		}
	}
}
