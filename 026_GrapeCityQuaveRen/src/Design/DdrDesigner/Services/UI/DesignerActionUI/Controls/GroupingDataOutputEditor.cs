/*
 * Edits a component's data output settings: element name, collection name and a yes/no output
 * choice. Each value is read and written through ComponentProperty, and RebindComponent switches
 * all three to another component. Edits raise GroupingChanged. UpdateUI sets the radio buttons
 * from the property while a counter stops their handler from writing the value back.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class GroupingDataOutputEditor : DesignerActionContainer
	{
		public event EventHandler GroupingChanged;
		private ComponentProperty elementOutput;
		private readonly TypedValueEditor elementNameEditor;
		private readonly TypedValueEditor collectionEditor;
		private readonly RadioButtonEx yesOutputButton;
		private readonly RadioButtonEx noOutputButton;

		/// <summary>
		/// Setting Output writes the property and then raises GroupingChanged.
		/// </summary>
		private DataElementOutput Output
		{
			get { return (DataElementOutput)this.elementOutput.GetValue(); }
			set
			{
				this.elementOutput.SetValue(value);
				this.OnGroupingChanged();
			}
		}

		public void RebindComponent(object component)
		{
			this.elementOutput = ComponentProperty.Create(component, "DataElementOutput");
			elementNameEditor.ComponentProperty = ComponentProperty.Create(component, "DataElementName");
			collectionEditor.ComponentProperty = ComponentProperty.Create(component, "DataCollectionName");
			this.UpdateUI();
		}

		public GroupingDataOutputEditor(IServiceProvider provider, object component) : base(provider)
		{
			this.elementOutput = ComponentProperty.Create(component, "DataElementOutput");

			using (new GrapeCity.QuaveRen.Design.Controls.SuspendLayoutTransaction(this, true))
			{
				this.elementNameEditor = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.ElementName,
					component,
					"DataElementName");
				this.elementNameEditor.ValueChanged += OnValueChanged;

				this.collectionEditor = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Collection,
					component,
					"DataCollectionName");
				this.collectionEditor.ValueChanged += OnValueChanged;

				LabelEx lblOutputType = new LabelEx(ServiceProvider, null);
				lblOutputType.Text = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Output;

				this.yesOutputButton = new RadioButtonEx(ServiceProvider);
				this.yesOutputButton.Text = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Yes;
				// Checked is set before the handler is attached, so nothing is written here.
				// noOutputButton gets its state from UpdateUI at the end of the constructor.
				this.yesOutputButton.Checked = this.Output == DataElementOutput.Output;
				this.yesOutputButton.CheckedChanged += this.OutputChangedHandler;
				this.yesOutputButton.Indentions = 1;

				this.noOutputButton = new RadioButtonEx(ServiceProvider);
				this.noOutputButton.Text = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.No;
				this.noOutputButton.CheckedChanged += this.OutputChangedHandler;
				this.noOutputButton.Indentions = 1;

				//Populate the panel
				this.Controls.Add(elementNameEditor);
				this.Controls.Add(collectionEditor);
				this.Controls.Add(lblOutputType);
				this.Controls.Add(this.yesOutputButton);
				this.Controls.Add(this.noOutputButton);
			}

			this.UpdateUI();
		}

		#region Private Methods

		private void OnValueChanged(object sender, EventArgs e)
		{
			this.OnGroupingChanged();
		}

		private void OnGroupingChanged()
		{
			if (GroupingChanged != null)
				GroupingChanged(this, new EventArgs());
		}

		/// <summary>
		/// When neither button is checked, the property is left unchanged.
		/// </summary>
		private void OutputChangedHandler(object sender, EventArgs e)
		{
			if (_suppressOutputChangedEvent > 0) return;

			if (yesOutputButton.Checked)
			{
				this.Output = DataElementOutput.Output;
			}
			else if (noOutputButton.Checked)
			{
				this.Output = DataElementOutput.NoOutput;
			}
		}

		/// <summary>
		/// Nonzero only while UpdateUI is setting the buttons.
		/// </summary>
		private int _suppressOutputChangedEvent;

		/// <summary>
		/// Example: Output is NoOutput, so yes is unchecked and no is checked. Any value other than
		/// Output or NoOutput leaves both unchecked.
		/// </summary>
		private void UpdateUI()
		{
			++_suppressOutputChangedEvent;
			try
			{
				yesOutputButton.Checked = this.Output == DataElementOutput.Output;
				noOutputButton.Checked = this.Output == DataElementOutput.NoOutput;
			}
			finally
			{
				--_suppressOutputChangedEvent;
			}
		}
		#endregion
	}
}
