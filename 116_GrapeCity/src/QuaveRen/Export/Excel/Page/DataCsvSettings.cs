using System;
using GrapeCity.QuaveRen.Rendering.Tools;
using JetBrains.Annotations;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// QuaveRen consumer API. Settings for exporting a report or document to CSV.
	/// </summary>
	public sealed class DataCsvSettings
	{
		/// <summary>
		/// Specifies whether to omit a header in the resulting file. By default, a header with column names is added to the output.
		/// </summary>
		public bool NoHeader { get; set; }

		/// <summary>
		/// Specifies a string to be used to separate columns in the output csv. Default value is <c>","</c>.
		/// </summary>
		[NotNull] public string ColumnsDelimiter { get; set; } = ",";

		/// <summary>
		/// Specifies a string to be used to start a new row in the output csv. Default value is <c>"\r\n"</c>.
		/// </summary>
		[NotNull] public string RowsDelimiter { get; set; } = "\r\n";

		/// <summary>
		/// Specifies symbol to be used for encapsulation of a string containing special symbols like <c>'\r'</c>,
		/// <c>'\n'</c> and <c>QuotationSymbol</c> itself in the output csv. Default value is <c>"\""</c>.
		/// </summary>
		[NotNull] public string QuotationSymbol { get; set; } = "\"";

		/// <summary>
		/// Specifies the general DateTime format to be used for formatting of
		/// date and time values related to the current culture in output csv file.<para/>
		/// If <see cref="null"/> or empty string provided, the machines current date and time format is used: <c>yyyy-MM-dd HH:mm:ss.fff</c>.
		/// </summary>		
		[NotNull] public string DateTimeFormat { get; set; } = string.Empty;

		/// <summary>
		/// Specifies numeric format to be used for formatting of numeric values related to the current culture in output csv file.<para/>
		/// If <see cref="null"/> or empty string provided, the machines number format is used.
		/// </summary>
		[NotNull] public string NumericFormat { get; set; } = string.Empty;
	}

	/// <summary>
	/// QuaveRen consumer API. Settings for exporting a report or document to XLSX.
	/// </summary>
	public sealed class DataXlsxSettings
	{
		/// <summary>
		/// Specifies if to export the sheet in right-to-left orientation.<para/>
		/// Default value is <see langword="false"/> - left-to-right.
		/// </summary>
		public bool RightToLeft { get; set; }

		/// <summary>
		/// Specifies if to fit rows' height to the content. If <see langword="false"/> - rows height is fixed on exposed icon height.<para/>
		/// Default value is <see langword="false"/>.
		/// </summary>
		public bool AutoRowsHeight { get; set; }

		/// <summary>
		/// Specifies the open password on xlsx-document.<para/>
		/// To specify the open password - set this property with non-empty value. Leave it <see langword="null"/> or empty to allow anyone to open the file.<para/>
		/// Default value is <see langword="null"/>.
		/// </summary>
		[CanBeNull] public string Password { get; set; }

		/// <summary>
		/// Specifies the string to provide information about the protected prameters of the resulting document.
		/// </summary>
		[CanBeNull] public string ProtectedBy { get; set; }

		/// <summary>
		/// Specifies the modify password on xlsx-document.<para/>
		/// To specify the modify password - set this property with non-empty value. Leave it <see langword="null"/> or empty to allow anyone to mdofify the file.<para/>
		/// Default value is <see langword="null"/>.
		/// </summary>
		[CanBeNull] public string WritePassword { get; set; }

		/// <summary>
		/// Specifies if to recommend to password-user to specify read-only access on the resulting document.<para/>
		/// Default value is <see langword="false"/> - user prompted to do so, <see langword="true"/> - user silently allowed to specify read-only access.
		/// This property should be set alongside the <see cref="WritePassword"/> property.
		/// </summary>
		public bool ReadOnlyRecommended { get; set; }

		/// <summary>
		/// Specifies what openXml format to use in the output file.<para/>
		/// Default value is <see cref="GrapeCity.QuaveRen.Export.Excel.Page.OpenXmlStandard.Transitional"/>.
		/// </summary>
		public OpenXmlStandard OpenXmlStandard { get; set; } = OpenXmlStandard.Transitional;

		/// <summary>
		/// Specifies if to use compression on the resulting file.<para/>
		/// Default value is <see langword="true"/>.
		/// </summary>
		public bool UseCompression { get; set; } = true;

		/// <summary>
		/// Specifies if to allow images in exported file. If <see langword="false"/> - images will appear white.<para/>
		/// Default value is <see langword="true"/>.
		/// </summary>
		public bool AllowImages { get; set; } = true;

		/// <summary>
		/// Specifies the message to display on sheet bottom if report or document contains more rows than excel allows.<para/>
		/// Message may contain the formatting string with the number of rows placeholder.<para/>
		/// If <see cref="string.Empty"/> or <see langword="null"/> provided no message is displayed.
		/// </summary>
		[CanBeNull]
		public string TooManyRowsMessage { get; set; }

		/// <summary>
		/// Specifies the author's name to leave into the output file.
		/// </summary>
		[CanBeNull]
		public string Author { get; set; }

		/// <summary>
		/// Specifies the title to leave into the output file.
		/// </summary>
		[CanBeNull]
		public string Title { get; set; }

		/// <summary>
		/// Specifies the categories to leave into the output file.
		/// </summary>
		[CanBeNull]
		public string Categories { get; set; }
	}
}
