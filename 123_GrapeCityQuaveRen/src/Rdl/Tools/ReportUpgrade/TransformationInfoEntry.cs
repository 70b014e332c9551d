/*
 * Plain records describing one report item transformation, its source and result types and any
 * errors, with each error built from an exception's type name and message.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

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
        public TransformationError(Exception ex)
        {
            if (ex == null)
                throw new ArgumentNullException("ex");

            ErrorType = ex.GetType().Name;
            Message = ex.Message;
        }

        public string ErrorType { get; set; }
        public string Message { get; set; }
    }
}
