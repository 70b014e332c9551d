using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	/// <summary>
	/// A titled pane that hosts an editor control for a property value.
	/// </summary>
	internal class CustomPropertyPane : UserControl
	{
        #region Fields

        private YaPanel panelControl;
		private System.Windows.Forms.CheckBox checkBoxUseDefault;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private object newObjectTemplate = null;
		private object propertyHolderObject = null;
		private PropertyInfo propertyInfo = null;

		private CustomProperties customProperties = null;
		private KeyValuePair propertyKey = null;
		private object objectValue = null;

		private Control attachedControl = null;

		/// <summary>
		/// This is set while internalInit assigns Checked, so CheckedChanged does not treat that
		/// assignment as a user choice.
		/// </summary>
		private bool isSelectionChanging = false;
		private System.Windows.Forms.Label labelDrillDown;
		private bool isDrillDownAvailable = false;

        #endregion Fields

		public event DrillDownHandler DrillDown;

		#region Constructors

		public CustomPropertyPane()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			LocalizeComponent();
		}

        private void LocalizeComponent() {
            checkBoxUseDefault.Text = strings.bdk; 
            labelDrillDown.Text = strings.bdl; 
            // internalInit replaces this title with the split property name.
            panelControl.Text = strings.bdm; 
        }

        #endregion Constructors
		#region Windows Form designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
		private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomPropertyPane));
      this.panelControl = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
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
      this.panelControl.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
      this.panelControl.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
      this.panelControl.TabStop = false;
      this.panelControl.TitleColor = System.Drawing.Color.White;
      this.panelControl.TitleFont = new System.Drawing.Font("Verdana", 8F);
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
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panelControl);
      resources.ApplyResources(this, "$this");
      this.Name = "CustomPropertyPane";
      this.panelControl.ResumeLayout(false);
      this.ResumeLayout(false);

    }
		#endregion
		#endregion

        #region Properties

		public bool DrillDownAvailable
		{
			get
			{
				return isDrillDownAvailable;
			}
			set
			{
				isDrillDownAvailable = value;
				// The link shows only while a custom value is in use, that is, when the box is
				// unchecked.
				labelDrillDown.Visible = isDrillDownAvailable && !checkBoxUseDefault.Checked;
			}
		}

        #endregion Properties

		#region Methods

        #region Public

		#region Init

		/// <param name="newObjectTemplate">The objcect, wich will be used as a base for a new object
		/// on check off, so the new object are initialized with the same values, as the.
		/// If this parameter is null, then the checkBoxUseDefault will be disabled and checked
		/// and all controls in the control will be disabled.</param>
		/// <param name="control">The control for dynamic value assigment.</param>
		/// <param name="propertyHolderObject">The object, where the value is displayed in control.</param>
		/// <param name="propertyInfo">The info about the property to set at the holder object.</param>
		public void Init(object newObjectTemplate, Control control, object propertyHolderObject, PropertyInfo propertyInfo) 
			{
				if(control == null)
				{
					throw new ArgumentNullException(strings.ddw);
				}
				if(propertyHolderObject == null)
				{
					throw new ArgumentNullException(strings.de1);
				}
				if(propertyInfo == null)
				{
					throw new ArgumentNullException(strings.de3);
				}

				// Each Init clears the other value sources, because DisplayedObjectValue reads the
				// first source that is set.
				customProperties = null;
				propertyKey = null;
				this.propertyHolderObject = propertyHolderObject;
				this.propertyInfo = propertyInfo;

				objectValue = null;

				this.newObjectTemplate = newObjectTemplate;

				internalInit(propertyInfo.Name, control, DisplayedObjectValue);
			}



		/// <summary>
		/// Initializes the CustomPropertyPane - specifies the contol and the customProperties keyvalue pair to link.
		/// </summary>
		/// <param name="newObjectTemplate">The objcect, wich will be used as a base for a new object
		/// on check off, so the new object are initialized with the same values, as the previous.
		/// If this parameter is null, then the checkBoxUseDefault will be disabled and checked
		/// and all controls in the control will be disabled.</param>
		/// <param name="control">The control to assign the value to.</param>
		/// <param name="customProperties">The custom properties, where the value is displayed in control</param>
		/// <param name="propertyKey">Thekey, by wich the value can be assigned at the customProperties.</param>
        public void Init(object newObjectTemplate, Control control, CustomProperties customProperties, KeyValuePair propertyKey) {
            if(control == null)
            {
                throw new ArgumentNullException(strings.df); 
            }

            if(customProperties == null)
            {
                throw new ArgumentNullException(strings.dg); 
            }

            if(propertyKey == null)
            {
                throw new ArgumentNullException(strings.dh); 
            }

            this.customProperties = customProperties;
            this.propertyKey = propertyKey;
            propertyHolderObject = null;
            propertyInfo = null;

            objectValue = null;

            this.newObjectTemplate = newObjectTemplate;

            internalInit(propertyKey.Key, control, DisplayedObjectValue);
        }

		/// <summary>
		/// Initializes the CustomPropertyPane with the plain object
		/// </summary>
		/// <param name="control">The control to assign the value to.</param>
		/// <param name="objectValue">The object to display in the control.</param>
		/// <param name="objectTypeName">The name, witch will be displayed in the titile.</param>
		public void Init(Control control, object objectValue, string objectTypeName) 
                 {
				if(control == null)
				{
					throw new ArgumentNullException(strings.di); 
				}

				if(objectValue == null)
				{
					throw new ArgumentNullException(strings.dj); 
				}

				customProperties = null;
				propertyKey = null;
				propertyHolderObject = null;
				propertyInfo = null;

				this.objectValue = objectValue;

				// Without a template the pane stays enabled only if the editor reports a non-null
				// object. A control that is not an IDisplayedObjectEditor leaves it disabled.
				this.newObjectTemplate = null;

				internalInit(objectTypeName, control, DisplayedObjectValue);
			}

		/// <summary>
		/// Reserved; does nothing.
		/// </summary>
		/// <param name="propertyName">The name of the linking property.</param>
		/// <param name="control">The control to assign the value to.</param>
		public void Init(string propertyName, Control control)
			{
			}

        #endregion Init

		#region DisplayedObjectValue
		public object DisplayedObjectValue
			{
				get
				{
					// Precedence is the custom-properties key first, then the reflected property,
					// then the plain object. The setter follows the same order.
					if(customProperties != null)
					{
						if(propertyKey != null)
						{
							return customProperties[propertyKey.Key];
						}
					}
					if(propertyInfo != null)
					{
						if(propertyHolderObject != null)
						{
							// A null index reads a non-indexed property.
							return propertyInfo.GetValue(propertyHolderObject, null);
						}
					}

					return objectValue;
				}

				set
				{
                    if (customProperties != null) {
                        if (propertyKey != null) {
                            customProperties[propertyKey.Key] = value;
                            return;
                        }
                    }
                    if (propertyInfo != null) {
                        if (propertyHolderObject != null) {
                            propertyInfo.SetValue(propertyHolderObject, value, null);
                            // The return statements ensure that only the active source is written.
                            return;
                        }
                    }

                    objectValue = value;
				}
			}
		#endregion DisplayedObjectValue

		#endregion Public

		#region Private

		private void internalInit(string propertyName, Control control, object displayedObject)
			{
				isSelectionChanging = true;

				if(control != null)
				{
					attachedControl = control;
					panelControl.Text = ChartUtilities.SplitPascalCase(propertyName);
					IDisplayedObjectEditor dataProvider = control as IDisplayedObjectEditor;
					bool isObjectSpecified = false;
					if (dataProvider != null)
					{
						dataProvider.DisplayedObject = displayedObject;
						isObjectSpecified = dataProvider.DisplayedObject != null;
					}
					// The default/custom toggle is offered only for custom-properties values.
					checkBoxUseDefault.Visible = (customProperties != null);
					checkBoxUseDefault.Checked = !isObjectSpecified;
					labelDrillDown.Visible = isDrillDownAvailable && isObjectSpecified;
					// A pane with neither a value nor a template to create one from is disabled.
					this.Enabled = isObjectSpecified || newObjectTemplate != null;

					panelControl.SuspendLayout();

					// This keeps the checkbox and drill-down label and drops any previously
					// attached editor.
					foreach(Control ctrl in panelControl.Controls)
					{
						if(ctrl != checkBoxUseDefault && ctrl != labelDrillDown)
							panelControl.Controls.Remove(ctrl);
					}

					// The height is the panel's title and border part plus the editor and padding.
					// For example, a panel of 120 with a display area of 100, an editor of 80 and
					// padding of 2+2 gives 20 + 80 + 4 = 104.
					Height = panelControl.Height - panelControl.DisplayRectangle.Height
						+ control.Height + DockPadding.Top + DockPadding.Bottom;						

					if(control != null)
					{
						panelControl.Controls.Add(control);
						control.Dock = DockStyle.Fill;
					}

					// A disabled pane collapses, and its height is then recomputed from the
					// collapsed panel.
					PanelState panelState = this.Enabled ? PanelState.Expanded : PanelState.Collapsed;

					if(panelState != panelControl.PanelState)
					{
						SuspendLayout();
						panelControl.PanelState = panelState;
						Height = panelControl.Height + DockPadding.Top + DockPadding.Bottom;
						ResumeLayout(true);
					}

					panelControl.ResumeLayout(true);
				}

				isSelectionChanging = false;
			}

		#endregion Private
		#endregion Methods

		#region Envents and dispather

		private void checkBoxUseDefault_CheckedChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging)
				return;

			bool isUnactive = !((CheckBox) sender).Checked;

			// The old value is read before any write, so a null is written below only when
			// something was set.
			object oldObject = DisplayedObjectValue;

			if(isUnactive)
			{
				IDisplayedObjectEditor dataProvider = attachedControl as IDisplayedObjectEditor;
				object _newObject = null;
				if (dataProvider != null)
				{
					// The editor's existing object is reused. Otherwise an Item template is
					// cloned; any other template instance is assigned as is, not copied.
					_newObject = dataProvider.DisplayedObject;
					if (_newObject == null)
					{
						_newObject = newObjectTemplate is Item ? ((Item) newObjectTemplate).Clone() : newObjectTemplate;
						dataProvider.DisplayedObject = _newObject;
					}
				}
				// If the attached control is not an IDisplayedObjectEditor, this writes null.
				DisplayedObjectValue = _newObject;
			}
			else
			{
				if(oldObject != null)
					DisplayedObjectValue = null;
			}

			// The editor is editable only while a custom value is in use.
			attachedControl.Enabled = isUnactive;

			labelDrillDown.Visible = isDrillDownAvailable && isUnactive;
		}

		private void labelDrillDown_Click(object sender, System.EventArgs e)
		{
			// The click is ignored when drill-down is not available, even if the label is showing.
			if(DrillDownAvailable)
			{
				if (DrillDown != null)
					DrillDown(this);
			}
		}

		#endregion
	}
}
