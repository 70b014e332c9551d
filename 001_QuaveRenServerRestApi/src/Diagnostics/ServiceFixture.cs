/*
 * Sends a diagnostic request to every client endpoint configured for IDiagnosticService, each on
 * its own thread-pool worker, and merges their result items. Workers add items to a
 * SynchronizedCollection and signal their own AutoResetEvent. The caller waits on every event,
 * then passes the items to DiagAssert.Populate.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel.Configuration;
using System.Threading;
using QuaveRen.Server.Remoting;
using QuaveRen.Server.Remoting.Diagnostics;
using QuaveRen.Server.RestApi.Resources;

namespace QuaveRen.Server.RestApi.Diagnostics
{
	internal class ServiceFixture
	{
		[DiagnosticTest(AreParametersRequired = true)]
        public void DiagnoseServices(IDictionary<string, string> parameters)
		{
			var items = new SynchronizedCollection<DiagnosticItem>();
			var waitHandles = new List<AutoResetEvent>();
			try
			{
				// Without a WCF client section there is nothing to query, but the finally block
				// still populates the empty collection.
				if (!(ConfigurationManager.GetSection("system.serviceModel/client") is ClientSection clientSection))
				{
                    return;
				}

				// The contract name is compared without regard to case.
				foreach (var endpoint in clientSection.Endpoints.OfType<ChannelEndpointElement>().Where(x => string.Compare(x.Contract, typeof(IDiagnosticService).FullName, true) == 0))
				{
					var waitHandleList = waitHandles;
					var waitHandle = new AutoResetEvent(false);
					waitHandleList.Add(waitHandle);
					ThreadPool.QueueUserWorkItem(delegate(object eventHandle)
					{
						try
						{
							using (var service = ServiceChannelFactory<IDiagnosticServiceChannel>.Create(endpoint.Name))
							{
								// Each call gets its own copy of parameters, so no two workers
								// share one dictionary.
								foreach (var item in service.Diagnose(null, new Dictionary<string, string>(parameters)).Items)
								{
									items.Add(item);
								}

							}
                        }
						catch (Exception ex)
						{
							// An endpoint that cannot be reached or that fails becomes an Error
							// item carrying the exception, and the other endpoints are unaffected.
							items.Add(new DiagnosticTest(DiagnosticTestStatus.Error, DiagMessage.Create("DiagnosticNotAccessible", endpoint.Address), new Detail(DiagMessage.Create("DiagnosticNotAccessibleInfo"), ex)));
						}

						((AutoResetEvent)eventHandle).Set();
					}, waitHandle);
				}

				if (waitHandles.Count > 0)
				{
					var waitHandlesArray = waitHandles.ToArray();
					WaitHandle.WaitAll(waitHandlesArray);
				}
			}
			finally
			{
				DiagAssert.Populate(items);
			}
		}
	} 
}
