/*
 * Shows editor panes for the chart object currently selected and lets the user drill into nested
 * marker and label values. Setting SelectedObject rebuilds the panel. An Item that resolves to a
 * simple editable type is replaced by its parent or the graph control, the old panes are disposed,
 * and one CustomPropertyPane is added per property whose type has an editor. Those properties come
 * from a Series' chart-type config or from reflection over public properties. Static tables,
 * shared by all instances, hold a template per editable type and cache derived types against an
 * editable type. A drill-down sets SelectedObject again, rebuilding the panel around the nested
 * value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Designer.PropertyEditors;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
    /// <summary>
    /// Implements QuaveRen.Chart properties browser.
    /// </summary>
    internal class ObjectPropertiesPane : UserControl
    {
        /// <summary>
        /// The object whose properties are shown. It can differ from the value assigned to
        /// SelectedObject, because a simple item is replaced by its parent.
        /// </summary>
        private object selectedObject = null;

        /// <summary>
        /// Keyed by editable type. getNewObjectTemplate hands each new pane a Clone() of the stored
        /// value when it implements ICloneable.
        /// </summary>
        private static Hashtable typeToTemplateMap = new Hashtable();
        /// <summary>
        /// Starts as an identity map of the six editable types. getInternalType adds an entry for
        /// each derived type it matches, so a later lookup of that type is a direct hit.
        /// </summary>
        private static Hashtable typeToTypeMap = new Hashtable();

        private bool isDisplayTitle = true;
        /// <summary>
        /// Set through SetGraphControl. It becomes the selection instead of a simple item that has
        /// exactly one parent; while it is null, the first parent is used.
        /// </summary>
        private SharpGraph graphControl = null;

        private System.Windows.Forms.Panel panelProperties;
        private YaPanel panelPropertiesBox;
        private System.ComponentModel.Container components = null;

        private enum TypeKind
        {
            Simple,
            Complex
        }

        static ObjectPropertiesPane()
        {
            // The marker template starts as a 10-unit square with a top-aligned label formatted by
            // "#VAL"; this is what the editor offers for a new marker.
            var a = new Marker();
            a.Size = 10;
            LabelInfo label = a.Label;
            label.Alignment = Alignment.Top;
            a.Style = MarkerStyle.Square;
            a.Label.Format = "#VAL";

            typeToTemplateMap[typeof(Marker)] = a;
            typeToTemplateMap[typeof(Backdrop)] = new Backdrop();
            typeToTemplateMap[typeof(Line)] = new Line();
            typeToTemplateMap[typeof(Border)] = new Border();
            typeToTemplateMap[typeof(FontInfo)] = new FontInfo();
            typeToTemplateMap[typeof(LabelInfo)] = new LabelInfo();

            // The identity entries let getInternalType return an editable type itself on a direct
            // lookup.
            Type[] validTypes = new Type[] 
			{ 
                typeof(Marker), typeof(Backdrop), typeof(Line),
				typeof(Border), typeof(FontInfo), typeof(LabelInfo)
			};
            for (int i = 0; i < validTypes.Length; i++)
            {
                Type type = validTypes[i];
                typeToTypeMap[type] = type;
            }
        }

        public ObjectPropertiesPane()
        {
            InitializeComponent();
        }

        public void SetGraphControl(SharpGraph graphControl)
        {
            this.graphControl = graphControl;
        }


        [DefaultValue(true)]
        public bool DisplayTitle
        {
            get
            {
                return isDisplayTitle;
            }
            set
            {
                // Only a real change refreshes the title, which is rebuilt from the current
                // selection.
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
                return this.selectedObject;
            }
            set
            {
                // If rebuilding throws, the exception message becomes the title. selectedObject
                // may already hold the new value, since it is assigned partway through the
                // rebuild.
                try
                {
                    internalSetSelectedObject(value);
                    // Uses the field rather than value, so the title names the substituted parent
                    // when a simple item was replaced.
                    this.setTitleByObject(this.selectedObject);
                }
                catch (Exception ex)
                {
                    this.setTitleByObject(ex);
                }
            }
        }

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

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectPropertiesPane));
            this.panelPropertiesBox = new YaPanel();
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
            this.panelPropertiesBox.PanelState = PanelState.Maximized;
            this.panelPropertiesBox.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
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
            // With DisplayTitle false the title is cleared to an empty string.
            string title = String.Empty;
            if (this.isDisplayTitle)
            {
                if (obj == null)
                {
                    title = String.Format(strings.batm);
                }
                else if (obj is Exception)
                {
                    title = String.Format(strings.batn, (obj as Exception).Message);
                }
                else
                {
                    // The default pattern puts the SplitCamelCase form of the type name in
                    // parentheses, followed by obj.ToString(). The listed types use a localized
                    // pattern with the same two arguments.
                    string templateName = "({0}){1}";
                    if ((obj is Backdrop) || (obj is Line) || (obj is PlaneItem) ||
                        (obj is SharpGraph) || (obj is Marker) || (obj is LabelInfo))
					{
                        templateName = strings.ID_LINE;
					}

                    title = String.Format(templateName, UiHelpers.SplitCamelCase(obj.GetType().Name), obj.ToString());
                }
            }
            this.panelPropertiesBox.Text = title;
        }

        private void internalSetSelectedObject(object selectedObject)
        {
            this.SuspendLayout();
            this.panelPropertiesBox.SuspendLayout();
            this.panelProperties.SuspendLayout();

            // An Item whose type resolves to Backdrop, Line, Border or FontInfo gets no page of
            // its own. Its container is shown instead, so the item appears as one editor among its
            // siblings.
            if (selectedObject != null && selectedObject is Item && isSimpleProperty(selectedObject.GetType()))
            {
                var parents = (selectedObject as Item).InternalGetParents();
                // With a single parent and a graph control set, the graph control is shown.
                // Otherwise the first parent is used, which requires at least one parent.
                if (parents.Count == 1 && this.graphControl != null)
                {
                    selectedObject = this.graphControl;
                }
                else
                {
                    selectedObject = parents[0];
                }
            }

            this.selectedObject = selectedObject;
            // remove all controls if any
            for (int i = this.panelProperties.Controls.Count - 1; i >= 0; i--)
            {
                Control oldEditor = this.panelProperties.Controls[i];
                this.panelProperties.Controls.RemoveAt(i);
                // Disposed after the current event finishes, since the removed pane may be the
                // one raising DrillDown.
                if (this.IsHandleCreated)
                    this.BeginInvoke(new MethodInvoker(oldEditor.Dispose));
                else
                    oldEditor.Dispose();
            }

            // and reassamble panelProperties

            if (selectedObject is Series)
            {
                Series s = selectedObject as Series;
                ChartTypeConfig config = s.ChartConfig;
                for (int i = 0; (config != null) && (i < config.PropertiesTypes.Length); i++)
                {
                    KeyValuePair kvp = config.PropertiesTypes[i];

                    PropertyDescriptor pd = s.Properties.GetProperties().Find(kvp.Key, false);
                    Type propType = (pd != null) ? pd.PropertyType : null;

                    Control control = (propType != null) ? createPropertyEditor(propType) : null;
                    if (control != null)
                    {
                        var propertyEditor = new CustomPropertyPane();
                        propertyEditor.Dock = System.Windows.Forms.DockStyle.Top;
                        // Only Marker and LabelInfo panes (and their subclasses) offer drill-down.
                        if (isComplexProperty(propType))
                        {
                            propertyEditor.DrillDownAvailable = true;
                            propertyEditor.DrillDown += new PropertyPaneHandler(property_DrillDown);
                        }
                        // The pane receives a template copy, its editor control, the series'
                        // property bag and the config entry as the key.
                        propertyEditor.Init(getNewObjectTemplate(propType), control, s.Properties, kvp);
                        this.panelProperties.Controls.Add(propertyEditor);
                        // Each pane is brought to the front after being added, and a front
                        // Dock.Top control is docked below the ones behind it. The panes therefore
                        // stack top-down in the order they were added.
                        propertyEditor.BringToFront();
                    }
                }
            }
            else if (selectedObject != null)
            {
                // Every public property is tried. Types with no editor yield null and are skipped,
                // and an exception from one property drops only that property.
                PropertyInfo[] properties = selectedObject.GetType().GetProperties();
                for (int i = 0; i < properties.Length; i++)
                {
                    try
                    {
                        PropertyInfo propInfo = properties[i];
                        Control control = createPropertyEditor(propInfo.PropertyType);
                        if (control != null)
                        {
                            var propertyEditor = new CustomPropertyPane();
                            propertyEditor.Dock = System.Windows.Forms.DockStyle.Top;
                            if (isComplexProperty(propInfo.PropertyType))
                            {
                                propertyEditor.DrillDownAvailable = true;
                                propertyEditor.DrillDown += new PropertyPaneHandler(property_DrillDown);
                            }
                            propertyEditor.Init(getNewObjectTemplate(propInfo.PropertyType), control, selectedObject, propInfo);
                            this.panelProperties.Controls.Add(propertyEditor);
                            propertyEditor.BringToFront();
                        }
                    }
                    catch
                    {
                        // setter and getter are skiped!
                    }
                }
            }

            this.panelProperties.Visible = false;
            this.panelProperties.ResumeLayout(true);
            this.panelProperties.Visible = true;
            this.panelPropertiesBox.ResumeLayout(false);
            this.ResumeLayout(false);

            // Scroll  to top
            if (this.panelProperties.Controls.Count > 0)
            {
                // After the BringToFront calls, the last control in the collection is the first
                // pane added, which is docked topmost. Scrolling it into view shows the top of the
                // list.
                this.panelProperties.ScrollControlIntoView(this.panelProperties.Controls[this.panelProperties.Controls.Count - 1]);
            }

        }

        private void property_DrillDown(CustomPropertyPane sender)
        {
            // A null value leaves the selection unchanged. Otherwise reselecting rebuilds this
            // control, and the sending pane is disposed later through BeginInvoke.
            object o = sender.DisplayedObjectValue;
            if (o != null)
            {
                this.SelectedObject = o;
            }
        }

        private Control createPropertyEditor(Type propertyType)
        {
            // The type is first resolved through getInternalType, so a subclass of an editable
            // type is matched too. A type with no match returns null.
            propertyType = getInternalType(propertyType);

            if (typeof(Backdrop) == propertyType)
            {
                // A new control is created on every call, because each pane is given its own
                // editor and it is disposed along with that pane.
                return new ToolBarFillStyle(true);
            }
            if (typeof(Line) == propertyType)
            {
                return new ToolBarLineStyle(true);
            }
            if (typeof(Border) == propertyType)
            {
                return new ToolBarBorderStyle(true);
            }
            else if (typeof(FontInfo) == propertyType)
            {
                return new ToolBarFont(true);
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

        /// <summary>
        /// A direct hit returns the mapped value. Otherwise the first key in Hashtable enumeration
        /// order that is assignable from propertyType is returned and cached for it. Keys include
        /// earlier cached derived types, and unmatched types are not cached, so they rescan on
        /// every call.
        /// </summary>
        private static Type getInternalType(Type propertyType)
        {
            if (typeToTypeMap.ContainsKey(propertyType))
            {
                return (Type)typeToTypeMap[propertyType];
            }

            Type t = null;

            foreach (Type type in typeToTypeMap.Keys)
            {
                if (type.IsAssignableFrom(propertyType))
                {
                    t = type;
                    break;
                }
            }

            if (t != null)
            {
                typeToTypeMap[propertyType] = t;
            }

            return t;
        }

        /// <summary>
        /// Returns Clone() of the stored template when it implements ICloneable, otherwise the
        /// stored instance itself. A type with no editable match gives null.
        /// </summary>
        private static object getNewObjectTemplate(Type propertyType)
        {
            propertyType = getInternalType(propertyType);

            object result = (propertyType != null) ? typeToTemplateMap[propertyType] : null;
            if (result is ICloneable)
            {
                return (result as ICloneable).Clone();
            }
            return result;
        }

        /// <summary>
        /// Tests assignability directly without getInternalType, so subclasses of Marker or
        /// LabelInfo also count as complex.
        /// </summary>
        private static bool isComplexProperty(Type type)
        {
            return (
                (typeof(Marker).IsAssignableFrom(type) ||
                 typeof(LabelInfo).IsAssignableFrom(type))
                );
        }

        /// <summary>
        /// A type with no editable match is not simple, so internalSetSelectedObject keeps such an
        /// item as the selection.
        /// </summary>
        private static bool isSimpleProperty(Type type)
        {
            type = getInternalType(type);
            if (type != null)
            {
                return !isComplexProperty(type);
            }
            return false;
        }

    }
}
