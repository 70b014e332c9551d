using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The report explorer's view of a section report (the wrappers the explorer model builds its
	/// tree from): sections with their controls, parameters and calculated fields, and the control
	/// that the designer adds to a section, reported with its section and index.
	/// </summary>
	public class ReportExplorerTests
	{
		private static readonly Assembly Engine = typeof(SectionReport).Assembly;

		private static object Wrap(object report) => Activator.CreateInstance(
			Engine.GetType("GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper.SectionReportWrapper", true), new[] { report });

		private static object Get(object wrapper, string property) => wrapper.GetType().GetProperty(property).GetValue(wrapper);

		private static string[] Names(object wrappers, string property = "Name") =>
			((IEnumerable)wrappers).Cast<object>().Select(w => (string)Get(w, property)).ToArray();

		private sealed class Recorder
		{
			public object Sender;
			public int Index = -1;
			public void OnControlAdded(object sender, EventArgs e)
			{
				Sender = sender;
				Index = (int)e.GetType().GetProperty("Index").GetValue(e);
			}
		}

		[Fact]
		public void ExplorerShowsSectionsControlsParametersAndFieldsAndFollowsAnAddedControl()
		{
			var report = new SectionReport();
			report.Sections.Add(SectionType.Detail, "Detail");
			report.Sections.InsertPageHF();
			var detail = report.Sections.Cast<Section>().First(s => s.Type == SectionType.Detail);
			detail.Controls.Add(new TextBox { Name = "CustomerBox", DataField = "Customer", Location = new PointF(0, 0), Size = new SizeF(2, 0.2f) });
			report.Parameters.Add(new Parameter { Key = "Region" });
			report.CalculatedFields.Add(new GrapeCity.QuaveRen.Data.Field { Name = "Total", Formula = "Amount * 2" });

			var wrapper = Wrap(report);
			var sections = ((IEnumerable)Get(wrapper, "Sections")).Cast<object>().ToArray();
			Assert.Equal(report.Sections.Cast<Section>().Select(s => s.Name), Names(sections));
			var detailWrapper = sections.Single(s => (SectionType)Get(s, "Type") == SectionType.Detail);
			Assert.Equal(new[] { "CustomerBox" }, Names(Get(detailWrapper, "Controls")));
			Assert.Equal(new[] { "Region" }, Names(Get(wrapper, "Parameters"), "Key"));
			Assert.Equal(new[] { "Total" }, Names(Get(wrapper, "CalculatedFields")));

			var recorder = new Recorder();
			var controlAdded = wrapper.GetType().GetEvent("ControlAdded");
			controlAdded.AddEventHandler(wrapper, Delegate.CreateDelegate(controlAdded.EventHandlerType, recorder, typeof(Recorder).GetMethod(nameof(Recorder.OnControlAdded))));
			detail.Controls.Add(new TextBox { Name = "AmountBox", DataField = "Amount", Location = new PointF(2.5f, 0), Size = new SizeF(1, 0.2f) });

			Assert.Same(detail, recorder.Sender.GetType().GetField("Component").GetValue(recorder.Sender));
			Assert.Equal(1, recorder.Index);
			Assert.Equal("AmountBox", Names(Get(detailWrapper, "Controls"))[recorder.Index]);
		}

		[Fact]
		public void NoReportShowsNothing()
		{
			var wrapper = Wrap(null);
			Assert.Empty((IEnumerable)Get(wrapper, "Sections"));
			Assert.Empty((IEnumerable)Get(wrapper, "Parameters"));
			Assert.False((bool)Get(wrapper, "IsDirty"));
		}

		[Fact]
		public void ContentsShownAgainWithNoReportShowNothing()
		{
			var model = Activator.CreateInstance(Engine.GetType("GrapeCity.QuaveRen.Design.ReportExplorer.ArExplorerModel", true));
			var contentsVisible = model.GetType().GetProperty("ContentsVisible");
			contentsVisible.SetValue(model, false);
			contentsVisible.SetValue(model, true);
			Assert.Empty((IEnumerable)Get(model, "Roots"));
		}

		[Fact]
		public void ExplorerFollowsTheSectionsLeftAfterSectionsAreRemoved()
		{
			var report = new SectionReport();
			report.Sections.Add(SectionType.Detail, "Detail");
			report.Sections.InsertPageHF();
			var wrapper = Wrap(report);
			var added = new Recorder();
			var removed = new Recorder();
			foreach (var (name, recorder) in new[] { ("ControlAdded", added), ("SectionRemoved", removed) })
			{
				var e = wrapper.GetType().GetEvent(name);
				e.AddEventHandler(wrapper, Delegate.CreateDelegate(e.EventHandlerType, recorder, typeof(Recorder).GetMethod(nameof(Recorder.OnControlAdded))));
			}

			report.Sections.Remove(0);
			var detail = report.Sections.Cast<Section>().First();
			Assert.Equal(SectionType.Detail, detail.Type);
			detail.Controls.Add(new TextBox { Name = "AmountBox", Location = new PointF(0, 0), Size = new SizeF(1, 0.2f) });
			Assert.Same(detail, added.Sender?.GetType().GetField("Component").GetValue(added.Sender));

			report.Sections.Remove(1);
			Assert.Equal(1, removed.Index);
		}
	}
}
