using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	/// <summary>
	/// A checked list of the members of a flag enum: checking a member adds its bits to
	/// <see cref="EnumValue"/>, unchecking takes them away, and a zero member stands for no flags.
	/// </summary>
	[ToolboxItem(false)]
	internal class FlagCheckedListBox : CheckedListBox
	{
		private Type _enumType;
		private bool _settingChecks;

		public FlagCheckedListBox()
		{
			CheckOnClick = true;
		}

		/// <summary>
		/// Gets or sets the resources that give the members' captions, under the keys
		/// "Desc_{enum type}_{member}"; a member without one shows its name.
		/// </summary>
		public ResourceManager ResourceManager { get; set; }

		/// <summary>
		/// Gets or sets the edited value; setting it lists the members of its enum type.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Enum EnumValue
		{
			get { return _enumType == null ? null : (Enum)Enum.ToObject(_enumType, CheckedValue()); }
			set
			{
				Items.Clear();
				_enumType = value == null ? null : value.GetType();
				if (_enumType == null)
					return;
				foreach (var name in Enum.GetNames(_enumType))
				{
					var member = Convert.ToInt32(Enum.Parse(_enumType, name));
					Items.Add(new FlagCheckedListBoxItem(member, Caption(name)));
				}
				SetChecks(Convert.ToInt32(value));
			}
		}

		protected override void OnItemCheck(ItemCheckEventArgs e)
		{
			base.OnItemCheck(e);
			if (_settingChecks)
				return;
			var item = (FlagCheckedListBoxItem)Items[e.Index];
			var value = CheckedValue();
			if (e.NewValue == CheckState.Unchecked)
				value &= ~item.Value;
			else
				value = item.Value == 0 ? 0 : value | item.Value;
			// The other items follow once this check is done.
			BeginInvokeIfCreated(() => SetChecks(value));
		}

		private void BeginInvokeIfCreated(Action action)
		{
			if (IsHandleCreated)
				BeginInvoke(action);
			else
				action();
		}

		private int CheckedValue()
		{
			var value = 0;
			for (var i = 0; i < Items.Count; i++)
				if (GetItemChecked(i))
					value |= ((FlagCheckedListBoxItem)Items[i]).Value;
			return value;
		}

		private void SetChecks(int value)
		{
			_settingChecks = true;
			try
			{
				for (var i = 0; i < Items.Count; i++)
				{
					var item = (FlagCheckedListBoxItem)Items[i];
					SetItemChecked(i, item.Value == 0 ? value == 0 : (value & item.Value) == item.Value);
				}
			}
			finally
			{
				_settingChecks = false;
			}
		}

		private string Caption(string name)
		{
			var caption = ResourceManager == null ? null : ResourceManager.GetString("Desc_" + _enumType.Name + "_" + name);
			return string.IsNullOrEmpty(caption) ? name : caption;
		}
	}
}
