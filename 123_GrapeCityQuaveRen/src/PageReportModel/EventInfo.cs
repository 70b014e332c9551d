namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// An item that exposes its expressions and a name for lookup.
	/// </summary>
	internal interface IExpressionContainer
	{
        GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] GetExpressions();
        string Name { get; }
        
    }

	/// <summary>
	/// The name the report items and styles give <see cref="IExpressionContainer"/>.
	/// </summary>
	internal interface ExpressionSource : IExpressionContainer
	{
	}


}
