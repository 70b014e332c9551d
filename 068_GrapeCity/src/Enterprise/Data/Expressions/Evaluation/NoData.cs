namespace GrapeCity.Enterprise.Data.Expressions.Evaluation
{
	/// <summary>
	/// The data of the global evaluation context: there is none, no record and no fields.
	/// </summary>
	internal struct NoData
	{
	}
}
