using System;
using System.Collections.Generic;
using System.Threading;
using GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	/// <summary>
	/// Runs an AsyncFieldInfo's ThreadProc on a pool thread, so the explorer stays responsive while
	/// a data source's fields are read; the info raises ResultReady when it is done.
	/// </summary>
	internal sealed class AsyncFieldGrabber
	{
		public void GrabFields(AsyncFieldInfo fieldInfo)
		{
			if (fieldInfo == null)
				throw new ArgumentNullException(nameof(fieldInfo));
			ThreadPool.QueueUserWorkItem(_ => fieldInfo.ThreadProc());
		}
	}

	/// <summary>
	/// Reads the bound fields of a section report's data source (the report's GetFields); a failure
	/// is stored as the info's exception.
	/// </summary>
	internal sealed class AsyncDbFieldInfo : AsyncFieldInfo
	{
		private readonly SectionReportWrapper _report;

		public AsyncDbFieldInfo(SectionReportWrapper report)
		{
			_report = report;
		}

		public IList<FieldWrapper> Fields { get; private set; }

		public override void ThreadProc()
		{
			try
			{
				Fields = _report.GetFields();
			}
			catch (Exception e)
			{
				SetException(e);
			}
			finally
			{
				base.ThreadProc();
			}
		}

		protected override void Dispose(bool disposing)
		{
		}
	}
}
