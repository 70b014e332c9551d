/*
 * Reads the packed-order upload settings from the task parameters once the shared base settings
 * have loaded. All four values are required.
 */
using System.Collections.Generic;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Config
{
	public class UploadOrderConfig : TaskConfigBase
	{
		public string PackedOrderEndpoint { get; }
		public string PackedOrderQueryString { get; }
		public int OrderUploadStartDateCutoff { get; }
		public int OrderUploadEndDateCutoff { get; }

		public UploadOrderConfig(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService) : base(parameters, dbPluginService)
		{
			PackedOrderEndpoint = ParamsHelper.GetParamString(parameters, "PackedOrderEndpoint");
			PackedOrderQueryString = ParamsHelper.GetParamString(parameters, "PackedOrderQueryString");
			// Both cutoffs must parse as integers, otherwise construction throws.
			OrderUploadStartDateCutoff = ParamsHelper.GetParamInt(parameters, "OrderUploadStartDateCutoff");
			OrderUploadEndDateCutoff = ParamsHelper.GetParamInt(parameters, "OrderUploadEndDateCutoff");
		}
	}
}
