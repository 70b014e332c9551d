using System;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	/// <summary>
	/// Loads a data source's schema before the visual query designer opens: null when it loads, else
	/// the message of the error that stopped it, which the callers show.
	/// </summary>
	internal static class GetSchemaValidator
	{
		public static string Validate(Func<DataSchema> obtainSchema)
		{
			try
			{
				obtainSchema();
				return null;
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}
	}
}
