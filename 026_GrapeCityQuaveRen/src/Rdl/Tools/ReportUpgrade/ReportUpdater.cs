/*
 * Plain data records for the result of transforming one report item: its name, source and result
 * type names, and any errors.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using static System.Reflection.BindingFlags;

namespace GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade
{
	public struct TransformationInfoEntry
	{
		public string Name { get; set; }
		public string SourceType { get; set; }
		public string ResultType { get; set; }
		public TransformationError[] Errors { get; set; }
	}

	public struct TransformationError
	{
		/// <summary>
		/// Keeps only the exception's short type name and message; a null exception is rejected.
		/// </summary>
		public TransformationError(Exception ex)
		{
			if(ex == null)
				throw new ArgumentNullException(nameof(ex));
			ErrorType = ex.GetType().Name;
			Message = ex.Message;
		}
		public string ErrorType { get; set; }
		public string Message { get; set; }
	}
}
