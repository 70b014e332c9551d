using System.Drawing;
using System.Windows.Forms;
using Grape = GrapeCity.QuaveRen.Chart.Globalization;


namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Summary description for CustomPropertyPane.
	/// </summary>
	class CustomPropertyPane : System.Windows.Forms.UserControl
	{
        private YaPanel panelControl;
        private System.Windows.Forms.CheckBox checkBoxUseDefault;
        private Label labelDrillDown;
        // Required designer variable.
		private System.ComponentModel.Container components = null;
		private object newObjectTemplate = null;
        private object propertyHolderObject;
        private System.Reflection.PropertyInfo propertyInfo;
        private CustomProperties customProperties;
        private KeyValuePair propertyKey;
        private object objectValue;
        private Control attachedControl;
        private bool isSelectionChanging;
        private bool isDrillDownAvailable = false;

		public CustomPropertyPane()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            LocalizeComponent();
		}


        private void LocalizeComponent()
        {
            this.checkBoxUseDefault.Text = Grape.strings.CustomPropertyPane_checkBoxUseDefaultText;
            this.labelDrillDown.Text = Grape.strings.CustomPropertyPane_labelDrillDownText;
            this.panelControl.Text = Grape.strings.CustomPropertyPane_panelControlText;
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomPropertyPane));
            this.panelControl = new GrapeCity.QuaveRen.VisualStudio.Internal.YaPanel();
            this.checkBoxUseDefault = new System.Windows.Forms.CheckBox();
            this.labelDrillDown = new System.Windows.Forms.Label();
            this.panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl
            // 
            this.panelControl.BorderColor = System.Drawing.Color.FromArgb(89, 135, 214);
            this.panelControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelControl.BorderWidth = 1;
            this.panelControl.Controls.Add(this.checkBoxUseDefault);
            this.panelControl.Controls.Add(this.labelDrillDown);
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.EndColor = System.Drawing.Color.FromArgb(3, 56, 147);
            this.panelControl.Expandable = false;
            this.panelControl.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelControl.Name = "panelControl";
            this.panelControl.PanelState = GrapeCity.QuaveRen.VisualStudio.Internal.PanelState.Expanded;
            this.panelControl.StartColor = System.Drawing.Color.FromArgb(89, 135, 214);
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

        /// <summary>
        /// Get/set DrillDown label.
        /// </summary>
        public bool DrillDownAvailable
        {
            get { return isDrillDownAvailable; }
            set
            {
                isDrillDownAvailable = value;
                labelDrillDown.Visible = isDrillDownAvailable && !checkBoxUseDefault.Checked;
            }
        }

        /// <summary>
        /// Initializes the custom data binding control.
        /// </summary>
        /// <param name="newObjectTemplate">An object to be created if check box is unchecked, if newObjectTemplate 
        /// is an instance of Item, newObjectTemplate.Clone() is to be used</param>
        /// <param name="control">A control, which implements IDesignerPropertyPaneControl</param>
        /// <param name="propertyHolderObject"></param>
        /// <param name="propertyInfo"></param>
        public void Init(object newObjectTemplate, Control control, object propertyHolderObject, System.Reflection.PropertyInfo propertyInfo)
        {
            this.newObjectTemplate = newObjectTemplate;
            if (control == null)
                throw new System.ArgumentNullException("control");
            if (propertyHolderObject == null)
                throw new System.ArgumentNullException("propertyHolderObject");
            if (propertyInfo == null)
                throw new System.ArgumentNullException("propertyInfo");
            customProperties = null;
            propertyKey = null;
            this.propertyHolderObject = propertyHolderObject;
            this.propertyInfo = propertyInfo;
            this.objectValue = null;
            internalInit(propertyInfo.Name, control, this.DisplayedObjectValue);
        }

        /// <summary>
        /// Initializes the custom data binding control.
        /// </summary>
        /// <param name="newObjectTemplate">An object to be created if check box is unchecked, if newObjectTemplate 
        /// is an instance of Item, newObjectTemplate.Clone() is to be used</param>
        /// <param name="control">A control, which implements IDesignerPropertyPaneControl</param>
        /// <param name="customProperties"></param>
        /// <param name="propertyKey"></param>
        public void Init(object newObjectTemplate, Control control, CustomProperties customProperties, KeyValuePair propertyKey)
        {
            this.newObjectTemplate = newObjectTemplate;
            if (control == null)
                throw new System.ArgumentNullException("control");
            if (customProperties == null)
                throw new System.ArgumentNullException("customProperties");
            if (propertyKey == null)
                throw new System.ArgumentNullException("propertyKey");
            this.customProperties = customProperties;
            this.propertyKey = propertyKey;
            this.propertyHolderObject = null;
            this.propertyInfo = null;
            this.objectValue = null;
            internalInit(propertyKey.Key, control, this.DisplayedObjectValue);
        }

        /// <summary>
        /// Initializes the custom data binding control.
        /// </summary>
        /// <param name="control">A control, which implements IDesignerPropertyPaneControl</param>
        /// <param name="objectValue"></param>
        /// <param name="objectTypeName"></param>
        public void Init(Control control, object objectValue, string objectTypeName)
        {
            this.newObjectTemplate = null;
            if (control == null)
                throw new System.ArgumentNullException("control");
            if (objectValue == null)
                throw new System.ArgumentNullException("objectValue");
            this.customProperties = null;
            this.propertyKey = null;
            this.propertyHolderObject = null;
            this.propertyInfo = null;
            this.objectValue = objectValue;
            internalInit(objectTypeName, control, this.DisplayedObjectValue);
        }

        public void Init(string propertyName, Control control)
        {
        }

        /// <summary>
        /// Get/set an object, which is currently selected.
        /// </summary>
        /// <remarks>Raw data is set/retrieved</remarks>
        public object DisplayedObjectValue
        {
            get
            {
                if (customProperties != null && propertyKey != null)
                    return customProperties[propertyKey.Key];

                if (propertyInfo != null && propertyHolderObject != null)
                    return propertyInfo.GetValue(propertyHolderObject, null);
                return objectValue;
            }
            set
            {
                if (customProperties != null && propertyKey != null)
                {
                    customProperties[propertyKey.Key] = value;
                    return;
                }
                if (propertyInfo != null && propertyHolderObject != null)
                {
                    propertyInfo.SetValue(propertyHolderObject, value, null);
                    return;
                }
                this.objectValue = value;
            }
        }

        private void internalInit(string propertyName, Control control, object displayedObject)
        {
            isSelectionChanging = true;
            attachedControl = control;
            panelControl.Text = GeneratePropertyTitle.GetTitleFromName(propertyName);
            var ctrl = control as IDesignerPropertyPaneControl;
            var reportItemAvailable = false;
            if (ctrl != null)
            {
                ctrl.DisplayedObject = displayedObject;
                reportItemAvailable = ctrl.DisplayedObject != null;
            }

            checkBoxUseDefault.Visible = (customProperties != null);
            checkBoxUseDefault.Checked = !reportItemAvailable;

            this.labelDrillDown.Visible = isDrillDownAvailable & reportItemAvailable;

            this.Enabled = reportItemAvailable || (this.newObjectTemplate != null);
            panelControl.SuspendLayout();
            /* Remove all previously set secondary controls */
            foreach (Control panelChildControl in panelControl.Controls)
            {
                if (panelChildControl != this.checkBoxUseDefault && panelChildControl != this.labelDrillDown)
                    panelControl.Controls.Remove(panelChildControl);
            }

            Height = panelControl.Height - panelControl.DisplayRectangle.Height + control.Height + this.DockPadding.Top + this.DockPadding.Bottom;
            if ( control != null )
            {
                panelControl.Controls.Add(control);
                control.Dock = DockStyle.Fill;
            }
            PanelState targetPanelState = this.Enabled ? PanelState.Expanded : PanelState.CollapsedFloating;
            if (targetPanelState != panelControl.PanelState)
            {
                SuspendLayout();
                panelControl.PanelState = targetPanelState;
                Height = panelControl.Height + DockPadding.Top + DockPadding.Bottom;
                ResumeLayout( true );
            }

            panelControl.ResumeLayout( true );
            isSelectionChanging = false;


        }

        private void checkBoxUseDefault_CheckedChanged(object sender, System.EventArgs e)
        {
            if (isSelectionChanging)
                return;
            System.Windows.Forms.CheckBox checkBox = sender as System.Windows.Forms.CheckBox;
            bool isEnabled = !checkBox.Checked;
            object objectValue = this.DisplayedObjectValue;
            if (isEnabled)
            {
                object target = null;
                IDesignerPropertyPaneControl customItem = attachedControl as IDesignerPropertyPaneControl;
                if (customItem != null)
                {
                    target = customItem.DisplayedObject;
                    if (target == null)
                    {
                        if (newObjectTemplate is Item)
                            target = (newObjectTemplate as Item).Clone();
                        else
                            target = newObjectTemplate;
                        customItem.DisplayedObject = target;
                    }
                }
                this.DisplayedObjectValue = target;
            }
            else if (objectValue != null)
            {
                this.DisplayedObjectValue = null;
            }
            this.attachedControl.Enabled = isEnabled;
            this.labelDrillDown.Visible = isDrillDownAvailable & isEnabled;
        }

        private void labelDrillDown_Click(object sender, System.EventArgs e)
        {
            if (DrillDown != null && DrillDownAvailable)
            {
                DrillDown(this);
            }
        }
        /// <summary>
        /// Event DrillDown occurs when user click drill down label.
        /// </summary>
        public event DrillDownEventHandler DrillDown;

	}
}
