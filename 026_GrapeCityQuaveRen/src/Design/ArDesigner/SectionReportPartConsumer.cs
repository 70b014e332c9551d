using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.ReportsLibrary.ReportPartConsumer;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner
{
	/// <summary>
	/// The section designer's report part consumer: a library part double-clicked in the reports
	/// library goes into the selected section (else the detail) at its top left corner.
	/// </summary>
	internal sealed class SectionReportPartConsumer : IReportPartConsumer
	{
		private readonly IDesignerHost _host;

		public SectionReportPartConsumer(IDesignerHost host)
		{
			_host = host;
		}

		public void AddReportPart(ReportsLibraryReportItem reportPart)
		{
			var item = reportPart as SectionReportItem;
			var report = _host.RootComponent as SectionReport;
			if (item == null || report == null)
				return;
			var selection = _host.GetService(typeof(ISelectionService)) as ISelectionService;
			var section = selection?.PrimarySelection as Section
				?? report.Sections.Cast<Section>().FirstOrDefault(s => s is Detail);
			if (section == null)
				return;
			var transaction = _host.CreateTransaction("Importing '" + item.Name + "' from library");
			try
			{
				var control = SectionReportItemExtensions.AddToSection(item, _host, section, PointF.Empty);
				if (control != null)
					selection?.SetSelectedComponents(new[] { control }, SelectionTypes.Replace);
			}
			finally
			{
				transaction.Commit();
			}
		}
	}

	/// <summary>
	/// Puts a section report library part into a report: its parameter, calculated or bound field
	/// and data source (those the report lacks), then the control itself at the given place.
	/// </summary>
	internal static class SectionReportItemExtensions
	{
		public static ARControl AddToReport(this SectionReportItem item, IDesignerHost host, SectionSurface surface, PointF location)
		{
			return AddToSection(item, host, surface.Section, location);
		}

		internal static ARControl AddToSection(SectionReportItem item, IDesignerHost host, Section section, PointF location)
		{
			var report = (SectionReport)host.RootComponent;
			var manager = new SerializationManager(host);
			foreach (var dependency in item.Dependencies)
				AddDependency(manager, report, dependency);

			ARControl control;
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(item.Data)))
				control = manager.Deserialize(stream)?.FirstOrDefault();
			if (control == null)
				return null;
			control.Location = location;
			var changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			var controlsProperty = TypeDescriptor.GetProperties(section)["Controls"];
			changeService?.OnComponentChanging(section, controlsProperty);
			section.Controls.Add(control);
			changeService?.OnComponentChanged(section, controlsProperty, null, null);
			return control;
		}

		private static void AddDependency(SerializationManager manager, SectionReport report, ReportsLibraryItemDependency dependency)
		{
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(dependency.Data)))
			{
				switch (dependency.Type)
				{
					case ReportsLibraryItemDependencyType.ReportParameter:
						if (report.Parameters.Cast<Parameter>().All(p => p.Key != dependency.Name))
							foreach (var parameter in manager.DeserializeTrayItems(stream, new string[] { null }).OfType<Parameter>())
								report.Parameters.Add(parameter);
						break;
					case ReportsLibraryItemDependencyType.CalculatedField:
						if (!report.CalculatedFields.Contains(dependency.Name))
							foreach (var field in manager.DeserializeTrayItems(stream, new string[] { null }).OfType<Field>())
								report.CalculatedFields.Add(field);
						break;
					case ReportsLibraryItemDependencyType.BoundedField:
						if (!report.Fields.Contains(dependency.Name))
							foreach (var field in manager.DeserializeTrayItems(stream, new string[] { null }).OfType<Field>())
								report.Fields.Add(field);
						break;
					case ReportsLibraryItemDependencyType.DataSource:
						if (report.DataSource == null)
							report.DataSource = ProviderSerializer.FromStream(stream);
						break;
				}
			}
		}
	}
}
