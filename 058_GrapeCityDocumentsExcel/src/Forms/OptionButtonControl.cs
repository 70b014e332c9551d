/*
 * Option button whose checked state lives in ControlState.Anchor, mirrored to VML Opacity. Group
 * behaviour, such as the linked cell, button position and the single checked button, goes through
 * an OptionButtonGroup obtained from the collection layout. Moving the button removes it from the
 * layout, moves it to the end of the collection and places it again. After the common import, four
 * same-named import methods read shading, the Collection flag, the linked cell and the checked
 * state from layout strings.
 */
namespace GrapeCity.Documents.Excel.Forms
{
	internal class OptionButtonControl : ContentFormControlBase<OptionButtonControl, IOptionButton>, IOptionButton, IControl<IOptionButton>, IControl, IContentControl, ICellLinkControl<bool>, ICellLinkControl
	{
		private IGroupBox groupBox;

		public bool Display3DShading
		{
			get
			{
				return FormCellLinkHelper.IsShadingDisabled(Context);
			}
			set
			{
				FormCellLinkHelper.SetSelectionState(Context, value, false);
			}
		}

		public IRange LinkedCell
		{
			get
			{
				// The linked cell belongs to the group. Setting it writes the group's current
				// selection into the cell straight away.
				return base.Collection.Layout.GetOrCreateGroup(this).LinkedCell;
			}
			set
			{
				OptionButtonGroup group = base.Collection.Layout.GetOrCreateGroup(this);
				group.LinkedCell = value;
				group.WriteSelectedIndexToCell();
			}
		}

		/// <summary>
		/// 1-based, so the first button in its group gives 1.
		/// </summary>
		public int ButtonIndex => base.Collection.Layout.GetOrCreateGroup(this).IndexOfButton(this) + 1;

		/// <summary>
		/// 获取或设置选项按钮的值。
		/// </summary>
		public bool Value
		{
			get
			{
				// The group is refreshed from the linked cell first, so Value reflects edits made
				// to that cell. CheckedValue reads the stored state only.
				base.Collection.Layout.GetOrCreateGroup(this).RefreshFromCell();
				return CheckedValue;
			}
			set
			{
				ApplyValue(value);
			}
		}

		public bool CheckedValue
		{
			get
			{
				switch (Context.ControlState.Anchor)
				{
				case CheckState.Unchecked:
					return false;
				case CheckState.Checked:
					return true;
				// Any state other than Checked reads as false.
				default:
					return false;
				}
			}
			set
			{
				if (value)
				{
					Context.ControlState.Anchor = CheckState.Checked;
					Context.VmlShape.ClientInfo.Opacity = 1;
				}
				else
				{
					Context.ControlState.Anchor = CheckState.Unchecked;
					Context.VmlShape.ClientInfo.Opacity = 0;
				}
			}
		}

		private void ApplyValue(bool isChecked)
		{
			OptionButtonGroup group = base.Collection.Layout.GetOrCreateGroup(this);
			group.SetChecked(this, isChecked);
			IRange linked = group.LinkedCell;
			if (linked != null)
			{
				int num = group.SelectedIndex;
				// The 0-based SelectedIndex is written 1-based, so a SelectedIndex of 2 stores
				// 3.0. Nothing is written without a linked cell.
				linked.Value = num + 1.0;
			}
		}

		public override FormControlType FormControlType => FormControlType.OptionButton;

		/// <summary>
		/// This bool property hides the inherited collection inside the class, which is why other
		/// members use base.Collection. Setting it writes RowOffset 1 or null and VML Italic.
		/// </summary>
		public bool Collection
		{
			get
			{
				return Context.VmlShape.ClientInfo.Italic;
			}
			set
			{
				Context.ControlState.RowOffset = (value ? new int?(1) : null);
				Context.VmlShape.ClientInfo.Italic = value;
			}
		}

		public bool IsChecked
		{
			get
			{
				return Value;
			}
			set
			{
				Value = value;
			}
		}

		public IGroupBox GroupBox
		{
			get
			{
				return groupBox;
			}
			set
			{
				groupBox = value;
			}
		}

		protected override OptionButtonControl MoveTo(double left, double top)
		{
			base.Collection.Layout.RemoveButton(this);
			OptionButtonControl result = base.MoveTo(left, top);
			base.Collection.MoveToEnd(this);
			base.Collection.Layout.PlaceButton(this, true, true);
			return result;
		}

		public override ControlBuilderBase CreateAdapter()
		{
			return new OptionButtonFactory(base.Culture);
		}

		public override void ImportProperties(ControlImportContext context)
		{
			// These calls run after the base versions inside base.ImportProperties. They read
			// Text18 into shading, Text15 into Collection, Text04 into the linked cell and Text16
			// into the checked state.
			base.ImportProperties(context);
			this.ImportLocked(context);
			ImportVisible(context);
			this.ImportPlacement(context);
			this.ImportPrintObject(context);
		}

		public void ImportLocked(ControlImportContext context)
		{
			string shading = context.Properties.Layout?.Text18;
			if (string.IsNullOrEmpty(shading))
			{
				// An empty value turns shading on, "0" turns it on and any other integer turns it
				// off.
				Display3DShading = true;
			}
			else if (!int.TryParse(shading, out var result))
			{
				context.AddTypeError("Display3DShading", "Int32");
			}
			else
			{
				Display3DShading = result == 0;
			}
		}

		public void ImportPlacement(ControlImportContext context)
		{
			string linkedCell = context.Properties.Layout?.Text04;
			if (string.IsNullOrEmpty(linkedCell))
			{
				return;
			}
			IRange range = FormCellLinkHelper.ResolveRangeReference(linkedCell, base.Collection);
			if (range == null)
			{
				// A reference that ResolveRangeReference cannot resolve against this collection
				// logs an error and leaves the link unchanged.
				context.AddImportError("LinkedCell", "Range reference has unrecognizable format.");
			}
			else
			{
				FormCellLinkHelper.SetLinkedRange(Context, range, base.Collection.Worksheet);
			}
		}

		public void ImportPrintObject(ControlImportContext context)
		{
			string state = context.Properties.Layout?.Text16;
			if (string.IsNullOrEmpty(state))
			{
				return;
			}
			switch (state)
			{
			case "Unchecked":
				// Only "Unchecked" and "Checked" are accepted, case-sensitive. This sets the raw
				// state without updating the group or the linked cell.
				CheckedValue = false;
				break;
			case "Checked":
				CheckedValue = true;
				break;
			default:
				context.AddImportError("IsChecked", "Allowed values are Null,Empty,'Unchecked','Checked'");
				break;
			}
		}

		public void ImportVisible(ControlImportContext context)
		{
			string firstButton = context.Properties.Layout?.Text15;
			if (string.IsNullOrEmpty(firstButton))
			{
				// An empty value clears the flag, and any nonzero integer sets it.
				Collection = false;
				return;
			}
			if (!int.TryParse(firstButton, out var result))
			{
				context.AddTypeError("FirstButton", "Int32");
				return;
			}
			Collection = result != 0;
		}
	}
}
