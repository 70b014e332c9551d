using System;
using System.Diagnostics;
using System.IO;
using GrapeCity.QuaveRen.Diagnostics;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	public class DiagnosticsTests
	{
		[Fact]
		public void RaisedErrorsArePublishedAndThrown()
		{
			var published = new StringWriter();
			var listener = new TextWriterTraceListener(published);
			Trace.Listeners.Add(listener);
			try
			{
				var raised = Assert.ThrowsAny<Exception>(() => DiagContext.RaiseException("Data set not found."));
				Assert.Equal("DdrException", raised.GetType().Name);
				Assert.Equal("Data set not found.", raised.Message);

				var inner = new InvalidOperationException("connection closed");
				var rethrown = Assert.Throws<InvalidOperationException>(() => DiagContext.RaiseException("while loading", inner));
				Assert.Same(inner, rethrown);
				Assert.EndsWith("while loading", rethrown.Source);
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}
			listener.Flush();
			Assert.Contains("Data set not found.", published.ToString());
			Assert.Contains("connection closed", published.ToString());
		}
	}
}
