namespace C1.Design
{
	/// <summary>
	/// Values of the development environment's project item BuildAction property, which
	/// ProjectItem.BuildAction reads and writes as an int (the values of VSLangProj's prjBuildAction).
	/// </summary>
	internal static class VsixNative
	{
		internal enum ProjectItemBuildActionNative
		{
			None = 0,
			Content = 2,
		}
	}
}
