/*
 * Loads a section report layout file into a designer host so that it can be turned into generated
 * code and resources. BeginLoad registers the designer services, creates the SectionReport root
 * and reads the layout XML into it. It then ends the load, collecting exception messages in Errors
 * instead of throwing. Afterwards, GenerateInitializeComponent serializes the root into a type
 * declaration and GenerateResources returns the resource stream. Both read the host and services
 * stored by BeginLoad, so BeginLoad must run first.
 */
namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.ComponentModel;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.CodeDom;
	using System.CodeDom.Compiler;
	using System.IO;
	using System.Xml;
	using GrapeCity.QuaveRen.SectionReportModel;
	using GrapeCity.QuaveRen.Serializer;
	using Microsoft.CSharp;

	[System.Runtime.InteropServices.ComVisible(false)]
	internal class ConverterDesignerLoader : DesignerLoader
	{
		/// <summary>
		/// Returns the live list, but BeginLoad replaces it, so a reference taken before a load
		/// won't see that load's messages.
		/// </summary>
		public IList<string> Errors 
		{ 
			get { return this._errors; } 
	}
	private List<string> _errors = new List<string>();

	/// <summary>
	/// A null name throws at once, so every loader has a layout file to read.
	/// </summary>
	public ConverterDesignerLoader(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException("fileName");
		}
			_fileName = fileName;
	}

		public override void BeginLoad(IDesignerLoaderHost host)
	{
		// Check for null/bogus parameter
		if (host == null)
		{
			throw new ArgumentNullException
				(
					"SampleDesignerLoader.BeginLoad: Invalid designerLoaderHost."
				);
		}

		_host = host;
		// A fresh list for each load keeps earlier messages out of this load's success flag.
		this._errors = new List<string>();

		// Add services to Loader Host
		host.AddService(typeof(IDesignerSerializationManager),
			new DesignerSerializationManager(this));
		host.AddService(typeof(IEventBindingService),
			new EventBindingService(host));
		host.AddService(typeof(ITypeResolutionService),
			new TypeResolutionService());
		host.AddService(typeof(CodeDomProvider), new CSharpCodeProvider());
		host.AddService(typeof(IResourceService),
			new ResourceService(host));

		IComponent baseComponent = null;
		try
		{
			baseComponent = host.CreateComponent(typeof(SectionReport));
		}
		catch (Exception e)
		{
			this._errors.Add(e.Message);
			// If the root can't be created, the load ends as failed with no root name and nothing
			// else is attempted.
			host.EndLoad(null, false, (ICollection)this._errors);
			return;
		}

		string name = baseComponent.Site.Name;

		SectionReport baseClass = host.RootComponent as SectionReport;


		if (this._fileName == null)
		{
			if (baseClass != null)
			{
				Section header = host.CreateComponent(typeof(ReportHeader)) as Section;
				baseClass.Sections.Add(header);

				Section detail = host.CreateComponent(typeof(Detail)) as Section;
				baseClass.Sections.Add(detail);

				Section footer = host.CreateComponent(typeof(ReportFooter)) as Section;
				baseClass.Sections.Add(footer);
			}
		}
		else
		{
			try
			{
				using (System.IO.FileStream fs = new FileStream(this._fileName,
					System.IO.FileMode.Open, System.IO.FileAccess.Read,
					System.IO.FileShare.Read))
				{
					using (System.IO.StreamReader sr = ARReportConverter.CreateStreamReader(fs))
					{
						using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(sr))
						{
							baseClass.LoadLayout(reader);
						}
					}
				}
			}
			catch (Exception e)
			{
				// A layout read failure is recorded, not rethrown; the load still ends, reported
				// as failed because Errors is no longer empty.
				this._errors.Add(e.Message);
			}
		}

		//Add event handlers
		IComponentChangeService cs = host.GetService(typeof
			(IComponentChangeService)) as IComponentChangeService;
		if (null != cs)
		{
			cs.ComponentChanged += new ComponentChangedEventHandler(OnComponentChanged);
			cs.ComponentAdded += new ComponentEventHandler(OnComponentAddedRemoved);
			cs.ComponentRemoved += new ComponentEventHandler(OnComponentAddedRemoved);
		}

		// Success means no message was recorded; for example, one failed layout read gives Count 1
		// and so false.
		host.EndLoad(name, this._errors.Count == 0, (ICollection)this._errors);
		this._dirty = true;
		
	}

		/// <summary>
		/// Reads the host stored by BeginLoad, so it expects BeginLoad to have run first.
		/// </summary>
		public override void Dispose()
	{
		//Remove event handlers
		IComponentChangeService cs = _host.GetService(typeof
			(IComponentChangeService)) as IComponentChangeService;
		if (null != cs)
		{
			cs.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);
			cs.ComponentAdded -= new ComponentEventHandler(OnComponentAddedRemoved);
			cs.ComponentRemoved -= new ComponentEventHandler(OnComponentAddedRemoved);
		}
	}

	public override void Flush()
	{
	}

	private void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
	{
		_dirty = true;
	}

	private void OnComponentAddedRemoved(object sender, ComponentEventArgs ce)
	{
		_dirty = true;      
	}

	public object GetService(Type serviceType)
	{
		return this._host.GetService(serviceType);
	}

		public IDesignerLoaderHost LoaderHost 
	{
			get { return this._host; }
		}

		private bool _dirty;
		private readonly string _fileName;

		private IDesignerLoaderHost _host;

		/// <summary>
		/// A missing root, serializer attribute, serializer type, serializer instance or
		/// serialization manager each yields null rather than an exception.
		/// ReportRootCodeDomSerializer receives the converter file name through its own overload,
		/// and any other CodeDomSerializer uses the standard Serialize.
		/// </summary>
		public CodeTypeDeclaration GenerateInitializeComponent(string converterFileName)
		{
			IComponent rootComponent = this._host.RootComponent;
			if (rootComponent == null)
			{
				return null;
			}
			RootDesignerSerializerAttribute rootDesignerSerializer = TypeDescriptor.GetAttributes(rootComponent)[typeof(RootDesignerSerializerAttribute)] as RootDesignerSerializerAttribute;
			if (rootDesignerSerializer == null)
			{
				return null;
			}
			Type type = this._host.GetType(rootDesignerSerializer.SerializerTypeName);
			if (type == null)
			{
				return null;
			}
			CodeDomSerializer serializer = Activator.CreateInstance(type) as CodeDomSerializer;
			if (serializer == null)
			{
				return null;
			}
			IDesignerSerializationManager manager = this._host.GetService(typeof(IDesignerSerializationManager)) as IDesignerSerializationManager;
			if (manager == null)
			{
				return null;
			}
			if (serializer is ReportRootCodeDomSerializer)
			{
				return ((ReportRootCodeDomSerializer)serializer).Serialize(manager, rootComponent, converterFileName) as CodeTypeDeclaration;
			}
			return serializer.Serialize(manager, rootComponent) as CodeTypeDeclaration;
		}

		internal MemoryStream GenerateResources()
		{
			// Null is returned when the registered resource service is not a ResourceService.
			ResourceService resourceService = this._host.GetService(typeof(IResourceService)) as ResourceService;
			if (resourceService != null)
			{
				// Flushing first puts buffered resource writes into the stream, and the stream
				// returned is the service's own instance.
				resourceService.Resources.Flush();
				return resourceService.Resources;
			}
			return null;
		}
}
}
