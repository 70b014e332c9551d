namespace GrapeCity.QuaveRen.Export.Text.Page
{
	/// <summary>
	/// Settings for <see cref="XmlExport"/>
	/// </summary>
	public sealed class XmlExportSettings
	{
		/// <summary>
		/// If True resulting XML will formatted wth indents
		/// </summary>
		public bool Formatted { get; set; }

		/// <summary>
		/// It True, each non-existent attribute will be defined with empty string values.
		/// true to write attribute. If the value of the attribute cannot be converted to a string, use an empty string instead.
		/// false for the writer to generate a new empty element.
		/// </summary>
		public bool WriteEmptyAttributes { get; set; }

		/// <summary>
		/// It 'True', each textbox redner only constant value.
		/// </summary>
		public bool OutputTextboxConstantValues { get; set; }

		/// <summary>
		/// It 'True', in case of Matrix report component with hidden columns, output of the whole report.
		/// </summary>
		public bool OutputHiddenMatrixMembers { get; set; } = true;

		/// <summary>
		/// Xsl file path to applied to output xml.
		/// </summary>
		public string XslStylesheet { get; set; } = string.Empty;

		/// <summary>
		/// Define DefaultDateFormat in the render.
		/// </summary>
		public string DefaultDateFormat { get; set; }
	}
}
