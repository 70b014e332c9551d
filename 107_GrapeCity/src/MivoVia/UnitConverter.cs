namespace MivoVia
{
	//Provides handy methods for converting between various units of measure.
	/// <summary>
	/// UnitConverter provides methods for converting between various units of measure.
	/// </summary>
	internal class UnitConverter
	{
		private const float TWIPS_PER_POINT_FLOAT = 20;
		private const float ROUND_CONST_FLOAT = 0.5f;
		/// <summary>
		/// 96 pixels per inch in each direction.
		/// </summary>
		private const float logpixelsx = 96;
		private const float logpixelsy = 96;

		public UnitConverter()
		{
		}

		/// <summary>
		/// Converts from inches to twips.
		/// </summary>
		/// <param name="fInches"></param>
		/// <returns>Twips</returns>
		public static float InchesToTwips(float fInches)
		{
			// The second argument is points per unit; with 20 twips per point, 1 inch = 72 × 20 =
			// 1440 twips.
			return UnitsToTwips( fInches, 72 );
		}
		
		/// <summary>
		/// Converts from feet to twips.
		/// </summary>
		/// <param name="fFeet"></param>
		/// <returns>Twips</returns>
		public static float FeetToTwips( float fFeet )
		{
			return UnitsToTwips( fFeet, ( 12 * 72 ) );
		}
		
		/// <summary>
		/// Converts from Miles to twips.
		/// </summary>
		/// <param name="fMiles"></param>
		/// <returns>Twips</returns>
		public static float MilesToTwips( float fMiles )
		{
			return UnitsToTwips( fMiles, ( 5280 * 12 * 72 ) );
		}
		
		/// <summary>
		/// Converts from millimeters to twips.
		/// </summary>
		/// <param name="fMillimeters"></param>
		/// <returns>Twips</returns>
		public static float MillimetersToTwips( float fMillimeters )
		{
			// About 2.835 points per millimeter, so 10 mm gives roughly 567 twips.
			return UnitsToTwips( fMillimeters, 2.83464f );
		}
		
		/// <summary>
		/// Converts from centimeters to twips.
		/// </summary>
		/// <param name="fCentimeters"></param>
		/// <returns>Twips</returns>
		public static float CentimetersToTwips( float fCentimeters )
		{
			return UnitsToTwips( fCentimeters, 28.346401f );
		}
		
		/// <summary>
		/// Converts from meters to twips.
		/// </summary>
		/// <param name="fMeters"></param>
		/// <returns>Twips</returns>
		public static float MetersToTwips( float fMeters )
		{
			return UnitsToTwips( fMeters, 2834.64f );
		}
		
		/// <summary>
		/// Converts from kilometers to twips.
		/// </summary>
		/// <param name="fKilometers"></param>
		/// <returns>Twips</returns>
		public static float KilometersToTwips( float fKilometers )
		{
			return UnitsToTwips( fKilometers, 2834640f );
		}
		
		/// <summary>
		/// Converts from picas to twips.
		/// </summary>
		/// <param name="fPicas"></param>
		/// <returns>Twips</returns>
		public static float PicasToTwips( float fPicas )
		{
			return UnitsToTwips( fPicas, 12 );
		}

		/// <summary>
		/// Converts from didots to twips.
		/// </summary>
		/// <param name="fDidots"></param>
		/// <returns>Twips</returns>
		public static float DidotsToTwips( float fDidots )
		{
            // 1.5 didots = 1.6 points = 32 twips.
            return UnitsToTwips(fDidots, (float)1.0666666666666666666666666666667 );
		}

		/// <summary>
		/// Converts from ciceros to twips.
		/// </summary>
		/// <param name="fCiceros"></param>
		/// <returns>Twips</returns>
		public static float CicerosToTwips( float fCiceros )
		{
			return UnitsToTwips( fCiceros, 12.800001f );
		}

        /// <summary>
        /// Converts from twips to inches.
        /// </summary>
        /// <param name="fTwips"></param>
        /// <returns>Inches</returns>
		public static float TwipsToInches( float fTwips )
		{
			// The factor is 1/72 inch per point, divided by 20 in TwipsToUnits; for example 1440
			// twips gives 1 inch.
			return TwipsToUnits( fTwips, (float)0.0138888888888888888888888888888889 );
		}
		
		/// <summary>
		/// Converts from twips to feet.
		/// </summary>
		/// <param name="fTwips"></param>
		/// <returns>Feet</returns>
		public static float TwipsToFeet( float fTwips )
		{
			return TwipsToUnits( fTwips, (float)0.00115740740740740740740740740740741 );
		}
		
		/// <summary>
		/// Converts from twips to miles.
		/// </summary>
		/// <param name="fTwips"></param>
		/// <returns>Miles</returns>
		public static float TwipsToMiles( float fTwips )
		{
			return TwipsToUnits( fTwips, (float)0.00000021920593713514754172411232839544 );
		}

        /// <summary>
        /// Converts from twips to specific units.
        /// </summary>
        /// <param name="aTwips"></param>
        /// <param name="aUnitsPerPoint"></param>
        /// <returns>Value of units cooresponding to aUnitsPerPoint</returns>
		public static float TwipsToUnits( float aTwips, float aUnitsPerPoint )
		{
			// Takes units per point, the inverse of the factor used by UnitsToTwips.
			return ( aTwips * ( aUnitsPerPoint / TWIPS_PER_POINT_FLOAT ) );
		}
		
		/// <summary>
		/// Converts from specific units to twips.
		/// </summary>
		/// <param name="aValue"></param>
		/// <param name="aPointsPerUnit"></param>
		/// <returns>Twips</returns>
		public static float UnitsToTwips( float aValue, float aPointsPerUnit )
		{
			return ( aValue * aPointsPerUnit * TWIPS_PER_POINT_FLOAT );
		}
		
		private static float ToCoordRound( float aValue )
		{
			// Adds half away from zero but does not truncate; any cutting to a whole number is
			// left to the caller.
			return 0 <= aValue ? ( aValue + ROUND_CONST_FLOAT ) : ( aValue - ROUND_CONST_FLOAT );
		}

		public static float FloatPointsToTwips( float aPoints )
		{
			// For example 10.3 points gives 206 + 0.5 = 206.5.
			return ToCoordRound( aPoints * TWIPS_PER_POINT_FLOAT );
		}
		
		// converting between Twips and pixels.
		public static float TwipsToPixels( float aTwips, float aPixelsPerTwip )
		{
			// The scale is supplied by the caller, so this class keeps no device resolution for
			// it.
			return ( aTwips * aPixelsPerTwip );
		}
		
		public static float PixelsToTwips( float aPixels, float aTwipsPerPixel )
		{
			return ( aPixels * aTwipsPerPixel );
		}
	}
}
