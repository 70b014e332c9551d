namespace GrapeCity.QuaveRen.Design.DdrDesigner.TaskList
{
	/// <summary>
	/// task categories
	/// </summary>
	internal enum TaskCategory
	{
        // system tasks categories
        All = 1,
		/// <summary>
		/// Values are fixed numbers, not declaration order, so stored categories keep their
		/// meaning.
		/// </summary>
		User = 50,
		Comments = 20,
		BuildCompile = 10,
        Shortcuts = 40,
        CodeSense = 30,
        Miscellaneous = 60,
        Html = 70
    }
}
