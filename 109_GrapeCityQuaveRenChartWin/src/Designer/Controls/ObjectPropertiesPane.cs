/*
 * Shows editors for the chart properties of one selected object inside a titled, gradient-bordered
 * panel. Setting SelectedObject rebuilds the editor list: a simple Item is first swapped for its
 * owner, then each property whose type maps to a known chart type gets an editor wrapped in a
 * CustomPropertyPane, and finally the title is rebuilt. Static maps tie property types to base
 * types and to template objects cloned for each pane. Marker and LabelInfo panes offer drill-down,
 * which makes the drilled value the new selection. Without SetGraphControl, an item with a single
 * parent resolves to that parent instead of the graph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Designer.General;
using GrapeCity.QuaveRen.Chart.Win.Designer.PropertyEditors;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win;
using GrapeCity.QuaveRen.Chart.Win.Properties;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	internal class ObjectPropertiesPane : System.Windows.Forms.UserControl
	{
		#region Class Data

		private YaPanel panelPropertiesBox;
		private System.Windows.Forms.Panel panelProperties;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds the object actually displayed, which can differ from the value assigned to
		/// SelectedObject when a simple item is redirected to its owner.
		/// </summary>
		private object selectedObject;

		/// <summary>
		/// When false, setTitleByObject writes an empty title whatever is selected.
		/// </summary>
		private bool isDisplayTitle = true;

		/// <summary>
		/// Stays null until SetGraphControl is called; it is then used as the owner for items with
		/// exactly one parent.
		/// </summary>
		private SharpGraph graphControl;

		#endregion Class Data

		#region Class Methods

		#region Constructors and Destructor

		public ObjectPropertiesPane()
		{
			// This call is required by the Windows.Forms Designer
			InitializeComponent();
		}

		public void SetGraphControl(SharpGraph graphControl)
		{
			this.graphControl = graphControl;
		}


		#endregion Constructors and Destructor

		#region Properties

		[DefaultValue(true)]
		public bool DisplayTitle
		{
			get
			{
				return isDisplayTitle;
			}
			set
			{
				// The title is rebuilt only on a real change; the panes themselves are untouched.
				if (isDisplayTitle != value)
				{
					isDisplayTitle = value;
					setTitleByObject(SelectedObject);
				}
			}
		}

		public object SelectedObject
		{
			get
			{
				return selectedObject;
			}
			set
			{
				try
				{
					// Any exception that escapes pane building, such as parents[0] on an empty
					// parent list, lands in the catch and is shown as the title instead of
					// propagating.
					internalSetSelectedObject(value);
					setTitleByObject(selectedObject);
				}
				catch (Exception ex)
				{
					// Passing the exception makes setTitleByObject format its message with the
					// cannot-show text.
					setTitleByObject(ex);
				}
			}
		}

		#endregion Properties

		#region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion Dispose

		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectPropertiesPane));
			this.panelPropertiesBox = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.panelProperties = new System.Windows.Forms.Panel();
			this.panelPropertiesBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPropertiesBox
			// 
			this.panelPropertiesBox.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.panelPropertiesBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPropertiesBox.BorderWidth = 1;
			this.panelPropertiesBox.Controls.Add(this.panelProperties);
			resources.ApplyResources(this.panelPropertiesBox, "panelPropertiesBox");
			this.panelPropertiesBox.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelPropertiesBox.Expandable = false;
			this.panelPropertiesBox.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelPropertiesBox.Name = "panelPropertiesBox";
			this.panelPropertiesBox.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelPropertiesBox.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelPropertiesBox.TabStop = false;
			this.panelPropertiesBox.TitleColor = System.Drawing.Color.White;
			this.panelPropertiesBox.TitleFont = GrapeCity.QuaveRen.Chart.Win.DefaultFontFactory.GetDefaultWinFormsFont(9F, FontStyle.Regular);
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
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.panelPropertiesBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion Designer generated code

		#region Methods

		private void setTitleByObject(object selectedObject)
		{
			string sTitle = string.Empty;
			if (isDisplayTitle)
			{
				if (selectedObject == null)
				{
					sTitle = string.Format(strings.ObjectPropertiesPane_NoProperties);
				}
				else if (selectedObject is Exception)
				{
					sTitle = string.Format(strings.ObjectPropertiesPane_CannotShowObject, (selectedObject as Exception).Message);
				}
				else
				{
					string format = strings.ObjectPropertiesPane_ObjectFormatTitle;
					// These item types use the item-title format; every other object uses the
					// general object format, and both receive the split type name and the object's
					// ToString.
					if (selectedObject is Backdrop ||															
						selectedObject is Line ||
						selectedObject is PlaneItem ||
						selectedObject is SharpGraph ||
						selectedObject is Marker||
						selectedObject is LabelInfo)
					{
						format = strings.ObjectPropertiesPane_PropertiesofItem;
					}
					sTitle = string.Format(format, ChartUtilities.SplitPascalCase(selectedObject.GetType().Name), selectedObject.ToString());
				}
			}
			panelPropertiesBox.Text = sTitle;
		}

		private void internalSetSelectedObject(object selectedObject)
		{
			SuspendLayout();

			try
			{
				// Simple types are those that resolve to Backdrop, Line, Border or FontInfo (not
				// Marker or LabelInfo); such an Item is edited through its owner, so the owner is
				// selected in its place.
				if (selectedObject != null && selectedObject is Item && isSimpleProperty(selectedObject.GetType()))
				{
					ArrayList parents = (selectedObject as Item).InternalGetParents();
					if (parents.Count == 1 && graphControl != null) // associated item !
					{
						selectedObject = graphControl;
					}
					else
					{
						// An empty parent list throws here, which the SelectedObject setter turns
						// into an error title.
						selectedObject = parents[0];
					}
				}

				this.selectedObject = selectedObject;

				panelProperties.SuspendLayout();
				// remove all items before resume layout
				for (int iIndex = panelProperties.Controls.Count; --iIndex >= 0; )
				{
					// Removing from the highest index down keeps the remaining indices valid
					// during the loop.
					panelProperties.Controls.RemoveAt(iIndex);
				}
				panelPropertiesBox.SuspendLayout();

				// A series only gets panes for the names its chart config lists, looked up in its
				// Properties descriptors; names not found there or types with no editor are
				// skipped.
				if (selectedObject is Series)
				{	// prepend type specific properties
					Series series = (selectedObject as Series);
					ChartTypeConfig cfg = series.ChartConfig;

					// A null config yields no panes at all.
					for (int i = 0; cfg != null && i < cfg.PropertiesTypes.Length; i++)
					{
						KeyValuePair<string, ItemTypesEnum> propEnumKeyValuePair = cfg.PropertiesTypes[i];
						PropertyDescriptor p = series.Properties.GetProperties().Find(propEnumKeyValuePair.Key, false);
						Type type = (p != null) ? p.PropertyType : null;
						Control toolbarPropEditor = (type != null) ? createPropertyEditor(type) : null;
						if (toolbarPropEditor != null)
						{
							CustomPropertyPane customPropertyPane = new CustomPropertyPane();
							customPropertyPane.Dock = System.Windows.Forms.DockStyle.Top;
							if (isComplexProperty(type))
							{
								customPropertyPane.DrillDownAvailable = true;
								customPropertyPane.DrillDown += new DrillDownHandler(property_DrillDown);
							}
							// The pane edits series.Properties through the key and enum pair
							// rather than through a PropertyInfo on the series.
							customPropertyPane.Init(getNewObjectTemplate(type), toolbarPropEditor, series.Properties, propEnumKeyValuePair);
							panelProperties.Controls.Add(customPropertyPane);
							// Dock Top lays out controls from the back of the z-order, so bringing
							// each new pane to the front places it below the earlier ones and
							// keeps the creation order top to bottom.
							customPropertyPane.BringToFront();
						}
					}
				}
				else if (selectedObject != null)
				{
					// Every public property is tried; only those whose type has an editor produce
					// a pane.
					PropertyInfo[] p = selectedObject.GetType().GetProperties();
					for (int i = 0; i < p.Length; i++)
					{
						// A property that fails while its pane is built is skipped, and the
						// remaining properties still get panes.
						try
						{
							PropertyInfo property = p[i];

							Control toolbarPropEditor = createPropertyEditor(property.PropertyType);
							if (toolbarPropEditor != null)
							{
								CustomPropertyPane customPropertyPane = new CustomPropertyPane();
								customPropertyPane.Dock = System.Windows.Forms.DockStyle.Top;
								if (isComplexProperty(property.PropertyType))
								{
									customPropertyPane.DrillDownAvailable = true;
									customPropertyPane.DrillDown += new DrillDownHandler(property_DrillDown);
								}
								customPropertyPane.Init(getNewObjectTemplate(property.PropertyType), toolbarPropEditor, selectedObject, property);
								panelProperties.Controls.Add(customPropertyPane);
								customPropertyPane.BringToFront();
							}
						}
						catch
						{
						}
					}
				}

				// Hiding the panel while its layout resumes means the new panes are shown only
				// after they have been docked.
				panelProperties.Visible = false;
				panelProperties.ResumeLayout(true);
				panelProperties.Visible = true;
				panelPropertiesBox.ResumeLayout(false);
			}
			finally
			{
				ResumeLayout(false);
			}
			// Controls[Count - 1] is the first pane added, which docks at the top, so the view
			// scrolls back to the top of the list.
			if (panelProperties.Controls.Count > 0)
				panelProperties.ScrollControlIntoView(panelProperties.Controls[panelProperties.Controls.Count - 1]);
		}



		private void property_DrillDown(CustomPropertyPane sender)
		{
			// A null value leaves the current selection unchanged.
			object newSelectedObject = sender.DisplayedObjectValue;
			if (newSelectedObject != null)
			{
				SelectedObject = newSelectedObject;
			}
		}

		private enum TypeKind
		{
			Simple = 0x00,
			Complex = 0x01
		}

		/// <summary>
		/// Keyed by the base chart types; templates are cloned by getNewObjectTemplate before use.
		/// </summary>
		private static Hashtable typeToTemplateMap = new Hashtable();

		/// <summary>
		/// Caches each property type against the base type it resolves to, seeded with identity
		/// entries for the six base types.
		/// </summary>
		private static Hashtable typeToTypeMap = new Hashtable();

		static ObjectPropertiesPane()
		{
			// perform static assignments ...
			Marker marker = new Marker();
			// The Marker template starts as a size-10 circle whose label sits bottom-centre with a
			// two-value format.
			marker.Size = 10;
			marker.Style = MarkerStyle.Circle;
			marker.Label.Alignment = Alignment.BottomCenter;
			marker.Label.Format = "({0}, {1})";
			typeToTemplateMap[typeof(Marker)] = marker;
			typeToTemplateMap[typeof(Backdrop)] = new Backdrop();
			typeToTemplateMap[typeof(Line)] = new Line();
			typeToTemplateMap[typeof(Border)] = new Border();
			typeToTemplateMap[typeof(FontInfo)] = new FontInfo();
			typeToTemplateMap[typeof(LabelInfo)] = new LabelInfo();
			Type[] propTypes = new Type[] { typeof(Marker), typeof(Backdrop), typeof(Line), typeof(Border), typeof(FontInfo), typeof(LabelInfo) };
			for (int i = 0; i < propTypes.Length; i++)
			{
				Type propType = propTypes[i];
				typeToTypeMap[propType] = propType;
			}
		}

		private static Type getInternalType(Type propertyType)
		{
			// An exact or cached match returns at once; otherwise the first key assignable from
			// the type is chosen and cached.
			if (typeToTypeMap.ContainsKey(propertyType))
				return (Type)typeToTypeMap[propertyType];

			Type type = null;
			foreach (Type keyType in typeToTypeMap.Keys)
			{
				if (keyType.IsAssignableFrom(propertyType))
				{
					type = keyType;
					break;
				}
			}
			// Only successful lookups are cached, so an unknown type is scanned again on every
			// call.
			if (type != null)
				typeToTypeMap[propertyType] = type;
			return type;
		}

		private static object getNewObjectTemplate(Type propertyType)
		{
			propertyType = getInternalType(propertyType);
			object objTemplate = (propertyType != null) ? typeToTemplateMap[propertyType] : null;
			// Cloning keeps panes from sharing and mutating the static template; a non-cloneable
			// template is returned as the same instance.
			if (objTemplate is ICloneable)
				return (objTemplate as ICloneable).Clone();
			return objTemplate;
		}

		private static bool isComplexProperty(Type type)
		{
			// Only Marker and LabelInfo types, or types derived from them, get drill-down.
			if (typeof(Marker).IsAssignableFrom(type) || typeof(LabelInfo).IsAssignableFrom(type))
				return true;
			return false;
		}

		private static bool isSimpleProperty(Type type)
		{
			type = getInternalType(type);
			if (type != null)
			{
				return !isComplexProperty(type);
			}
			return false;
		}

		private Control createPropertyEditor(Type propertyType)
		{
			// Resolving to the base type lets derived property types reuse the base type's editor;
			// a type that resolves to nothing returns null, and no pane is built for it.
			propertyType = getInternalType(propertyType);

			bool isBackDrop = typeof(Backdrop) == propertyType;
			bool isLine = typeof(Line) == propertyType;
			if (typeof(Border) == propertyType)
			{
				return new ToolBarBorderStyle(true);
			}
			else if (typeof(FontInfo) == propertyType)
			{
				return new ToolBarFont(true);
			}
			else if (isLine)
			{
				return new ToolBarLineStyle(true);
			}
			else if (isBackDrop)
			{
				return new ToolBarFillStyle(true);
			}
			else if (typeof(Marker) == propertyType)
			{
				return new MarkerEditor();
			}
			else if (typeof(LabelInfo) == propertyType)
			{
				return new ToolBarLabelInfo();
			}
			return null;
		}
		#endregion Methods

		#endregion Class Methods
	}
}
