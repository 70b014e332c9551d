using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The section report designer's host and toolbox: a report opened in the host (its sections
	/// sited as the end-user designer loader sites an existing report), the text box tool selected
	/// in the toolbox creates its control through the host in a transaction, the control is put in
	/// the detail section, and the layout saved as .rpx holds it.
	/// </summary>
	public class DesignerHostTests
	{
		private static IDesignerHost NewHost() => (IDesignerHost)Activator.CreateInstance(
			typeof(SectionReport).Assembly.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { null });

		[Fact]
		public void ControlAddedFromTheToolboxIsSavedInTheLayout()
		{
			var report = new SectionReport();
			report.Sections.Add(SectionType.Detail, "Detail");
			var host = NewHost();
			using ((IDisposable)host)
			using (var toolbox = new GrapeCity.QuaveRen.Design.Toolbox.BaseToolbox { DesignerHost = host })
			{
				var tool = new System.Drawing.Design.ToolboxItem(typeof(TextBox));
				toolbox.AddToolboxItem(tool, "SectionReport");
				Assert.Equal(new[] { "SectionReport" }, toolbox.CategoryNames.Cast<string>());
				Assert.Null(toolbox.GetSelectedToolboxItem());
				toolbox.SetSelectedToolboxItem(tool);

				host.Container.Add(report, report.Name);
				foreach (Section section in report.Sections)
					host.Container.Add(section, section.Name);
				Assert.Same(report, host.RootComponent);

				var added = new ArrayList();
				((IComponentChangeService)host.GetService(typeof(IComponentChangeService))).ComponentAdded += (s, e) => added.Add(e.Component);
				var detail = report.Sections["Detail"];
				TextBox box;
				using (var transaction = host.CreateTransaction("Add control"))
				{
					Assert.True(host.InTransaction);
					box = (TextBox)toolbox.GetSelectedToolboxItem(host).CreateComponents(host).Single();
					toolbox.SelectedToolboxItemUsed();
					box.DataField = "Customer";
					box.Location = new PointF(0.5f, 0);
					box.Size = new SizeF(2, 0.2f);
					detail.Controls.Add(box);
					transaction.Commit();
				}
				Assert.False(host.InTransaction);
				Assert.Null(toolbox.GetSelectedToolboxItem());
				Assert.Equal(new object[] { box }, added.Cast<object>());
				Assert.Equal("TextBox1", ((IComponent)box).Site.Name);
				Assert.Same(box, host.Container.Components["TextBox1"]);
				Assert.Throws<ArgumentException>(() => host.Container.Add(new TextBox(), "detail"));

				var text = new StringWriter();
				using (var writer = XmlWriter.Create(text))
					report.SaveLayout(writer);
				var loaded = new SectionReport();
				loaded.LoadLayout(XmlReader.Create(new StringReader(text.ToString())), out ArrayList errors);
				Assert.Empty(errors);
				var saved = (TextBox)loaded.Sections["Detail"].Controls["TextBox1"];
				Assert.Equal("Customer", saved.DataField);
				Assert.Equal(0.5f, saved.Location.X, 3);
			}
		}

		/// <summary>
		/// Copy and paste in the component tray: the serialization service the Designer registers for a section
		/// report writes the selected tray component, and pasting reads it back into the host's container under a
		/// new name with its property values.
		/// </summary>
		[Fact]
		public void TrayComponentIsPastedUnderANewName()
		{
			var report = new SectionReport();
			var host = NewHost();
			using ((IDisposable)host)
			{
				host.Container.Add(report, report.Name);
				var timer = new System.Windows.Forms.Timer { Interval = 250 };
				host.Container.Add(timer, "timer1");
				var service = (IDesignerSerializationService)Activator.CreateInstance(typeof(SectionReport).Assembly.GetType(
					"GrapeCity.QuaveRen.Design.DesignerHost.DesignerSerializationService", true), host);
				var data = service.Serialize(new object[] { timer });
				service.GetType().GetProperty("CreateNewNames").SetValue(service, true);

				var pasted = service.Deserialize(data).OfType<System.Windows.Forms.Timer>().Single();

				Assert.NotSame(timer, pasted);
				Assert.Equal(250, pasted.Interval);
				Assert.Same(host.Container, pasted.Site.Container);
				Assert.NotEqual("timer1", pasted.Site.Name);
			}
		}

		/// <summary>
		/// The tray's paste reads the clipboard stream only as the types its copy writes there: the stream copy puts
		/// on the clipboard reads back and pastes, and a stream holding another type is refused.
		/// </summary>
		[Fact]
		public void TrayPasteReadsWhatCopyWritesAndNoOtherType()
		{
			var report = new SectionReport();
			var host = NewHost();
			using ((IDisposable)host)
			{
				host.Container.Add(report, report.Name);
				var timer = new System.Windows.Forms.Timer { Interval = 250 };
				host.Container.Add(timer, "timer1");
				var service = (IDesignerSerializationService)Activator.CreateInstance(typeof(SectionReport).Assembly.GetType(
					"GrapeCity.QuaveRen.Design.DesignerHost.DesignerSerializationService", true), host);
				var binder = (System.Runtime.Serialization.SerializationBinder)Activator.CreateInstance(typeof(SectionReport).Assembly.GetType(
					"GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportComponentTray+ClipboardComponentsBinder", true), true);
				var copied = new MemoryStream();
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(copied, service.Serialize(new object[] { timer }));
				copied.Seek(0, SeekOrigin.Begin);

				var read = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = binder }.Deserialize(copied);
				var pasted = service.Deserialize(read).OfType<System.Windows.Forms.Timer>().Single();
				Assert.Equal(250, pasted.Interval);

				var other = new MemoryStream();
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(other, new ArrayList { "timer1" });
				other.Seek(0, SeekOrigin.Begin);
				Assert.Throws<System.Runtime.Serialization.SerializationException>(
					() => new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = binder }.Deserialize(other));
			}
		}
	}
}
