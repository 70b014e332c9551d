namespace GrapeCity.QuaveRen.Imports
{
	/// <summary>The kind of a source report, taken from its file extension.</summary>
	internal enum SourceReportTypes
	{
		Unknown,
		Crystal,
		Access,
		Excel,
		Rpx
	}

	/// <summary>The kind of report to write, taken from the -format key.</summary>
	internal enum TargetReportTypes
	{
		Unknown,
		Page,
		Section
	}
}
