/*
 * Converts text box report items in both directions between the page report model and the JSON
 * design model. Each Convert copies the text box's own properties, then passes the pair to
 * ReportConverter2.ConvertReportItem for the shared report-item properties. Going to JSON, default
 * toggle states are omitted. Coming from JSON, missing values become defaults, empty expressions
 * or empty strings, so the model never receives a null toggle image or user sort.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using JsonDesign = GrapeCity.QuaveRen.Rdl.Json.Design;
	using JsonTextBox = GrapeCity.QuaveRen.Rdl.Json.Design.TextBox;

	internal static class TextBoxConverter
	{
		public static JsonTextBox Convert(TextBox textBox)
		{
			JsonTextBox jsonTextBox = new JsonTextBox
			{
				CanGrow = new bool?(textBox.CanGrow),
				CanShrink = new bool?(textBox.CanShrink),
				DataElementStyle = new DataElementStyle?(textBox.DataElementStyle),
				Value = textBox.Value,
				ToggleImage = ConvertJson(textBox.ToggleImage),
				UserSort = ConvertJson(textBox.UserSort)
			};
			ReportConverter2.ConvertReportItem(jsonTextBox, textBox);
			return jsonTextBox;
		}

		public static TextBox Convert(JsonTextBox textBox)
		{
			TextBox textBox2 = new TextBox();
			bool? canGrow = textBox.CanGrow;
			// A missing CanGrow becomes false: null gives false, and true stays true.
			textBox2.CanGrow = (canGrow != null) && canGrow.GetValueOrDefault();
			bool? canShrink = textBox.CanShrink;
			textBox2.CanShrink = (canShrink != null) && canShrink.GetValueOrDefault();
			DataElementStyle? dataElementStyle = textBox.DataElementStyle;
			// A missing style falls back to DefaultValues3.DataElementStyle, not the enum's zero
			// value.
			textBox2.DataElementStyle = ((dataElementStyle != null) ? dataElementStyle.GetValueOrDefault() : DefaultValues3.DataElementStyle);
			textBox2.Value = (textBox.Value ?? ExpressionInfo.EmptyString);
			textBox2.ToggleImage = ConvertPageReportModel(textBox.ToggleImage);
			textBox2.UserSort = ConvertPageReportModel(textBox.UserSort);
			ReportConverter2.ConvertReportItem(textBox2, textBox);
			return textBox2;
		}

		private static ToggleImage ConvertPageReportModel(JsonDesign.ToggleImage toggleImage)
		{
			// A null JSON toggle image still yields the default state, matching ConvertJson
			// dropping that state, so a default survives a round trip.
			if (toggleImage == null)
			{
				return new ToggleImage
				{
					InitialState = DefaultValues3.InitialToggleState
				};
			}
			return new ToggleImage
			{
				InitialState = (toggleImage.InitialState ?? DefaultValues3.InitialToggleState)
			};
		}

		private static JsonDesign.ToggleImage ConvertJson(ToggleImage toggleImage)
		{
			ToggleImage toggleImage2 = toggleImage;
			JsonDesign.ToggleImage result;
			// Both a null image and one in the default state serialize to null.
			if (toggleImage2 == null)
			{
				result = null;
			}
			else if (DefaultValues3.InitialToggleState.Equals(toggleImage.InitialState))
			{
				result = null;
			}
			else
			{
				result = new JsonDesign.ToggleImage
				{
					InitialState = toggleImage.InitialState
				};
			}
			return result;
		}

		private static UserSort ConvertPageReportModel(JsonDesign.UserSort userSort)
		{
			if (userSort == null)
			{
				// A missing user sort becomes a UserSort with no fields set here.
				return new UserSort();
			}
			return new UserSort
			{
				SortExpression = (userSort.SortExpression ?? ExpressionInfo.EmptyString),
				SortExpressionScope = (userSort.SortExpressionScope ?? string.Empty),
				SortTarget = (userSort.SortTarget ?? string.Empty)
			};
		}

		private static JsonDesign.UserSort ConvertJson(UserSort userSort)
		{
			if (userSort == null)
			{
				return null;
			}
			// Unlike the toggle image, any non-null user sort is emitted, with its fields copied
			// unchanged.
			return new JsonDesign.UserSort
			{
				SortExpression = userSort.SortExpression,
				SortExpressionScope = userSort.SortExpressionScope,
				SortTarget = userSort.SortTarget
			};
		}
	}
}
