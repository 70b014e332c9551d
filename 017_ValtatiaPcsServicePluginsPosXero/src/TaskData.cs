/*
 * Reads task parameters through the plugin params service, with each key named after its property
 * and falling back to that property's initial value. Load is the only way to build a TaskData.
 */
using System.Collections.Generic;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload
{
	/// <summary>
	/// Internal data managed based on Task specific parameters; We don't care about external determined task behaviour
	/// </summary>
	internal class TaskData
	{
		public bool TestMode { get; set; } = false;
		public bool RetryFailed { get; set; } = false;

		public int DaysPrior { get; set; } = 1;

		public string SuccessEmails { get; set; } = string.Empty;
		public string FailureEmails { get; set; } = string.Empty;

		private TaskData() { }

		public static TaskData Load(
			Dictionary<string, string> taskParams,
			IPluginParamsService paramsService)
		{
			TaskData data = new TaskData();

			// Each call passes the current property value as the default, so a missing key keeps
			// the initialiser's value.
			data.TestMode = paramsService.GetParam(taskParams, nameof(TestMode), data.TestMode);
			data.DaysPrior = paramsService.GetParam(taskParams, nameof(DaysPrior), data.DaysPrior);
			data.RetryFailed = paramsService.GetParam(taskParams, nameof(RetryFailed), data.RetryFailed);

			data.SuccessEmails = paramsService.GetParam(taskParams, nameof(SuccessEmails), data.SuccessEmails);
			data.FailureEmails = paramsService.GetParam(taskParams, nameof(FailureEmails), data.FailureEmails);

			return data;
		}
	}
}
