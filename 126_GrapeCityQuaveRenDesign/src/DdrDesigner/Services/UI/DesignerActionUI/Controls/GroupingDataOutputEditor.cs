/*
 * Edits a grouping's data element name, data collection name and data element output through two
 * typed-value editors and a Yes/No radio pair. An edit in either editor raises GroupingChanged
 * directly. Checking a radio button writes DataElementOutput through a ComponentProperty created
 * by property name, and that write raises GroupingChanged too. UpdateUI pushes the stored output
 * value into the radio buttons while a counter keeps their handler from writing the value back.
 * RebindComponent points all three properties at another component and then resyncs the buttons.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Picker;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Windows.Forms;
using LabelEx = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx;
using RadioButtonEx = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.RadioButtonEx;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	// output element controls for grouping on Design Smart Panel
	internal class GroupingDataOutputEditor : DesignerActionContainer
	{
		/// <summary>
		/// Not readonly because RebindComponent replaces it to point at a different component.
		/// </summary>
		private ComponentProperty elementOutput;
		private readonly TypedValueEditor elementNameEditor;
		private readonly TypedValueEditor collectionEditor;
		private readonly RadioButtonEx yesOutputButton;
		private readonly RadioButtonEx noOutputButton;
		// _suppressOutputChangedEvent > 0 indicates the OutputChangedHandler could be ignored
		private int _suppressOutputChangedEvent;

		public event EventHandler GroupingChanged;

		/// <summary>
		/// The setter writes the value first and then raises GroupingChanged, so every assignment
		/// through this property notifies listeners.
		/// </summary>
		private DataElementOutput Output
		{
			get
			{
				return (DataElementOutput)elementOutput.GetValue();
			}
			set
			{
				elementOutput.SetValue(value);
				OnGroupingChanged();
			}
		}

		/// <summary>
		/// UpdateUI runs last so that the radio buttons show the new component's value without that
		/// change being written back to it.
		/// </summary>
		public void RebindComponent(object component)
		{
			elementOutput = ComponentProperty.Create(component, "DataElementOutput");
			elementNameEditor.ComponentProperty = ComponentProperty.Create(component, nameof(GrapeCity.QuaveRen.PageReportModel.Grouping.DataElementName));
			collectionEditor.ComponentProperty = ComponentProperty.Create(component, nameof(GrapeCity.QuaveRen.PageReportModel.Grouping.DataCollectionName));
			UpdateUI();
		}

		public GroupingDataOutputEditor(IServiceProvider provider, object component)
			: base(provider)
		{
			// This assignment has to come before the radio buttons are created, because the Yes
			// button's initializer reads Output.
			elementOutput = ComponentProperty.Create(component, "DataElementOutput");
			using (new SuspendLayoutTransaction(this, true))
			{
				elementNameEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.ElementName, component, nameof(GrapeCity.QuaveRen.PageReportModel.Grouping.DataElementName));
				elementNameEditor.ValueChanged += new EventHandler(OnValueChanged);

				collectionEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Collection, component, nameof(GrapeCity.QuaveRen.PageReportModel.Grouping.DataCollectionName));
				collectionEditor.ValueChanged += new EventHandler(OnValueChanged);

				var outputLabel = new LabelEx(ServiceProvider, null)
				{
					Text = CommonSmartPanel.Output
				};

				// The handler is attached after the initializer sets Checked, so this initial
				// state does not trigger a write.
				yesOutputButton = new RadioButtonEx(ServiceProvider) { Text = CommonSmartPanel.Yes, Checked = Output == DataElementOutput.Output };
				yesOutputButton.CheckedChanged += new EventHandler(OutputChangedHandler);
				yesOutputButton.Indentions = 1;

				noOutputButton = new RadioButtonEx(ServiceProvider) { Text = CommonSmartPanel.No };
				noOutputButton.CheckedChanged += new EventHandler(OutputChangedHandler);
				noOutputButton.Indentions = 1;

				Controls.Add(elementNameEditor);
				Controls.Add(collectionEditor);
				Controls.Add(outputLabel);
				Controls.Add(yesOutputButton);
				Controls.Add(noOutputButton);
			}
			// Sets both radio buttons from the current value. The No button is first set here,
			// since its initializer leaves it unchecked.
			UpdateUI();
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			OnGroupingChanged();
		}

		private void OnGroupingChanged()
		{
			GroupingChanged?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Yes is tested first. If neither button is checked, nothing is written, which covers the
		/// moment one button has been unchecked and the other is not yet checked.
		/// </summary>
		private void OutputChangedHandler(object sender, EventArgs e)
		{
			if (_suppressOutputChangedEvent > 0)
				return;
			if (yesOutputButton.Checked)
			{
				Output = DataElementOutput.Output;
				return;
			}

			if (noOutputButton.Checked)
			{
				Output = DataElementOutput.NoOutput;
			}
		}

		private void UpdateUI()
		{
			// The counter is decremented in finally, so an exception cannot leave the handler
			// suppressed. For any output value other than Output or NoOutput, both buttons end up
			// unchecked.
			_suppressOutputChangedEvent++;
			try
			{
				yesOutputButton.Checked = Output == DataElementOutput.Output;
				noOutputButton.Checked = Output == DataElementOutput.NoOutput;
			}
			finally
			{
				_suppressOutputChangedEvent--;
			}
		}
	}
}
