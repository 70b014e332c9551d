/*
 * Maps a text box between the page report model and its JSON design form in both directions.
 * Reading fills null JSON values with defaults and always creates ToggleImage and UserSort
 * objects, while writing drops a toggle image in its default state and a missing user sort, so
 * defaults stay out of the JSON. Each direction sets the text box's own properties first, then
 * hands the object to MapHelper.ConvertReportItem for the properties shared with other report
 * items.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper
{
	internal static class TextBoxMapper
	{
		public static Design.TextBox Convert( TextBox textBox )
		{
			var propTextBox = new Design.TextBox
			{
				CanGrow = textBox.CanGrow,
				CanShrink = textBox.CanShrink,
				DataElementStyle = textBox.DataElementStyle,
				Value = textBox.Value,
				ToggleImage = ConvertToggleImage(textBox.ToggleImage),
				UserSort = ConvertUserSort(textBox.UserSort),
			};

			MapHelper.ConvertReportItem( propTextBox, textBox );

			return propTextBox;
		}

		public static TextBox Convert( Design.TextBox textBox )
		{
			var romTextBox = new TextBox()
			{
				CanGrow = textBox.CanGrow ?? false,
				CanShrink = textBox.CanShrink ?? false,
				DataElementStyle = textBox.DataElementStyle ?? Defaults.DataElementStyle,
				Value = textBox.Value ?? ExpressionInfo.EmptyString,
				ToggleImage = ConvertToggleImage(textBox.ToggleImage),
				UserSort = ConvertUserSort(textBox.UserSort),
			};
			MapHelper.ConvertReportItem( romTextBox, textBox );

			return romTextBox;
		}

		private static ToggleImage ConvertToggleImage( Design.ToggleImage toggleImage )
		{
			if ( toggleImage == null )
			{
				return new ToggleImage()
				{
					InitialState = Defaults.InitialToggleState,
				};
			}

			return new ToggleImage()
			{
				InitialState = toggleImage.InitialState ?? Defaults.InitialToggleState,
			};
		}

		/// <summary>
		/// Returns null both when there is no toggle image and when its state equals
		/// Defaults.InitialToggleState, so a default state is written as an absent toggle image;
		/// reading it back creates a ToggleImage with that same default, so a state parsed from
		/// "false" survives the round trip.
		/// </summary>
		private static Design.ToggleImage ConvertToggleImage( ToggleImage toggleImage )
		{
			if ( toggleImage == null )
				return null;
			if ( Defaults.InitialToggleState.Equals( toggleImage.InitialState ) )
				return null;

			return new Design.ToggleImage()
			{
				InitialState = toggleImage.InitialState,
			};
		}

		private static UserSort ConvertUserSort( Design.UserSort userSort )
		{
			// A missing user sort becomes an object with no properties assigned, unlike the
			// non-null case below, which replaces each null property with an empty value.
			if ( userSort == null )
				return new UserSort
				{
				};

			return new UserSort
			{
				SortExpression = userSort.SortExpression ?? ExpressionInfo.EmptyString,
				SortExpressionScope = userSort.SortExpressionScope ?? string.Empty,
				SortTarget = userSort.SortTarget ?? string.Empty,
			};
		}

		/// <summary>
		/// Copies the three properties as they are, including nulls; only a missing user sort is
		/// dropped, not one whose properties are empty.
		/// </summary>
		private static Design.UserSort ConvertUserSort( UserSort userSort )
		{
			if ( userSort == null )
				return null;

			return new Design.UserSort
			{
				SortExpression = userSort.SortExpression,
				SortExpressionScope = userSort.SortExpressionScope,
				SortTarget = userSort.SortTarget,
			};
		}
	}
}
