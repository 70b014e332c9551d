using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Web.Internal
{
	/// <summary>
	/// Checked list that keeps its checks consistent with a combined integer flag value.
	/// </summary>
	[ToolboxItem(false)]
	internal class FlagsCheckedListBox : CheckedListBox
	{
		private readonly Container components;
		private bool internalEvents;
		private Type _enumType;
		private Enum _enumValue;

		public FlagsCheckedListBox()
		{
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.components?.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.CheckOnClick = true;
		}

		public FlagItem Add(int v, string c)
		{
			var item = new FlagItem(v, c);
			this.Items.Add(item);
			return item;
		}

		public FlagItem Add(FlagItem item)
		{
			this.Items.Add(item);
			return item;
		}

		protected override void OnItemCheck(ItemCheckEventArgs e)
		{
			base.OnItemCheck(e);
			// Set while checks are being applied from code, so those changes do not recompute the
			// value again.
			if (this.internalEvents)
			{
				return;
			}
			var composite = this.Items[e.Index] as FlagItem;
			this.UpdateCompositeItem(composite, e.NewValue);
		}

		/// <summary>
		/// A zero item is checked only when the whole value is 0; any other item is checked only
		/// when all of its bits are set, so a combined item such as All (0x1fff) shows checked only
		/// when every format is on.
		/// </summary>
		protected void SetCheckedFromValue(int value)
		{
			//Suspend internal events so new events will not be fired
			this.internalEvents = true;
			//loop through checkbox list and match bit to checkbox
			for (var i = 0; i < this.Items.Count; i++)
			{
				if (this.Items[i] is FlagItem composite)
				{
					if (composite.Value == 0)
					{ //quick way to eliminate 0 from groups with other options
						this.SetItemChecked(i, value == 0);
					}
					else if (((composite.Value & value) == composite.Value) && (composite.Value != 0))
					{ //requires that all flags are on (value of option is subset of entire value)
						this.SetItemChecked(i, true);
					}
					else
					{
						this.SetItemChecked(i, false);
					}
				}
			}
			this.internalEvents = false;
		}

		protected void UpdateCompositeItem(FlagItem composite, CheckState cs)
		{
			// Choosing a zero item first clears every check, so the sum below starts from nothing.
			if (composite.Value == 0)
			{
				this.SetCheckedFromValue(0);
			}

			int checkedValue = 0;
			//sum all the checked values
			for (var i = 0; i < this.Items.Count; i++)
			{
				if (this.Items[i] is FlagItem comp)
				{
					if (this.GetItemChecked(i))
					{
						checkedValue |= comp.Value;
					}
				}
			}
			// The item's check has not changed yet when ItemCheck fires, so its bits are applied
			// here from the new state.
			if (cs == CheckState.Unchecked)
			{ //if previously checked turn off
				checkedValue &= ~composite.Value;
			}
			else
			{ //if previously unchecked turn on
				checkedValue |= composite.Value;
			}
			this.SetCheckedFromValue(checkedValue);
		}

		public int GetCurrentValue()
		{
			int i = 0;
			//sum all the checked values
			for (var j = 0; j < this.Items.Count; j++)
			{
				if (this.Items[j] is FlagItem comp)
				{
					if (this.GetItemChecked(j))
					{
						i |= comp.Value;
					}
				}
			}
			return i;
		}

		/// <summary>
		/// Sets the checked or unchecked status of the list items when the enumeration is set or changed
		/// </summary>
		private void SetCheckState()
		{
			int value = (int)Convert.ChangeType(this._enumValue, typeof(int));
			this.SetCheckedFromValue(value);
		}

		private void AddEnumEntries()
		{
			var names = Enum.GetNames(this._enumType);
			foreach (var name in names)
			{
				var value = (int)Convert.ChangeType(Enum.Parse(this._enumType, name), typeof(int));
				this.Add(value, name);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Enum EnumValue
		{
			// Requires EnumValue to have been set once; the enum type is only known after that.
			get => (Enum)Enum.ToObject(this._enumType, this.GetCurrentValue());
			set
			{
				// Items are rebuilt each time, so the list always matches the type of the latest
				// value.
				this.Items.Clear();
				this._enumValue = value;
				this._enumType = value.GetType();
				this.AddEnumEntries();
				this.SetCheckState();
			}
		}
	}
}
