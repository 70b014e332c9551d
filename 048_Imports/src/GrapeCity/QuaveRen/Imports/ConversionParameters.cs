namespace GrapeCity.QuaveRen.Imports
{
	/// <summary>
	/// Parsed options for one run; the three paths and the format are set together, and the rest
	/// stay null unless given.
	/// </summary>
	internal class ConversionParameters
	{
		#region Input parameters

		/// <summary> True if need show help </summary>
		public bool Help;
		/// <summary> The path to source file or files. It can be to directory. In this case all supported reports will be converted. Or it is mask. In this case only corresponding files will be converted </summary>
		public string InPath;
		/// <summary> Output path for converting files </summary>
		public string OutPath;
		/// <summary> log file name </summary>
		public string LogFile;
		/// <summary> Output file format. Should be rdlx or rpx </summary>
		public string OutFormat;
		/// <summary> connection string for crystal report </summary>
		public string ConnectionString;
		/// <summary> Data source </summary>
		public string DataSource;

		#endregion
	}
}
