namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
	/// <summary>
	/// The query the query designer dialog edits: its SQL text and parameters (QueryDesignerDialog.Query and
	/// Parameters); the designer's service reads it and writes the saved query back. Written from its callers.
	/// </summary>
	internal sealed class QueryInfo
	{
		public string Query { get; set; }

		public QueryParameterInfo[] Parameters { get; set; } = new QueryParameterInfo[0];
	}
}
