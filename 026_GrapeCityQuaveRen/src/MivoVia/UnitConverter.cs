/*
 * Converts lengths between physical units and twips, at 20 twips per point, by going through
 * points. Each XToTwips method passes a points-per-unit factor to UnitsToTwips, and each TwipsToX
 * method passes a units-per-point factor to TwipsToUnits. FloatPointsToTwips rounds its result to
 * whole twips. The pixel conversions take their ratio from the caller.
 */
namespace MivoVia
{
	internal class UnitConverter
	{
	#region Constants

		/// <summary>
		/// A twip is a twentieth of a point, and every conversion goes through this factor.
		/// </summary>
		private const float TWIPS_PER_POINT_FLOAT = 20.0f;

		private const float ROUND_CONST_FLOAT	= 0.5f;

		#region Units Per Inch

		const float logpixelsx	= 96.0f;	// 96 pixels per inch is screen resolution
		const float logpixelsy	= 96.0f;	// 96 pixels per inch is screen resolution

		#endregion

	#endregion

	#region Constructors

		public UnitConverter()
		{
		}

	#endregion

		#region Twips and point Conversion

		public static float InchesToTwips(float fInches)
		{
			// 72 points per inch, so 1 inch is 72 × 20 = 1440 twips.
			return	(UnitsToTwips(fInches, 72.0f));
		}

		public static float FeetToTwips(float fFeet)
		{
			// 864 is 12 × 72 points per foot, so 1 foot is 17280 twips.
			return (UnitsToTwips(fFeet, 864.0f));
		}

		public static float MilesToTwips(float fMiles){
			// 4561920 is 5280 × 864 points per mile.
			return (UnitsToTwips(fMiles, 4561920.0f));
		}

		public static float MillimetersToTwips(float fMillimeters){
			// 2.83464 points per millimeter is about 72 / 25.4, so 10 mm is about 566.9 twips; the
			// centimeter, meter and kilometer factors scale it by powers of ten.
			return (UnitsToTwips(fMillimeters, 2.83464f));
		}

		public static float CentimetersToTwips(float fCentimeters){
			return (UnitsToTwips(fCentimeters, 28.346401f));
		}

		public static float MetersToTwips(float fMeters){
			return (UnitsToTwips(fMeters, 2834.64f));
		}

		public static float KilometersToTwips(float fKilometers){
			return (UnitsToTwips(fKilometers, 2834640.0f));
		}

		public static float PicasToTwips(float fPicas){
			return (UnitsToTwips(fPicas, 12.0f));
		}

		public static float DidotsToTwips(float fDidots){
			// 1.0666667 points per didot; a cicero, at 12.800001, is twelve didots.
			return (UnitsToTwips(fDidots, 1.0666667f));
		}

		public static float CicerosToTwips(float fCiceros){
			return (UnitsToTwips(fCiceros, 12.800001f));
		}

	#endregion

		#region Conversion between Twips and QuaveRen Units

		public static float TwipsToInches(float fTwips)
		{
			// Uses 1/72 inches per point, so 1440 twips × (1/72) / 20 gives 1 inch.
			return	(TwipsToUnits(fTwips, (1.0f/72.0f)));
		}

		public static float TwipsToFeet(float fTwips)
		{
			return	(TwipsToUnits(fTwips, (1.0f/864.0f)));
		}

		public static float TwipsToMiles(float fTwips)
		{
			return	(TwipsToUnits(fTwips, (1.0f/4561920.0f)));
		}

	#endregion

	#region Generic Conversion Functions

		public static float TwipsToUnits(float aTwips, float aUnitsPerPoint)
		{
		  // The factor is divided by 20 before multiplying, turning units per point into units per
		  // twip.
		  return aTwips * (aUnitsPerPoint / TWIPS_PER_POINT_FLOAT);
		}

		public static float UnitsToTwips(float aValue, float aPointsPerUnit)
		{
			return aValue * aPointsPerUnit * TWIPS_PER_POINT_FLOAT;
		}

		/// <summary>
		/// Adds or subtracts one half away from zero and then truncates, so the result is a whole
		/// number; 2.3 becomes 2.
		/// </summary>
		private static float ToCoordRound(float aValue)
		{
			// Halves round away from zero on both sides, so -2.5 becomes -3 and 2.5 becomes 3.
			if (aValue >= 0.0f)
			  return (float)System.Math.Truncate(aValue + ROUND_CONST_FLOAT);
			else
			  return (float)System.Math.Truncate(aValue - ROUND_CONST_FLOAT);
		}

		/// <summary>
		/// 1.5 points gives 30 twips, then the half is added and the value truncated, returning 30.
		/// </summary>
		public static float FloatPointsToTwips(float aPoints)
		{
		  return ToCoordRound(aPoints * TWIPS_PER_POINT_FLOAT);
		}

		public static float TwipsToPixels(float aTwips, float aPixelsPerTwip)
		{
		  // The caller supplies the ratio. At 96 pixels per inch a twip is 96 / 1440 = 1/15 pixel,
		  // so 1440 twips give 96 pixels.
		  return aTwips * aPixelsPerTwip;
		}

		public static float PixelsToTwips(float aPixels, float aTwipsPerPixel)
		{
			return aPixels * aTwipsPerPixel;
		}

	#endregion
	}
}
