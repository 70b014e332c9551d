/*
 * Lays out a parameter editor as a prompt label, an optional null check box and a content panel,
 * and binds them to a ParameterViewModel. The constructor wires the prompt's resize handler and
 * then calls BindToModel. BindToModel binds enabled state, validation errors and the null flag,
 * and gets the subclass editor through BindContentControls. Every binding goes into one
 * disposables collection that is disposed when the control raises Disposed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;

using System.Diagnostics.CodeAnalysis;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Properties;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
	internal class ParameterControlBase : UserControl
	{
		public const int MULTILINE_HEIGHT = 100;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblPrompt;
		private System.Windows.Forms.CheckBox cbNull;
		private System.Windows.Forms.Panel contentPanel;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.Panel outerPanel;

		private readonly DisposablesCollection _disposables = new DisposablesCollection();

		/// <summary>
		/// Creates new ParameterControlBase
		/// </summary>
		public ParameterControlBase(ParameterViewModel model)
		{
			InitializeComponent();
			lblPrompt.SizeChanged += LblPromptOnSizeChanged;
			Disposed += OnDisposed;
			_disposables.Add(() => Disposed -= OnDisposed);
			_disposables.Add(() => lblPrompt.SizeChanged -= LblPromptOnSizeChanged);
			LblPromptOnSizeChanged(null, EventArgs.Empty);

			// This runs last so the prompt, check box and handlers exist before a subclass
			// override of BindContentControls is called from here.
			BindToModel(model);
		}

		private void OnDisposed(object sender, EventArgs args)
		{
			_disposables.Dispose();
		}

		private void LblPromptOnSizeChanged(object sender, EventArgs args)
		{
            SuspendLayout();
            // The control is exactly as tall as the prompt plus the content: a 15 pixel prompt
            // over a 118 pixel panel gives 133.
            Height = (contentPanel.Height + lblPrompt.Height);
            ResumeLayout(false);
        }

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Caps the prompt at the control's own size so a long prompt cannot grow past it.
			lblPrompt.MaximumSize = Size;
		}

		private void BindToModel(ParameterViewModel model)
		{
			// Kept so the control can later grow by however much adding the editor changed the
			// content panel's height.
			int contentPanelHeight = contentPanel.Height;
			lblPrompt.Text = model.Prompt;
			cbNull.Visible = model.Nullable;
			SuspendLayout();

			_disposables.Add(model.Bind(m => m.Enabled, this, (me, v) => me.Enabled = v));
			_disposables.Add(model.Bind(m => m.ValueEnabled, contentPanel, (panel, b) => panel.Enabled = b));
			_disposables.Add(model.Bind(m => m.ErrorType, errorProvider, (provider, err) =>
			{
				var error = string.Empty;
				// A null or unmatched error leaves the text empty, which clears the error icon.
				if (err != null)
				{
					switch (err)
					{
						case ParameterViewModelErrorType.ValueRequired:
							error = CommonViewerResource.ValidationError_ValueRequired;
							break;
						case ParameterViewModelErrorType.InvalidValue:
							error = CommonViewerResource.ValidationError_InvalidParameterValue;
							break;
						case ParameterViewModelErrorType.Custom:
							error = model.ExtendedInfo;
							break;
					}
				}
				provider.SetError(contentPanel, error);
			}));
			_disposables.Add(BindContentControls(model, contentPanel));

			if (model.Nullable)
			{
				_disposables.Add(model.TwoWayBind(cbNull, m => m.IsValueNull,
					(m, v) =>
					{
						// A DateTime parameter gets the current time as its value before its null
						// flag changes.
						if (m.ParameterType == ReportParameterType.DateTime)
							m.Value = DateTime.Now;

						m.IsValueNull = v;
					},
					new CheckBoxAdapter(cbNull)));
			}

			// Sizes the outer panel to the lowest bottom edge among the editor controls just
			// added.
			int contentPanelBottom = 0;
			foreach (Control control in contentPanel.Controls)
				contentPanelBottom = Math.Max(contentPanelBottom, control.Bottom);

			outerPanel.Height = contentPanelBottom;

			// Adds the content panel's change in height, so a panel that went from 20 to 118
			// pixels adds 98.
			Height += contentPanel.Height - contentPanelHeight;

			ResumeLayout(false);
		}

		protected virtual IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
		{
			throw new NotImplementedException("You must implement this method.");
		}

		protected void ChangeContentPanelHeight(int height)
		{
			SuspendLayout();
			// A positive value grows the control and the outer panel by the same amount, and a
			// negative value shrinks both.
			Height += height;
			outerPanel.Height += height;
			ResumeLayout(false);
		}

		internal Panel ContentPanel => contentPanel;

		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "disposing", Justification = "Reviewed.")]
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
		{
			components.Dispose();
		}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterControlBase));
            this.lblPrompt = new System.Windows.Forms.Label();
            this.cbNull = new System.Windows.Forms.CheckBox();
            this.contentPanel = new System.Windows.Forms.Panel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.outerPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.outerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            resources.ApplyResources(this.lblPrompt, "lblPrompt");
            this.lblPrompt.Name = "lblPrompt";
            // 
            // cbNull
            // 
            resources.ApplyResources(this.cbNull, "cbNull");
            this.cbNull.Name = "cbNull";
            this.cbNull.UseVisualStyleBackColor = true;
            // 
            // contentPanel
            // 
            resources.ApplyResources(this.contentPanel, "contentPanel");
            this.contentPanel.Name = "contentPanel";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // outerPanel
            // 
            this.outerPanel.Controls.Add(this.contentPanel);
            resources.ApplyResources(this.outerPanel, "outerPanel");
            this.outerPanel.Name = "outerPanel";
            // 
            // ParameterControlBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.outerPanel);
            this.Controls.Add(this.cbNull);
            this.Controls.Add(this.lblPrompt);
            this.Name = "ParameterControlBase";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.outerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
	}
}
