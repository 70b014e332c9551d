namespace GrapeCity.QuaveRen.Export.Text.Page
{
	/// <summary>
	/// Set how to handle Paddings of <see cref="GrapeCity.QuaveRen.Rendering.Page.TextBox"/> in Csv
	/// </summary>
	public enum PaddingsType
	{
		/// <summary>
		/// It adjusts position, width and height of TextBoxs keeping Paddings of TextBoxs.
		/// </summary>
		Adjust,
		/// <summary>
		/// It removes Padding Settings of Textboxs and adjusts position and width.
		/// </summary>
		Remove,
		/// <summary>
		/// It keeps Paddings of Textboxs and adjusts position and width.
		/// </summary>
		Keep
	}
}
