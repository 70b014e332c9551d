/*
 * Attaches the text of an install.log found next to the website folder to the diagnostic results.
 * A thread-pool worker reads the file while the calling thread waits on the worker's
 * AutoResetEvent. The collected item is then passed to DiagAssert.Populate.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using QuaveRen.Server.Remoting.Diagnostics;

namespace QuaveRen.Server.RestApi.Diagnostics
{
    internal sealed class InstallerFixture
    {
		[DiagnosticTest(Category = Categories.Installer, AreParametersRequired = true)]
		public void AttachLogs(string websitePath)
		{
			var items = new SynchronizedCollection<DiagnosticItem>();
			var waitHandles = new List<AutoResetEvent>();
			try
			{
				var waitHandleList = waitHandles;
				var waitHandle = new AutoResetEvent(false);
				waitHandleList.Add(waitHandle);
				ThreadPool.QueueUserWorkItem(delegate(object eventHandle)
				{
					try
					{
						// The ".." segment puts the log in the parent of the website folder:
						// C:\sites\web gives C:\sites\install.log.
						var installLogFile = Path.Combine(websitePath, @"..\install.log");
						if (File.Exists(installLogFile))
						{
							var log = File.ReadAllText(installLogFile);
							items.Add(new DiagnosticTest(DiagnosticTestStatus.Information, DiagMessage.Create("DiagnosticAttachedLogs"), new Detail(DiagMessage.Create("", log))));
						}
					}
					catch (IOException)
					{
					}
					catch (System.UnauthorizedAccessException)
					{
					}
					finally
					{
						((AutoResetEvent)eventHandle).Set();
					}
				}, waitHandle);

				if (waitHandles.Count > 0)
				{
					var waitHandlesArray = waitHandles.ToArray();
					WaitHandle.WaitAll(waitHandlesArray);
				}
			}
			finally
			{
				// This runs in finally, so any collected item is reported even if the wait throws.
				DiagAssert.Populate(items);
			}
		}
	} 
}
