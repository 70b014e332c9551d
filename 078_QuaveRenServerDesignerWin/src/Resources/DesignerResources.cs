namespace QuaveRen.Server.Designer.Win.Resources
{
	/// <summary>
	/// The launcher's messages, read from the resources "QuaveRen.Server.Designer.Win.Resources.DesignerResources".
	/// Those resources are not in the sources: a message then reads as its own name.
	/// </summary>
	internal static class DesignerResources
	{
		private static readonly System.Resources.ResourceManager Manager = new System.Resources.ResourceManager(typeof(DesignerResources));

		/// <summary>Shown when the program was started without ClickOnce.</summary>
		internal static string AppMustDeployCO => Get(nameof(AppMustDeployCO));

		/// <summary>Shown when the program was not started from the report server's address.</summary>
		internal static string AppMustRunFromARS => Get(nameof(AppMustRunFromARS));

		private static string Get(string name)
		{
			try
			{
				return Manager.GetString(name) ?? name;
			}
			catch (System.Resources.MissingManifestResourceException)
			{
				return name;
			}
		}
	}
}
