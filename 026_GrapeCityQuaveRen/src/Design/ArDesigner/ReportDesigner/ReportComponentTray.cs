using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Linq;
using System.Threading;
using System.Security.Permissions;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	/// <summary>
	/// This class provides the design-time component tray for
	/// use within the ReportDesigner.
	/// </summary>
	[ProvideProperty("Location", typeof(IComponent))]
	[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
	internal sealed class ReportComponentTray : ListView, IColorableControl
	{
		// Variables
		private ToolboxItem _toolboxItem;
		private readonly IDesignerHost _host;
		private ImageList _imageListSmall;
		private ImageList _imageListLarge;
		private readonly ISelectionService _selectionService;
		private readonly IComponentChangeService _componentChangeService;
		private readonly IMenuCommandService _menuCommandService;
		private readonly MenuCommand _menuCmdLargeIcons;
		private readonly MenuCommand _menuCmdLineupIcons;
		private readonly ReportDesigner _reportDesigner;
		private IARDesignerService _eudService;
		private bool _largeIcons;
		private IContainer _components;
		internal const int WM_CONTEXTMENU = 0x007B;
		internal const int WM_RBUTTONDOWN = 0x0204;
		public ReportComponentTray(ReportDesigner designer)
		{
			if (designer == null)
				throw new System.ArgumentNullException("designer");
			InitializeComponent();
			_menuCmdLargeIcons = null;
			this.AllowDrop = true;
			this.AutoArrange = false;
			this.MultiSelect = true;
			BorderStyle = BorderStyle.None;
			BackColor = SystemColors.Control;
			this.View = View.LargeIcon;
			_reportDesigner = designer;
			_host = designer.Host;
			_menuCommandService = (IMenuCommandService)_host.GetService(typeof(IMenuCommandService));
			_menuCmdLargeIcons = _menuCommandService.FindCommand(StandardCommands.ShowLargeIcons);
			if (_menuCmdLargeIcons == null)
			{
				_menuCmdLargeIcons = new MenuCommand(new EventHandler(OnLargeIcons), StandardCommands.ShowLargeIcons);
				_menuCmdLargeIcons.Enabled = true;
				_menuCmdLargeIcons.Checked = _largeIcons;
				_menuCmdLargeIcons.Visible = true;
				_menuCommandService.AddCommand(_menuCmdLargeIcons);
			}
			_menuCmdLineupIcons = _menuCommandService.FindCommand(StandardCommands.LineupIcons);
			if (_menuCmdLineupIcons == null)
			{
				_menuCmdLineupIcons = new MenuCommand(new EventHandler(OnArrangeIcons), StandardCommands.LineupIcons);
				_menuCmdLineupIcons.Enabled = true;
				_menuCmdLineupIcons.Visible = true;
				_menuCommandService.AddCommand(_menuCmdLineupIcons);
			}
			_selectionService = _host.GetService(typeof(ISelectionService)) as ISelectionService;
			IUIService suis = _host.GetService(typeof(IUIService)) as IUIService;
			if (suis != null)
			{
				Color clr = SystemColors.Info;
				IDictionary d = suis.Styles;
				if (d.Contains("VsColorDesignerTray"))
					clr = (Color)d["VsColorDesignerTray"];
				else if (d.Contains("HighlightColor"))
					clr = (Color)d["HighlightColor"];
				BackColor = clr;
				Font = (Font)suis.Styles["DialogFont"];
			}
			_componentChangeService = _host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (_componentChangeService != null)
			{
				_componentChangeService.ComponentRename += new ComponentRenameEventHandler(componentChangeService_ComponentRename);
				_componentChangeService.ComponentRemoved += new ComponentEventHandler(componentChangeService_ComponentRemoved);
				_componentChangeService.ComponentChanged += new ComponentChangedEventHandler(componentChangeService_ComponentChanged);
			}
		}

		public IEnumerable<ColorableElement> GetElements()
		{
			var elements = new List<ColorableElement>();
			elements.Add(new ColorableElement
			{
				ControlType = ControlType.Panel,
				ElementType = ElementType.Background,
				ApplyColor = new Action<Color>(color =>
				{
					this.BackColor = color;
				}),
			});

			return elements;
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		/// <summary>
		/// Indicates whether the component can accept drops.
		/// </summary>
		public override bool AllowDrop
		{
			get
			{
				if (Thread.CurrentThread.ApartmentState != System.Threading.ApartmentState.STA)
					return false;
				return base.AllowDrop;
			}
			set
			{
				base.AllowDrop = value;
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (_reportDesigner != null)
			{
				// consume designer keys
				if (_reportDesigner.CommandProcessor.ProcessCmdKey(keyData))
					return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Disposes of this object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !IsDisposed)
			{
				if (_componentChangeService != null)
				{
					_componentChangeService.ComponentRename -= new ComponentRenameEventHandler(componentChangeService_ComponentRename);
					_componentChangeService.ComponentRemoved -= new ComponentEventHandler(componentChangeService_ComponentRemoved);
					_componentChangeService.ComponentChanged -= new ComponentChangedEventHandler(componentChangeService_ComponentChanged);
				}
				_menuCommandService.RemoveCommand(_menuCmdLargeIcons);
				_menuCommandService.RemoveCommand(_menuCmdLineupIcons);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Indicates whether the tray shows large icons or not.
		/// </summary>
		public bool ShowLargeIcons
		{
			get
			{
				return _largeIcons;
			}
			set
			{
				if (_largeIcons != value)
				{
					_largeIcons = value;
					// update menu
					_menuCmdLargeIcons.Checked = ShowLargeIcons;
					this.View = _largeIcons ? View.LargeIcon : View.Details;
					this.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Displayes a component in the tray.
		/// </summary>
		public void AddComponent(IComponent component)
		{
			if (!CanDisplayComponent(component))
				return;

			string name = component.Site.Name;

			foreach (ListViewItem item in Items)
			{
				if (item.Text == name)
					return;
			}

			System.Windows.Forms.ListViewItem listItem = new System.Windows.Forms.ListViewItem(name);
			listItem.Tag = component;
			int icon = -1;

			Type compType = component.GetType();
			ToolboxBitmapAttribute attr = TypeDescriptor.GetAttributes(compType)[typeof(ToolboxBitmapAttribute)] as ToolboxBitmapAttribute;
			Bitmap bitmap;
			if (attr != null)
			{
				bitmap = attr.GetImage(compType, false) as Bitmap;
				if (bitmap != null)
				{
					if (bitmap.Width != 16 || bitmap.Height != 16)
						bitmap = new Bitmap(bitmap, new System.Drawing.Size(16, 16));
				}
				_imageListSmall.ImageSize = bitmap.Size;
				_imageListSmall.Images.Add(bitmap);

				//large icon
				bitmap = attr.GetImage(compType, true) as Bitmap;
				if (bitmap != null)
				{
					if (bitmap.Width != 32 || bitmap.Height != 32)
						bitmap = new Bitmap(bitmap, new System.Drawing.Size(32, 32));
				}

				_imageListLarge.ImageSize = bitmap.Size;
				_imageListLarge.Images.Add(bitmap);
				icon = _imageListLarge.Images.Count - 1;
			}

			_host.Activate();
			this.Focus();

			listItem.ImageIndex = icon;
			SelectedItems.Clear();
			Items.Add(listItem);
			listItem.Selected = true;
			listItem.Focused = true;
			ApplySelection();
			if (EUDService != null)
				EUDService.OnLayoutChanged(LayoutChangeType.ControlAdd);
		}

		/// <summary>
		/// Removes the component from the tray.
		/// </summary>
		public void RemoveComponent(IComponent component)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].Tag == component)
				{
					Items.RemoveAt(i);
					if (EUDService != null)
						EUDService.OnLayoutChanged(LayoutChangeType.ControlDelete);
					break;
				}
			}
		}

		/// <summary>
		/// Returrns true if the component can be displayed in the tray.
		/// </summary>
		private static bool CanDisplayComponent(IComponent component)
		{
			return TypeDescriptor.GetAttributes(component).Contains(DesignTimeVisibleAttribute.Yes);
		}

		/// <summary>
		/// Creates the image lists and sets up the tray ListView.
		/// </summary>
		private void InitializeComponent()
		{
			_components = new System.ComponentModel.Container();
			_imageListSmall = new ImageList(_components);
			_imageListLarge = new ImageList(_components);

			// Setup the image lists to use the same pixel sizes as the toolbox icons.
			_imageListSmall.ImageSize = new Size(16, 16);
			_imageListSmall.TransparentColor = Color.Transparent;

			_imageListLarge.ImageSize = new Size(32, 32);
			_imageListLarge.TransparentColor = Color.Transparent;

			this.LargeImageList = _imageListLarge;
			this.SmallImageList = _imageListSmall;
			this.HideSelection = true;
			this.Size = new Size(400, 100);
		}
		public static int SignedHIWORD(int n)
		{
			return (short)((n >> 0x10) & 0xffff);
		}
		public static int SignedLOWORD(int n)
		{
			return (short)(n & 0xffff);
		}
		public static int SignedLOWORD(IntPtr ptr)
		{
			return SignedLOWORD((int)((long)ptr));
		}
		public static int SignedHIWORD(IntPtr ptr)
		{
			return SignedHIWORD((int)((long)ptr));
		}

		[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_CONTEXTMENU)
			{
				Point pt = new Point();
				pt.X = SignedLOWORD(m.LParam);
				pt.Y = SignedHIWORD(m.LParam);

				this.Focus();

				if (_menuCommandService != null)
				{
					_reportDesigner.CurrentContextMenuControl = this;
					if (SelectedItems.Count < 1)
					{
						_menuCommandService.ShowContextMenu(MenuCommands.ComponentTrayMenu, pt.X, pt.Y);
					}
					else
					{
						// Now that it's clear we're not showing the tray menu, we can
						// activate the delete menu item, which may have been disabled
						// if the user clicked on a ReportComponent in the designer

						MenuCommand menuDelete = _menuCommandService.FindCommand(StandardCommands.Delete);
						if (menuDelete != null)
							menuDelete.Enabled = true;
						_menuCommandService.ShowContextMenu(MenuCommands.TraySelectionMenu, pt.X, pt.Y);
					}
				}
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Override to find out when a drag has entered our tray
		/// </summary>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			base.OnDragEnter(drgevent);
			IToolboxService tool = _host.GetService(typeof(IToolboxService)) as IToolboxService;

			if (tool != null && tool.IsToolboxItem(drgevent.Data, _host))
			{
				drgevent.Effect = DragDropEffects.Copy;
				_toolboxItem = tool.DeserializeToolboxItem(drgevent.Data, _host);
			}
		}

		/// <summary>
		/// Override to take care of drag over event...
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);

			if (_toolboxItem != null)
			{
				drgevent.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// Override to process the drag drop we recieve
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);

			if (_toolboxItem != null)
				InvokeToolboxItem(_toolboxItem);
		}

		/// <summary>
		/// Called when a toolbox item drag falls onto our tray
		/// </summary>
		public void InvokeToolboxItem(ToolboxItem item)
		{

			if (_host != null)
			{
				// We demand create a component from the given toolbox item, add it to container, and select it.
				DesignerTransaction dt = _host.CreateTransaction("Creating " + item.DisplayName);
				using (dt)
				{
					IComponent[] comps = item.CreateComponents(_host);
					dt.Commit();
					ISelectionService iss = _host.GetService(typeof(ISelectionService)) as ISelectionService;
					if (iss != null)
						iss.SetSelectedComponents(comps, SelectionTypes.Replace);
				}
			}
			this.Focus();
		}


		/// <summary>
		/// Event handler for LargeIcons command
		/// </summary>
		private void OnLargeIcons(object sender, System.EventArgs e)
		{
			_menuCmdLargeIcons.Checked = !_menuCmdLargeIcons.Checked;
			this.View = _menuCmdLargeIcons.Checked ? View.LargeIcon : View.Details;
		}

		/// <summary>
		/// Event handler for ArrangeIcons command.
		/// </summary>
		private void OnArrangeIcons(object sender, EventArgs e)
		{
			AutoArrange = true;
		}

		// Externaly accessible commands.  This allows a menu handler elsewhere on the form
		// to drive these commands and ensures that they won't get executed unless the
		// tray has focus.
		//
		internal void OnCut()
		{
			Cursor c = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				Copy();
				Delete();
			}
			finally
			{
				Cursor.Current = c;
			}
		}

		private void Delete()
		{
			if (!CanDelete())
			{
				return;
			}
			ICollection copySelection = GetCopySelection();
			DesignerTransaction dt = _host.CreateTransaction(string.Format(GrapeCity.QuaveRen.Design.Resources.CommonResources.CommandSetCutMultiple, copySelection.Count));
			using (dt)
			{
				// Clear the selection so we don't leave any dangling pointers.  Do this in a transaction
				// so that the deletion of a component that is currently parented by selection will not confuse
				// the designer.
				//
				_selectionService.SetSelectedComponents(new object[0], SelectionTypes.Replace);

				// Now delete the components.  Note that we skip our parent.  This is because we don't want to
				// delete the report itself.
				//
				foreach (object comp in copySelection)
				{
					if (comp != _host.RootComponent && (comp is IComponent))
					{
						_host.DestroyComponent((IComponent)comp);
					}
				}

				dt.Commit();
			}
			// Fix up the selection.  If there are any components left, select them.  Otherwise select the report
			//
			if (Items.Count > 0)
			{
				SelectedItems.Clear();
				Items[0].Selected = true;
				Items[0].Focused = true;
				ApplySelection();
			}
			else
			{
				_selectionService.SetSelectedComponents(new object[] { _host.RootComponent }, SelectionTypes.Replace);
			}
			if (EUDService != null)
				EUDService.OnLayoutChanged(LayoutChangeType.ControlDelete);
		}

		private ICollection GetCopySelection()
		{
			return SelectedItems.Cast<ListViewItem>().Select(item => item.Tag).ToList();
		}

		internal void OnCopy()
		{
			Copy();
		}

		private void Copy()
		{
			if (_selectionService == null)
				return;
			Cursor c = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				ICollection copySelection = GetCopySelection();
				IDesignerSerializationService ds = _host.GetService(typeof(IDesignerSerializationService)) as IDesignerSerializationService;
				if (ds == null)
					return;
				object serializationData = ds.Serialize(copySelection);
				System.IO.Stream outStream = new System.IO.MemoryStream();
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				formatter.Serialize(outStream, serializationData);
				outStream.Seek(0, System.IO.SeekOrigin.Begin);

				Clipboard.SetDataObject(new DataObject("CF_ARDESIGNERCOMPONENTS", outStream));
			}
			finally
			{
				Cursor.Current = c;
			}
		}

		internal void OnPaste()
		{
			Cursor c = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				if (_host == null)
				{
					return;
				}
				IDataObject clipboardData = Clipboard.GetDataObject();
				ICollection comps = null;

				// We put all our work inside a transaction.  Since we're creating new components, the designer won't consider
				// this a change until we actually add them to the container. At that point the transaction is cancelled and the change is
				// considered committed. If our caller created a transaction, that will be used instead, and we'll just collect any newly
				// created components.
				DesignerTransaction dt = _host.CreateTransaction("CommandSetPaste");
				using (dt)
				{
					if (clipboardData.GetData("CF_ARDESIGNERCOMPONENTS") is System.IO.Stream ms)
					{
						// We know multiple components can be serialized, so we always use the DesignerSerializationService.
						IDesignerSerializationService ds = _host.GetService(typeof(IDesignerSerializationService)) as IDesignerSerializationService;
						if (ds != null)
						{
							// Deserialization needs this stream to be at 0
							System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new ClipboardComponentsBinder() };
							ms.Seek(0, System.IO.SeekOrigin.Begin);
							object deserData = formatter.Deserialize(ms);
							if (deserData is GrapeCity.QuaveRen.Design.DesignerHost.DesignerSerializationObject)
							{
								if (ds is GrapeCity.QuaveRen.Design.DesignerHost.DesignerSerializationService newDS)
								{
									// The deserialization service only creates new names if the host has not yet been loaded.  This is because
									// some serializers need to restore names.  We only want this behavior at load time, so we explicitly
									// will create new names for a single deserialization here.
									newDS.CreateNewNames = true;
									comps = newDS.Deserialize(deserData);
									newDS.CreateNewNames = false;
								}
							}
						}
					}
					else
					{
						// See if this clipboard data has a toolbox format, if so, create components for each item.
						IToolboxService tbxService = _host.GetService(typeof(IToolboxService)) as IToolboxService;
						if (tbxService != null && tbxService.IsSupported(clipboardData, _host))
						{
							ToolboxItem tbxItem = tbxService.DeserializeToolboxItem(clipboardData, _host);
							if (tbxItem != null)
							{
								comps = tbxItem.CreateComponents(_host);
								// Since these are toolbox items that were pasted onto the form via clipboard
								// called OnSetComponentDefaults.
								foreach (ComponentDesigner designer in comps.OfType<System.ComponentModel.IComponent>().Select(component => _host.GetDesigner(component)).OfType<ComponentDesigner>())
								{
									designer.OnSetComponentDefaults();
								}
							}
						}
					}
					// Ok, now put the components into the host container, which is the only way the designer will pick
					// them up.  Also, do some placement. But first, clear selection so that we can
					// manually select the components to preserve ordering
					//
					// If deserComps is null, we just committ the transaction.  Otherwise the act of adding these
					// components to the designer will cancel it and cause the global changed event.
					//
					dt.Commit();
				}

				// Don't manipulate if we didn't get anything
				if (comps == null || comps.Count <= 0)
				{
					return;
				}
				dt = _host.CreateTransaction("CommandSetPaste");
				using (dt)
				{
					foreach (object comp in comps)
					{
						if (comp is IComponent iComp)
						{
							// Attempt to restore the original name (if we cut) but only if we don't have a duplicate
							// name already in the form.
							//
							string name = null;
							if (iComp.Site != null)
							{
								name = iComp.Site.Name;
							}

							IContainer container = _host.Container;
							if (container != null)
							{
								IComponent defaultParent = _host.RootComponent;
								IComponent parent = _selectionService.PrimarySelection as IComponent ?? defaultParent;

								while (parent != null)
								{
									IDesigner designer = _host.GetDesigner(defaultParent);
									IDesigner designer2 = _host.GetDesigner(parent);
									if (designer == designer2)
									{
										break;
									}

									parent = defaultParent;
								}

								if (name != null && container.Components[name] != null)
								{
									name = null;
								}

								// And now add it to the container
								container.Add(iComp, name);
							}
						}
					}
					_selectionService.SetSelectedComponents(new object[0], SelectionTypes.Replace);

					// Last, bring the selected components to the front of the Z-Order. Since the selected components
					// change as new components are added, we need to use the appropriate APIs (see note at top of
					// function).
					//
					MenuCommand cmdBringToFront = _menuCommandService.FindCommand(StandardCommands.BringToFront);
					if (cmdBringToFront != null)
					{
						cmdBringToFront.Invoke();
					}
					if (EUDService != null)
						EUDService.OnLayoutChanged(LayoutChangeType.ControlAdd);
					dt.Commit();
				}
			}
			finally
			{
				Cursor.Current = c;
			}
		}

		internal bool CanDelete()
		{
			if (_selectionService == null)
			{
				return false;
			}

			ICollection selection = _selectionService.GetSelectedComponents();
			if (selection == null)
				return false;

			foreach (object o in selection)
			{
				if (!(Items.Cast<ListViewItem>().Any(item => item.Tag == o)))
				{
					return false;
				}
			}
			return true;
		}

		internal void OnDelete()
		{
			Cursor c = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				Delete();
			}
			finally
			{
				Cursor.Current = c;
			}
		}

		private void UpdateComponentName(System.ComponentModel.IComponent component, string name)
		{
			if (component == null || name == null || name == string.Empty)
			{
				return;
			}

			foreach (var item in Items.Cast<ListViewItem>().Where(item => item.Tag == component))
			{
				item.Text = name;
				return;
			}
		}

		internal static bool isTrayItem(object item)
		{
			if (item is ARControl || item is Section || item is SectionReport || !(item is System.ComponentModel.IComponent))
			{
				return false;
			}
			return true;
		}

		private void componentChangeService_ComponentRename(object sender, ComponentRenameEventArgs e)
		{
			if (m_bComponentIsDeserializing)
				return;
			if (e.Component == null)
				return;
			if (!isTrayItem(e.Component))
				return;
			UpdateComponentName(e.Component as System.ComponentModel.IComponent, e.NewName);
		}

		bool m_bComponentIsDeserializing;
		internal bool Loading
		{
			get
			{
				return m_bComponentIsDeserializing;
			}
			set
			{
				m_bComponentIsDeserializing = value;
			}
		}

		private void componentChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (m_bComponentIsDeserializing)
				return;
			if (e.Component == null || e.Member == null || e.OldValue == null || e.NewValue == null)
				return;
			if (!isTrayItem(e.Component))
				return;
			if (e.Member.Name == "Name")
				UpdateComponentName(e.Component as System.ComponentModel.IComponent, e.NewValue as String);
		}

		private void componentChangeService_ComponentRemoved(object sender, ComponentEventArgs e)
		{
			RemoveComponent(e.Component);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (EUDService != null)
				EUDService.OnCallMouseUp(this, e);
			ApplySelection();
		}

		internal IARDesignerService EUDService
		{
			get
			{
				if (_host == null)
					_eudService = null;
				else if (_eudService == null)
					_eudService = _host.GetService(typeof(IARDesignerService)) as IARDesignerService;

				return _eudService;
			}
		}

		internal int GetSelectedItemsCount()
		{
			return this.SelectedItems.Count;
		}

		internal void ApplySelection()
		{
			if (SelectedItems == null || SelectedItems.Count == 0)
				return;
			List<object> selection = SelectedItems.Cast<ListViewItem>().Select(item => item.Tag).ToList();
			_selectionService.SetSelectedComponents(selection, SelectionTypes.Replace);
		}

		/// <summary>
		/// Binds only the types that Copy puts on the clipboard (the serialization service's data, its entries, and
		/// the list and string dictionary they are kept in) and arrays of them; any other type is refused.
		/// </summary>
		private sealed class ClipboardComponentsBinder : System.Runtime.Serialization.SerializationBinder
		{
			private static readonly Type[] _types =
			{
				typeof(GrapeCity.QuaveRen.Design.DesignerHost.DesignerSerializationObject),
				typeof(GrapeCity.QuaveRen.Design.DesignerHost.DesignerSerializationObject.Entry),
				typeof(List<GrapeCity.QuaveRen.Design.DesignerHost.DesignerSerializationObject.Entry>),
				typeof(Dictionary<string, string>), typeof(KeyValuePair<string, string>), EqualityComparer<string>.Default.GetType(), typeof(string)
			};

			public override Type BindToType(string assemblyName, string typeName)
			{
				string assembly = new System.Reflection.AssemblyName(assemblyName).Name;
				foreach (Type type in _types)
				{
					if (assembly != type.Assembly.GetName().Name)
						continue;
					if (typeName == type.FullName)
						return type;
					if (typeName == type.FullName + "[]")
						return type.MakeArrayType();
				}
				throw new System.Runtime.Serialization.SerializationException("Unexpected type in clipboard data: " + typeName);
			}
		}
	}
}
