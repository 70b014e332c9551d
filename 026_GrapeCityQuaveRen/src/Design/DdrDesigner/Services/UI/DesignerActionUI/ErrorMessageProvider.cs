using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	/// <summary>
	/// Error messages provider used in DesignerAction UI.
	/// </summary>
	internal class ErrorMessageProvider : IErrorMessageProvider
	{
		/// <summary>
		/// Returns custom error message for certain exceptions  
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		/// <remarks>For better user experience we need user friendly messages
		/// instead of default "unfriendly" Exception messages. This class provides
		/// other exception makers/providers to show friendly messages instead of
		/// simple exceptions.
		/// </remarks>
		public string GetErrorMessage(Exception ex)
		{
			// Turns known exceptions into localized messages; anything unmatched, including other
			// report definition error codes, falls through to the exception's own message.
			ReportDefinitionException rde = ex as ReportDefinitionException;
			if (rde != null)
			{
				switch (rde.ErrorCode)
				{
					case ReportDefinitionException.ErrorCodes.InvalidLengthUnitRange:
						// Min and Max come from the exception's Data; a missing key formats as
						// empty text.
						return String.Format(CommonResources.InvalidLengthUnitRange, rde.Data["Min"], rde.Data["Max"]);

					case ReportDefinitionException.ErrorCodes.InvalidIntegerRange:
						return String.Format(CommonResources.InvalidIntegerRange, rde.Data["Min"], rde.Data["Max"]);
				}
			}
			else if (ex is InvalidLengthException)
			{
				return CommonResources.InvalidLengthUnit;
			}
			else if (ex is InvalidBooleanExpressionException)
			{
				return CommonResources.InvalidExpressionBoolean;
			}
			else
			{
				InvalidEnumArgumentException iea = ex as InvalidEnumArgumentException;
				if (iea != null)
				{
					// Joins allowed values with the current culture's list separator plus a space,
					// e.g. "," gives "A, B, C".
					string str = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
					// Data["Values"] is passed as an array when it is one, so a string array is
					// joined element by element.
					return CommonResources.InvalidExpressionEnumerator
						+ String.Join(str, iea.Data["Values"] as object[] ?? new object[] { iea.Data["Values"] });
				}
			}

			// user friendly messages not defined create native exception message
			return ex.Message;
		}
	}
}
