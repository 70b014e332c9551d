namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Provides master-child information about report item.</summary>
	public struct MasterContentCode
	{
		/// <summary>
		/// Either part may be empty. GetCode gives empty master code when there is no master, and
		/// empty child code when the combined code is only the master code.
		/// </summary>
		private readonly string _childCode;
		private readonly string _masterCode;

		/// <summary>Creates an instance of <see cref="MasterContentCode"/></summary>
		/// <param name="masterCode">Code from master report referenced from this report.</param>
		/// <param name="childCode">Code from this report.</param>
		public MasterContentCode(string masterCode, string childCode)
			: this()
		{
			_masterCode = masterCode;
			_childCode = childCode;
		}

		/// <summary>
		/// Returns code from master report referenced from this report.
		/// </summary>
		public string MasterCode
		{
			get
			{
				return _masterCode;
			}
		}

		/// <summary>
		/// Returns code from this report.
		/// </summary>
		public string ChildCode
		{
			get
			{
				return _childCode;
			}
		}
	}
}
