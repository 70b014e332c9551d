/*
 * Edits a component's DataElementName, an optional element label and its DataElementOutput, with
 * the output shown as radio buttons. The output is read and written through a ComponentProperty
 * looked up by name. Each button starts checked only if it matches the current value. Every
 * button's CheckedChanged event goes to one handler, which writes the value for whichever button
 * is checked. RebindComponent rebuilds all the child controls for another component.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class ElementNameAndOutputEditor : DesignerActionContainer
	{
		private ComponentProperty elementOutput;

		private RadioButtonEx autoOutputButton;
		private RadioButtonEx yesOutputButton;
		private RadioButtonEx noOutputButton;

		private RadioButtonEx contentsOnlyButton;

		private TypedValueEditor nameEditor;
		private TypedValueEditor labelEditor;

		private readonly bool hasContentsOnly;
		private readonly bool hasAuto;

		private readonly bool _hasElementLabel;

		private DataElementOutput Output
		{
			get
			{
				return (DataElementOutput)elementOutput.GetValue();
			}
			set
			{
				elementOutput.SetValue(value);
			}
		}

		/// <summary>
		/// Defaults to no ContentsOnly option, an Auto option and no element label.
		/// </summary>
		public ElementNameAndOutputEditor(IServiceProvider serviceProvider,
			object component) : this(serviceProvider, component, false, true, false)
		{
		}

		public ElementNameAndOutputEditor(IServiceProvider serviceProvider,
			object component, bool hasContentsOnlyOption, bool hasAutoOption) : this(serviceProvider, component, hasContentsOnlyOption, hasAutoOption, false)
		{
		}

		public ElementNameAndOutputEditor(IServiceProvider serviceProvider,
			object component, bool hasElementLabel) : this(serviceProvider, component, false, true, hasElementLabel)
		{
		}

		public ElementNameAndOutputEditor(IServiceProvider serviceProvider,
			object component, bool hasContentsOnlyOption, bool hasAutoOption, bool hasElementLabel)
			: base(serviceProvider)
		{
			hasContentsOnly = hasContentsOnlyOption;
			hasAuto = hasAutoOption;
			_hasElementLabel = hasElementLabel;

			InitializeComponent(component);
		}

		/// <summary>
		/// Clears the children while layout is suspended, then adds them in this order: the name
		/// editor, the optional label editor, the output label, the optional Auto button, Yes, No
		/// and the optional ContentsOnly button.
		/// </summary>
		private void InitializeComponent(object component)
		{
			elementOutput = ComponentProperty.Create(component, "DataElementOutput");

			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();
				//Element name
				nameEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.ElementName, component, "DataElementName");
				if (_hasElementLabel)
				{
					labelEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.ElementLabel, component, Constants.DataElementLabel);
				}

				//Output label
				LabelEx outputLblControl = new LabelEx(ServiceProvider, null);
				outputLblControl.Text = CommonSmartPanel.Output;

				//Auto button
				if (hasAuto)
				{
					autoOutputButton = new RadioButtonEx(ServiceProvider);
					autoOutputButton.Text = CommonSmartPanel.Auto;
					autoOutputButton.Checked = Output == DataElementOutput.Auto;
					autoOutputButton.CheckedChanged += OutputChangedHandler;
					autoOutputButton.Indentions = 1;
				}

				//Yes button
				yesOutputButton = new RadioButtonEx(ServiceProvider);
				yesOutputButton.Text = CommonSmartPanel.Yes;
				yesOutputButton.Checked = Output == DataElementOutput.Output;
				yesOutputButton.CheckedChanged += OutputChangedHandler;
				yesOutputButton.Indentions = 1;

				//No button
				noOutputButton = new RadioButtonEx(ServiceProvider);
				noOutputButton.Text = CommonSmartPanel.No;
				noOutputButton.Checked = Output == DataElementOutput.NoOutput;
				noOutputButton.CheckedChanged += OutputChangedHandler;
				noOutputButton.Indentions = 1;

				if (hasContentsOnly)
				{
					//Content only button
					contentsOnlyButton = new RadioButtonEx(ServiceProvider);
					contentsOnlyButton.Text = CommonSmartPanel.ContentsOnly;
					contentsOnlyButton.Checked = Output == DataElementOutput.ContentsOnly;
					contentsOnlyButton.CheckedChanged += OutputChangedHandler;
					contentsOnlyButton.Indentions = 1;
				}

				Controls.Add(nameEditor);
				if (_hasElementLabel)
				{
					Controls.Add(labelEditor);
				}
				Controls.Add(outputLblControl);
				if (hasAuto)
				{
					Controls.Add(autoOutputButton);
				}
				Controls.Add(yesOutputButton);
				Controls.Add(noOutputButton);
				if (hasContentsOnly)
				{
					Controls.Add(contentsOnlyButton);
				}
			}
		}

		public void RebindComponent(object component)
		{
			this.InitializeComponent(component);
		}

		private void OutputChangedHandler(object sender, EventArgs e)
		{
			// Checks Yes, No, Auto and then ContentsOnly, and the first checked button wins; the
			// null checks cover panels built without Auto or ContentsOnly, and when no button is
			// checked Output is left unchanged.
			if (yesOutputButton.Checked)
			{
				Output = DataElementOutput.Output;
			}
			else if (noOutputButton.Checked)
			{
				Output = DataElementOutput.NoOutput;
			}
			else if (autoOutputButton != null && autoOutputButton.Checked)
			{
				Output = DataElementOutput.Auto;
			}
			else if (contentsOnlyButton != null && contentsOnlyButton.Checked)
			{
				Output = DataElementOutput.ContentsOnly;
			}
		}
	}
}
