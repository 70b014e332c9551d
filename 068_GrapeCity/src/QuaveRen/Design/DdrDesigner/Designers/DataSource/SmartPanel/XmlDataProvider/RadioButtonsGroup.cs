/*
 * Builds one radio button for each entry of the label dictionary, in enumeration order.
 * TypeChanged is raised with an entry's key whenever its button becomes checked.
 * SelectedRadioButton reads or sets the checked button by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlDataProvider
{
	internal class RadioButtonsGroup<TKey> : ItemBasePage
	{
		public RadioButtonsGroup(IServiceProvider serviceProvider, IDictionary<TKey, string> labels)
			: base(serviceProvider, "")
		{
			_labels = labels;
			InitializeComponents();
		}

		public TKey SelectedRadioButton
		{
			// If no button is checked, this returns default(TKey).
			get => _buttons.FirstOrDefault(x => x.Value.Checked).Key;
			set
			{
				// A key that is not present unchecks every button. Buttons being unchecked raise
				// CheckedChanged, but only the one becoming checked raises TypeChanged.
				foreach (var b in _buttons)
					b.Value.Checked = Equals(b.Key, value);
			}
		}

		private void InitializeComponents()
		{
			_buttons = new Dictionary<TKey, RadioButtonEx>();
			using (new SuspendLayoutTransaction(this))
			{
				foreach (var label in _labels)
				{
					var button = new RadioButtonEx(ServiceProvider) {Text = label.Value};

					button.CheckedChanged += (sender, args) =>
					{
						// Unchecking also fires CheckedChanged, so only the newly checked button
						// reports its key.
						if (((RadioButtonEx) sender).Checked)
							TypeChanged?.Invoke(label.Key);
					};
					_buttons.Add(label.Key, button);
					Controls.Add(button);
				}

				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}

		public event Action<TKey> TypeChanged;

		private readonly IDictionary<TKey, string> _labels;
		private IDictionary<TKey, RadioButtonEx> _buttons;
	}
}
