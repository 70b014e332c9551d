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

	internal delegate void ItemCollectionEventHandler<T>(object sender, ItemCollectionEventArgs<T> e);

}
