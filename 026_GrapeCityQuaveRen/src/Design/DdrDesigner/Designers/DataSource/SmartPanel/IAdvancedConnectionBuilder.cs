namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	/// <summary>
	/// Marks a connection builder whose provider has advanced connection properties: the data
	/// source smart panel then adds the advanced properties page, whose grid edits the builder.
	/// </summary>
	internal interface IAdvancedConnectionBuilder
	{
	}
}
