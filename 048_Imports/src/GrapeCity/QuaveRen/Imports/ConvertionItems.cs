/*
 * Pairs one source path with its target path and classifies both: the source by its lower-cased
 * file extension and the target by the requested format string. Unrecognised values become Unknown
 * instead of throwing.
 */
using System;

namespace GrapeCity.QuaveRen.Imports
{
	internal class ConvertionItems
	{
		public readonly string SourceFileName;
		public readonly SourceReportTypes SourceReportType;
		public readonly string TargetFileName;
		public readonly TargetReportTypes TargetReportType;

		public ConvertionItems(string sourceFileName, string targetFileName, string outFormat)
		{
			SourceFileName = sourceFileName;
			TargetFileName = targetFileName;

			// The null guard covers a null path; a file without an extension lands in Unknown.
			switch ((System.IO.Path.GetExtension(sourceFileName) ?? string.Empty).ToLowerInvariant())
			{
				case ".rpt":
					SourceReportType = SourceReportTypes.Crystal;
					break;
				case ".mdb":
				case ".accdb":
					SourceReportType = SourceReportTypes.Access;
					break;
				case ".xlsx":
					SourceReportType = SourceReportTypes.Excel;
					break;
				case ".rpx":
					SourceReportType = SourceReportTypes.Rpx;
					break;
				default:
					SourceReportType = SourceReportTypes.Unknown;
					break;
			}

			// The comparison is case-sensitive, so "RDLX" maps to Unknown, unlike the extension
			// match above.
			switch (outFormat)
			{
				case "rdlx":
					TargetReportType = TargetReportTypes.Page;
					break;
				case "rpx":
					TargetReportType = TargetReportTypes.Section;
					break;
				default:
					TargetReportType = TargetReportTypes.Unknown;
					break;
			}
		}
	}
}
