using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using C1.Design;

namespace C1.Win.C1Themes.Design
{
	/// <summary>
	/// Property editor for selecting a theme.
	/// </summary>
	public class ThemePropertyEditor : UITypeEditor
	{
		/// <summary>
		/// Gets the editor style used by the EditValue method.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Gets a value indicating whether the drop-down editor can be resized by the user.
		/// </summary>
		public override bool IsDropDownResizable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Edits the specified object's value using the editor style indicated by the <see cref="M:System.Drawing.Design.UITypeEditor.GetEditStyle"/> method.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
		/// <param name="provider">An <see cref="IServiceProvider"/> that this editor can use to obtain services.</param>
		/// <param name="value">The object to edit.</param>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a provider or an editor service the value comes back unchanged.
			if (provider == null)
				return value;

			var editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

			if (editorService == null)
				return value;

			// Project themes are registered before the editor control is made, since the list is
			// filled from the controller's themes when it is built.
			DTE dte = default(DTE);
			if (DTE.Initialize(provider, ref dte))
			{
				Project project = dte.ActiveProject;
				if (project.IsValid)
				{
					C1ThemeControllerDesigner.RegisterDesignTimeThemes(project);
				}
			}

			using (var editorControl = new ThemePropertyEditorControl())
			{
				// Only the ApplicationTheme property hides "(default)". Any other property, or no
				// descriptor, shows it.
				if ( context.PropertyDescriptor != null && context.PropertyDescriptor.Name == "ApplicationTheme")
				{
					editorControl.ShowDefaultTheme = false;
				} else
				{
					editorControl.ShowDefaultTheme = true;
				}
				editorControl.EditorService = editorService;
				// Value is set after ShowDefaultTheme because changing that rebuilds the list and
				// drops the selection.
				editorControl.Value = value as string;

				// Blocks until the drop-down closes. The result is the selected row's text, which
				// may be "(none)" or "(default)", or null when nothing is selected.
				editorService.DropDownControl(editorControl);

				return editorControl.Value;
			}
		}
	}

	/// <summary>
	/// Control that allows selection of a theme.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	[System.ComponentModel.DesignTimeVisible(false)]
	public class ThemePropertyEditorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Must be set before the drop-down is shown; OnThemesClick uses it without a null check.
		/// </summary>
		System.Windows.Forms.Design.IWindowsFormsEditorService editorService;

		/// <summary>
		/// The serivce of the control
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.Design.IWindowsFormsEditorService EditorService
		{
			get
			{
				return editorService;
			}
			set
			{
				this.editorService = value;
			}
		}

		private System.ComponentModel.IContainer components = null;
		private ThemeListBox themesList;

		/// <summary>
		/// Returns an instance of the <see cref="ThemePropertyEditorControl"/> control.
		/// </summary>
		public ThemePropertyEditorControl()
		{
			this.InitializeComponent();
		}

		void OnThemesClick(object sender, EventArgs e)
		{
			// Any click in the list closes the drop-down, and the clicked row becomes Value. A
			// header belongs to the row below it, so clicking a header picks that theme.
			this.EditorService.CloseDropDown();
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="System.ComponentModel.Component"/> and optionally releases the managed resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.themesList = new ThemeListBox();
			this.SuspendLayout();
			// 
			// tlbThemes
			// 
			this.themesList.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.themesList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.themesList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.themesList.FormattingEnabled = true;
			this.themesList.IntegralHeight = false;
			this.themesList.Location = new System.Drawing.Point(0, 0);
			this.themesList.Name = "tlbThemes";
			this.themesList.Size = new System.Drawing.Size(208, 244);
			this.themesList.TabIndex = 0;
			this.themesList.Click += new System.EventHandler(this.OnThemesClick);
			// 
			// ThemePropertyEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.themesList);
			this.Name = "ThemePropertyEditorControl";
			this.Size = new System.Drawing.Size(208, 244);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Gets or sets a value which is a current theme.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Value
		{
			get
			{
				return this.themesList.GetSelectedTheme();
			}
			set
			{
				this.themesList.SetSelectedTheme(value);
			}
		}

		/// <summary>
		/// Gets or sets whether show the Default theme in theme dropdown list or not.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowDefaultTheme
		{
			get
			{
				return this.themesList.GetShowDefaultTheme();
			}
			set
			{
				this.themesList.SetShowDefaultTheme(value);
			}
		}
	}
}
