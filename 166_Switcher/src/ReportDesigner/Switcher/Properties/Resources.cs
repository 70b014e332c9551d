namespace ReportDesigner.Switcher.Properties
{
	/// <summary>
	/// The tool's string resources are not in the sources: each string is its own name.
	/// </summary>
	internal static class Resources
	{
		internal static string FailedToCreateOrOpenDefaultEditorsRegistryKey => nameof(FailedToCreateOrOpenDefaultEditorsRegistryKey);

		internal static string ProcessFailedWithErrorCode => nameof(ProcessFailedWithErrorCode);
	}
}
