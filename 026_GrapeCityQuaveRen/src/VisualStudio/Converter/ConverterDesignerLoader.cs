using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.SectionReportModel;
using DesignerSerializationManager = GrapeCity.QuaveRen.Design.DesignerHost.DesignerSerializationManager;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// A simple custom designer loader that knows how to serialize and
	/// deserialize only the design surface itself.  This designer specifically
	/// does not support serializing services or components on the design surface.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class ConverterDesignerLoader : DesignerLoader, IServiceProvider
	{
		#region Class Members

		private List<string> _errors = new List<string>();
		private bool _dirty = false;
		
		private readonly string _fileName;
		private IDesignerLoaderHost _host = null;

		public IList<string> Errors => _errors;

		#endregion

		#region Constructor

		public ConverterDesignerLoader(string fileName)
		{
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}
			this._fileName = fileName;
		}

		#endregion


		#region DesignerLoader Methods

		public override void BeginLoad(IDesignerLoaderHost host)
		{
			if (host == null)
			{
				throw new ArgumentNullException("SampleDesignerLoader.BeginLoad: Invalid designerLoaderHost.");
			}

			this._host = host;
			// Each load starts with a fresh error list, so errors from an earlier load are not
			// reported again.
			this._errors = new List<string>();

			// These services are registered before any component is created, because component
			// creation and layout loading can ask the host for serialization, type resolution,
			// event binding and resources.
			host.AddService(typeof(IDesignerSerializationManager), new DesignerSerializationManager(this));
			host.AddService(typeof(IEventBindingService), new EventBindingService(host));
			host.AddService(typeof(ITypeResolutionService), new TypeResolutionService());
			host.AddService(typeof(System.CodeDom.Compiler.CodeDomProvider), new Microsoft.CSharp.CSharpCodeProvider());
			host.AddService(typeof(IResourceService), new ResourceService(host));

			IComponent rootComponent = null;

			// First, create the root component.
			try
			{
				// A failure here is only recorded; loading continues, and the error count later
				// makes EndLoad report an unsuccessful load.
				rootComponent = host.CreateComponent(typeof(SectionReport));
			}
			catch (Exception ex)
			{
				_errors.Add(ex.Message);
			}


			// Stays null when the root could not be created or has no site, and that null is what
			// EndLoad receives.
			string rootName = rootComponent?.Site?.Name;
			var report = host.RootComponent as SectionReport;

			// Now, load or create our document.  In our case, the
			// loader holds the full name of the file to load from.
			if (_fileName == null)
			{
				// Then, create our default sections. When the designer loads, we want these sections to exist.
				if (report != null)
				{
					// The sections are added in header, detail, footer order, so a new report
					// always has those three bands in that sequence.
					Section section;
					section = host.CreateComponent(typeof(ReportHeader)) as Section;
					report.Sections.Add(section);
					section = host.CreateComponent(typeof(Detail)) as Section;
					report.Sections.Add(section);
					section = host.CreateComponent(typeof(ReportFooter)) as Section;
					report.Sections.Add(section);
				}
			}
			else
			{
				// Any read or parse failure is recorded rather than thrown, so the host still gets
				// EndLoad with the collected errors.
				try
				{
					using (var fs = new FileStream(_fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
					using (var sr = ARReportConverter.CreateStreamReader(fs))
					using (var reader = XmlReader.Create(sr))
					{
						// If the root component failed to be created, report is null here; the
						// resulting exception is caught and recorded like any other load error.
						report.LoadLayout(reader);
					}
				}
				catch (Exception ex)
				{
					_errors.Add(ex.Message);
				}
			}

			// Finally, hook us up to the IComponentChangeService.
			// This service provides us with a single place to hook
			// design-time change events.  Since we're going to track dirty
			// state, we'll watch change events here.
			//
			if (host.GetService(typeof(IComponentChangeService)) is IComponentChangeService cs)
			{
				cs.ComponentChanged += OnComponentChanged;
				cs.ComponentAdded += OnComponentAddedRemoved;
				cs.ComponentRemoved += OnComponentAddedRemoved;
			}

			// Dirty tracking is a little tricky.  After a load finishes,
			// the component change service will report that much about the
			// components has changed.  It does this so you can track
			// dirty state, but it doesn't give you differential
			// information.  As you can see below we're setting _dirty
			// to true.
			host.EndLoad(rootName, _errors.Count == 0, _errors);
			// Set after EndLoad, so the change events raised during loading do not decide the
			// dirty state.
			_dirty = true;
		}


		/// <summary>
		/// Unhooks the change events attached during loading.
		/// </summary>
		public override void Dispose()
		{
			// Relies on BeginLoad having run first; _host is still null before that.
			if (this._host.GetService(typeof(IComponentChangeService)) is IComponentChangeService cs)
			{
				cs.ComponentChanged -= OnComponentChanged;
				cs.ComponentAdded -= OnComponentAddedRemoved;
				cs.ComponentRemoved -= OnComponentAddedRemoved;

			}
		}


		public override void Flush()
		{
		}


		/// <summary>
		/// Called whenever a component is changed.  We will set the
		/// dirty bit.
		/// </summary>
		private void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
		{
			_dirty = true;
		}

		/// <summary>
		/// Called whenever a component is added or removed.  We just
		/// set the dirty bit.
		/// </summary>
		private void OnComponentAddedRemoved(object sender, ComponentEventArgs ce)
		{
			_dirty = true;
		}

		#endregion
		#region Helper methods

		public object GetService(Type serviceType)
		{
			return this._host.GetService(serviceType);
		}

		#endregion
		#region Emit helper methods

		public IDesignerLoaderHost LoaderHost => _host;

		/// <summary>
		/// Walks over the hierarchy via reflection generating snippets of code that represent the object by invoking the 
		/// <see cref="CodeDomSerializer"/> as found in the <see cref="RootDesignerSerializerAttribute"/> on the <see cref="IDesignerHost.RootComponent"/>
		/// </summary>
		/// <param name="converterFileName">The filename of our XML file loaded by our Section Report converter</param>
		/// <returns>A <seealso cref="CodeTypeDeclaration"/> that represents the hierarchy initialized by InitializeComponents</returns>
		public CodeTypeDeclaration GenerateInitializeComponent(string converterFileName)
		{
			IComponent rootComponent = this._host.RootComponent;
			if (rootComponent == null)
			{
				return null;
			}

			var rootSerializerAttr = TypeDescriptor.GetAttributes(rootComponent)[typeof(RootDesignerSerializerAttribute)] as RootDesignerSerializerAttribute;
			if (rootSerializerAttr == null)
			{
				return null;
			}

			Type type = _host.GetType(rootSerializerAttr.SerializerTypeName.Split(',')[0]);
			if (type == null)
			{
				return null;
			}

			if (!(Activator.CreateInstance(type) is CodeDomSerializer serializer))
			{
				return null;
			}

			if (!(this._host.GetService(typeof(IDesignerSerializationManager)) is IDesignerSerializationManager serializationManager))
			{
				return null;
			}
			
			//Use our own version of GenerateSerializeComponents to pass along the File name.
			var m = type.GetMethod("Serialize", new Type[] {typeof(IDesignerSerializationManager), typeof(object), typeof(string)});
			if (m != null)
			{
				return (m.Invoke(serializer, new object[] { serializationManager, rootComponent, converterFileName }) as CodeTypeDeclaration);
			}

			return serializer.Serialize(serializationManager, rootComponent) as CodeTypeDeclaration;
		}

		/// <summary>
		/// Returns the service's own stream rather than a copy, and null when the registered
		/// resource service is not a ResourceService.
		/// </summary>
		internal MemoryStream GenerateResources() 
		{
			ResourceService rs = this._host.GetService(typeof(IResourceService)) as ResourceService;
			if (rs != null)
			{
				// Flushed first so resources still buffered in the writer appear in the returned
				// stream.
				rs.Resources.Flush();
				return rs.Resources;
			}
			
			return null;
		}

		#endregion
	}
}
