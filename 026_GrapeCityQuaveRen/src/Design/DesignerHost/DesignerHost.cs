using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.DesignerHost
{
	/// <summary>
	/// The report designer's host (written from its callers: the designer control, the designer
	/// loaders and the designers): it sites the report's components under their names, creates
	/// their designers, holds the design-time services (its own and those of the parent provider),
	/// raises the component change events and groups changes in transactions.
	/// </summary>
	internal sealed class DesignerHost : IDesignerLoaderHost, IContainer, IServiceContainer, IComponentChangeService, ITypeDescriptorFilterService, IDisposable
	{
		private readonly System.ComponentModel.Design.ServiceContainer _services;
		private readonly Dictionary<IComponent, IDesigner> _designers = new Dictionary<IComponent, IDesigner>();
		private readonly Stack<DesignerTransaction> _transactions = new Stack<DesignerTransaction>();
		private DesignerLoader _loader;
		private bool _loading;

		public DesignerHost() : this(null)
		{
		}

		public DesignerHost(IServiceProvider parentProvider)
		{
			_services = new System.ComponentModel.Design.ServiceContainer(parentProvider);
			_services.AddService(typeof(IDesignerHost), this);
			_services.AddService(typeof(IDesignerLoaderHost), this);
			_services.AddService(typeof(IContainer), this);
			_services.AddService(typeof(IServiceContainer), this);
			_services.AddService(typeof(IComponentChangeService), this);
			_services.AddService(typeof(ISelectionService), new SelectionService(this));
			// The designers' and the report explorer's commands register and run on the menu command service (a host
			// program may give its own).
			if (parentProvider?.GetService(typeof(IMenuCommandService)) == null)
				_services.AddService(typeof(IMenuCommandService), new MenuCommandService(this));
			_services.AddService(typeof(ITypeDescriptorFilterService), this);
		}

		/// <summary>The sites of the components, by name.</summary>
		internal Dictionary<string, ISite> Sites { get; } = new Dictionary<string, ISite>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Loads the document through the loader; errors the loader reports are shown through the UI service.</summary>
		public void LoadDocument(DesignerLoader loader, IUIService uiService = null)
		{
			if (loader == null)
				throw new ArgumentNullException(nameof(loader));
			_loader = loader;
			_loading = true;
			loader.BeginLoad(this);
			if (_loadErrors != null && uiService != null)
				foreach (var error in _loadErrors)
					uiService.ShowError(error as Exception ?? new InvalidOperationException(Convert.ToString(error)));
		}

		private ICollection _loadErrors;

		#region IDesignerLoaderHost

		public void EndLoad(string baseClassName, bool successful, ICollection errorCollection)
		{
			_loading = false;
			_loadErrors = errorCollection != null && errorCollection.Count > 0 ? errorCollection : null;
			RootComponentClassName = baseClassName;
			if (successful)
				LoadComplete?.Invoke(this, EventArgs.Empty);
		}

		public void Reload()
		{
			if (_loader == null)
				return;
			foreach (var site in new List<ISite>(Sites.Values))
				Remove(site.Component);
			LoadDocument(_loader);
		}

		#endregion

		#region IDesignerHost

		public IContainer Container => this;
		public bool InTransaction => _transactions.Count > 0;
		public bool Loading => _loading;
		public IComponent RootComponent { get; private set; }
		public string RootComponentClassName { get; private set; }
		public string TransactionDescription => InTransaction ? _transactions.Peek().Description : null;

		public event EventHandler Activated;
		public event EventHandler Deactivated;
		public event EventHandler LoadComplete;
		public event DesignerTransactionCloseEventHandler TransactionClosed;
		public event DesignerTransactionCloseEventHandler TransactionClosing;
		public event EventHandler TransactionOpened;
		public event EventHandler TransactionOpening;

		public void Activate()
		{
			Activated?.Invoke(this, EventArgs.Empty);
		}

		public IComponent CreateComponent(Type componentClass) => CreateComponent(componentClass, null);

		public IComponent CreateComponent(Type componentClass, string name)
		{
			if (componentClass == null)
				throw new ArgumentNullException(nameof(componentClass));
			var component = (IComponent)Activator.CreateInstance(componentClass);
			Add(component, name);
			return component;
		}

		public DesignerTransaction CreateTransaction() => CreateTransaction(null);

		public DesignerTransaction CreateTransaction(string description)
		{
			TransactionOpening?.Invoke(this, EventArgs.Empty);
			var transaction = new HostTransaction(this, description);
			_transactions.Push(transaction);
			TransactionOpened?.Invoke(this, EventArgs.Empty);
			return transaction;
		}

		public void DestroyComponent(IComponent component)
		{
			if (component == null)
				throw new ArgumentNullException(nameof(component));
			using (var transaction = CreateTransaction("Destroy " + component.Site?.Name))
			{
				OnComponentChanging(component, null);
				Remove(component);
				// A section report control destroyed here (the undo of its add) leaves its section too.
				var control = component as SectionReportModel.ARControl;
#pragma warning disable 618
				control?.m_parentControls?.RemoveNoDestroy(control);
#pragma warning restore 618
				component.Dispose();
				OnComponentChanged(component, null, null, null);
				transaction.Commit();
			}
		}

		public IDesigner GetDesigner(IComponent component)
		{
			if (component == null)
				throw new ArgumentNullException(nameof(component));
			_designers.TryGetValue(component, out var designer);
			return designer;
		}

		public Type GetType(string typeName)
		{
			var resolution = GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
			return resolution != null ? resolution.GetType(typeName) : Type.GetType(typeName);
		}

		private sealed class HostTransaction : DesignerTransaction
		{
			private readonly DesignerHost _host;

			public HostTransaction(DesignerHost host, string description) : base(description)
			{
				_host = host;
			}

			protected override void OnCommit() => _host.CloseTransaction(this, true);
			protected override void OnCancel() => _host.CloseTransaction(this, false);
		}

		private void CloseTransaction(DesignerTransaction transaction, bool commit)
		{
			var args = new DesignerTransactionCloseEventArgs(commit, _transactions.Count == 1);
			TransactionClosing?.Invoke(this, args);
			if (_transactions.Count > 0 && _transactions.Peek() == transaction)
				_transactions.Pop();
			TransactionClosed?.Invoke(this, args);
		}

		#endregion

		#region IContainer

		public ComponentCollection Components => new DesignerComponentCollection(this);

		public void Add(IComponent component) => Add(component, null);

		public void Add(IComponent component, string name)
		{
			if (component == null)
				throw new ArgumentNullException(nameof(component));
			if (component.Site != null && component.Site.Container == this)
				return;
			component.Site?.Container.Remove(component);
			if (string.IsNullOrEmpty(name))
				name = CreateName(component.GetType());
			else
				CheckName(name);

			var site = new DesignSite(this, component, name);
			OnComponentAdding(component);
			Sites[name] = site;
			component.Site = site;
			var isRoot = RootComponent == null;
			if (isRoot)
				RootComponent = component;
			var designer = isRoot
				? TypeDescriptor.CreateDesigner(component, typeof(IRootDesigner))
				: TypeDescriptor.CreateDesigner(component, typeof(IDesigner));
			if (designer != null)
			{
				_designers[component] = designer;
				designer.Initialize(component);
			}
			OnComponentAdded(component);
		}

		public void Remove(IComponent component)
		{
			var site = component?.Site;
			if (site == null || site.Container != this)
				return;
			ComponentRemoving?.Invoke(this, new ComponentEventArgs(component));
			if (_designers.TryGetValue(component, out var designer))
			{
				_designers.Remove(component);
				designer.Dispose();
			}
			Sites.Remove(site.Name);
			component.Site = null;
			if (component == RootComponent)
				RootComponent = null;
			ComponentRemoved?.Invoke(this, new ComponentEventArgs(component));
		}

		/// <summary>Refuses a name that is empty or already taken.</summary>
		internal void CheckName(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("name");
			if (Sites.ContainsKey(name))
				throw new ArgumentException(name);
			(GetService(typeof(INameCreationService)) as INameCreationService)?.ValidateName(name);
		}

		/// <summary>A free name for a new component of the type (the fixed page designer names its place holders so).</summary>
		internal string GetNewComponentName(Type type) => CreateName(type);

		/// <summary>Set by the fixed page designer while it rebuilds its page glyphs and child locations.</summary>
		internal bool PreventLayerNameChanges { get; set; }

		private string CreateName(Type type)
		{
			if (GetService(typeof(INameCreationService)) is INameCreationService names)
				return names.CreateName(this, type);
			var number = 1;
			while (Sites.ContainsKey(type.Name + number))
				number++;
			return type.Name + number;
		}

		#endregion

		#region IServiceContainer

		public void AddService(Type serviceType, object serviceInstance) => _services.AddService(serviceType, serviceInstance);
		public void AddService(Type serviceType, object serviceInstance, bool promote) => _services.AddService(serviceType, serviceInstance, promote);
		public void AddService(Type serviceType, ServiceCreatorCallback callback) => _services.AddService(serviceType, callback);
		public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) => _services.AddService(serviceType, callback, promote);
		public void RemoveService(Type serviceType) => _services.RemoveService(serviceType);
		public void RemoveService(Type serviceType, bool promote) => _services.RemoveService(serviceType, promote);
		public object GetService(Type serviceType) => _services.GetService(serviceType);

		#endregion

		#region IComponentChangeService

		public event ComponentEventHandler ComponentAdded;
		public event ComponentEventHandler ComponentAdding;
		public event ComponentChangedEventHandler ComponentChanged;
		public event ComponentChangingEventHandler ComponentChanging;
		public event ComponentEventHandler ComponentRemoved;
		public event ComponentEventHandler ComponentRemoving;
		public event ComponentRenameEventHandler ComponentRename;
		internal void OnComponentRename(ComponentRenameEventArgs e) => ComponentRename?.Invoke(this, e);

		public void OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue)
		{
			if (!_loading)
				ComponentChanged?.Invoke(this, new ComponentChangedEventArgs(component, member, oldValue, newValue));
		}

		public void OnComponentChanging(object component, MemberDescriptor member)
		{
			if (!_loading)
				ComponentChanging?.Invoke(this, new ComponentChangingEventArgs(component, member));
		}

		private void OnComponentAdding(IComponent component) => ComponentAdding?.Invoke(this, new ComponentEventArgs(component));
		private void OnComponentAdded(IComponent component) => ComponentAdded?.Invoke(this, new ComponentEventArgs(component));

		#endregion

		#region ITypeDescriptorFilterService

		// The grid and TypeDescriptor see a sited component's members as its designer filters them (the designers' shadow and custom properties).
		public bool FilterAttributes(IComponent component, IDictionary attributes) => Filter(component, f => { f.PreFilterAttributes(attributes); f.PostFilterAttributes(attributes); });
		public bool FilterProperties(IComponent component, IDictionary properties) => Filter(component, f => { f.PreFilterProperties(properties); f.PostFilterProperties(properties); });
		public bool FilterEvents(IComponent component, IDictionary events) => Filter(component, f => { f.PreFilterEvents(events); f.PostFilterEvents(events); });

		private bool Filter(IComponent component, Action<IDesignerFilter> filter)
		{
			var designer = GetDesigner(component);
			if (designer is IDesignerFilter designerFilter)
				filter(designerFilter);
			return designer != null;
		}

		#endregion

		public void Dispose()
		{
			Deactivated?.Invoke(this, EventArgs.Empty);
			foreach (var designer in new List<IDesigner>(_designers.Values))
				designer.Dispose();
			_designers.Clear();
			foreach (var site in new List<ISite>(Sites.Values))
				site.Component.Site = null;
			Sites.Clear();
			RootComponent = null;
			foreach (var own in new[] { typeof(IDesignerHost), typeof(IDesignerLoaderHost), typeof(IContainer), typeof(IServiceContainer), typeof(IComponentChangeService) })
				_services.RemoveService(own);
			_services.Dispose();
		}
	}

	/// <summary>
	/// The site of a component in the designer host (the engine tells the designer's components by this type's full name).
	/// </summary>
	internal sealed class DesignSite : ISite, IDictionaryService
	{
		private readonly DesignerHost _host;
		private string _name;
		private Hashtable _dictionary;

		public DesignSite(DesignerHost host, IComponent component, string name)
		{
			_host = host;
			Component = component;
			_name = name;
		}

		public IComponent Component { get; }
		public IContainer Container => _host;
		public bool DesignMode => true;

		public string Name
		{
			get => _name;
			set
			{
				if (string.Equals(value, _name, StringComparison.Ordinal))
					return;
				if (!string.Equals(value, _name, StringComparison.OrdinalIgnoreCase))
					_host.CheckName(value);
				_host.Sites.Remove(_name);
				_host.Sites[value] = this;
				SetName(value);
			}
		}

		/// <summary>Renames the site whose key in the host's Sites the caller has already moved.</summary>
		internal void SetName(string value)
		{
			var oldName = _name;
			_name = value;
			_host.OnComponentRename(new ComponentRenameEventArgs(Component, oldName, value));
		}

		public object GetService(Type serviceType) =>
			serviceType == typeof(IDictionaryService) ? this : _host.GetService(serviceType);

		public object GetKey(object value)
		{
			if (_dictionary != null)
				foreach (DictionaryEntry entry in _dictionary)
					if (Equals(entry.Value, value))
						return entry.Key;
			return null;
		}

		public object GetValue(object key) => _dictionary?[key];

		public void SetValue(object key, object value)
		{
			(_dictionary ?? (_dictionary = new Hashtable()))[key] = value;
		}
	}
}
