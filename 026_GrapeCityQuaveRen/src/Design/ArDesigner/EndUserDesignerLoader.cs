using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.DataSourceSchemaProvider;
using GrapeCity.QuaveRen.Design.DesignerHost;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.VisualStudio.Converter;
using Field = GrapeCity.QuaveRen.Data.Field;

namespace GrapeCity.QuaveRen.Design.ArDesigner
{
	/// <summary>
	/// The EndUserDesignerLoader class is a designer loader.  Designer loaders
	/// are provided to the designer host, and are used to load the initial document for
	/// the document designer.
	/// </summary>
	internal sealed class EndUserDesignerLoader : DesignerLoader
	{
		private bool _dirty;
		private readonly string _fileName;
		private IDesignerLoaderHost _host;
		private readonly SectionReport _report;

		public EndUserDesignerLoader()
		{
		}

		public EndUserDesignerLoader(SectionReport report)
		{
			_report = report;
		}

		public EndUserDesignerLoader(string fileName)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");
			_fileName = fileName;
		}

		#region IDesignerLoader members

		/// <summary>
		/// The service registration and root-component creation must come before EndLoad, since the
		/// host expects the root component to exist when loading ends.
		/// </summary>
		public override void BeginLoad(IDesignerLoaderHost host)
		{
			if (host == null)
				throw new ArgumentNullException("host",
					"SampleDesignerLoader.BeginLoad: Invalid designerLoaderHost.");

			_host = host;

			ArrayList errorCollection = new ArrayList();
			bool success = true;

			// Add an instance of the DesignerSerializationManager class to the designer host
			host.AddService(typeof (IDesignerSerializationManager), new DesignerHost.DesignerSerializationManager(this));
			host.AddService(typeof (ITypeResolutionService), new TypeResolutionService());

			host.AddService(typeof (IResourceService), new ResourceService(host));

			string rootName;

			IServiceContainer sc = host.GetService(typeof(IServiceContainer)) as IServiceContainer;
			if (sc == null)
			{
				throw new InvalidOperationException("Failed to obtain host service container");
			}
			InitializeCoreServices(sc);

			// Without a file, it builds a new report or adopts the given one. With a file, it
			// creates an empty root and loads the layout into it.
			if (_fileName == null)
			{
				SectionReport sectionReport;
				if (_report == null)
				{
					// Sections are added to the host's root component, which is the report just
					// created when it is the first component.
					sectionReport = (SectionReport)host.CreateComponent(typeof(SectionReport));
					var control = host.RootComponent as SectionReport;
					if (control != null)
						foreach (var section in
							new[] { typeof(PageHeader), typeof(Detail), typeof(PageFooter) }
								.Select(type => host.CreateComponent(type) as Section))
							control.Sections.Add(section);
				}
				else
				{
					// An existing report and all its sections, controls, calculated fields and
					// user-defined parameters are sited in the container so the designer can
					// select and edit them. Query-created parameters are left out.
					_host.Container.Add(_report, _report.Name);
					sectionReport = _report;
					foreach (Section section in _report.Sections)
					{
						_host.Container.Add(section, section.Name);
						foreach (ARControl control in section.Controls)
						{
							_host.Container.Add(control, control.Name);
						}
					}
					foreach (Parameter parameter in _report.Parameters.Cast<Parameter>().Where(p => !p.QueryCreated))
						_host.Container.Add(parameter, parameter.Key);
					foreach (Field field in _report.CalculatedFields)
						_host.Container.Add(field, field.Name);
				}
				rootName = ((IComponent)sectionReport).Site.Name;
				// A trailing backslash is needed so the Uri is treated as a directory, letting
				// relative resources resolve inside it rather than beside it.
				string currentDirectory = Directory.GetCurrentDirectory();
				if (!currentDirectory.EndsWith(@"\"))
					currentDirectory += @"\";
				sectionReport.ResourceLocator.BaseUri = new Uri(currentDirectory);
			}
			else
			{
				rootName = host.CreateComponent(typeof (SectionReport)).Site.Name;
				((SectionReport) host.RootComponent).LoadLayout(_fileName);
			}

			// Add change notification handlers to the component change service so we can mark the
			// document dirty when something changes.

			IComponentChangeService cs = host.GetService(typeof (IComponentChangeService)) as IComponentChangeService;

			if (cs != null)
			{
				cs.ComponentChanged += new ComponentChangedEventHandler(OnComponentChanged);
				cs.ComponentAdded += new ComponentEventHandler(OnComponentAddedRemoved);
				cs.ComponentRemoved += new ComponentEventHandler(OnComponentAddedRemoved);
			}

			// Tell the designer host that we're done loading.  If you do not call EndLoad,
			// the designer will not yield access to its UI, such as the toolbox and the
			// property grid.
			host.EndLoad(rootName, success, errorCollection);

			// Set our dirty flag.
			_dirty = true;
		}

		internal static void InitializeCoreServices(IServiceContainer serviceContainer)
		{
			if (!(serviceContainer.GetService(typeof (ICredentialsCacheService)) is ICredentialsCacheService))
			{
				serviceContainer.AddService(typeof (ICredentialsCacheService),
					new CredentialsCacheService());
			}
			if (!(serviceContainer.GetService(typeof (IDataSourceSchemaProvider)) is IDataSourceSchemaProvider))
			{
				serviceContainer.AddService(typeof (IDataSourceSchemaProvider),
					new SmartDataSourceSchemaProvider(serviceContainer));
			}
		}

		/// <summary>
		/// Assumes BeginLoad ran, because _host is used without a null check.
		/// </summary>
		public override void Dispose()
		{
			IComponentChangeService cs =
				_host.GetService(typeof (IComponentChangeService)) as IComponentChangeService;

			if (cs != null)
			{
				cs.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);
				cs.ComponentAdded -= new ComponentEventHandler(OnComponentAddedRemoved);
				cs.ComponentRemoved -= new ComponentEventHandler(OnComponentAddedRemoved);
			}
		}

		/// <summary>
		/// Clears the dirty flag without writing anything out.
		/// </summary>
		public override void Flush()
		{
			if (!_dirty)
				return;
			IComponent rootComponent = _host.RootComponent;
			_dirty = false;
		}

		#endregion

		#region event handlers

		private void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
		{
			// A component has changed, so set the dirty flag
			_dirty = true;
		}

		private void OnComponentAddedRemoved(object sender, ComponentEventArgs ce)
		{
			// A component has been added or removed, so set the dirty flag
			_dirty = true;
		}

		#endregion

		public object GetService(Type serviceType)
		{
			return _host.GetService(serviceType);
		}

		public IDesignerLoaderHost LoaderHost
		{
			get { return _host; }
		}
	}
}
