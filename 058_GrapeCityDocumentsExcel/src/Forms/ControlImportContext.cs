/*
 * Carries one control's import inputs, namely the anchored shape model, the ChartOptions2
 * properties and a caller-supplied error list. It formats the messages that the Import methods
 * append to that list instead of throwing.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;
namespace GrapeCity.Documents.Excel.Forms
{
	internal class ControlImportContext
	{
		private readonly AnchoredShape model;

		private readonly ChartOptions2 properties;

		/// <summary>
		/// The list comes from the caller and is only appended to here.
		/// </summary>
		private readonly IList<JsonError> errors;

		public AnchoredShape Model => model;

		public ChartOptions2 Properties => properties;

		public IList<JsonError> Errors => errors;

		public ControlImportContext(AnchoredShape model, ChartOptions2 properties, IList<JsonError> errors)
		{
			this.model = model;
			this.properties = properties;
			this.errors = errors;
		}

		public void AddError(string message)
		{
			Errors.Add(new JsonErrorResult(message));
		}

		public void AddImportError(string propertyName, string detail)
		{
			this.AddError("Unable to import " + propertyName + " value from JSON. " + detail);
		}

		public void AddTypeError(string propertyName, string typeName)
		{
			// For example, AddTypeError("DropDownLines", "Int32") adds "Unable to import
			// DropDownLines value from JSON. The property value can't be converted to Int32."
			this.AddImportError(propertyName, "The property value can't be converted to " + typeName + ".");
		}

		public void AddMissingError(string propertyName)
		{
			// For example, "AnchorInfo.EndPoint" gives "Control's 'AnchorInfo.EndPoint' is a
			// required property but it was not found."
			this.AddError("Control's '" + propertyName + "' is a required property but it was not found.");
		}
	}
}
