/*
 * Builds one radio button per label entry, in the dictionary's enumeration order. It reports the
 * key of whichever button becomes checked through TypeChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlDataProvider
{
	internal class RadioButtonsGroup<TKey> : ItemBasePage
	{

		private readonly IDictionary<TKey, string> _labels;
		public event Action<TKey> TypeChanged;
		private IDictionary<TKey, RadioButtonEx> _buttons;
		public RadioButtonsGroup(IServiceProvider serviceProvider, IDictionary<TKey, string> labels) : base(serviceProvider, "")
		{
			_labels = labels;
			InitializeComponents();
		}

		public TKey SelectedRadioButton
		{
			// With no button checked, FirstOrDefault yields a default pair, so the getter returns
			// default(TKey). Setting a key that is not in the dictionary unchecks every button.
			get { return _buttons.FirstOrDefault(x => x.Value.Checked).Key; }
			set
			{
				foreach (var tagButton in _buttons)
				{
					tagButton.Value.Checked = Equals(tagButton.Key, value);
				}
			}
		}

		private void InitializeComponents()
		{
			_buttons = new Dictionary<TKey, RadioButtonEx>();
			using (new SuspendLayoutTransaction(this))
			{
				foreach (var label in _labels)
				{
					var radioButton = new RadioButtonEx(ServiceProvider)
					{
						Text = label.Value,
					};
					// Only the button turning on fires TypeChanged, so a switch between buttons
					// reports the new key once, including a switch made through
					// SelectedRadioButton. Each loop iteration captures its own label.
					radioButton.CheckedChanged += (sender, args) =>
					{
						if ((sender as RadioButtonEx).Checked)
							TypeChanged?.Invoke(label.Key);
					};
					_buttons.Add(label.Key, radioButton);
					Controls.Add(radioButton);
				}
				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}
	}
}
