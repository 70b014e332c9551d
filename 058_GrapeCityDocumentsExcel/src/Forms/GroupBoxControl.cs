/*
 * Group box control. Moving it takes it out of the collection layout and puts it back at the new
 * position. After the common import, its 3D shading is read from the Text18 layout string.
 */
namespace GrapeCity.Documents.Excel.Forms
{
	internal class GroupBoxControl : ContentFormControlBase<GroupBoxControl, IGroupBox>, IGroupBox, IControl<IGroupBox>, IControl, IContentControl
	{
		public bool Display3DShading
		{
			get
			{
				// Read through IsShadingDisabled and written through SetSelectionState with a
				// false second argument.
				return FormCellLinkHelper.IsShadingDisabled(Context);
			}
			set
			{
				FormCellLinkHelper.SetSelectionState(Context, value, false);
			}
		}

		public override FormControlType FormControlType => FormControlType.GroupBox;

		protected override GroupBoxControl MoveTo(double left, double top)
		{
			// The layout entry is removed before the move and added back afterwards, so the layout
			// is rebuilt from the new position.
			Collection.Layout.RemoveGroupBox(this);
			GroupBoxControl result = base.MoveTo(left, top);
			Collection.Layout.AddGroupBox(this, true);
			return result;
		}

		public override ControlBuilderBase CreateAdapter()
		{
			return new GroupBoxShapeFactory(Culture);
		}

		public override void ImportProperties(ControlImportContext context)
		{
			base.ImportProperties(context);
			this.ImportDefaults(context);
		}

		public void ImportDefaults(ControlImportContext context)
		{
			// An empty value turns shading on, "0" turns it on, and any other integer such as "1"
			// turns it off. A non-integer logs a type error and leaves shading unchanged.
			string shading = context.Properties.Layout?.Text18;
			if (string.IsNullOrEmpty(shading))
			{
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
	}
}
