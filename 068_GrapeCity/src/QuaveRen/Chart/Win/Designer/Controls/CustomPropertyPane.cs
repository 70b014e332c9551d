/*
 * Shows one editor control inside a titled gradient panel and binds it to a single value. The
 * value comes from one of three sources: a reflected property on a holder object, an entry in a
 * CustomProperties collection, or a standalone object. Each Init overload records one source,
 * clears the others and calls internalInit, which installs the editor, sets the title and sets the
 * check box, label and panel state. DisplayedObjectValue reads and writes whichever source is set.
 * The "use default" check box switches between null and a value taken from the editor or the
 * template, and isSelectionChanging keeps its handler silent during internalInit.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	class CustomPropertyPane : UserControl
	{
        private YaPanel panelControl;
		private System.Windows.Forms.CheckBox checkBoxUseDefault;
		private System.Windows.Forms.Label labelDrillDown;
		private System.ComponentModel.Container components = null;
        #region Private members
        /// <summary>
        /// Used when the user unchecks "use default" and the editor holds no object: an Item
        /// template is cloned, and any other template object is assigned as is.
        /// </summary>
        private object newObjectTemplate;
        private object propertyHolderObject;
        private PropertyInfo propertyInfo;
        private CustomProperties customProperties;
        private KeyValuePair propertyKey;
        private object objectValue;
        private Control attachedControl;
        /// <summary>
        /// True only while internalInit runs, so setting checkBoxUseDefault.Checked there does not
        /// write back to the bound value.
        /// </summary>
        private bool isSelectionChanging;
        private bool isDrillDownAvailable;
        #endregion
        #region .ctor
        public CustomPropertyPane()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Runs after InitializeComponent because it needs the created controls; internalInit
			// later replaces the panel title set here.
			LocalizeComponent();
		}
		private void LocalizeComponent()
		{
			checkBoxUseDefault.Text = Globalization.strings.T0138;
            labelDrillDown.Text = Globalization.strings.T0139;
            panelControl.Text = Globalization.strings.T0140;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion .ctor
        #region Designer generated code (drag controls in designer to re-code)
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomPropertyPane));
            this.panelControl = new YaPanel();
            this.checkBoxUseDefault = new System.Windows.Forms.CheckBox();
            this.labelDrillDown = new System.Windows.Forms.Label();
            this.panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl
            // 
            this.panelControl.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panelControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelControl.BorderWidth = 1;
            this.panelControl.Controls.Add(this.checkBoxUseDefault);
            this.panelControl.Controls.Add(this.labelDrillDown);
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
            this.panelControl.Expandable = false;
            this.panelControl.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelControl.Name = "panelControl";
            this.panelControl.PanelState = PanelState.Normal;
            this.panelControl.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panelControl.TabStop = false;
            this.panelControl.TitleColor = System.Drawing.Color.White;
            this.panelControl.TitleFont = new System.Drawing.Font("Tahoma", 8F);
            // 
            // checkBoxUseDefault
            // 
            resources.ApplyResources(this.checkBoxUseDefault, "checkBoxUseDefault");
            this.checkBoxUseDefault.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseDefault.Checked = true;
            this.checkBoxUseDefault.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseDefault.ForeColor = System.Drawing.Color.White;
            this.checkBoxUseDefault.Name = "checkBoxUseDefault";
            this.checkBoxUseDefault.UseVisualStyleBackColor = false;
            this.checkBoxUseDefault.CheckedChanged += new System.EventHandler(this.checkBoxUseDefault_CheckedChanged);
            // 
            // labelDrillDown
            // 
            resources.ApplyResources(this.labelDrillDown, "labelDrillDown");
            this.labelDrillDown.BackColor = System.Drawing.Color.Transparent;
            this.labelDrillDown.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelDrillDown.ForeColor = System.Drawing.Color.LightCyan;
            this.labelDrillDown.Name = "labelDrillDown";
            this.labelDrillDown.Click += new System.EventHandler(this.labelDrillDown_Click);
            // 
            // CustomPropertyPane
            // 
            this.Controls.Add(this.panelControl);
            this.Name = "CustomPropertyPane";
            resources.ApplyResources(this, "$this");
            this.panelControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region Public basic properties
        /// <summary>
        /// The label shows only when drill-down is available and the check box is unchecked,
        /// meaning a custom value is in use.
        /// </summary>
        public bool DrillDownAvailable
        {
            get
            {
                return isDrillDownAvailable;
            }
            set
            {
                isDrillDownAvailable = value;
                labelDrillDown.Visible = isDrillDownAvailable && !checkBoxUseDefault.Checked;
            }
        }
        #endregion Public basic properties
        #region Initialization methods
        public void Init(object newObjectTemplate, Control control, object propertyHolderObject, PropertyInfo propertyInfo)
		{
            // Because the title comes from propertyInfo.Name and the value is read through
            // reflection, DisplayedObjectValue is evaluated only after the fields below are
            // assigned.
            this.newObjectTemplate = newObjectTemplate;
            if(control == null)
                throw new ArgumentNullException(nameof(control));
            if(propertyHolderObject == null)
                throw new ArgumentNullException(nameof(propertyHolderObject));
            if(propertyInfo == null)
                throw new ArgumentNullException(nameof(propertyInfo));

            customProperties = null;
            propertyKey = null;
            this.propertyHolderObject = propertyHolderObject;
            this.propertyInfo = propertyInfo;
            objectValue = null;
            internalInit(propertyInfo.Name, control, DisplayedObjectValue);
		}
		/// <summary>
		/// This is the only mode in which the "use default" check box is visible, because
		/// internalInit shows it only when customProperties is set.
		/// </summary>
		public void Init(object newObjectTemplate, Control control, CustomProperties customProperties, KeyValuePair propertyKey)
		{
            this.newObjectTemplate = newObjectTemplate;
            if(control == null)
                throw new ArgumentNullException(nameof(control));
            if(customProperties == null)
                throw new ArgumentNullException(nameof(customProperties));
            if(propertyKey == null)
                throw new ArgumentNullException(nameof(propertyKey));

            this.customProperties = customProperties;
            this.propertyKey = propertyKey;
            propertyHolderObject = null;
            propertyInfo = null;
            objectValue = null;
            internalInit(propertyKey.Key, control, DisplayedObjectValue);
        }
        /// <summary>
        /// With no template in this mode, the pane stays enabled only if the editor accepts the
        /// given object as non-null.
        /// </summary>
        public void Init(Control control, object objectValue, string objectTypeName)
        {
            newObjectTemplate = null;
            if(control == null)
                throw new ArgumentNullException(nameof(control));
            if(objectValue == null)
                throw new ArgumentNullException(nameof(objectValue));

            customProperties = null;
            propertyKey = null;
            propertyHolderObject = null;
            propertyInfo = null;
            this.objectValue = objectValue;
            internalInit(objectTypeName, control, DisplayedObjectValue);
        }
        public void Init(string propertyName, Control control)
		{
		}
        #endregion Initialization methods
        #region Properties
        /// <summary>
        /// Checks the sources in order: the custom-properties entry first, then the reflected
        /// property, then the stored object. Setting the value writes only to the first source that
        /// is configured.
        /// </summary>
        public object DisplayedObjectValue
        {
            get
            {
                if(customProperties != null && propertyKey != null)
                    return customProperties[propertyKey.Key];
                if(propertyInfo != null && propertyHolderObject != null)
                    return propertyInfo.GetValue(propertyHolderObject, null);
                return objectValue;
            }
            set
            {
                if(customProperties != null && propertyKey != null)
                    customProperties[propertyKey.Key] = value;
                else if(propertyInfo != null && propertyHolderObject != null)
                    propertyInfo.SetValue(propertyHolderObject, value, null);
                else
                    objectValue = value;
            }
        }
        #endregion Properties
        #region Private methods
        /// <summary>
        /// Raises DrillDown event for labelDrillDown.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void labelDrillDown_Click(object sender, EventArgs e)
        {
            // Raised only when a handler is attached and drill-down is enabled, so a click while
            // the label is hidden does nothing.
            if(DrillDown != null && DrillDownAvailable)
                DrillDown(this);
        }
		/// <summary>
        /// Called when someone clicks the 'Use default' check
        /// box.
		/// </summary>
		/// <param name="sender">Originator of event.</param>
		/// <param name="e">EventArgs</param>
        private void checkBoxUseDefault_CheckedChanged(
            object sender,
            EventArgs e)
        {
            // Bail if we are changing selection.
            // The selection dictates whether the editor is checked. This
            // method must not act on the control state in that case.
            if(isSelectionChanging)
                return;

            // Determine whether we need custom editor.
            bool customValue = !((CheckBox) sender).Checked;

            // Read before any change, so unchecking writes null only when a value was actually
            // present.
            object oldValue = DisplayedObjectValue;
            if(customValue)
            {
                // Stays null when the editor is not an IObjectDisplay, in which case the bound
                // value is set to null even though the box is unchecked.
                object newValue = null;
                // Check if control has been initialized anyway.
                if(attachedControl is IObjectDisplay)
                {
                    IObjectDisplay propertyDialog = (IObjectDisplay) attachedControl;
                    newValue = propertyDialog.DisplayedObject;
                    // If the editor already holds an object, it is reused as the custom value
                    // instead of creating a new one from the template.
                    if(newValue == null)
                    {
                        // Initialize with template.
                        newValue = newObjectTemplate is Item ? (newObjectTemplate as Item).Clone() : newObjectTemplate;
                        propertyDialog.DisplayedObject = newValue;
                    }
                }
                DisplayedObjectValue = newValue;
            }
            else
            {
                if(oldValue != null)
                    DisplayedObjectValue = null;
            }

            // The editor is enabled only while a custom value is in use; with "use default"
            // checked, it stays visible but disabled.
            attachedControl.Enabled = customValue;

            labelDrillDown.Visible = isDrillDownAvailable && customValue;
        }
		/// <summary>
		/// Common initialization code.
		/// </summary>
		/// <param name="propertyName">Name to be used as a label for panel.</param>
        /// <param name="control">Control that is available to user as editor for property.</param>
        /// <param name="displayedObject">Property value displayed in user interface.</param>
        private void internalInit(string propertyName, Control control, object displayedObject)
		{
			// Suppress check box event handling during initialization.
            isSelectionChanging = true;
            // Kept so the check-box handler can read and enable this editor later.
            attachedControl = control;
            // The property or type name is split at case changes to form the panel title.
            panelControl.Text = UiHelpers.SplitCamelCase(propertyName);
            bool editable = false;
            if(control is IObjectDisplay)
            {
                ((IObjectDisplay) control).DisplayedObject = displayedObject;
                // The editor is editable only if it still holds a non-null object after the value
                // is assigned, so a null value leaves "use default" checked.
                editable = ((IObjectDisplay) control).DisplayedObject != null;
            }
            checkBoxUseDefault.Visible = customProperties != null;
            checkBoxUseDefault.Checked = !editable;
            labelDrillDown.Visible = isDrillDownAvailable && editable;
            // The pane is disabled when there is nothing to edit and no template to create a value
            // from.
            Enabled = editable || newObjectTemplate != null;
            panelControl.SuspendLayout();

            // Hack: to preserve original layout and avoid flicker, do not remove permanent controls
            foreach(Control child in panelControl.Controls)
            {
                // Keeps the check box and drill-down label so that only the previous editor is
                // removed.
                if(child == checkBoxUseDefault || child == labelDrillDown)
                    continue;
                panelControl.Controls.Remove(child);
            }

            // The panel's chrome (its height minus its display area) plus the editor height plus
            // the dock padding. For example, a 120-pixel panel with a 100-pixel display area, a
            // 60-pixel editor and 2 pixels of top and bottom padding gives 20 + 60 + 4 = 84.
            Height = panelControl.Height - panelControl.DisplayRectangle.Height + control.Height + DockPadding.Top + DockPadding.Bottom;

            // Add current editor, otherwise we have invalid appearance of the previous one.
            if(control != null)
            {
                panelControl.Controls.Add(control);
                // Fill docking makes the editor take up the panel's whole display area.
                control.Dock = DockStyle.Fill;
            }
            // Also update panel appearance (on enabled property)
            PanelState newPanelState = Enabled ? PanelState.Normal : PanelState.CollapsedByUser;
            if(newPanelState != panelControl.PanelState)
            {
                SuspendLayout();
                panelControl.PanelState = newPanelState;
                // The height is recomputed from the panel's new height, so a collapsed pane
                // shrinks to the panel's collapsed size plus padding.
                Height = panelControl.Height + DockPadding.Top + DockPadding.Bottom;
                ResumeLayout(true);
            }
            panelControl.ResumeLayout(true);
            // Cleared last, so check-box changes made by the user after this point are handled
            // again.
            isSelectionChanging = false;
        }
        #endregion Private methods
        #region Events
        /// <summary>
        /// Event raised when 'Drill Down' element is clicked by user.
        /// </summary>
        public event PropertyPaneHandler DrillDown;
        #endregion
    }
}
