using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Creates the edit control of a <see cref="TypedValueEditor"/> from its property (written from its callers):
	/// a check box for a plain boolean, a drop-down that opens the property's type editor when it has one with
	/// an edit style, a combo box of the converter's standard values when it offers them, else a text box.
	/// Each control hands what the user entered to the presenter, which converts and writes it.
	/// </summary>
	internal static class TypedValueEditControlFactory
	{
		public static IEditControlView CreateControl(IPresenter presenter, ITypeDescriptorContext context, ComponentProperty property, string label)
		{
			var serviceProvider = presenter.GetServiceProvider();
			IEditControlView view;
			if (property.PropertyType == typeof(bool))
				view = new CheckBoxControl(presenter, serviceProvider);
			else if (property.UITypeEditor != null && property.UITypeEditor.GetEditStyle(context) != UITypeEditorEditStyle.None)
				view = new UIEditorComboBoxControl(presenter, serviceProvider);
			else if (presenter.GetStandardValuesSupported())
				view = new ComboBoxControl(presenter, serviceProvider);
			else
				view = new TextBoxControl(presenter, serviceProvider);
			view.Control.AccessibleName = label;
			return view;
		}

		/// <summary>Hands the entered value to the presenter and shows what it kept (its converted or restored value).</summary>
		private static void Commit(IPresenter presenter, IEditControlView view)
		{
			object value = view.DisplayedUIValue;
			bool errorOccured;
			presenter.SetValueFromUI(view, ref value, out errorOccured);
			view.SetErrorState(errorOccured);
			if (!errorOccured && value != null)
			{
				var shown = presenter.ConvertToSafely(value, view.DisplayedUIValueType);
				if (shown != null && shown.GetType() == view.DisplayedUIValueType && !Equals(shown, view.DisplayedUIValue))
					view.DisplayedUIValue = shown;
			}
		}

		internal sealed class TextBoxControl : TextBoxEx, IEditControlView
		{
			private readonly IPresenter _presenter;
			private Color _foreColor;

			public TextBoxControl(IPresenter presenter, IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
				_presenter = presenter;
				_foreColor = ForeColor;
			}

			public object DisplayedUIValue
			{
				get { return Text; }
				set { Text = value as string ?? string.Empty; }
			}

			public Type DisplayedUIValueType => typeof(string);

			Control IEditControlView.Control => this;

			public int DesiredHeight => PreferredHeight;

			public void SetErrorState(bool errorOccured)
			{
				ForeColor = errorOccured ? Color.Red : _foreColor;
			}

			protected override void OnValidated(EventArgs e)
			{
				base.OnValidated(e);
				if (Modified)
				{
					Modified = false;
					Commit(_presenter, this);
				}
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				base.OnKeyDown(e);
				if (e.KeyCode == Keys.Enter && !Multiline && Modified)
				{
					Modified = false;
					Commit(_presenter, this);
					e.Handled = true;
				}
			}
		}

		internal class CheckBoxControl : CheckBoxEx, IEditControlView
		{
			private readonly IPresenter _presenter;
			private bool _settingValue;

			public CheckBoxControl(IPresenter presenter, IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
				_presenter = presenter;
			}

			public object DisplayedUIValue
			{
				get { return Checked; }
				set
				{
					_settingValue = true;
					try
					{
						Checked = value is bool && (bool)value;
					}
					finally
					{
						_settingValue = false;
					}
				}
			}

			public Type DisplayedUIValueType => typeof(bool);

			Control IEditControlView.Control => this;

			public int DesiredHeight => PreferredSize.Height;

			public void SetErrorState(bool errorOccured)
			{
			}

			protected override void OnCheckedChanged(EventArgs e)
			{
				base.OnCheckedChanged(e);
				if (!_settingValue)
					Commit(_presenter, this);
			}
		}

		internal class ComboBoxControl : ComboBoxEx, IEditControlView
		{
			protected readonly IPresenter Presenter;
			private bool _settingValue;
			private Color _foreColor;

			public ComboBoxControl(IPresenter presenter, IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
				Presenter = presenter;
				_foreColor = ForeColor;
				PopulateCombo();
			}

			/// <summary>Fills the list with the converter's standard values; an exclusive list cannot be typed into.</summary>
			public void PopulateCombo()
			{
				var text = Text;
				Items.Clear();
				DropDownStyle = Presenter.GetStandardValuesExclusive() ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
				if (Presenter.GetStandardValuesSupported())
				{
					var values = Presenter.GetStandardValues();
					if (values != null)
					{
						foreach (var value in values)
						{
							var shown = Presenter.ConvertToSafely(value, typeof(string));
							if (shown != null)
								Items.Add(shown);
						}
					}
				}
				DisplayedUIValue = text;
			}

			public object DisplayedUIValue
			{
				get { return Text; }
				set
				{
					_settingValue = true;
					try
					{
						var text = value as string ?? string.Empty;
						var index = FindStringExact(text);
						if (index >= 0)
							SelectedIndex = index;
						else if (DropDownStyle != ComboBoxStyle.DropDownList)
							Text = text;
					}
					finally
					{
						_settingValue = false;
					}
				}
			}

			public Type DisplayedUIValueType => typeof(string);

			Control IEditControlView.Control => this;

			public int DesiredHeight => PreferredHeight;

			public void SetErrorState(bool errorOccured)
			{
				ForeColor = errorOccured ? Color.Red : _foreColor;
			}

			protected override void OnSelectionChangeCommitted(EventArgs e)
			{
				base.OnSelectionChangeCommitted(e);
				if (!_settingValue && SelectedItem != null)
				{
					_settingValue = true;
					try
					{
						Text = SelectedItem.ToString();
					}
					finally
					{
						_settingValue = false;
					}
					Commit(Presenter, this);
				}
			}

			protected override void OnValidated(EventArgs e)
			{
				base.OnValidated(e);
				if (DropDownStyle != ComboBoxStyle.DropDownList)
					Commit(Presenter, this);
			}
		}

		/// <summary>
		/// A drop-down whose arrow opens the property's type editor (a drop-down or a dialog) in place of a list.
		/// </summary>
		internal sealed class UIEditorComboBoxControl : ComboBoxControl
		{
			public UIEditorComboBoxControl(IPresenter presenter, IServiceProvider serviceProvider)
				: base(presenter, serviceProvider)
			{
				DropDownHeight = 1;
			}

			protected override void OnDropDown(EventArgs e)
			{
				base.OnDropDown(e);
				BeginInvoke(new Action(EditInTypeEditor));
			}

			private void EditInTypeEditor()
			{
				DroppedDown = false;
				var serviceProvider = new ServiceContainer(Presenter.GetServiceProvider());
				serviceProvider.AddService(typeof(IWindowsFormsEditorService), new EditorService(this));
				string errorMessage;
				var current = Presenter.ConvertFromSafely(Text, out errorMessage);
				object value = Presenter.UITypeEditorEditValue(serviceProvider, current);
				if (value == null || Equals(value, current))
					return;
				bool errorOccured;
				Presenter.SetValueFromUI(this, ref value, out errorOccured);
				SetErrorState(errorOccured);
				var shown = Presenter.ConvertToSafely(value, typeof(string)) as string;
				if (shown != null)
					DisplayedUIValue = shown;
			}

			/// <summary>Shows a type editor's drop-down control under its owner, or its dialog over the owner's form.</summary>
			internal sealed class EditorService : IWindowsFormsEditorService
			{
				private readonly Control _owner;
				private ToolStripDropDown _dropDown;

				public EditorService(Control owner)
				{
					_owner = owner;
				}

				public void DropDownControl(Control control)
				{
					var host = new ToolStripControlHost(control) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty, Size = control.Size };
					var closed = false;
					using (_dropDown = new ToolStripDropDown { Padding = Padding.Empty })
					{
						_dropDown.Items.Add(host);
						_dropDown.Closed += (sender, args) => closed = true;
						_dropDown.Show(_owner, new Point(0, _owner.Height));
						// The editor reads its result after this returns, so the drop-down runs modally.
						while (!closed)
						{
							Application.DoEvents();
							System.Threading.Thread.Sleep(1);
						}
						_dropDown.Items.Remove(host);
						host.Control.Parent = null;
					}
					_dropDown = null;
				}

				public void CloseDropDown()
				{
					_dropDown?.Close();
				}

				public DialogResult ShowDialog(Form dialog)
				{
					return dialog.ShowDialog(_owner.FindForm());
				}
			}
		}
	}
}
