/*
 * Shows one editor pane for each property of the selected object whose type maps to Marker,
 * Backdrop, Line, Border, FontInfo or LabelInfo. Static tables give each property type the style
 * type it is edited as, and a template instance that is cloned for each pane. Setting
 * SelectedObject clears the old panes and builds new ones: a Series lists the properties named by
 * its chart config, and any other object is listed by reflection. Marker and LabelInfo panes offer
 * drill-down, which makes the pane's value the new selection. The title follows the selection, or
 * shows the error raised while setting it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Designer.PropertyEditors;
using GrapeCity.QuaveRen.Chart.Serializers;

using System.Reflection;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[Obfuscation( Feature = "renaming", Exclude = true )]
	class ObjectPropertiesPane : UserControl
	{
		#region static

		/// <summary>
		/// One preconfigured instance per style type, used as the template handed to each property
		/// pane.
		/// </summary>
		static Hashtable typeToTemplateMap = new Hashtable();
		/// <summary>
		/// Maps a property type to the style type it is edited as; derived types are added on first
		/// lookup by getInternalType.
		/// </summary>
		static Hashtable typeToTypeMap = new Hashtable();

		static ObjectPropertiesPane()
		{
			// The Marker template is a size-10 triangle with its label above and its value shown
			// with two decimals.
			Marker marker = new Marker();
			marker.Size = 10;
			marker.Label.Alignment = Alignment.Top;
			marker.Style = MarkerStyle.Triangle;
			marker.Label.Format = "{Value:#.00}";

			typeToTemplateMap[typeof(Marker)] = marker;
			typeToTemplateMap[typeof(Backdrop)] = new Backdrop();
			typeToTemplateMap[typeof(Line)] = new Line();
			typeToTemplateMap[typeof(Border)] = new Border();
			typeToTemplateMap[typeof(FontInfo)] = new FontInfo();
			typeToTemplateMap[typeof(LabelInfo)] = new LabelInfo();

			Type[] sourceTypes = new Type[]
			{
				typeof(Marker), typeof(Backdrop), typeof(Line),
				typeof(Border), typeof(FontInfo), typeof(LabelInfo)
			};

			// Mapping each style type to itself lets exact matches hit without a scan.
			foreach (Type t in sourceTypes)
				typeToTypeMap[t] = t;
		}

		private static Type getInternalType(Type propertyType)
		{
			if (propertyType == null)
				return null;

			if (typeToTypeMap.ContainsKey(propertyType))
				return (Type)typeToTypeMap[propertyType];

			// mapping is missing, try to find the similar element.

			Type parent = null;

			// With no exact entry, the first style type that the property type derives from is
			// used and cached, e.g. a subclass of Border maps to Border; the cache write comes
			// after the loop breaks, so the enumerator is not invalidated. A type with no match
			// returns null and is scanned again on each call.
			foreach (Type t in typeToTypeMap.Keys)
				if (t.IsAssignableFrom(propertyType))
				{
					parent = t;
					break;
				}

			if (parent != null)
				typeToTypeMap[propertyType] = parent;
			return parent;
		}

		private static object getNewObjectTemplate(Type propertyType)
		{
			propertyType = getInternalType(propertyType);
			var value = propertyType != null ? typeToTemplateMap[propertyType] : null;
			// Cloning gives each pane its own copy; a template that is not ICloneable is returned
			// as the shared instance, and an unmapped type gives null.
			return value is ICloneable ? (value as ICloneable).Clone() : value;
		}

		private static bool isComplexProperty(Type type)
		{
			// Marker and LabelInfo, and their subclasses, are the types whose panes offer
			// drill-down.
			return typeof(Marker).IsAssignableFrom(type) || typeof(LabelInfo).IsAssignableFrom(type);
		}

		private static bool isSimpleProperty(Type type)
		{
			// True only for types mapped to Backdrop, Line, Border or FontInfo; an unmapped type
			// counts as neither simple nor complex.
			type = getInternalType(type);
			return type != null ? !isComplexProperty(type) : false;
		}

		private enum TypeKind
		{
			Simple,
			Complex
		};

		#endregion


		private YaPanel		panelPropertiesBox;
		private Panel		panelProperties;
		private Container	components;

		private object	selectedObject;
		private bool	isDisplayTitle = true;
		private SharpGraph graphControl;

		public ObjectPropertiesPane()
		{
			InitializeComponent();
		}

		public void SetGraphControl( SharpGraph graphControl )
		{
			this.graphControl = graphControl;
		}

		[DefaultValue(true)]
		public bool			DisplayTitle
		{
			get { return isDisplayTitle; }
			set
			{
				// The title is rebuilt only when the flag actually changes.
				if (isDisplayTitle != value)
				{
					isDisplayTitle = value;
					setTitleByObject(SelectedObject);
				}
			}
		}

		public object		SelectedObject
		{
			get { return selectedObject; }
			set
			{
				try
				{
					// An exception while switching objects is not passed to the caller; its
					// message becomes the title.
					internalSetSelectedObject(value);
					setTitleByObject(selectedObject);
				}
				catch (Exception ex)
				{
					setTitleByObject(ex);
				}
			}
		}

		#region Component Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectPropertiesPane));
            this.panelPropertiesBox = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.panelProperties = new System.Windows.Forms.Panel();
			this.panelPropertiesBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPropertiesBox
			// 
			this.panelPropertiesBox.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(45)), ((System.Byte)(150)));
			this.panelPropertiesBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPropertiesBox.BorderWidth = 1;
			this.panelPropertiesBox.Controls.Add(this.panelProperties);
			resources.ApplyResources(this.panelPropertiesBox, "panelPropertiesBox");
			this.panelPropertiesBox.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(56)), ((System.Byte)(147)));
			this.panelPropertiesBox.Expandable = false;
			this.panelPropertiesBox.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelPropertiesBox.Name = "panelPropertiesBox";
			this.panelPropertiesBox.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelPropertiesBox.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(89)), ((System.Byte)(135)), ((System.Byte)(214)));
			this.panelPropertiesBox.TabStop = false;
			this.panelPropertiesBox.TitleColor = System.Drawing.Color.White;
			this.panelPropertiesBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// panelProperties
			// 
			resources.ApplyResources(this.panelProperties, "panelProperties");
			this.panelProperties.Name = "panelProperties";
			// 
			// ObjectPropertiesPane
			// 
			this.Controls.Add(this.panelPropertiesBox);
			this.Name = "ObjectPropertiesPane";
			resources.ApplyResources(this, "$this");
			this.panelPropertiesBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void setTitleByObject(object obj)
		{
			string title = string.Empty;
			// With titles turned off, the box text is cleared.
			if (isDisplayTitle)
			{
				if (obj == null)
					title = SR.GetString( "Control_PropertiesPane_DefTitle" );
				else if (obj is Exception)
					title = SR.GetString( "Control_PropertiesPane_ErrText", ( obj as Exception ).Message );
				else
				{
					string texttFormat = "{0}: {1}";
					// These types show only the title made from the type name; others append the
					// object's ToString in the form "{0}: {1}".
					if (obj is Backdrop || obj is Line || obj is PlaneItem ||
						obj is SharpGraph || obj is Marker || obj is LabelInfo)
						texttFormat = "{0}";

					title = string.Format( texttFormat, UiUtil.GetTitleFromName( obj.GetType().Name ), obj.ToString() );
				}
			}
			panelPropertiesBox.Text = title;
		}

		private void internalSetSelectedObject( object selectedObject )
		{
			SuspendLayout();
			panelProperties.SuspendLayout();
			panelPropertiesBox.SuspendLayout();

			// Selecting an Item of a simple style type, such as a Border, shows its owner instead:
			// the graph control when the item has exactly one parent and a graph is set, otherwise
			// the first parent.
			if (selectedObject != null && selectedObject is Item && isSimpleProperty(selectedObject.GetType()))
			{
				ArrayList parents = ( selectedObject as Item ).InternalGetParents();
				if( parents.Count == 1 && graphControl != null )
					selectedObject = graphControl;
				else
					selectedObject = parents[0];
			}
			this.selectedObject = selectedObject;

			int controlIndex = panelProperties.Controls.Count;
			// Walks from the end so that removing at controlIndex leaves the remaining indices
			// valid.
			while (--controlIndex >= 0)
			{
				Control oldEditor = panelProperties.Controls[controlIndex];
				panelProperties.Controls.RemoveAt(controlIndex);
				// Disposed after the current event finishes, since the removed pane may be the
				// one raising DrillDown.
				if (IsHandleCreated)
					BeginInvoke(new MethodInvoker(oldEditor.Dispose));
				else
					oldEditor.Dispose();
			}

			if (selectedObject is Series)
			{
				Series serie = selectedObject as Series;

				ChartTypeConfig config = serie.ChartConfig;

				// A series lists only the properties named in its chart config, looked up in its
				// property bag; a name with no descriptor gives a null type, gets no editor and is
				// skipped, and a null config lists nothing.
				for (int idx = 0; config != null && idx < config.PropertiesTypes.Length; ++idx)
				{
					KeyValuePair tuple = config.PropertiesTypes[idx];

					PropertyDescriptor propDesc = serie.Properties.GetProperties().Find(tuple.Key, false);
					Type propertyType = propDesc != null ? propDesc.PropertyType : null;

					Control child = createPropertyEditor(propertyType);
					if (child != null)
					{
						var ppane = new CustomPropertyPane();
						ppane.Dock = DockStyle.Top;
						if (isComplexProperty(propertyType))
						{
							ppane.DrillDownAvailable = true;
							ppane.DrillDown += new PropertyPaneDrillDownEventHandler(property_DrillDown);
						}
						// Series panes bind to the property bag and the key/value entry instead of
						// a PropertyInfo.
						ppane.Init(getNewObjectTemplate(propertyType), child, serie.Properties, tuple);
						panelProperties.Controls.Add(ppane);
						// With Dock Top, WinForms docks controls from the back of the z-order
						// first, so bringing each new pane to the front places it below the
						// earlier ones and the panes appear in listing order.
						ppane.BringToFront();
					}
				}
			}
			else
			if (selectedObject != null)
			{
				// Other objects list every public property whose type maps to a style type.
				PropertyInfo[] props = selectedObject.GetType().GetProperties();
				for (int idx = 0; idx < props.Length; ++idx)
				{
					// An error in one property is swallowed so the remaining properties still get
					// panes.
					try
					{
						PropertyInfo property = props[idx];
						Control child = createPropertyEditor(property.PropertyType);
						if (child != null)
						{
							var ppane = new CustomPropertyPane();
							ppane.Dock = DockStyle.Top;
							if (isComplexProperty(property.PropertyType))
							{
								ppane.DrillDownAvailable = true;
								ppane.DrillDown += new PropertyPaneDrillDownEventHandler(property_DrillDown);
							}
							ppane.Init(getNewObjectTemplate(property.PropertyType), child, selectedObject, property);
							panelProperties.Controls.Add(ppane);
							ppane.BringToFront();
						}
					}
					catch { }
				}
			}

			// The panel is hidden while the panes are laid out, so the in-between layout is not
			// drawn.
			panelProperties.Visible = false;
			panelProperties.ResumeLayout(true);
			panelProperties.Visible = true;

			panelPropertiesBox.ResumeLayout(false);
			ResumeLayout(false);

			// After the BringToFront calls, the last control in the collection is the first pane
			// added, which sits at the top, so this scrolls back to the top.
			if (panelProperties.Controls.Count > 0)
				panelProperties.ScrollControlIntoView(panelProperties.Controls[panelProperties.Controls.Count - 1]);

		}

		private void property_DrillDown(CustomPropertyPane sender)
		{
			// A null value leaves the selection unchanged.
			object value = sender.DisplayedObjectValue;
			if (value != null)
				SelectedObject = value;
		}


		private Control createPropertyEditor(Type propertyType)
		{
			// Works on the mapped style type, so a derived property type gets its base type's
			// editor; an unmapped type returns null and gets no pane.
			propertyType = getInternalType(propertyType);

			if (typeof(Backdrop) == propertyType)
				return new ToolBarFillStyle(true);

			if (typeof(Line) == propertyType)
				return new ToolBarLineStyle(true);

			if (typeof(Border) == propertyType)
				return new ToolBarBorderStyle(true);

			if (typeof(FontInfo) == propertyType)
				return new ToolBarFont(true);

			if (typeof(Marker) == propertyType)
				return new MarkerEditor();

			if (typeof(LabelInfo) == propertyType)
				return new ToolBarLabelInfo();

			return null;
		}

	}
}
