using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using FarPoint.Win;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Represent the base format user control.
    /// </summary>
	internal class BaseFormatUserControl : System.Windows.Forms.UserControl
	{
        private string _prefix;
        private string _defaultPrefix;
        private string _formatSetting;
        private string _format;
        private string _formatName;
        private FormatSetting _editFormatSetting;
        /// <summary>
        /// Indicate whether UI initialization is completed
        /// </summary>
        protected bool InitializeFinished = false;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseFormatUserControl" /> class.
        /// </summary>
        public BaseFormatUserControl()
		{
			InitializeComponent();
		}
        /// <summary>
        /// Get and set the Format.
        /// </summary>
        /// <value>
        /// The Format
        /// </value>
        public virtual string Format
        {
            get
            {
                return _format;
            }
            set
            {
                // A null value is ignored, and FormatChanged is raised only when the format
                // actually changes.
                if (value != _format && value != null)
                {
                    _format = value;
                    this.OnFormatChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Get and set the format name.
        /// </summary>
        /// <value>
        /// The format name.
        /// </value>
        public string FormatName
        {
            get
            {
                return _formatName;
            }
            set
            {
                // Like Prefix and DefaultPrefix, a real change reloads resources, and null is
                // ignored.
                if (value != _formatName && value != null)
                {
                    _formatName = value;
                    LoadResources();
                }
            }
        }
        /// <summary>
        /// Get and set the Prefix.
        /// </summary>
        /// <value>
        /// The Prefix.
        /// </value>
        public virtual string Prefix
        {
            get
            {
                return _prefix;
            }
            set
            {
                if (_prefix != value && value != null)
                {
                    _prefix = value;
                    LoadResources();
                }
            }
        }

        internal virtual FormatSetting EditFormatSetting
        {
            get
            {
                // Re-parsed from resources on every read while a setting name is present;
                // otherwise the last parsed value, possibly null, is returned.
                if (!String.IsNullOrEmpty(this.FormatSettingName))
                {
					// Only the first parsed setting is kept; an empty parse result throws here.
					_editFormatSetting = FormatSetting.Parse(SR.GetString(FormatSettingName))[0];
                }
                return _editFormatSetting;
            }
        }

        /// <summary>
        /// Get and set the default prefix.
        /// </summary>
        /// <value>
        /// The default prefix.
        /// </value>
        public virtual string DefaultPrefix
        {
            get
            {
                return _defaultPrefix;
            }
            set
            {
                if (_defaultPrefix != value && value != null)
                {
                    _defaultPrefix = value;
                    LoadResources();
                }
            }
        }
        /// <summary>
        /// Get and set the FormatSetting name.
        /// </summary>
        /// <value>
        /// The FormatSetting name.
        /// </value>
        public virtual string FormatSettingName
        {
            get
            {

                return _formatSetting;
            }
            set
            {
                if (_formatSetting != value && value != null)
                {
                    _formatSetting = value;
                    // Only this setter swallows exceptions thrown by LoadResources.
                    try
                    {
                        LoadResources();
                    }
                    catch
                    {

                    }

                }
            }
        }
        /// <summary>
        /// Loads the resources.
        /// </summary>
        public virtual void LoadResources()
        {
                        
        }
        /// <summary>
        /// Called when [format changed].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnFormatChanged(EventArgs e)
        {
            if (FormatChanged != null)
            {
                FormatChanged(this, e);
            }
        }
        /// <summary>
        /// Called when [format text changed].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnFormatTextChanged(EventArgs e)
        {
            if (FormatTextChanged != null)
            {
                FormatTextChanged(this, e);
            }
        }
        /// <summary>
        /// Occurs when format changed.
        /// </summary>
        public event EventHandler FormatChanged;
        /// <summary>
        /// Occurs when format text changed.
        /// </summary>
        public event EventHandler FormatTextChanged;

        #region Component Designer generated code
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            // 
            // BaseFormatUserControl
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        }
        #endregion
    }
}
