namespace GrapeCity.QuaveRen.Design.Resources
{
	/// <summary>
	/// The query designer's SQL parser messages. The message table is not part of the sources, so a
	/// message reads as its name (KeyResourceManager).
	/// </summary>
	internal static class ParserResources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new GrapeCity.QuaveRen.Rdl.AssemblyResources.KeyResourceManager("GrapeCity.QuaveRen.Design.Resources.ParserResources", typeof(ParserResources).Assembly);
				return resourceMan;
			}
		}

		/// <summary>A parse error with its line, column and the parser's message.</summary>
		internal static string ErrAtLineColumn
		{
			get { return ResourceManager.GetString("ErrAtLineColumn"); }
		}
	}
}
